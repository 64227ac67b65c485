namespace UtilitiesLib.UserManagement
{
    /// <summary>
    /// The kind of a local user; a later member has more rights (see <see cref="UserManager.CheckCurrentRights(UserRights)"/>).
    /// </summary>
    public enum UserTypes
    {
        User,
        Administrator
    }
}
