/*
 * Bundles the success flag and message from sending a command with the telegram involved; success
 * and message are fixed at construction.
 */
namespace TaldaLor.API
{
    public class SendCommandResult
    {
        #region prop
        public bool Success { get; private set; }

        public string Message { get; private set; }

        /// <summary>
        /// Unlike the other two properties, any caller can replace this one after construction.
        /// </summary>
        public TaldaLor.Interface.Driver.Telegram Telegram { get; set; }
        #endregion prop

        #region ctor
        public SendCommandResult(bool success,
                                  string message,
                                  TaldaLor.Interface.Driver.Telegram telegram)
        {
            Success = success;
            Message = message;
            Telegram = telegram;
        }
        #endregion ctor
    }
}
