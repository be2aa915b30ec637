namespace TaldaLor.IP.Interface.ProtocolData.CRI
{
    public class DeviceManagementConnectionRequestInformation : ConnectionRequestInformation
    {
        /// <summary>
        /// Defines the length of the device management connection response information data block
        /// </summary>
        private const byte DEVICE_MANAGEMENT_CONNECTION_RESPONSE_INFORMATION_DATA_BLOCK_LENGTH = 2;
        
        /// <summary>
        /// Encodes the service specific part of the connection request package to it's byte array representing the package.
        /// </summary>
        /// <returns>
        /// Byte array representing the current <see cref="DeviceManagementConnectionRequestInformation" /> class.
        /// </returns>
        internal override byte[] Encode()
        {
            // The block is only the two-byte header, length and connection type, with no
            // service-specific data after it. Decoding creates the same object without reading any
            // further bytes.
            var ip4Tunneling = new byte[DEVICE_MANAGEMENT_CONNECTION_RESPONSE_INFORMATION_DATA_BLOCK_LENGTH];

            var arrayPosition = 0;

            ip4Tunneling[arrayPosition++] = DEVICE_MANAGEMENT_CONNECTION_RESPONSE_INFORMATION_DATA_BLOCK_LENGTH;
            ip4Tunneling[arrayPosition++] = (byte)ConnectionType.DeviceManagementConnection;

            return ip4Tunneling;
        }
    }
}
