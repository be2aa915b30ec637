/*
 * Shared static values: the mutable fields have no initializer, so they hold null or zero until
 * set; the constants are two limits and one-byte flags.
 */
namespace TaldaLor.USB.LLD
{
    internal static class Constants
    {
        public static int[] Table;
        public static int FirstValue;
        public static int SecondValue;
        public static int ThirdValue;
        public static string Text;
        public static long LongValue;
        public static int FourthValue;
        public static int FifthValue;
        public const int FirstLimit = 53;
        public const int SecondLimit = 61;
        public const byte OnByte = 1;
        public const byte OffByte = 0;
        public const byte BitCount = 8;
        public static byte[] Bytes;
    }
}
