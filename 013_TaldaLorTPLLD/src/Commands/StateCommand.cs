/*
 * Builds the state request command: a one-byte payload holding TLData.Length, with IsEnabled set
 * true.
 */
namespace TaldaLor.TP.LLD.Commands
{
    internal class StateCommand : BaseCommand
    {
        public StateCommand() : base()
        {
            IsEnabled = true;

            // create wrapped command
            Payload = new byte[1];
            Payload[0] = (byte)TLData.Length;
        }

        public override string ToString() => "Request state";
    }
}
