using TaldaLor.Interface;

namespace TaldaLor.TP.LLD.Commands
{
    /// <summary>
    /// Overwrite the active Ack settings
    /// </summary>
    internal class AckInformationCommand : BaseCommand
    {
        private bool lcd;
        private bool bcu;
        private bool busy;

        /// <summary>
        /// Initializes a new instance of the <see cref="AckInformationCommand" /> class.
        /// </summary>
        /// <param name="ackData">If set to <c>true</c> [ACK data].</param>
        /// <param name="ackPollData">If set to <c>true</c> [ACK poll data].</param>
        /// <param name="ackro">If set to <c>true</c> [ACKRO].</param>
        public AckInformationCommand(bool ackData, bool ackPollData, bool ackro)
        {
            // Bit 4 is always set, so the byte stays in the range 0x10 to 0x17; for example data
            // and busy set gives 0x15.
            byte ackMask = 0x10;

            ackMask = ackMask.BoolToBit(2, ackData);
            ackMask = ackMask.BoolToBit(1, ackPollData);
            ackMask = ackMask.BoolToBit(0, ackro);
            // Stays disabled after construction; the flags are kept only for ToString, while
            // Payload carries the actual setting.
            this.IsEnabled = false;
            this.lcd = ackData;
            this.bcu = ackPollData;
            this.busy = ackro;
            this.Payload = new[]
            {
                (byte)ackMask
            };
        }

        /// <summary>
        /// Returns a description of the command.
        /// The command byte is 0x10 with bit 2 = ACK DATA, bit 1 = ACK POLL and bit 0 = ACK BUSY.
        /// </summary>
        /// <returns>A description of the command.</returns>
        public override string ToString()
        {
            // The Data, Poll Data and Busy fields hold ackData, ackPollData and ackro in that
            // order.
            return string.Format("Acknowledge Information: Data = {0}, Poll Data = {1}, Busy = {2}", this.lcd, this.bcu, this.busy);
        }
    }
}
