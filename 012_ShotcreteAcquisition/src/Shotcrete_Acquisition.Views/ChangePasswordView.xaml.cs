/*
 * Code-behind for a password-change dialog that copies the current, new and confirmation password
 * boxes into the data context as SecureStrings whenever one of them changes, calling the setters
 * through dynamic dispatch. On confirm it runs the view-model's password-change command with the
 * window as parameter. Unless DialogResult is then true, it resets all three stored passwords to
 * empty SecureStrings and clears the boxes.
 */
using System.Windows;
using System.Windows.Controls;
using Shotcrete_Acquisition.ViewModels.SystemSettings;

namespace Shotcrete_Acquisition.Views
{
    /// <summary>
    /// Interaction logic for ChangePasswordView.xaml
    /// </summary>
    public partial class ChangePasswordView : Window
    {
        public ChangePasswordView()
        {
            InitializeComponent();
        }

        #region Methods

        // Update view-model
        private void CurrentPasswordChanged(object sender, RoutedEventArgs e)
        {
            // The data context must expose SetCurrentPassword, since dynamic dispatch resolves the
            // call only at run time when the box changes.
            if (DataContext == null) return;
            ((dynamic)DataContext)?.SetCurrentPassword(CurrentPassword.SecurePassword);
        }

        // Update view-model
        private void NewPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext == null) return;
            ((dynamic)DataContext)?.SetUnconfirmedPassword(NewPassword.SecurePassword);
        }

        // Update view-model
        private void ConfirmPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext == null) return;
            ((dynamic)DataContext)?.SetConfirmedPassword(ConfirmedPassword.SecurePassword);
        }

        // Update view-model
        private void ConfirmClicked(object sender, RoutedEventArgs e)
        {
            var model = DataContext as LocalUserManagementViewModel;
            if (model != null)
            {
                model.PasswordChangedCommand?.Execute(this);
                // When DialogResult is true after the command, the entered passwords and the
                // view-model values are left in place.
                if (DialogResult == true) return;

                // Empty configured password if closing without confirmation
                model.SetConfirmedPassword(new System.Security.SecureString());
                model.SetCurrentPassword(new System.Security.SecureString());
                model.SetUnconfirmedPassword(new System.Security.SecureString());
            }

            // Empty password in new user box
            ConfirmedPassword.Clear();
            CurrentPassword.Clear();
            NewPassword.Clear();
        }

        #endregion
    }
}
