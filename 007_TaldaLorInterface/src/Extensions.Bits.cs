/*
 * Bit-level helpers for a single byte, where position 0 is the least significant bit. They read,
 * set, clear and pack bits for flag and field handling. The helpers return new values and never
 * change their input.
 */
namespace TaldaLor.Interface
{
    public static partial class Extensions
    {
        public static int BitIntValue(this byte b, int position)
            => (b >> position) & 1;

        /// <summary>
        /// Gives the same test as BitIntValue, but as a bool.
        /// </summary>
        public static bool BitBoolValue(this byte b, int position)
            => ((b >> position) & 1) != 0;

        /// <summary>
        /// Only a value of exactly 1 sets the bit; any other int, such as 2, clears it.
        /// </summary>
        public static byte IntToBit(this byte b, int position, int value)
            => value == 1 ? (byte)(b | (1 << position)) : (byte)(b & ~(1 << position));

        public static byte BoolToBit(this byte b, int position, bool value)
            => value ? (byte)(b | (1 << position)) : (byte)(b & ~(1 << position));

        /// <summary>
        /// ORs only, so any bits already set under the field stay set, and a value wider than the
        /// field spills into higher bits.
        /// </summary>
        public static byte AddBitsToByte(this byte b, int index, int value)
            => (byte)(b | (value << index));

        /// <summary>
        /// The mask keeps the low length bits, so length 3 gives 0x07. For example, b=0xB4, index 2
        /// gives 0x2D &amp; 0x07 = 5.
        /// </summary>
        public static int GetBitsValue(this byte b, int index, int length)
            => (b >> index) & (0xFF >> (8 - length));

        /// <summary>
        /// Returns true only if every listed bit is zero, and also when no indexes are passed.
        /// </summary>
        public static bool CheckReservedBits(this byte b, params int[] index)
        {
            var value = false;

            for(var i = 0; i < index.Length; i += 1)
            {
                value = b.BitBoolValue(index[i]);

                if (value)
                    return false;
            }

            return true;
        }

        public static byte ClearBits(this byte b, params int[] index)
        {
            var returnValue = b;

            for(var i = 0; i < index.Length; i += 1)
                returnValue = (byte)(returnValue & ~(1 << index[i]));

            return returnValue;
        }

    }
}
