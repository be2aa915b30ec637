/*
 * Holds the SMTP account, server, port and timeout used to send mail, plus a static factory
 * returning a fixed default set. MailService uses that default whenever a caller passes no
 * settings.
 */
namespace TaldaLor.Common.Services.MailService
{
    public class EMailSettingsModel
    {
        public string Sender { get; set; }

        public string SecurePassword { get; set; }

        public string SMTPServer { get; set; }

        public ushort Port { get; set; }

        /// <summary>
        /// Milliseconds before one shared cancellation token stops the whole send, from connecting
        /// through disconnecting.
        /// </summary>
        public int EmailSendingTimeoutInMiliseconds { get; set; }

        /// <summary> Constructs settings for sending emails automatically. </summary>
        public static EMailSettingsModel GetAutomailerSettings()
        {
            return new EMailSettingsModel
            {
                Sender = "error-reports@mail.example",
                SecurePassword = "<SMTP_PASSWORD>",
                SMTPServer = "smtp.mail.example",
                Port = 465,
                EmailSendingTimeoutInMiliseconds = 16000,
            };
        }
    }
}
