namespace TaldaLor.Common.GroupAddress
{
    public static partial class GroupAddressUtil
    {
        private static byte[] Handle3LevelGroupAddress(string[] groupAddressSegments)
        {
            // main/middle/sub: main in the top five bits, middle in the low three bits of the
            // first byte, sub in the second byte; "1/2/5" becomes 0x0A,0x05. Null when a part is
            // not an integer, like the single-number parser.
            if (!int.TryParse(groupAddressSegments[0], out int main) || !int.TryParse(groupAddressSegments[1], out int middle)
                || !int.TryParse(groupAddressSegments[2], out int sub))
                return null;

            return new[] { (byte)((main << 3) | (middle & 0x07)), (byte)sub };
        }

        private static byte[] Handle2LevelGroupAddress(string[] groupAddressSegments)
        {
            // main/sub with an 11-bit subgroup; "1/517" becomes 0x0A,0x05.
            if (!int.TryParse(groupAddressSegments[0], out int main) || !int.TryParse(groupAddressSegments[1], out int sub))
                return null;

            return new[] { (byte)((main << 3) | ((sub >> 8) & 0x07)), (byte)(sub & 0xff) };
        }
    }
}
