using System;
using System.Collections.Generic;
using System.Linq;
using UtilitiesLib.Encryption;

namespace UtilitiesLib.Authentication
{
    /// <summary>
    /// <para>For authenticating a user based on logged on windows user</para>
    /// </summary>
    public sealed class UserSessionManager
    {
        private const string s_InvalidUserGuidMsg = "Empty user ID";
        private const double s_RefreshInterval = 30 * 60 * 1000; //refreshes session list every 30 minutes

        private static UserSessionManager m_UserSessionManager = null;
        private static Dictionary<string, SessionToken> m_ActiveUserSessions = new Dictionary<string, SessionToken>();
        private static readonly object s_SessionsLock = new object(); // m_ActiveUserSessions is replaced, so it cannot be the lock
        private Scheduler m_RefreshSessionListScheduler;

        public Dictionary<string, SessionToken> ActiveUserSessions()
        {
            lock (s_SessionsLock)
            return new Dictionary<string, SessionToken>(m_ActiveUserSessions);
        }

        public static UserSessionManager Instance
        {
            get
            {
                if (m_UserSessionManager == null)
                {
                    m_UserSessionManager = new UserSessionManager();
                }
                return m_UserSessionManager;
            }
        }
        private UserSessionManager()
        {
            lock (s_SessionsLock)
            {
                m_ActiveUserSessions = new Dictionary<string, SessionToken>();
            }

            m_RefreshSessionListScheduler = new Scheduler(s_RefreshInterval, RefreshSessionList);
            m_RefreshSessionListScheduler.Start();
        }

        /// <summary>
        /// Refreshes live sessions list.
        /// </summary>
        public void RefreshSessionList()
        {
            lock (s_SessionsLock)
            if (m_ActiveUserSessions.Count > 0)
                m_ActiveUserSessions = m_ActiveUserSessions.Where(x => x.Value.IsSessionValid)
                                                            .ToDictionary(kv => kv.Key, kv => kv.Value);
        }

        /// <summary>
        /// Adds a new live session.
        /// </summary>
        /// <param name="userGuid">User Guid</param>
        /// <param name="timeout">Session timeout in minutes</param>
        /// <returns>the new session token</returns>
        /// <exception cref="ArgumentException">If user guid is invalid.</exception>
        public string AddNewSession(Guid userGuid, double timeout)
        {
            return AddNewSession(userGuid, timeout, null);
        }

        public string AddNewSession(Guid userGuid, double timeout, EncryptionKey sharedSecret)
        {
            if (userGuid.Equals(Guid.Empty))
            {
                throw new ArgumentException();
            }

            var sessionToken = new SessionToken(userGuid, timeout);
            if (sharedSecret != null)
            {
                sessionToken.SharedKey = sharedSecret;
            }

            lock (s_SessionsLock)
            {
                m_ActiveUserSessions.Add(sessionToken.SessionId, sessionToken);
            }
            return sessionToken.SessionId;
        }

        /// <summary>
        /// Checks if a sessionId is valid and live.
        /// </summary>
        /// <param name="sessionId"></param>
        /// <returns>True if sessionId is valid otherwise false.</returns>
        public bool ValidateSessionId(string sessionId)
        {
            lock (s_SessionsLock)
            {
                if (m_ActiveUserSessions.ContainsKey(sessionId))
                    return m_ActiveUserSessions[sessionId].IsSessionValid;

            }

            return false;
        }

        public bool RemoveSession(string sessionId)
        {
            lock (s_SessionsLock)
            {
                if (m_ActiveUserSessions.ContainsKey(sessionId))
                {
                    m_ActiveUserSessions[sessionId] = null;
                    return m_ActiveUserSessions.Remove(sessionId);
                }
            }
            return false;
        }
    }
}
