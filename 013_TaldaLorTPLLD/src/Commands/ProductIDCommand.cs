using TaldaLor.Interface;

namespace TaldaLor.TP.LLD.Commands
{
    /// <summary>
    /// Request of product ID
    /// </summary>
    internal class ProductIDCommand : BaseCommand
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductIDCommand" /> class.
        /// </summary>
        public ProductIDCommand()
        {
            // One of only two commands here that start enabled; the other is ResetCommand.
            this.IsEnabled = true;
            this.Payload = new[] { (byte)0x03 };
        }

        /// <summary>
        /// Returns a description of the command.
        /// </summary>
        /// <returns>A description of the command.</returns>
        public override string ToString()
        {
            return "Request od Product ID";
        }
    }
}
