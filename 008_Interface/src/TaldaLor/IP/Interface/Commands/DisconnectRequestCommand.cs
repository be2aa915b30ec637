using TaldaLor.Interface.Connection;
using TaldaLor.IP.Interface.ProtocolData.HPAI;

using System;
using System.Net;

namespace TaldaLor.IP.Interface.Commands
{
    /// <summary>
    /// Effects of transmitting DISCONNECT_REQUEST on the communication system:
    /// Point-to-Point Service to the KNXnet/IP server‘s control endpoint.
    /// </summary>
    public class DisconnectRequestCommand : BaseCommand
    {
        #region Constants 

        /// <summary>
        /// KNXnetIP length 
        /// </summary>
        private const byte LengthOfDisconnectRequest = 6;

        /// <summary>
        /// KNXnetIP header length 
        /// </summary>
        private const byte HeaderLength = 0x02; // 2 Oktett

        #endregion
        #region Properties
        /// <summary>
        /// Gets the disconnect reason.
        /// </summary>
        /// <value>The disconnect reason.</value>
        public ConnectionStateChangedReason DisconnectReason { get; set; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="DisconnectRequestCommand"/> class.
        /// </summary>
        public DisconnectRequestCommand(byte communicationChannelID, HostProtocolAddressInformation controlEndpoint, bool isNat, ConnectionStateChangedReason disconnectReason , IPEndPoint source, IPEndPoint destination) : base(source, destination)
        {
            // A disconnect request expects a disconnect response from the server, so the sender
            // waits for it.
            WaitResponse = true;
            // The reason is kept so the caller can still report why the connection ended if no
            // response arrives.
            DisconnectReason = disconnectReason; // store disconnect reason for later use if responses not received
            // build the command data array
            CommandData = GetBytesForDisconnectRequest(communicationChannelID, controlEndpoint, isNat);
        }

        /// <inheritdoc />
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Globalization", "CA1305:Specify IFormatProvider", Justification = "<Pending>")]
        public override string ToString()
        {
            return string.Format(StringResources.GetString(24243), Array.Empty<object>());
        }

        /// <summary>
        /// Layout is the six-byte header, channel id, a reserved byte, then the encoded client
        /// control endpoint.
        /// </summary>
        private byte[] GetBytesForDisconnectRequest(byte communicationChannelID, HostProtocolAddressInformation controlEndpoint, bool isNat)
        {
            // set client control endpoint from client device
            byte[] hpaiControlEndPoint = controlEndpoint.Encode(isNat);
            // Example: an 8-byte endpoint encoding gives totalLength 16, written as 0x00 0x10.
            int totalLength = 8 + hpaiControlEndPoint.Length;

            var localVar = new byte[totalLength];

            int index = 0;

            localVar[index++] = Constants.ServiceFamilyId;
            localVar[index++] = Constants.TunnelLayerCode;
            // Bytes 2 and 3 form the service type identifier for the disconnect request, high byte
            // first.
            localVar[index++] = 0x02;
            localVar[index++] = 0x09;
            localVar[index++] = (byte)((totalLength >> 8) & 0xFF);
            localVar[index++] = (byte)(totalLength & 0xFF);
            // Unlike the configuration commands, there is no header-length or sequence byte before
            // the channel id.
            localVar[index++] = communicationChannelID;
            // Reserved byte, always sent as zero.
            localVar[index++] = 0;

            // The endpoint encoding depends on isNat, so the frame length varies with it.
            hpaiControlEndPoint.CopyTo(localVar, index);
            index += hpaiControlEndPoint.Length;

            // return request data
            return localVar;
        }
    }
}
