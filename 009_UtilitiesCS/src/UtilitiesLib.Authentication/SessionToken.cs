/*
 * Represents one user's session: a hashed identifier, the user id, optional keys and a sliding
 * expiry. The constructor sets creation and expiry from local time plus a timeout in minutes.
 * ResetSessionExpiry moves both forward, and IsSessionValid compares the expiry with DateTime.Now
 * on each read.
 */
using System;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UtilitiesLib.Encryption;

namespace UtilitiesLib.Authentication
{
    /// <summary>
    /// <para>Session Token used to authorise user when modifying SaveData</para>
    /// </summary>
    public class SessionToken
    { 
        public bool IsSessionValid => m_TokenExpiryTime > DateTime.Now;
        public String SessionId { get; }
        public Guid UserId { get; set; }
        public string PublicKey { get; set; }
        public EncryptionKey SharedKey { get; set; }


        public SessionToken(Guid guid, double timeout)
        {
            m_TokenCreationTime = DateTime.Now;
            // A timeout of 30 keeps the token valid for thirty minutes after creation; zero or a
            // negative value makes it invalid at once.
            m_TokenExpiryTime = m_TokenCreationTime.AddMinutes(timeout);
            UserId = guid;
            PublicKey = string.Empty;
            string uid = guid.ToString();
            string dataString = m_TokenCreationTime.ToString("YYYYMMdd-HHmmss.fff");
            var randomBytes = new byte[32];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(randomBytes);
            }
            // The id is the SHA-256 hash of the user id, the time text and 32 random bytes in
            // Base64, written as 64 lowercase hex characters. Because of the random bytes, the
            // same user at the same instant still gets a different id.
            SessionId = string.Concat((SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(uid + dataString + Convert.ToBase64String(randomBytes))).Select(item => item.ToString("x2"))));
        }

        public void ResetSessionExpiry(double timeout)
        {
            m_TokenCreationTime = DateTime.Now;
            m_TokenExpiryTime = m_TokenCreationTime.AddMinutes(timeout);
        }

        private DateTime m_TokenCreationTime;
        private DateTime m_TokenExpiryTime;
    }
}
