/*
 * Converts the 4-byte tunnelling connection response block to and from bytes. The block holds a
 * length byte, a connection type byte, then the server's individual address. FromBytes checks the
 * two header bytes and parses the address from what follows. ToBytes writes the same layout back,
 * so a block that is read and then rewritten keeps its structure.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver;
using System;
using TaldaLor.IP.Interface.ProtocolData.CRI;
using System.Linq;

namespace TaldaLor.IP.Interface.ProtocolData.CRD
{
    /// <summary>
    /// Connection Response Data Block for the knx interface tunnelling
    /// </summary>
    public class TunnellingConnectionResponseData : ConnectionResponseData
    {
        private static readonly LogManagerFactory _iLogManager = LogManager.GetLogger<TunnellingConnectionResponseData>();
        private const byte _structureLength = 4;
        /// <summary>
        /// (IA) of the KNXnet/IP Server Device
        /// </summary>
        public IndividualAddress IndividualAddress { get; set; }
        internal static ConnectionResponseData FromBytes(byte[] data)
        {
            TunnellingConnectionResponseData? result = new TunnellingConnectionResponseData();

            var offset = 0;

            // Each check advances offset, so on success offset is 2 and points at the address.
            // Because of the || short-circuit, a wrong length byte leaves the type byte unread.
            if (data[offset++] != _structureLength || data[offset++] != (byte)ConnectionType.TunnellingConnection)
            {
                _iLogManager.Warn("TunnellingConnection DCRI: {0}", BitConverter.ToString(data));
                result = null;
            }
            else
            {
                // Constants.SearchRequestFlags sets how many bytes are taken after the header.
                // Take stops early if the array is shorter.
                result.IndividualAddress = IndividualAddress.Parse(data.Skip(offset).Take(Constants.SearchRequestFlags).ToArray());
            }

            return result;
        }

        internal override byte[] ToBytes()
        {
            byte[] data = new byte[_structureLength];
            uint offset = 0;
            data[offset++] = _structureLength;
            data[offset++] = (byte)ConnectionType.TunnellingConnection;
            // Only the first two bytes of the encoded address are copied, into positions 2 and 3.
            var individualAddressCodedAsByte = IndividualAddress.EncodeAddress();
            data[offset++] = (individualAddressCodedAsByte[0]);
            data[offset++] = (individualAddressCodedAsByte[1]);

            return data;
        }
        /// <summary>
        /// Literal description of this object
        /// </summary>
        /// <returns>the literal value</returns>
        public override string ToString()
        {
            return $"IndividualAddress: {IndividualAddress}";
        }
    }
}
