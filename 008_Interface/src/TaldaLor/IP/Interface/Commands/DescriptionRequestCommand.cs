/*
 * Builds a fixed-size description request, made of a six-byte header followed by the encoded
 * control endpoint, and flags the command as waiting for a reply.
 */
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using System;
using System.Net;

namespace TaldaLor.IP.Interface.Commands
{
    public class DescriptionRequestCommand : BaseCommand
    {
        /// <summary>
        /// Fourteen bytes in total leaves eight bytes after the header for the encoded endpoint.
        /// </summary>
        private const byte KnxDescriptionRequestFrameSize = 14;

        public DescriptionRequestCommand(HostProtocolAddressInformation controlEndpoint, bool isNat, IPEndPoint source, IPEndPoint destination)
            : base(source, destination)
        {
            WaitResponse = true;

            CommandData = GetFullCommandFrame(controlEndpoint, isNat);
        }


        public override string ToString()
        {
            var result = string.Format(StringResources.GetString(24312), Array.Empty<object>());
            return result;
        }


        /// <summary>
        /// The parameter named source receives the control endpoint from the constructor, not the
        /// source IPEndPoint.
        /// </summary>
        private static byte[] GetFullCommandFrame(HostProtocolAddressInformation source, bool isNat)
        {
            var result = new byte[KnxDescriptionRequestFrameSize];
            var currentIndex = 0;

            result[currentIndex++] = Constants.ServiceFamilyId;
            result[currentIndex++] = Constants.TunnelLayerCode;
            result[currentIndex++] = 0x02;
            result[currentIndex++] = 0x03;
            // Because the frame size never changes, the length field is written as constants: high
            // byte zero, low byte 14.
            result[currentIndex++] = 0;
            result[currentIndex++] = KnxDescriptionRequestFrameSize;

            var sourceProtocolData = source.Encode(isNat);

            Array.Copy(sourceProtocolData, 0, result, currentIndex, sourceProtocolData.Length);
            currentIndex += sourceProtocolData.Length;

            return result;
        }
    }
}
