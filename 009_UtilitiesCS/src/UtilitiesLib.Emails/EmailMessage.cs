using System.Net.Mail;

namespace UtilitiesLib.Emails
{
    /// <summary>
    /// An e-mail being composed: Get() gives the mail message to fill in and to send.
    /// </summary>
    public class EmailMessage
    {
        private readonly MailMessage m_Message = new MailMessage();

        public MailMessage Get()
        {
            return m_Message;
        }
    }
}
