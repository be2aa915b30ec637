/*
 * Sends one mail and reports the result as an EMailErrorType; attachments and settings are
 * optional.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TaldaLor.Common.Services.MailService
{
    public interface IMailService
    {
        Task<EMailErrorType> SendMail(string text, string title, string recipient, IEnumerable<string> attachmentPaths = null, EMailSettingsModel settings = null);
    }
}
