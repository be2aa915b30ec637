/*
 * Decodes a connection response data block from raw bytes. The first byte gives the block length
 * and the second the connection type, which picks the device management or tunnelling decoder.
 * Input shorter than its length byte, or with an unsupported type, is logged and gives null.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.ProtocolData.CRD;
using TaldaLor.IP.Interface.ProtocolData.CRI;
using System;

internal class ConnectionResponseParser
{
    private static readonly LogManagerFactory _iLogManager = LogManager.GetLogger<ConnectionResponseParser>();

    internal static ConnectionResponseData Parse(byte[] data)
    {
        ConnectionResponseData? result = null;
        byte length = data[0];
        // A buffer shorter than its declared length is rejected before the type byte is read. For
        // example, a length byte of 4 in a 3-byte array is rejected.
        if (data.Length < length)
        {
            _iLogManager.Warn("Invalid data length: {0}", BitConverter.ToString(data));
        }
        else
        {
            ConnectionType type = (ConnectionType)data[1];
            switch (type)
            {
                case ConnectionType.DeviceManagementConnection:
                    result = DeviceManagementConnectionResponseData.Decode(data);
                    break;
                case ConnectionType.TunnellingConnection:
                    result = TunnellingConnectionResponseData.FromBytes(data);
                    break;
                default:
                    _iLogManager.Warn("Connection type not supported: {0}", type);
                    result = null;
                    break;
            }

        }
        return result!;
    }
}
