/*
 * Reads the length byte and connection type byte at the front of a connection request information
 * block and builds the matching subclass. It logs a warning and returns null when the block is too
 * short, declares too great a length, or has an unknown type.
 */
using System;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface;
using TaldaLor.IP.Interface.ProtocolData.CRI;

internal class ConnectionRequestInformationReader
{
    /// <summary>
    /// Converts the provided byte array to its CRI text class representation.
    /// </summary>
    /// <param name="byteArray">The byte array.</param>
    /// <returns>
    /// Instance of <see cref="ConnectionRequestInformation" /> class, <see langword="null" /> if does not know the connection request information.
    /// </returns>
    internal static ConnectionRequestInformation Decode(byte[] byteArray)
    {
        ConnectionRequestInformation connectionRequestInformation = null;
        var arrayPosition = 0;

        // Both the length byte and the type byte must be present.
        if (byteArray.Length < 2)
        {
            Log.Warn(NLogErrorMessages.CRI_CONNECTIONINFORMATION_PARSE_UNKNOWN_LENGTH, BitConverter.ToString(byteArray));
            return null;
        }

        var connectionInformationLength = byteArray[arrayPosition++];
        // A declared length of 4 in a 3-byte array is rejected, but a shorter declared length
        // passes.
        if (connectionInformationLength > byteArray.Length)
        {
            Log.Warn(NLogErrorMessages.CRI_CONNECTIONINFORMATION_PARSE_UNKNOWN_LENGTH, BitConverter.ToString(byteArray));
            return null;
        }

        var connectionType = (ConnectionType)byteArray[arrayPosition++];

        // The subtraction maps the device management code to 0 and the code one above it to 1.
        switch ((byte)connectionType - (byte)ConnectionType.DeviceManagementConnection)
        {
            case 0:
                connectionRequestInformation = new DeviceManagementConnectionRequestInformation();
                break;
            case 1:
                // Receives the whole array, header bytes included.
                connectionRequestInformation = TunnellingConnectionRequestInformation.FromBytes(byteArray);
                break;
            default:
                Log.Warn(NLogErrorMessages.CRI_CONNECTIONINFORMATION_PARSE_UNKNOWN_CONNECTIONTYPE, connectionType);
                break;
        }
        return connectionRequestInformation;
    }

    private static readonly LogManagerFactory Log = LogManager.GetLogger<ConnectionRequestInformationReader>();
}
