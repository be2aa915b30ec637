using TaldaLor.Interface;

namespace TaldaLor.TP.LLD.Commands
{
    /// <summary>
    /// Activation EIB LCC CRC
    /// </summary>
    internal class ActivateCRCCommand : BaseCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivateCRCCommand" /> class.
        /// </summary>
        public ActivateCRCCommand()
        {
            // Single fixed byte 0x17 with no parameters, created disabled.
            this.IsEnabled = false;
            this.Payload = new[] { (byte)0x17 };
        }

        /// <summary>
        /// Returns a description of the command.
        /// </summary>
        /// <returns>A description of the command.</returns>
        public override string ToString()
        {
            return "Activate CRC Command";
        }
    }
}
