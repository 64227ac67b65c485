using System.Net.Mail;

namespace UtilitiesLib.Emails
{
    /// <summary>
    /// The settings of the SMTP server that e-mails are sent through.
    /// </summary>
    public interface IEmailService
    {
        int Port { get; }

        string Host { get; }

        bool EnableSSL { get; }

        SmtpDeliveryMethod DeliveryMethod { get; }

        string Username { get; }

        string Password { get; }
    }
}
