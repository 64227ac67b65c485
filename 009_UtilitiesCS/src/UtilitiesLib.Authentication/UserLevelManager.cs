using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Linq;
using Utilities;
using UtilitiesLib.Logs;

namespace UtilitiesLib.Authentication
{
    /// <summary>
    /// <para>Functionality for managing users of Tool Kit</para>
    /// </summary>
    /// 
    public static class UserLevelManager
    {
        #region File Properties
        public static string UserLevelFileExtension = ".csv";
        public static string UserLevelFileName = "UserLevelAssignment";
        /// <summary>
        /// These fields are read once, when the class is first used. ProductTerminologies must
        /// therefore be set before any member here is touched, or type initialisation fails with a
        /// TypeInitializationException wrapping NotImplementedException.
        /// </summary>
        public static string CompanyFolderName = ProductTerminologies.CompanyShortName;
        public static string SettingsFolder = ProductTerminologies.SoftwareName;
        private static object m_FileLock = new object();                //Placeholder for where we lock file when read, should ever occur simultaneously.

        /// <summary>
        /// The Path of the assignment settings file.
        /// </summary>
        private static string SettingsPath
        {
            get
            {
                // CommonApplicationData is shared by all users of the machine, so every user reads
                // and writes the same assignment file.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CompanyFolderName, SettingsFolder);
            }
        }

        /// <summary>
        /// The full filepath for the assignment settings file.
        /// </summary>
        private static string s_SettingsFilePath
        {
            // The file sits at
            // CommonApplicationData\CompanyFolderName\SettingsFolder\UserLevelAssignment.csv.
            get { return Path.Combine(SettingsPath, UserLevelFileName + UserLevelFileExtension); }
        } 
        #endregion

        #region Methods 

        /// <summary>
        /// Gets the user level by GUID.
        /// </summary>
        /// <param name="userGuid">The user GUID.</param>
        /// <returns></returns>
        public static UserLevels GetUserLevelByGuid(Guid userGuid)
        {
            return GetUserLevelByGuid(userGuid, ReadGuidUserLevelAssignments());
        }

        /// <summary>
        /// Gets the user level by GUID.
        /// </summary>
        /// <param name="userGuid">The user GUID.</param>
        /// <param name="userCollection">The user collection.</param>
        /// <returns></returns>
        public static UserLevels GetUserLevelByGuid(Guid userGuid, Dictionary<Guid, UserLevels> userCollection)
        {
            UserLevels assignment = UserLevels.Invalid;
            userCollection.TryGetValue(userGuid, out assignment);
            return assignment;
        }

