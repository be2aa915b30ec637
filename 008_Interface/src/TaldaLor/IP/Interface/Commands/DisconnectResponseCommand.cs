using System;
using System.Net;

using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;

namespace TaldaLor.IP.Interface.Commands
{
    /// <summary>
    /// Effects of transmitting DISCONNECT_RES on the communication system:
    /// Point-to-point service
    /// </summary>
    public class DisconnectResponseCommand : BaseCommand
    {
        #region Constants 

        /// <summary>
        /// KNXnetIP length 
        /// </summary>
        private const byte LengthOfDisconnectResponse = 8;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DisconnectResponseCommand"/> class.
        /// </summary>
        public DisconnectResponseCommand(byte communicationChannelID, ConnectionStateResponseStatus status , IPEndPoint source, IPEndPoint destination) : base(source, destination)
        {
            // build the command data array
            CommandData = GetBytesForConnectionStateResponse(communicationChannelID, status);
        }

        /// <inheritdoc />
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Globalization", "CA1305:Specify IFormatProvider", Justification = "<Pending>")]
        public override string ToString()
        {
            return string.Format(StringResources.GetString(24184), Array.Empty<object>());
        }

        /// <summary>
        /// Builds a fixed eight-byte frame: six header bytes, the channel id and the status.
        /// </summary>
        private byte[] GetBytesForConnectionStateResponse(byte communicationChannelID, ConnectionStateResponseStatus status)
        {
            // set header, service type, total length, communication channel id and connection state status
            var retVal = new byte[LengthOfDisconnectResponse];

            int index = 0;

            retVal[index++] = Constants.ServiceFamilyId;
            retVal[index++] = Constants.TunnelLayerCode;
            // Bytes 2 and 3 form the service type identifier for the disconnect response, high
            // byte first.
            retVal[index++] = 0x02;
            retVal[index++] = 0x0A;
            // The frame is always 8 bytes, so the high byte of the big-endian length is zero.
            retVal[index++] = 0;
            retVal[index++] = LengthOfDisconnectResponse;
            retVal[index++] = communicationChannelID;
            // The status enum value is truncated to a single byte.
            retVal[index++] = (byte)(int)status;

            // return response byte array
            return retVal;
        }
    }
}
