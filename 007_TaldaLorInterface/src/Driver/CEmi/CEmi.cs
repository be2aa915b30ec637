/*
 * Builds small fixed-size byte fields for cEMI frames: two-byte control-field constants, a
 * two-byte interface object type, and a two-byte word that packs an element count together with a
 * start index.
 */
using TaldaLor.Interface.Driver.CEmi.Message;

namespace TaldaLor.Interface.Driver.CEmi
{
    public static class ApplicationLayerControlField
    {
        public static byte[] None = new byte[2];

        public static byte[] PropertyValueRead;

        public static byte[] PropertyValueResponse;

        static ApplicationLayerControlField()
        {
            PropertyValueRead = new byte[] { 0x00, 0x40 };
            PropertyValueResponse = new byte[] { 0x00, 0xC0 };
        }
    }

    public static class CEmiHelper
    {
        public const byte DefaultObjectInstance = 0x01;

        public static byte[] EncodeInterfaceObjectType(CEmiObjectType objectType)
        {
            byte[] data = new byte[2];

            data[1] = (byte)objectType;

            return data;
        }

        public static byte[] EncodeNumberOfElementsAndStartIndex(int numberOfElements, int startIndex)
        {
            var payload = new byte[2];

            // The count fills the top four bits, so only values 0 to 15 survive the byte cast; for
            // example, 1 element at start index 0x123 gives the bytes 0x11 and 0x23.
            payload[0] = (byte)(numberOfElements << 4);
            payload[0] |= (byte)(startIndex >> 8 & 0x0F);
            payload[1] = (byte)(startIndex & 0xFF);

            return payload;
        }
    }
}
