/*
 * Chooses how to build connection request information from a byte block. It checks that the
 * declared length in the first byte does not exceed the array, then switches on the connection
 * type in the second byte. Tunnelling requests are decoded from the full array, and device
 * management requests become a new empty object; other types are logged and return null.
 */
namespace TaldaLor.IP.Interface.ProtocolData.CRI
{
    using TaldaLor.Common.Utils.CommonLogging;
    using System;
    internal class ConnectionRequestInformationParser
    {

        internal static ConnectionRequestInformation TryParse(byte[] data)
        {
            LogManagerFactory logger = LogManager.GetLogger<ConnectionRequestInformationParser>();

            ushort index = 0;
            // A null array, or one shorter than two bytes, throws on indexing; nothing here
            // catches it.
            int length = data[index];
            index += 1;
            // A declared length smaller than the array is accepted; only an overlong one is
            // refused.
            bool wrongSize = length > data.Length;
            if (wrongSize)
            {
                logger.Warn(Strings.WarnInvalidConnectionRequestInformation1, BitConverter.ToString(data));
                return null;
            }
            ConnectionType connectionType = (ConnectionType)data[index];
            index += 1;

            ConnectionRequestInformation knxConnectionRequestInformation = null;
            switch (connectionType)
            {
                case ConnectionType.TunnellingConnection:
                    // The decoder receives the whole array, starting with the length byte.
                    knxConnectionRequestInformation = TunnellingConnectionRequestInformation.Decode(data);
                    break;
                case ConnectionType.DeviceManagementConnection:
                    // No further bytes are read for this type, so any extra bytes after the type
                    // are ignored.
                    knxConnectionRequestInformation = new DeviceManagementConnectionRequestInformation();
                    break;
                default:
                    logger.Warn(Strings.WarnConnectionTypeIsUnsupported, connectionType);
                    return null;
            }
            return knxConnectionRequestInformation;
        }
    }
}
