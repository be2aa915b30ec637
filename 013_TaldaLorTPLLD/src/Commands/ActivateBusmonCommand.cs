using TaldaLor.Interface;

namespace TaldaLor.TP.LLD.Commands
{
    /// <summary>
    /// Activate the TP-UART busmonitor mode.
    /// </summary>
    internal class ActivateBusmonCommand : BaseCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivateBusmonCommand" /> class.
        /// </summary>
        public ActivateBusmonCommand()
        {
            // One byte with no arguments; the command starts disabled, like most commands in this
            // folder apart from reset and product ID.
            this.IsEnabled = false;
            this.Payload = new[] { (byte)0x05 };
        }

        /// <summary>
        /// Returns a description of the command.
        /// </summary>
        /// <returns>A description of the command.</returns>
        public override string ToString()
        {
            return "Activate Busmon Command";
        }
    }
}
