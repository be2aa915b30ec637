/*
 * Builds the byte frame that answers a connection request: a six-byte header, a channel identifier
 * byte and a status byte, then the encoded data endpoint and the connection response data. The
 * frame is built in the constructor and stored as CommandData. Unlike the request, this command
 * sets no reply wait or timeout.
 */
using TaldaLor.IP.Interface.ProtocolData.CRD;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;
using System;
using System.Net;

namespace TaldaLor.IP.Interface.Commands
{
    public class ConnectResponseCommand : BaseCommand
    {
        private const byte KnxHeaderSize = 6;
        /// <summary>
        /// Counts the two single bytes, channel identifier and status, that sit between the header
        /// and the endpoint block.
        /// </summary>
        private const byte KnxResponseFrameSize = 0x02;

        public ConnectResponseCommand(byte channelID, ConnectResponseStatus status, HostProtocolAddressInformation dataEndpoint, ConnectionResponseData connectionResponseData, bool isNat, IPEndPoint source, IPEndPoint destination)
               : base(source, destination)
        {
            CommandData = InitializeCommand(channelID, status, dataEndpoint, connectionResponseData, isNat);
        }

        public override string ToString()
        {
            var result = string.Format(StringResources.GetString(24275), Array.Empty<object>());
            return result;
        }

        private byte[] InitializeCommand(byte channelID, ConnectResponseStatus status, HostProtocolAddressInformation dataEndpoint, ConnectionResponseData connectionResponseData, bool isNat)
        {
            byte[] result = null;
            byte[] dataEndpointBytes = null;
            byte[] crdBytes = null;
            var resultFrameCount = 0;

            var currentIndex = 0;

            // Only the data endpoint takes the isNat flag; the response data is encoded without
            // it.
            dataEndpointBytes = dataEndpoint.Encode(isNat);

            crdBytes = connectionResponseData.ToBytes();

            // For example, an 8-byte endpoint and 4 bytes of response data give 2 + 6 + 8 + 4 =
            // 20, so the length bytes are 0x00 and 0x14.
            resultFrameCount = KnxResponseFrameSize + KnxHeaderSize + dataEndpointBytes.Length + crdBytes.Length;

            result = new byte[resultFrameCount];

            result[currentIndex++] = Constants.ServiceFamilyId;

            result[currentIndex++] = Constants.TunnelLayerCode;

            result[currentIndex++] = 0x02;

            result[currentIndex++] = 0x06;

            result[currentIndex++] = (byte)((resultFrameCount >> 8) & 0xff);

            result[currentIndex++] = (byte)(resultFrameCount & 0xff);

            result[currentIndex++] = channelID;

            result[currentIndex++] = (byte)status;

            Array.Copy(dataEndpointBytes, 0, result, currentIndex, dataEndpointBytes.Length);

            currentIndex += dataEndpointBytes.Length;

            Array.Copy(crdBytes, 0, result, currentIndex, crdBytes.Length);

            return result;
        }
    }
}
