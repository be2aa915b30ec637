/*
 * Builds new byte arrays by prepending, concatenating or slicing. Each result is a fresh array,
 * and the inputs are left untouched.
 */
using System;

namespace TaldaLor.Interface
{
    public static partial class Extensions
    {
        public static byte[] PrependByteArray(this byte[] source, byte prependByte)
        {
            var returnValue = new byte [source.Length + 1];

            // The source bytes shift up by one index, which leaves slot 0 free for the prepended
            // byte.
            Array.Copy(source, 0, returnValue, 1, source.Length);
            returnValue[0] = prependByte;

            return returnValue;
        }

        public static byte[] AppendByteArray(this byte[] source, byte[] additionalBytes)
        {
            byte[] returnValue = new byte[source.Length + additionalBytes.Length];

            Array.Copy(source, 0, returnValue, 0, source.Length);
            Array.Copy(additionalBytes, 0, returnValue, source.Length, additionalBytes.Length);

            return returnValue;
        }

        /// <summary>
        /// Array.Copy throws if startIndex plus length runs past the end of source.
        /// </summary>
        public static byte[] GetSubArray(this byte[] source, int startIndex, int length)
        {
            var returnValue = new byte[length];

            Array.Copy(source, startIndex, returnValue, 0, length);

            return returnValue;
        }
    }
}
