/*
 * Holds a 16-bit time period and a percentage and converts them to and from a 4-byte buffer. Byte
 * 0 is left zero, bytes 1-2 carry TimePeriod in big-endian order, and byte 3 carries the
 * percentage scaled to 0..255.
 */
using System;
using TaldaLor.Common.Utils;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.Templates
{
    public class DPTU16U8Type
    {
        private const int MAX_RAW_VALUE = 255;
        private const int MAX_PERCENT = 100;

        public UInt16 TimePeriod { get; set; } = 0;

        public byte Percent { get; set; } = 0;

        public DPTU16U8Type()
        {
            TimePeriod = 0;
            Percent = 0;
        }

        internal byte[] ToValue()
        {
            var data = new byte[4];

            var timeByte = BitConverter.GetBytes(TimePeriod);

            switch (BitConverter.IsLittleEndian)
            {
                case true:
                    Array.Reverse(timeByte);
                    break;
                default:
                    break;
            }

            Array.Copy(timeByte, 0, data, 1, 2);

            // Scales 0..100 to 0..255 using decimal Math.Round, which rounds halves to even:
            // Percent 50 gives 12750/100 = 127.5, rounded to 128. A Percent above 100 yields more
            // than 255, which the decimal-to-byte cast rejects with OverflowException.
            data[3] = (byte)Math.Round((decimal)(Percent * MAX_RAW_VALUE)/MAX_PERCENT);

            return data;
        }

        internal void FromData(byte[] data)
        {
            var time = data.GetSubArray(1, 2);

            switch (BitConverter.IsLittleEndian)
            {
                case true:
                    Array.Reverse(time);
                    break;
                default:
                    break;
            }

            TimePeriod = BitConverter.ToUInt16(time, 0);

            // Inverse scaling: raw 128 gives 50.196, rounded to 50, and raw 255 gives 100, so
            // 0..255 maps back to 0..100.
            Percent = Convert.ToByte(Math.Round(data[3] * 100.0 / 255, 0));
        }
    }
}
