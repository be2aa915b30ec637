/*
 * Builds a connection-state request frame for one communication channel and its control endpoint,
 * and sets the command up to wait for a reply. The constructor first encodes the frame and then
 * replaces the base timeout and retry defaults. Last, it keeps the inputs as read-only properties.
 */
using TaldaLor.IP.Interface.CommonType;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using System;
using System.Net;

namespace TaldaLor.IP.Interface.Commands
{
    public class ConnectionStateRequestCommand : BaseCommand
    {
        private const byte HEADER_SIZE = 6;
        private const byte CONNECTION_STRUCTURE_LENGTH = 2;

        public byte CommunicationChannelID { get; private set; }

        public HostProtocolAddressInformation ControlEndpoint { get; private set; }

        public bool IsNat { get; private set; }

        public ConnectionStateRequestCommand(byte communicationChannelID, HostProtocolAddressInformation controlEndpoint, bool isNat, IPEndPoint source, IPEndPoint destination)
            : base(source, destination)
        {
            CommandData = buildCommand(communicationChannelID, controlEndpoint, isNat);
            // Replaces the timeout that the base constructor read from ArrayResources.
            TimeoutMS = Constants.DataTunnelTimeoutMs;
            NumberOfRetries = 0;
            WaitResponse = true;
            // Allows as many resends as Constants.ServerConnectionLimit;
            // BaseCommand.PrepareForResend counts them.
            MaxNumberOfRetries = Constants.ServerConnectionLimit;
            CommunicationChannelID = communicationChannelID;
            ControlEndpoint = controlEndpoint;
            IsNat = isNat;
        }

        public override string ToString()
        {
            return String.Format("DeviceConfigurationRequest");
        }

        private byte[] buildCommand(byte communicationChannelID, HostProtocolAddressInformation controlEndpoint, bool isNat)
        {
            var data = controlEndpoint.Encode(isNat);

            // The length is the 6-byte header, plus the encoded endpoint, plus 2 bytes for the
            // channel ID and a zero byte. For example, an 8-byte endpoint gives 6 + 8 + 2 = 16.
            var commandLength = HEADER_SIZE + data.Length + CONNECTION_STRUCTURE_LENGTH;
            var command = new byte[commandLength];
            var index = 0;

            command[index++] = Constants.ServiceFamilyId;
            command[index++] = Constants.TunnelLayerCode;
            command[index++] = 0x02;
            command[index++] = 0x07;
            // The total length is written big-endian, high byte first, and only its low 16 bits
            // are kept; 16 becomes 0x00 then 0x10.
            command[index++] = unchecked((byte)((commandLength >> 8) & 0xff));
            command[index++] = unchecked((byte)(commandLength & 0xff));
            command[index++] = communicationChannelID;
            command[index++] = 0;

            // After the eight fixed bytes, index is 8, so the endpoint bytes fill the rest of the
            // array exactly.
            Array.Copy(data, 0, command, index, data.Length);

            return command;
        }
    }
}
