/*
 * Code-behind for a login control that focuses the username box once it is loaded and writes each
 * password edit into the view-model's SecuredPassword. On confirm it runs the login command with
 * the control as parameter. It then replaces the stored password with an empty SecureString and
 * clears the box, whatever the login outcome.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Shotcrete_Acquisition.Views
{
    /// <summary>
    /// Interaction logic for UserLoginView.xaml
    /// </summary>
    public partial class UserLoginView : UserControl
    {
        public UserLoginView()
        {
            InitializeComponent();

            this.Loaded += UserLoginView_Focused;
        }

        #region Methods

        private void UserLoginView_Focused(object sender, EventArgs e)
        {
            this.UsernameBox.Focus();
        }

        // Update view-model
        private void PasswordChanged(object sender, RoutedEventArgs e)
        {
            // There is no null-conditional here, so the data context must have a settable
            // SecuredPassword or the dynamic assignment throws.
            if (DataContext == null) return;
            ((dynamic)DataContext).SecuredPassword = UserPassword.SecurePassword;
        }

        // Update view-model
        private void ConfirmClicked(object sender, RoutedEventArgs e)
        {
            var model = DataContext as ViewModels.UserLoginViewModel;
            if (model != null)
            {
                model.ConfirmLoginCommand?.Execute(this);

                // Empty configured enduser password after the login attempt
                model.SecuredPassword = new System.Security.SecureString();
            }

            // Empty password in new user box
            UserPassword.Clear();
        }

        #endregion
    }
}
