/*
 * Builds the byte frame for a connection request and flags the command as waiting for a reply,
 * using the tunnel control timeout. The constructor encodes both endpoint addresses and the
 * connection request information. InitializeCommand then lays them after a six-byte header whose
 * last two bytes carry the whole frame length. The frame is made once, at construction, and kept
 * in CommandData for the base command together with its source and destination.
 */
using TaldaLor.IP.Interface.ProtocolData.CRI;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using System;
using System.Net;

namespace TaldaLor.IP.Interface.Commands
{
    public class ConnectRequestCommand : BaseCommand
    {
        private const byte KnxHeaderSize = 6;

        public ConnectRequestCommand(HostProtocolAddressInformation controlEndpoint,
                                     HostProtocolAddressInformation dataEndpoint,
                                     bool isNat,
                                     ConnectionRequestInformation connectionRequestInformation,
                                     IPEndPoint source,
                                     IPEndPoint destination)
            : base(source, destination)
        {
            WaitResponse = true;

            CommandData = InitializeCommand(controlEndpoint, dataEndpoint, isNat, connectionRequestInformation);

            TimeoutMS = Constants.ControlTunnelTimeoutMs;
        }

        public override string ToString()
        {
            var result = string.Format(StringResources.GetString(24877), Array.Empty<object>());
            return result;
        }

        private byte[] InitializeCommand(HostProtocolAddressInformation controlEndpoint, HostProtocolAddressInformation dataEndpoint, bool isNat, ConnectionRequestInformation connectionRequestInformation)
        {
            // Both endpoints use the same isNat flag, and their encoded lengths are not fixed
            // here, so the frame size is worked out from the actual arrays.
            var controlEndpointBytes = controlEndpoint.Encode(isNat);
            var dataEndpointBytes = dataEndpoint.Encode(isNat);
            var crData = connectionRequestInformation.Encode();

            var knxConnectfameSize = KnxHeaderSize + controlEndpointBytes.Length + dataEndpointBytes.Length + crData.Length;

            var commandFrame = new byte[knxConnectfameSize];
            var currentIndex = 0;

            commandFrame[currentIndex++] = Constants.ServiceFamilyId;
            commandFrame[currentIndex++] = Constants.TunnelLayerCode;
            commandFrame[currentIndex++] = 0x02;
            commandFrame[currentIndex++] = 0x05;
            // The size field is big-endian and includes the header itself: a total of 300 is
            // written as 0x01 then 0x2C.
            commandFrame[currentIndex++] = (byte)((knxConnectfameSize >> 8) & 0xff);
            commandFrame[currentIndex++] = (byte)(knxConnectfameSize & 0xff);

            // The blocks follow in a set order (control endpoint, data endpoint, then request
            // information), and each one starts where the previous one ended.
            Array.Copy(controlEndpointBytes, 0, commandFrame, currentIndex, controlEndpointBytes.Length);

            currentIndex += controlEndpointBytes.Length;

            Array.Copy(dataEndpointBytes, 0, commandFrame, currentIndex, dataEndpointBytes.Length);

            currentIndex += dataEndpointBytes.Length;

            Array.Copy(crData, 0, commandFrame, currentIndex, crData.Length);

            return commandFrame;
        }
    }
}
