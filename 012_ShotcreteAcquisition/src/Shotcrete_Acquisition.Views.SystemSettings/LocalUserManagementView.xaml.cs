/*
 * Code-behind that passes two things the view model cannot bind to itself: the list's multiple
 * selection when removing users, and each row's password as a SecureString.
 */
using Shotcrete_Acquisition.ViewModels;
using Shotcrete_Acquisition.ViewModels.SystemSettings;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using UtilitiesLib.Extensions;

namespace Shotcrete_Acquisition.Views.SystemSettings
{
    public partial class LocalUserManagementView : System.Windows.Controls.UserControl
    {
        public LocalUserManagementView()
        {
            InitializeComponent();
        }

        private void RemoveBtn_OnClick(object sender, RoutedEventArgs e)
        {
            var vm = (LocalUserManagementViewModel)DataContext;
            var l = new System.Collections.Generic.List<UserViewModel>();
            // SelectedItems is copied into a fresh list before being handed over; an item that is
            // not a UserViewModel makes the cast throw.
            foreach (UserViewModel item in UserAccessListView.SelectedItems)
            {
                l.Add(item);
            }
            vm.SelectedUsers = l.ToObservableCollection();
            // The command runs after SelectedUsers is replaced, so it acts on the rows selected at
            // the moment of the click.
            vm.RemoveUsersCommand.Execute(null);
        }

        /// <summary>
        /// A PasswordBox password cannot be data-bound, so the secure password is copied to the
        /// row's view model on every change.
        /// </summary>
        private void PasswordChanged(object sender, RoutedEventArgs e)
        {
            var box = (PasswordBox)sender;
            if (box.DataContext != null)
            {
                ((UserViewModel)box.DataContext).SecuredPassword = ((PasswordBox)sender).SecurePassword;
            }
        }
    }
}
