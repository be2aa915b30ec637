using TaldaLor.Interface;

namespace TaldaLor.TP.LLD.Commands
{
    /// <summary>
    /// Activate the busy bit mode.
    /// </summary>
    internal class ActivateBusyModeCommand : BaseCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivateBusyModeCommand" /> class.
        /// </summary>
        public ActivateBusyModeCommand()
        {
            // Single fixed byte 0x16; its counterpart, ResetBusyModeCommand, sends 0x1A.
            this.IsEnabled = false;
            this.Payload = new[] { (byte)0x16 };
        }

        /// <summary>
        /// Returns a description of the command.
        /// </summary>
        /// <returns>A description of the command.</returns>
        public override string ToString()
        {
            return "Activate USB Busy Mode";
        }
    }
}
