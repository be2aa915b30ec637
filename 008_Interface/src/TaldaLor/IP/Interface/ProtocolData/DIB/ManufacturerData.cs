using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.IP.Interface.ProtocolData.DIB
{
    /// <summary>
    /// This DIB structure describes the knxnetip manufacturer service in detail
    /// </summary>
    public class ManufacturerData
    {
        /// <summary>
        /// Defines the length of the DIB.
        /// </summary>
        private const int SERVICE_FAMILY_DIB_LENGTH = 10;

        /// <summary>
        /// Defines the length of the manufacturer specific data without the port number.
        /// </summary>
        private const int SERVICE_FAMILY_VERSION_LENGTH = 4;

        /// <summary>
        /// Stores the <see cref="ManufacturerID"/>.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte[] _manufacturerID;

        /// <summary>
        /// Stores the <see cref="Address"/>.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IPAddress _address;

        /// <summary>
        /// Stores the <see cref="PortNumber"/>.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _portNumber;

        /// <summary>
        /// Gets or sets the manufacturer code identifier.
        /// </summary>
        public byte[] ManufacturerID { get => _manufacturerID; set => _manufacturerID = value; }

        /// <summary>
        /// Gets or sets the ip address.
        /// </summary>
        public IPAddress Address { get => _address; set => _address = value; }

        /// <summary>
        /// Gets or sets the port number.
        /// </summary>
        public int PortNumber { get => _portNumber; set => _portNumber = value; }

        /// <summary>
        /// Converts the provided byte array to its DIB text class representation.
        /// </summary>
        /// <param name="byteArray">The byte array.</param>
        /// <returns>
        /// Instance of <see cref="ManufacturerData" /> class, <see langword="null" /> if the byte array does not contain valid manufacturer data.
        /// </returns>
        internal static ManufacturerData Decode(byte[] byteArray)
        {
            // The block is fixed at ten bytes: length byte, description byte, two-byte
            // manufacturer code, four IPv4 address bytes and a two-byte big-endian port. The first
            // byte must repeat that length, so a block whose length byte disagrees is refused even
            // when the array itself has ten bytes.
            var arrayPosition = 0;
            if (byteArray.Length != SERVICE_FAMILY_DIB_LENGTH || byteArray[arrayPosition++] != SERVICE_FAMILY_DIB_LENGTH)
            {
                Log.Warn(NLogErrorMessages.DIB_MANUFACTURERDATA_PARSE_FROM_DIBLENGTH, BitConverter.ToString(byteArray));
                return null;
            }

            // Both this check and the length check advance the position as a side effect, so their
            // order matters: after them the position is two, at the manufacturer code.
            if (byteArray[arrayPosition++] != Constants.DescriptionLength)
            {
                Log.Warn(NLogErrorMessages.DIB_MANUFACTURERDATA_PARSE_FROM_NULL, BitConverter.ToString(byteArray));
                return null;
            }

            var manufacturerData = new ManufacturerData();
            manufacturerData.ManufacturerID = new byte[2];

            Array.Copy(byteArray, arrayPosition, manufacturerData.ManufacturerID, 0, 2);
            arrayPosition += 2;
            // Only blocks that carry the expected manufacturer code are accepted; any other code
            // is logged and yields null.
            var manufacturerCodeEqualsTaldaLor = manufacturerData.ManufacturerID.SequenceEqual(Constants.TALDALOR_MANUFACTURER_CODE);
            if (!manufacturerCodeEqualsTaldaLor)
            {
                Log.Warn(NLogErrorMessages.DIB_MANUFACTURERDATA_PARSE_FROM_MANUFACTURERID, BitConverter.ToString(byteArray));
                return null;
            }

            // Four bytes always build an IPv4 address here, since the fixed length leaves exactly
            // four bytes before the port.
            manufacturerData.Address = new IPAddress(byteArray.Skip(arrayPosition).Take(4).ToArray());
            arrayPosition += 4;
            // The port is read high byte first, e.g. bytes 0x0E 0x57 give 14 * 256 + 87 = 3671.
            // The operands are read left to right, so the high byte comes before the low one.
            manufacturerData.PortNumber = (byteArray[arrayPosition++] << 8) + byteArray[arrayPosition++];
                        
            return manufacturerData;
        }

        /// <summary>
        /// Encodes the DIB manufacturer data class to it's byte array representation.
        /// </summary>
        /// <returns>
        /// Byte array representing the current DIB class.
        /// </returns>
        internal byte[] Encode()
        {
            // The encoder writes the constant manufacturer code and never copies ManufacturerID,
            // so a decoded and re-encoded block always carries the expected code.
            var knxIPContentArray = new byte[SERVICE_FAMILY_DIB_LENGTH];

            var arrayPosition = 0;
            knxIPContentArray[arrayPosition++] = SERVICE_FAMILY_DIB_LENGTH;
            knxIPContentArray[arrayPosition++] = Constants.DescriptionLength;
            Array.Copy(Constants.TALDALOR_MANUFACTURER_CODE, 0, knxIPContentArray, arrayPosition, 2);
            arrayPosition += 2;

            // The copy length follows the address bytes, so only a four-byte IPv4 address fits; a
            // sixteen-byte IPv6 address does not fit into the ten-byte block and makes Array.Copy
            // throw.
            var byteArrayIP = Address.GetAddressBytes();
            Array.Copy(byteArrayIP, 0, knxIPContentArray, arrayPosition, byteArrayIP.Length);
            arrayPosition += byteArrayIP.Length;

            // Only the low sixteen bits of the port are written, high byte first; larger values
            // lose their upper bits.
            knxIPContentArray[arrayPosition++] = (byte)(PortNumber >> 8);
            knxIPContentArray[arrayPosition++] = (byte)(PortNumber & 0xFF);

            return knxIPContentArray;
        }

        private static readonly LogManagerFactory Log = LogManager.GetLogger<ManufacturerData>();
    }
}
