/*
 * Holds one RGB colour and maps it to and from a byte array in which index 0 is zero and R, G, B
 * sit at indexes 1, 2, 3.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// ColourRGB Type (3-octet unsigned value)
    /// </summary>
    public class DPTColourRGBType
    {
        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        internal byte[] ToArray()
        {
            byte[] result = new byte[4];
            result[3] = B;
            result[1] = R;
            result[2] = G;
            return result;
        }

        /// <summary>
        /// Reads only indexes 1 to 3, so the array needs at least four elements; index 0 is
        /// ignored.
        /// </summary>
        internal void CreateFromArray(byte[] bytes)
        {
            B = bytes[3];
            R = bytes[1];
            G = bytes[2];
        }
    }
}
