/*
 * Code-behind for a one-box password confirmation dialog that focuses the box at construction and
 * copies each edit into the data context as a SecureString. On confirm it runs the view-model's
 * confirm-password command with the window as parameter. Unless DialogResult is then true, it
 * replaces the stored password with an empty SecureString.
 */
using System.Windows;
using System.Windows.Controls;

namespace Shotcrete_Acquisition.Views
{
    /// <summary>
    /// Interaction logic for PasswordConfirmationView.xaml
    /// </summary>
    public partial class PasswordConfirmationView : Window
    {
        public PasswordConfirmationView()
        {
            InitializeComponent();
            ConfirmedPassword.Focus();
        }

        #region Methods

        // Update view-model
        private void PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext == null) return;
            ((dynamic)DataContext)?.SetConfirmedPassword(ConfirmedPassword.SecurePassword);
        }

        // Update view-model
        private void ConfirmClicked(object sender, RoutedEventArgs e)
        {
            // If the data context is not this view-model, no command runs but the box is still
            // cleared.
            var model = DataContext as ViewModels.SystemSettings.LocalUserManagementViewModel;
            if (model != null)
            {
                model.ConfirmPasswordCommand?.Execute(this);
                if (DialogResult == true) return;

                // Empty configured password if closing without confirmation
                model.SetConfirmedPassword(new System.Security.SecureString());
            }

            // Empty password in new user box
            ConfirmedPassword.Clear();
        }

        #endregion
    }
}
