/*
 * Converts integers to big-endian byte arrays and reads them back from an offset in a larger
 * buffer. BitConverter follows host byte order, so each method reverses the bytes on little-endian
 * machines. Encoding and decoding then agree on any host, and the most significant byte always
 * comes first.
 */
using System;
using System.Linq;

namespace TaldaLor.Interface
{
    public static partial class Extensions
    {
        #region byte (Int16) array
        /// <summary>
        /// For example, 0x1234 encodes to {0x12, 0x34} on every host.
        /// </summary>
        public static byte[] Encode(this short source)
        {
            var returnValue = BitConverter.GetBytes(source);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(returnValue);

            return returnValue;
        }

        /// <summary>
        /// Reads the two bytes at startIndex and startIndex+1. Array.Copy throws if fewer than two
        /// bytes remain from startIndex.
        /// </summary>
        public static short DecodeInt16(this byte[] source, int startIndex)
        {
            var returnValue = new byte[2];

            // Copying into a scratch array first means the reversal below never reorders the
            // caller's buffer.
            Array.Copy(source, startIndex, returnValue, 0, 2);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(returnValue);

            return BitConverter.ToInt16(returnValue, 0);
        }
        #endregion // byte (Int16) array

        #region byte (UInt16) array
        public static byte[] Encode(this ushort source)
        {
            var returnValue = BitConverter.GetBytes(source);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(returnValue);

            return returnValue;
        }

        /// <summary>
        /// This works like DecodeInt16 but returns unsigned, so {0xFF, 0xFF} gives 65535 instead of
        /// -1.
        /// </summary>
        public static ushort DecodeUInt16(this byte[] source, int startIndex)
        {
            var returnValue = new byte[2];

            Array.Copy(source, startIndex, returnValue, 0, 2);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(returnValue);

            return BitConverter.ToUInt16(returnValue, 0);
        }
        #endregion // byte (UInt16) array

        #region byte (Int32) array
        public static byte[] Encode(this int source)
        {
            var returnValue = BitConverter.GetBytes(source);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(returnValue);

            return returnValue;
        }

        /// <summary>
        /// Reads four bytes from startIndex, most significant first. For example, {0x00, 0x00,
        /// 0x01, 0x00} gives 256.
        /// </summary>
        public static int DecodeInt32(this byte[] source, int startIndex)
        {
            var returnValue = new byte[4];

            Array.Copy(source, startIndex, returnValue, 0, 4);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(returnValue);

            return BitConverter.ToInt32(returnValue, 0);
        }
        #endregion // byte (Int32) array

        #region byte (UInt32) array
        public static byte[] Encode(this uint source)
        {
            var returnValue = BitConverter.GetBytes(source);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(returnValue);

            return returnValue;
        }

        /// <summary>
        /// This is the unsigned four-byte counterpart of DecodeInt32.
        /// </summary>
        public static uint DecodeUInt32(this byte[] source, int startIndex)
        {
            var returnValue = new byte[4];

            Array.Copy(source, startIndex, returnValue, 0, 4);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(returnValue);

            return BitConverter.ToUInt32(returnValue, 0);
        }
        #endregion // byte (UInt32) array

        #region byte (UInt64) array
        /// <summary>
        /// Produces eight bytes, most significant first.
        /// </summary>
        public static byte[] Encode(this ulong source)
        {
            var returnValue = BitConverter.GetBytes(source);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(returnValue);

            return returnValue;
        }

        /// <summary>
        /// Reads eight bytes from startIndex and applies the same copy-then-reverse step as the
        /// narrower decoders.
        /// </summary>
        public static ulong DecodeUInt64(this byte[] source, int startIndex)
        {
            var returnValue = new byte[8];

            Array.Copy(source, startIndex, returnValue, 0, 8);

            if (BitConverter.IsLittleEndian)
                Array.Reverse(returnValue);

            return BitConverter.ToUInt64(returnValue, 0);
        }
        #endregion // byte (UInt64) array
    }
}
