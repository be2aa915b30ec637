/*
 * Sends a plain-text email with optional file attachments over SMTP and reports the outcome as an
 * EMailErrorType value instead of throwing. SendMail first probes internet reachability, then
 * takes the caller's settings or the built-in defaults. It builds the MIME message through
 * BuildMessage and runs connect, authenticate, send and disconnect under one timeout token.
 * Exceptions are mapped to error kinds by type, most specific first.
 */
using MailKit;
using MailKit.Net.Smtp;
using MimeKit;
using TaldaLor.Common.Utils.CommonLogging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace TaldaLor.Common.Services.MailService
{
    public class MailService : IMailService
    {
        private static readonly LogManagerFactory _log = LogManager.GetLogger<MailService>();

        /// <summary>
        /// Returns NoError only when all four SMTP steps finish. A null attachmentPaths means no
        /// attachments, and null settings means the automailer defaults.
        /// </summary>
        public async Task<EMailErrorType> SendMail(string text, string title, string recipient, IEnumerable<string> attachmentPaths = null, EMailSettingsModel settings = null)
        {
            // The probe runs before settings are resolved or files opened, so without a network
            // the call returns FailedToConnect without contacting the SMTP server.
            if (!await this.IsConnected())
            {
                _log.Debug("no internet - falling back to filewriter.");
                return EMailErrorType.FailedToConnect;
            }

            var emailSettings = settings ?? EMailSettingsModel.GetAutomailerSettings();

            try
            {
                _log.Info("Sending email with data sender: '{sender}', STMP server: '{server}', port: '{port}'", emailSettings.Sender, emailSettings.SMTPServer, emailSettings.Port);

                _log.Info("Building mail with recipient '{recipient}' and subject: {title}", title, text);

                var message = this.BuildMessage(text, title, emailSettings.Sender, recipient, attachmentPaths);

                using (var client = new SmtpClient())
                {
                    // One token covers every awaited step, so the budget is shared: if connecting
                    // takes 10 s of the default 16000 ms, the remaining steps get about 6 s
                    // together.
                    CancellationToken cancel = new CancellationTokenSource(emailSettings.EmailSendingTimeoutInMiliseconds).Token;

                    // Port 465 uses implicit TLS; StartTls is asked for on any other port.
                    await client.ConnectAsync(emailSettings.SMTPServer, emailSettings.Port, emailSettings.Port == 465 ? MailKit.Security.SecureSocketOptions.SslOnConnect : MailKit.Security.SecureSocketOptions.StartTls, cancel);

                    await client.AuthenticateAsync(emailSettings.Sender, emailSettings.SecurePassword, cancel);

                    await client.SendAsync(message, cancel);

                    // Passing true sends QUIT before the connection closes.
                    await client.DisconnectAsync(true, cancel);
                }
                message = null;
            }

            catch (SmtpCommandException objException)
            {
                // A command the server rejects maps to SMTPServerError; other exception types that
                // are neither socket errors nor cancellations fall through to Other.
                _log.Error("Error sending email: ", objException);
                return EMailErrorType.SMTPServerError;
            }

            catch (SocketException objException)
            {
                _log.Error("Caught SocketException: ", objException);
                return EMailErrorType.FailedToConnect;
            }

            catch (OperationCanceledException objException)
            {
                // TaskCanceledException derives from OperationCanceledException, so an expired
                // token lands here whichever SMTP step it interrupts.
                _log.Error("Email sending timed-out: ", objException);
                return EMailErrorType.Timeout;
            }

            catch (Exception objException)
            {
                _log.Error("An error occured: ", objException);
                return EMailErrorType.Other;
            }


            return EMailErrorType.NoError;
        }

        /// <summary>
        /// Builds a multipart/mixed message with attachments added first and the text body last,
        /// using empty display names so only addresses show. A null body becomes empty text. A path
        /// that cannot be opened throws here, and SendMail turns that into Other.
        /// </summary>
        private MimeMessage BuildMessage(string bodyText, string subject, string sender, string recipient, IEnumerable<string> attachmentPaths = null)
        {
            var message = new MimeMessage();

            message.From.Add(new MailboxAddress("", sender));
            message.To.Add(new MailboxAddress("", recipient));
            message.Subject = subject;

            var multipart = new Multipart("mixed");

            // Drafting the body
            var body = new TextPart("plain")
            {
                Text = bodyText != null ? bodyText : string.Empty
            };

            // Attach attachments
            if (attachmentPaths != null)
            {
                foreach (var filePath in attachmentPaths)
                {
                    _log.Info("Attaching file: {filePath} and setting filename to {filename}", filePath);
                    // FileShare.ReadWrite lets a file be read while another process still holds it
                    // open for writing.
                    using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // The content is copied into memory so the file handle can close when the
                        // using block ends while the message keeps the data.
                        MemoryStream memory = new MemoryStream();
                        fileStream.CopyTo(memory);

                        // Every attachment is labelled text/csv and Base64-encoded, whatever the
                        // file holds; the name keeps only the last path segment, so a path ending
                        // in "logs\run.csv" becomes "run.csv".
                        var attachment = new MimePart("text", "csv")
                        {
                            Content = new MimeContent(memory, ContentEncoding.Default),
                            ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                            ContentTransferEncoding = ContentEncoding.Base64,
                            FileName = Path.GetFileName(filePath),
                        };
                        multipart.Add(attachment);
                    }
                }
            }

            // Attach body & add it to multipart
            multipart.Add(body);
            message.Body = multipart;
            return message;
        }

        /// <summary> 
        /// Checks internet connectivity by opening a well-known address.
        /// </summary>
        private async Task<bool> IsConnected()
        {
            try
            {
                // The response stream is opened only to prove that a reply arrives and is never
                // read.
                using (WebClient webClient = new WebClient())
                using (var stream = await webClient.OpenReadTaskAsync("https://facebook.com"))
                {
                }

                return true;
            }
            catch (Exception)
            {
                // Any failure, such as a DNS error, a refused connection or an HTTP error status,
                // counts as having no connection.
                return false;
            }
        }
    }
}
