namespace UtilitiesLib.Authentication
{
    /// <summary>
    /// The access level of a user, as stored in the user level assignment file.
    /// Invalid is the default value: a user without an assignment is Invalid.
    /// </summary>
    public enum UserLevels
    {
        Invalid,
        User,
        Supervisor,
        Administrator
    }
}
