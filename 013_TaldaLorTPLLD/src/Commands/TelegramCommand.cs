/*
 * Turns a telegram into a command: the constructor copies the caller's telegram, encodes that copy
 * into Payload once through TelegramHandler, and WrapCommand hands the stored Payload to
 * TelegramHandler.WrapBytes.
 */
using TaldaLor.Interface.Driver;
using System;
using System.Linq;

namespace TaldaLor.TP.LLD.Commands
{
    internal class TelegramCommand : BaseCommand
    {
        public TelegramCommand(Telegram telegram, bool confirm = true) : base()
        {
            // validate data
            if (telegram == null) throw new ArgumentNullException(nameof(telegram));
            // Payload is encoded from the copy, and ToString reports the copy.
            CurrentTelegram = CreateTelegramCopy(telegram);
            // The confirm flag, true by default, becomes IsEnabled.
            IsEnabled = confirm;

            // encode telegram
            Payload = TelegramHandler.EncodeTelegram(CurrentTelegram, true);
        }

        /// <summary>
        /// ToArray gives the copy its own DestinationAddress and Payload arrays, and it throws if
        /// either of them is null.
        /// </summary>
        private Telegram CreateTelegramCopy(Telegram telegram)    // for thread safety
            => new Telegram
            {
                FrameType = telegram.FrameType,
                Repeat = telegram.Repeat,
                Priority = telegram.Priority,
                SourceAddress = telegram.SourceAddress.Clone(),
                DestinationAddress = telegram.DestinationAddress.ToArray(),
                DestinationAddressType = telegram.DestinationAddressType,
                RoutingCounter = telegram.RoutingCounter,
                PayloadLength = telegram.PayloadLength,
                TelegramCommunicationType = telegram.TelegramCommunicationType,
                SequenceCounter = telegram.SequenceCounter,
                TelegramCommandType = telegram.TelegramCommandType,
                Payload = telegram.Payload.ToArray()
            };

        /// <summary>
        /// The bytes are encoded once at construction, so every call wraps the same Payload.
        /// </summary>
        public override byte[] WrapCommand()
            => TelegramHandler.WrapBytes(Payload);

        public override string ToString() => string.Format("Send telegram: {0}", this.CurrentTelegram.ToString());
    }
}
