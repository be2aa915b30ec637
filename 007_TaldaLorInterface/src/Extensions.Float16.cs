/*
 * Packs a double into two bytes and back. The value is scaled by 100, then halved until it fits a
 * signed 12-bit mantissa, and the halving count travels in bits 3–6 of the high byte.
 */
using System;

namespace TaldaLor.Interface
{
    public static partial class Extensions
   {
        public static byte[] EncodeF16(this double source)
        {
            var value = source * 100;
            var threeBits = 0;

            while (value < -0x0800 || value > 0x07FF)
            {
                value /= 2;
                threeBits++;
            }

            // The value truncates toward zero. For 12.34 this gives 1234 = 0x4D2, so the bytes are
            // {0x04, 0xD2}.
            var exponent = (int)Math.Truncate(value);

            var firstByte = (byte)exponent;
            // Bit 7 holds the mantissa sign (bit 11), bits 3–6 hold the halving count, and bits
            // 0–2 hold mantissa bits 8–10.
            var secondByte = (byte)((((exponent >> 11) & 1) << 7) | (threeBits << 3) | ((exponent >> 8) & 7));

            return new byte[]
            {
                secondByte,
                firstByte
            };
        }

        public static double DecodeF16(this byte[] source)
        {
            var threeBits = 0;

            int rawValue = ((source[0] >> 7) << 3 | (source[0] & 7)) << 8 | source[1];
            // A set bit 11 sign-extends the value. 0xF6A becomes -150.
            int value = rawValue >> 11 != 0 ? ~0x07FF | rawValue : rawValue;

            threeBits = (source[0] >> 3) & 15;
            var returnValue = 0.01 * value * Math.Pow(2.0, threeBits);

            return returnValue;
        }

    }
}
