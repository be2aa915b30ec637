using TaldaLor.Interface;

namespace TaldaLor.TP.LLD.Commands
{
    /// <summary>
    /// Deactivates the busy bit.
    /// </summary>
    internal class ResetBusyModeCommand : BaseCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResetBusyModeCommand" /> class.
        /// </summary>
        public ResetBusyModeCommand()
        {
            // Single fixed byte 0x1A that undoes ActivateBusyModeCommand's 0x16.
            this.IsEnabled = false;
            this.Payload = new[] { (byte)0x1A };
        }

        /// <summary>
        /// Returns a description of the command.
        /// </summary>
        /// <returns>A description of the command.</returns>
        public override string ToString()
        {
            return "Reset USB Busy Mode";
        }
    }
}
