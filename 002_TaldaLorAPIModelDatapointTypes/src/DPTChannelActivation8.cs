using System;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Channel Activation [8x1] (2-octet unsigned value)
    /// </summary>
    /// <remarks>
    /// Please nore: "0" in the MSB -> NOT used in TaldaLor -> used internally for channels with "unknown" status
    /// </remarks>
    public class DPTChannelActivation8 : StructuredDPT<DPTChannelActivation8Type>
    {
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<DPTChannelActivation8>();

        /// <summary>
        /// There are eight channel bits, one per channel.
        /// </summary>
        private const int DataLengthBit = 8;

        public DPTChannelActivation8()
        {
            ID = "125.100";
            Name = "DPT_BinaryValue";
            DataLengthInBits = DataLengthBit;
            Value = new DPTChannelActivation8Type();
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <returns></returns>
        public override byte[] GetData()
        {
            // The payload is two bytes. Byte 0 always stays 0, which is the only value
            // HandleTelegram accepts for it, and byte 1 holds the channel bits.
            var result = new byte[2];
            result[1] = GetValue().ToByte();

            return result;
        }

        /// <summary>
        /// Sets the data.
        /// </summary>
        /// <param name="payload"></param>
        /// <returns></returns>
        public override bool HandleTelegram(byte[] payload)
        {
            bool result = false;

            // The length is checked before payload[0] and payload[1] are indexed, so a short
            // payload is logged and rejected rather than read.
            bool payloadValid = payload.Length == GetDataLength();
            if (payloadValid)
            {
                // Any nonzero first byte rejects the whole telegram, and the current value is left
                // unchanged.
                if (payload[0] > 0)
                {
                    Logger.Warn("Payload contains unsupported byte {0} -> {1} expected!", payload[0], 0);
                    return false;
                }

                result = SetValue(DPTChannelActivation8Type.Convert(payload[1]));
            }
            else
            {
                Logger.Warn("Payload length {0} does not match expected length {1}!", payload.Length, GetDataLength());
                result = false;
            }

            return result;
        }
    }
}
