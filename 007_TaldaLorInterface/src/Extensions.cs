/*
 * Turns bytes into hex text and parses hex text back into bytes.
 */
namespace TaldaLor.Interface
{
    using System;
    using System.Globalization;

    public static partial class Extensions
    {
        public static string GetString(this byte[] data)
        {
            // BitConverter.ToString gives uppercase pairs joined by hyphens, such as "0A-FF".
            return data is null ? string.Empty : BitConverter.ToString(data);
        }

        /// <summary>
        /// The input must be plain hex digits with no separators and an even length. For example,
        /// "0AFF" gives {0x0A, 0xFF}.
        /// </summary>
        public static byte[] StringToHexBytes(this string data)
        {
            if (string.IsNullOrEmpty(data))
                return new byte[0];

            var index = 0;
            var byteIndex = 0;
            var returnValue = new byte[data.Length / 2];
            var character = string.Empty;

            for(; index < data.Length;)
            {
                // Each pass reads the next two characters as one byte.
                character = data.Substring(index, 2);
                returnValue[byteIndex++] = byte.Parse(character, NumberStyles.HexNumber);
                index += 2;
            }

            return returnValue;
        }

    }
}
