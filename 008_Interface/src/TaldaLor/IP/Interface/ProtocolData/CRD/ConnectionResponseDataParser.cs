/*
 * Chooses the decoder for a connection response data block. It checks that the declared length in
 * the first byte does not exceed the array, then switches on the connection type in the second
 * byte. Device management and tunnelling blocks are decoded from the full array; any other type is
 * logged and returns null.
 */
namespace TaldaLor.IP.Interface.ProtocolData.CRD
{
    using TaldaLor.Common.Utils.CommonLogging;
    using TaldaLor.IP.Interface.ProtocolData.CRI;
    using System;
    internal class ConnectionResponseDataParser
    {

        internal static ConnectionResponseData TryParse(byte[] data)
        {
            LogManagerFactory logger = LogManager.GetLogger<ConnectionResponseDataParser>();

            ushort index = 0;
            // Needs a non-null array with at least two bytes; otherwise indexing throws, and
            // nothing here catches it.
            int length = data[index];
            index += 1;
            // Only a declared length larger than the array is rejected; a smaller one passes (for
            // example, length 2 in an 8-byte array).
            bool wrongSize = length > data.Length;
            if (wrongSize)
            {
                logger.Warn(Strings.WarnInvalidConnectionResponseData1, BitConverter.ToString(data));
                return null;
            }
            // The cast accepts any byte value, so unknown types reach the default branch.
            ConnectionType connectionType = (ConnectionType)data[index];
            index += 1;

            ConnectionResponseData knxConnectionResponseData = null;
            switch (connectionType)
            {
                case ConnectionType.DeviceManagementConnection:
                    // The decoders get the whole array, including the length and type bytes, not a
                    // slice starting at index.
                    knxConnectionResponseData = DeviceManagementConnectionResponseData.Decode(data);
                    break;
                case ConnectionType.TunnellingConnection:
                    knxConnectionResponseData = TunnellingConnectionResponseData.Decode(data);
                    break;
                default:
                    logger.Warn(Strings.WarnConnectionTypeIsUnsupported, connectionType);
                    return null;
            }
            return knxConnectionResponseData;
        }
    }
}
