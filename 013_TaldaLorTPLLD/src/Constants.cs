/*
 * Holds shared static values, each null or zero until assigned.
 */
namespace TaldaLor.TP.LLD
{
    internal static class Constants
    {
        public static long Ticks;

        public static byte[] KeyMaterial;

        public static int[] ChecksumTable;

        public static byte[] Salt;

        public static byte[] Nonce;
    }
}