        /// <summary>
        /// Modifies the user level.
        /// </summary>
        /// <param name="userGuid">The user GUID.</param>
        /// <param name="newUserLevel">The new user level.</param>
        /// <returns></returns>
        public static bool ModifyUserLevel(Guid userGuid, UserLevels newUserLevel)
        {
            // The whole file is loaded, changed in memory and rewritten in full. It is written
            // only when the change succeeded.
            var userCollection = ReadGuidUserLevelAssignments();

            if (ModifyUserLevel(userGuid, newUserLevel, userCollection))
            {
                WriteUserLevelAssignments(userCollection);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Modifies the user level.
        /// </summary>
        /// <param name="userGuid">The user GUID.</param>
        /// <param name="newUserLevel">The new user level.</param>
        /// <param name="userCollection">The user collection.</param>
        /// <returns></returns>
        public static bool ModifyUserLevel(Guid userGuid, UserLevels newUserLevel, Dictionary<Guid, UserLevels> userCollection)
        {
            UserLevels assignment = UserLevels.Invalid;

            // Only users already present are changed. An unknown GUID returns false and is not
            // added.
            if(userCollection.TryGetValue(userGuid, out assignment))
            {
                userCollection[userGuid] = newUserLevel;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the user.
        /// </summary>
        /// <param name="userGuid">The user GUID.</param>
        /// <param name="userLevel">The user level.</param>
        /// <returns></returns>
        public static bool AddUser(Guid userGuid, UserLevels userLevel)
        {
            var userCollection = ReadGuidUserLevelAssignments();

            if (AddUser(userGuid, userLevel, userCollection))
            {
                WriteUserLevelAssignments(userCollection);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the user.
        /// </summary>
        /// <param name="userGuid">The user GUID.</param>
        /// <param name="userLevel">The user level.</param>
        /// <param name="userCollection">The user collection.</param>
        public static bool AddUser(Guid userGuid, UserLevels userLevel, Dictionary<Guid, UserLevels> userCollection)
        {
            // Guid.Empty is refused because FindGuidByUsername returns it when a lookup fails. A
            // GUID that is already present is refused too, and its existing level is kept.
            if (userGuid.Equals(Guid.Empty) == false && userCollection.ContainsKey(userGuid) == false)
            {
                userCollection.Add(userGuid, userLevel);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes the user.
        /// </summary>
        /// <param name="userGuid">The user GUID.</param>
        /// <returns></returns>
        public static bool RemoveUser(Guid userGuid)
        {
            var userCollection = ReadGuidUserLevelAssignments();

            if (RemoveUser(userGuid, userCollection))
            {
                WriteUserLevelAssignments(userCollection);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes the user.
        /// </summary>
        /// <param name="userGuid">The user GUID.</param>
        /// <param name="userCollection">The user collection.</param>
        public static bool RemoveUser(Guid userGuid, Dictionary<Guid, UserLevels> userCollection)
        {
            // The same guard as AddUser applies, so Guid.Empty or an absent GUID returns false and
            // leaves the collection untouched.
            if (userGuid.Equals(Guid.Empty) == false && userCollection.ContainsKey(userGuid))
            {
                userCollection.Remove(userGuid);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the user level assignments from the file
        /// </summary>
        /// <returns>User GUIDs mapped to their access levels</returns>
        public static Dictionary<Guid, UserLevels> ReadGuidUserLevelAssignments()
        {
            InitialiseSettingsFile(s_SettingsFilePath);

            lock (m_FileLock)
            {
                // Each line holds a GUID and a level name separated by spaces, as written by
                // WriteUserLevelAssignments. Empty lines are skipped. Parsing throws on a
                // malformed GUID, an unknown level name, a repeated GUID or a line of spaces only.
                return File.ReadAllLines(s_SettingsFilePath).Select(x =>
                {
                    if (string.IsNullOrEmpty(x))
                        return null;
                    else
                       return x.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                }).Where(x => x != null).ToDictionary(x => Guid.Parse(x[0]), x => (UserLevels)Enum.Parse(typeof(UserLevels), x[1]));
            }
        }

        /// <summary>
        /// Stored users that the domain cannot find, or whose lookup fails, are left out of the
        /// result. Each stored GUID costs one directory query.
        /// </summary>
        public static Dictionary<string, UserLevels> GetUsernameUserLevelAssignments()
        {
            Dictionary<string, UserLevels> result = new Dictionary<string, UserLevels>();

            foreach(var item in ReadGuidUserLevelAssignments())
            {
                UserPrincipal user = null;
                String errorMsg = string.Empty;
                if(UserLoginManager.FindUserByGuid(item.Key, out user, out errorMsg))
                {
                    result.Add(user.SamAccountName, item.Value);
                }
            }
            return result;
        }


        /// <summary>
        /// Writes the user collection to file the user level information to file
        /// </summary>
        public static void WriteUserLevelAssignments(Dictionary<Guid, UserLevels> userCollection)
        {
            InitialiseSettingsFile(s_SettingsFilePath);

            lock (m_FileLock)
            {
                // Each pair is written as "<guid> <level name>". The enum's name form is what
                // Enum.Parse reads back.
                File.WriteAllLines(s_SettingsFilePath, userCollection.Select(x => string.Join(" ", x.Key, x.Value)));
            }
        }

        /// <summary>
        /// Creates a blank user level assignment file if there is not one present at the specified path.
        /// </summary>
        /// <param name="path"></param>
        private static void InitialiseSettingsFile(string path)
        {
            // CreateDirectory also creates any missing parent folders. On first use this yields an
            // empty file, so reading returns an empty dictionary.
            if (Directory.Exists(Path.GetDirectoryName(path)) == false)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
            }

            if (!File.Exists(path))
            {
                lock (m_FileLock)
                {
                    // File.Create returns an open stream. Disposing it at once releases the handle
                    // so ReadAllLines and WriteAllLines can open the file.
                    File.Create(path).Dispose();
                }
            }
        }
        #endregion
    }
}
