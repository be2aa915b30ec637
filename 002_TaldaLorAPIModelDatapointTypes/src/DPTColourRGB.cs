/*
 * Reads and writes a 24-bit RGB colour datapoint backed by a DPTColourRGBType value. GetData
 * returns that value's four-byte array, whose first byte is zero, and HandleTelegram takes the
 * same layout back: it checks the payload length against GetDataLength, rejects a nonzero first
 * byte, then builds a new value from bytes 1 to 3 and stores it through SetValue.
 */
using System;
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// 232: ColourRGB
    /// </summary>
    public class DPTColourRGB : Templates.StructuredDPT<DPTColourRGBType>
    {
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<DPTColourRGB>();

        /// <summary>
        /// 24bit (RGB - 3 byte)
        /// </summary>
        private const int DataLengthBit = 24;

        public DPTColourRGB()
        {
            ID = "232.600";
            Name = "DPT_Colour_RGB";
            DataLengthInBits = DataLengthBit;
            Value = new DPTColourRGBType();
        }

        public override byte[] GetData()
        {
            var result = GetValue().ToArray();

            return result;
        }

        public override bool HandleTelegram(byte[] payload)
        {
            bool result = false;

            var payloadIsValid = payload.Length == GetDataLength();
            if (payloadIsValid)
            {
                // A nonzero first byte returns false before any value is built or passed to
                // SetValue.
                if (payload[0] > 0)
                {
                    Logger.Warn("Payload contains unsupported bytes {0} -> {1} Byte expected!", payload[0], 0);
                    return false;
                }

                // Fills a fresh instance from payload indexes 1 to 3; SetValue's result becomes
                // the method's return value.
                var enumTypeTemp = new DPTColourRGBType();
                enumTypeTemp.CreateFromArray(payload);
                result = SetValue(enumTypeTemp);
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
