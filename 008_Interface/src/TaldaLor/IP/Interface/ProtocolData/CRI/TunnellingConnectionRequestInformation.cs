using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver;
using System;

namespace TaldaLor.IP.Interface.ProtocolData.CRI
{
    /// <summary>
    /// For Tunnelling Connection Type, the CRI shall be a CRI Tunnelling Connection Request Information structure.
    /// </summary>
    public class TunnellingConnectionRequestInformation : ConnectionRequestInformation
    {
        /// <summary>
        /// Value of the first byte in every encoded block: the block states its own length, so it
        /// must equal the array size of 4.
        /// </summary>
        private const byte _structureLength = 4;
        private static readonly LogManagerFactory _iLogManager = LogManager.GetLogger<TunnellingConnectionRequestInformation>();

        /// <summary>
        /// Stays LinkLayer unless set; FromBytes overwrites it only after the byte is checked
        /// against TunnellingLayer.
        /// </summary>
        internal TunnellingLayer Layer { get; set; } = TunnellingLayer.LinkLayer; //default value;
        /// <summary>
        /// Constructor
        /// </summary>
        public TunnellingConnectionRequestInformation() { }

        /// <summary>
        /// Encode this object to get a 4 byte array
        /// </summary>
        /// <returns>the 4 byte array</returns>
        internal override byte[] Encode()
        {
            byte[] data = new byte[_structureLength];

            uint offset = 0;
            data[offset++] = _structureLength;
            data[offset++] = ((byte)ConnectionType.TunnellingConnection);
            data[offset++] = ((byte)Layer);
            // Fourth byte is always written as zero; changing _structureLength without changing
            // these writes breaks the layout.
            data[offset++] = 0x00;

            return data;
        }

        /// <summary>
        /// Decodes a byte array to a TunnellingConnectionRequestInformation structure
        /// </summary>
        /// <param name="data">byte array containing the tunnelling CRI</param>
        /// <returns>if succeeds an instance of type TunnellingConnectionRequestInformation otherwise null</returns>
        internal static ConnectionRequestInformation FromBytes(byte[] data)
        {
            TunnellingConnectionRequestInformation? result = new TunnellingConnectionRequestInformation();

            uint offset = 0;

            // The length byte is checked before the type byte; on either mismatch the method
            // returns null rather than throwing. An array shorter than three bytes throws
            // IndexOutOfRangeException.
            if (data[offset++] != _structureLength || data[offset++] != (byte)ConnectionType.TunnellingConnection)
            {
                _iLogManager.Warn("TunnellingConnection DCRI: {0}", BitConverter.ToString(data));
                result = null;
            }
            else if (!Enum.IsDefined(typeof(TunnellingLayer), data[offset]))
            {
                _iLogManager.Warn("TunnellingConnection DCRI: {0}", BitConverter.ToString(data));
                result = null;
            }
            else
            {
                // The fourth byte is not read, so any value there is accepted.
                result.Layer = (TunnellingLayer)data[offset++];
            }

            return result;
        }
        /// <summary>
        /// Literal description of this object
        /// </summary>
        /// <returns>the literal value</returns>
        public override string ToString()
        {
            return String.Format("KNX: {0}", Layer);
        }
    }
}
