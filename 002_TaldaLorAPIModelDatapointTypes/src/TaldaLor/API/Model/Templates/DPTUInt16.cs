/*
 * Converts a 16-bit unsigned datapoint between a double value and a three-byte frame, which is a
 * zero byte followed by the scaled value in big-endian order. GetData multiplies the value by
 * factor before packing it. HandleTelegram unpacks a frame and divides by the same factor.
 * ValidateValue bounds the unscaled value by limits.
 */
using System;
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.Templates
{
    public abstract class DPTUInt16 : API.Model.Templates.SimpleDPT<double>
    {
        static readonly LogManagerFactory log = LogManager.GetLogger<DPTUInt16>();
        public static string[] AVAILABLE_IDS = new[] { "7.001", "7.002", "7.004", "7.010", "7.011", "7.012", "7.013", "7.021", "7.600", "7.601", "7.602", "7.603", "7.604", "7.010.1000", "14.007", "8.012", "14.077", "14.056", "9.600", "19.100", "14.004", "14.001", "13.010", "14.006", "14.005" };

        DPTUInt16()
        {
        }

        const int size = 16;
        float factor;
        ValueLimit limits;

        public DPTUInt16(String id, String name, float factor, ValueLimit limits)
        {
            // For an id outside AVAILABLE_IDS, the constructor logs the id and returns early, so
            // ID, Name, factor, limits and DataLengthInBits keep their defaults.
            if (!AVAILABLE_IDS.Contains(id))
            {
                log.Error(Resource.GetResource("NotSupportedDpt"), id);
                return;
            }
            ID = id;
            Name = name;
            this.factor = factor;
            this.limits = limits;
            DataLengthInBits = (ushort)size;
            Value = 0.0;
        }

        public override byte[] GetData()
        {
            // Convert.ToUInt16 rounds to the nearest integer and throws OverflowException outside
            // 0..65535. For example, a value of 25.5 with a factor of 10 gives 255.
            var result = BitConverter.GetBytes(Convert.ToUInt16(GetValue() * factor));
            // The frame is big-endian, so bytes are reversed on little-endian hosts. 255 becomes
            // 0x00 0xFF, and after the prepended zero the frame reads 0x00 0x00 0xFF.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(result);
            return result.PrependByteArray(0);
        }

        public override bool HandleTelegram(byte[] payload)
        {
            var changed = false;
            if (payload.Length != GetDataLength())
                log.Warn(Resource.GetResource("InvalidByteCount"), payload.Length, GetDataLength());
            else
            {
                // Payload byte 0 is not important for APCI value
                if (payload[0] > 0)
                    log.Warn(Resource.GetResource("InvalidSubsequentByte"), payload[0], 0);
                else
                {
                    // Payload starts from byte 1
                    var bytes = payload.GetSubArray(1, payload.Length - 1);
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse(bytes);
                    // This is the inverse of GetData: 0x00 0xFF reads as 255, and dividing by a
                    // factor of 10 gives 25.5.
                    changed = SetValue(BitConverter.ToUInt16(bytes, 0) / factor);
                }
            }
            return changed;
        }

        internal override bool ValidateValue(Double value)
        {
            return !(value < limits.MinValue || value > limits.MaxValue);
        }
    }
}
