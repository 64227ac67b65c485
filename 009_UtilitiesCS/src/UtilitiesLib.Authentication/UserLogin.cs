using System;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Runtime.InteropServices;
using System.Security;
using UtilitiesLib.Extensions;

namespace UtilitiesLib.Authentication
{
    /// <summary>
    /// Lookups against the current Windows domain. Directory and COM failures come back as false
    /// with a message or error code, and any other exception propagates.
    /// </summary>
    public class UserLoginManager
    {

        private const string s_CannotFindUser = "Unable to find specified user.";

        /// <summary>
        /// This function will verify a username/password against active directory information
        /// </summary>
        /// <param name="username">The username to return a DirectoryEntry for</param>
        /// <param name="password">The password to return a DirectoryEntry for</param>
        /// <returns>An application user with information about the domain user</returns>
        public static bool ValidateCredentials(string username, SecureString password, out DirectoryEntry result, out int errorCode)
        {
            errorCode = 0;
            result = null;

            //This is the legacy method, however you can pass in the username and password and it will return it just fine.
            using (DirectoryEntry defaultRoot = new DirectoryEntry())
            {
                // With no path, the entry binds to the current domain using these credentials. The
                // bind happens only when the search runs, so wrong credentials surface there.
                defaultRoot.Username = username;
                defaultRoot.Password = password.SecureStringToString();

                var userSearch = new DirectorySearcher(defaultRoot);
                userSearch.Filter = "(objectclass=user)";

                try
                {
                    // A failed bind raises a COMException, and its ErrorCode is handed back to the
                    // caller.
                    result = userSearch.FindOne().GetDirectoryEntry();
                    return true;

                }
                catch (COMException ex)
                {
                    errorCode = ex.ErrorCode;
                }
                return false;
            }
        }

        public static bool FindUserByName(string username, out UserPrincipal result, out string errorMsg)
        {
            errorMsg = string.Empty;
            result = null;

            try
            {
                // A new domain context is created on every call.
                var ctx = new PrincipalContext(ContextType.Domain);                             //This is a somewhat expensive call.
                result = UserPrincipal.FindByIdentity(ctx, IdentityType.SamAccountName, username);     //This is fairly efficient.

                if(result == null)
                {
                    errorMsg = s_CannotFindUser;
                    return false;
                }

                return true;
            }
            catch(Exception e)
            {
                // Only directory and COM errors become a false result. Everything else is rethrown
                // with its original stack trace.
                if(e is PrincipalException || e is COMException)
                {
                    errorMsg = e.Message;
                    return false;
                }
                else
                {
                    throw;
                }
            }
        }

        public static bool FindUserByGuid(Guid userGuid, out UserPrincipal result, out string errorMsg)
        {
            errorMsg = string.Empty;
            result = null;

            try
            {
                var ctx = new PrincipalContext(ContextType.Domain);                  //This is a somewhat expensive call.
                // IdentityType.Guid matches the string form of the user's objectGUID.
                result = UserPrincipal.FindByIdentity(ctx, IdentityType.Guid, userGuid.ToString());

                if (result == null)
                {
                    errorMsg = s_CannotFindUser;
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                if (e is PrincipalException || e is COMException)
                {
                    errorMsg = e.Message;
                    return false;
                }
                else
                {
                    throw;
                }
            }
        }

        public static Guid FindGuidByUsername(string username)
        {
            UserPrincipal user = null;
            string msg = string.Empty;

            if(FindUserByName(username, out user, out msg))
            {
                return user.Guid.Value;
            }

            // We never assign an empty guid to users so if guid.Empty is ever returned this is an error
            return Guid.Empty;
        }
    }
}
