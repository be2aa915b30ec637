using System.Linq;
using TaldaLor.Interface.Driver;

namespace TaldaLor.TP.LLD
{
    internal partial class CommandQueue
    {
        /// <summary>
        /// True when the received telegram carries the same addresses, command and payload as the
        /// telegram sent, i.e. it is our own frame seen on the bus.
        /// </summary>
        private static bool ReceivedSentTelegramBeforeAck(Telegram sent, Telegram received)
        {
            return sent != null && received != null
                && Equals(sent.SourceAddress, received.SourceAddress)
                && sent.DestinationAddress.SequenceEqual(received.DestinationAddress)
                && sent.TelegramCommandType == received.TelegramCommandType
                && sent.Payload.SequenceEqual(received.Payload);
        }
    }
}
