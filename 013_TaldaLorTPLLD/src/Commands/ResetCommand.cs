using TaldaLor.Interface;

namespace TaldaLor.TP.LLD.Commands
{
    /// <summary>
    /// Reset of TP-UART
    /// </summary>
    internal class ResetCommand : BaseCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ResetCommand" /> class.
        /// </summary>
        public ResetCommand()
        {
            // Created enabled, like ProductIDCommand; it sends the single byte 0x01.
            this.IsEnabled = true;
            this.Payload = new[] { (byte)0x01 };
        }

        /// <summary>
        /// Returns a description of the command.
        /// </summary>
        /// <returns>A description of the command.</returns>
        public override string ToString()
        {
            return "Reset TP-UART";
        }
    }
}
