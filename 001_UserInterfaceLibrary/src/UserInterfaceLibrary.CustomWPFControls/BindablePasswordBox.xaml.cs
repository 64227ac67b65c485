/*
 * Exposes a PasswordBox's secure password as a bindable SecureString dependency property: the
 * constructor subscribes to PasswordChanged and copies SecurePassword into Password on every
 * change.
 */
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace UserInterfaceLibrary.CustomWPFControls
{
    /// <summary>
    /// Interaction logic for BindablePasswordBox.xaml
    /// </summary>
    public partial class BindablePasswordBox : UserControl
    {
        #region Password SecureString DependancyProperty
        /// <summary>
        /// Registered with a null default, so Password stays null until the user first types.
        /// </summary>
        public static readonly DependencyProperty PasswordProperty =
            DependencyProperty.Register("Password", typeof(SecureString), typeof(BindablePasswordBox), new PropertyMetadata(null));

        /// <summary>
        /// This is the password
        /// </summary>
        public SecureString Password
        {
            get
            {
                return (SecureString)GetValue(PasswordProperty);
            }
            set
            {
                SetValue(PasswordProperty, value);
            }
        }
        #endregion
        /// <summary>
        /// Constructor
        /// </summary>
        public BindablePasswordBox()
        {
            InitializeComponent();
            // Data flows only from the inner box to the property; nothing here writes a bound
            // Password value back into the PasswordBox.
            PasswordBox.PasswordChanged += (sender, args) => { Password = ((PasswordBox)sender).SecurePassword; };
        }
    }
}
