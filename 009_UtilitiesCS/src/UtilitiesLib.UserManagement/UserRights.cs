namespace UtilitiesLib.UserManagement
{
    /// <summary>
    /// What a user may do; <see cref="UserManager"/> holds which user types have each right.
    /// </summary>
    public enum UserRights
    {
        /// <summary>Open the project defaults, Align and VMT settings.</summary>
        AccessLevel2,

        /// <summary>Open the advanced system settings.</summary>
        AccessLevel3,

        AddUser,
        DeleteUser,

        /// <summary>Edit the users of a type (the user type given to the check).</summary>
        EditUsers,

        /// <summary>See and edit the existing users of a type.</summary>
        EditCurrentUsers,

        /// <summary>Change the scanner settings of the project defaults.</summary>
        AdvancedSettings,

        /// <summary>Change the advanced system settings.</summary>
        AdvancedSettingsRights,

        /// <summary>Edit the settings of the open project.</summary>
        CanEditSettings,

        /// <summary>Set the settings of a project being created.</summary>
        CanModifyProjectSetting,

        ManageLicences
    }
}
