/*
 * Builds a fixed-size connection-state response that carries a channel ID and a status byte. It
 * keeps the base defaults, so it waits for no reply and allows no retries.
 */
using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;
using System;
using System.Net;

namespace TaldaLor.IP.Interface.Commands
{
    public class ConnectionStateResponseCommand : BaseCommand
    {
        /// <summary>
        /// Written after the 0x02 byte, so the two together form the service type bytes of the
        /// header.
        /// </summary>
        private const byte SERVICE_IDENTIFIER = 8;

        public ConnectionStateResponseCommand(byte communicationChannelID, ConnectionStateResponseStatus status, IPEndPoint source, IPEndPoint destination)
            : base(source, destination)
        {
            this.CommandData = buildCommand(communicationChannelID, status);
        }

        public override string ToString()
        {
            String str;
            str = String.Format("DeviceConfigurationRequest");
            return str;
        }

        private byte[] buildCommand(byte communicationChannelID, ConnectionStateResponseStatus status)
        {
            // The body after the channel ID and status is empty, so the frame length never varies.
            var data = new byte[0];

            // With no body the length is always 6 + 0 + 2 = 8, so the length bytes are 0x00 and
            // 0x08.
            var commandLength = 6 + data.Length + 2;
            var command = new byte[commandLength];
            var index = 0;

            command[index++] = Constants.ServiceFamilyId;              // HeaderLength
            command[index++] = Constants.TunnelLayerCode;              // KNXnetIPVersion
            command[index++] = 0x02;                                   // ServiceIdentifier
            command[index++] = SERVICE_IDENTIFIER;                     // ServiceIdentifier
            command[index++] = unchecked((byte)((commandLength >> 8) & 0xff));    // TotalLength
            command[index++] = unchecked((byte)(commandLength & 0xff));           // TotalLength

            command[index++] = communicationChannelID;
            // Convert.ToByte throws OverflowException if the status's numeric value lies outside 0
            // to 255.
            command[index++] = Convert.ToByte(status);

            return command;
        }
    }
}
