/*
 * Outcome of sending a mail: NoError on success, otherwise the kind of failure.
 */
namespace TaldaLor.Common.Services.MailService
{
    public enum EMailErrorType
    {
        NoError,
        FailedToConnect,
        SMTPServerError,
        Timeout,
        Other,
    }
}
