namespace TaldaLor.Interface.Driver.BCU
{
    /// <summary>
    /// A memory address travels as two bytes, high byte first.
    /// </summary>
    public static class BcuMemoryMapExtension
    {
        public static BcuMemoryMap DecodeBcuMemoryMap(byte[] data)
            => (BcuMemoryMap)(data[0] << 8 | data[1]);

        public static byte[] Encode(this BcuMemoryMap address)
            => new[] { (byte)((int)address >> 8), (byte)address };
    }
}
