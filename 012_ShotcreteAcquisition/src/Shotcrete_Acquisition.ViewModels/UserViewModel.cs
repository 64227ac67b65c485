/*
 * Presents a User object to the view: each property reads and writes through to UserDbObject,
 * setters then call notifyPropertyChanged with their own name, and Save passes to the User's own
 * Save. UserChanged holds no handlers of its own; subscribing attaches directly to the User's
 * event.
 */
using System;
using System.ComponentModel;
using System.Security;

using UserInterfaceLibrary;
using UtilitiesLib;
using UtilitiesLib.Logs;
using UtilitiesLib.UserManagement;

namespace Shotcrete_Acquisition.ViewModels
{
    public class UserViewModel : UserInterfaceLibrary.MVVMComponents.ViewModel
    {
        /// <summary>
        /// A public field, so it can be swapped without any notice; handlers added through
        /// UserChanged stay on whichever object held it at the time.
        /// </summary>
        public User UserDbObject;
        public new event EventHandler UserChanged
        {
            add { UserDbObject.UserChanged += value; }
            remove { UserDbObject.UserChanged -= value; }
        }

        public UserViewModel(User user)
            : base(false)
        {
            // No null check: with a null user, every property and adding a UserChanged handler
            // throw NullReferenceException.
            UserDbObject = user;
        }

        public string Username
        {
            get { return UserDbObject.Username; }
            set
            {
                UserDbObject.Username = value;
                notifyPropertyChanged("Username");
            }
        }

        public string DisplayName
        {
            get { return UserDbObject.DisplayName; }
            set
            {
                UserDbObject.DisplayName = value;
                notifyPropertyChanged("DisplayName");
            }
        }

        public SecureString SecuredPassword
        {
            get { return UserDbObject.SecuredPassword; }
            set
            {
                UserDbObject.SecuredPassword = value;
                notifyPropertyChanged("SecuredPassword");
            }
        }

        /// <summary>
        /// Password and SecuredPassword map to separate members of the User; this class does not
        /// keep them in step.
        /// </summary>
        public string Password
        {
            get { return UserDbObject.Password; }
            set
            {
                UserDbObject.Password = value;
                notifyPropertyChanged("Password");
            }
        }

        public bool IsNewEntry
        {
            get { return UserDbObject.IsNewEntry; }
            set
            {
                UserDbObject.IsNewEntry = value;
                notifyPropertyChanged("IsNewEntry");
            }
        }

        public UserTypes UserType
        {
            get { return UserDbObject.UserType; }
            set
            {
                UserDbObject.UserType = value;
                notifyPropertyChanged("UserType");
            }
        }

        /// <summary>
        /// Read-only and never announced, so the view sees a change here only when it re-reads the
        /// property.
        /// </summary>
        public bool CanChangePassword
        {
            get { return UserDbObject.CanChangePassword; }
        }

        public bool CanEditUser
        {
            get { return UserDbObject.CanEditUser; }
        }

        /// <summary>
        /// Setting this raises a notice for UserTypeAsString only, and setting UserType only for
        /// UserType, even if the User links the two.
        /// </summary>
        public string UserTypeAsString
        {
            get { return UserDbObject.UserTypeAsString; }
            set
            {
                UserDbObject.UserTypeAsString = value;
                notifyPropertyChanged("UserTypeAsString");
            }
        }

        public void Save()
        {
            UserDbObject.Save();
        }

    }
}
