/*
 * Builds the command that sets an individual address: the constructor rejects null, encodes the
 * address once and puts its first two encoded bytes after a length byte in a payload of
 * TLData.Length bytes.
 */
using System;

namespace TaldaLor.TP.LLD.Commands
{
    using TaldaLor.Interface.Driver;

    internal class SetAddressCommand : BaseCommand
    {
        internal IndividualAddress address;

        public SetAddressCommand(IndividualAddress address) : base()
        {
            // validate data
            if (address == null) throw new ArgumentNullException(nameof(address));
            IsEnabled = false;
            this.address = address;

            // encode telegram
            var encodedData = address.EncodeAddress();

            // create wrapped command
            Payload = new byte[TLData.Length];
            // The first byte holds the payload size minus two, and any bytes after index 2 stay
            // zero.
            Payload[0] = (byte)(TLData.Length - 2);
            Payload[1] = encodedData[0];
            Payload[2] = encodedData[1];
        }

        public override string ToString() => string.Format("Set address: {0}", this.address.ToString());
    }
}
