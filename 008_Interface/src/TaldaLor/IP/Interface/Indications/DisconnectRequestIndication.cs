/*
 * Parses a disconnect request into a channel ID and an optional control endpoint. TryParse checks
 * the core header via IndicationHelper, reads the channel ID and skips one byte. If bytes remain,
 * it decodes a length-prefixed host protocol address structure from them. An endpoint length that
 * is zero or runs past the array makes TryParse return null.
 */
using System;
using System.Diagnostics;
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.IP.Interface.ProtocolData.ServiceFamily;

namespace TaldaLor.IP.Interface.Indications
{
    public class DisconnectRequestIndication : BaseIndication
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte communicationChannelID;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private HostProtocolAddressInformation controlEndpoint;

        private static readonly LogManagerFactory Logger = LogManager.GetLogger<DisconnectRequestIndication>();

        public byte CommunicationChannelID { get => communicationChannelID; set => communicationChannelID = value; }
        public HostProtocolAddressInformation ControlEndpoint { get => controlEndpoint; set => controlEndpoint = value; }

        public DisconnectRequestIndication(byte[] data) : base(data)
        {
        }

        public static DisconnectRequestIndication TryParse(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                Logger.Error("Data to Small! >>{Data}<<.");
                return null;
            }

            var indication = new DisconnectRequestIndication(data);

            var cursor = IndicationHelper.CheckResponseHeader(data, ServiceType.Core, CodeKind.DisconnectRequest);
            // Only one byte past the header is required; if nothing follows the channel ID and the
            // skipped byte, the indication is returned with ControlEndpoint left null.
            if (cursor >= 0 && cursor < data.Length)
            {
                indication.CommunicationChannelID = data[cursor++];
                // The byte after the channel ID is skipped and not stored.
                cursor += 1;
                if (cursor < data.Length)
                {
                    var length = data[cursor];
                    // The length byte counts itself, so with the length at index 8 and a value of
                    // 8 the array must hold at least 16 bytes; zero is rejected because the
                    // structure would be empty.
                    if (length == 0 || cursor + length > data.Length)
                    {
                        Logger.Warn("DisconnectRequestIndication: Failed parsing Data << {Data} >>.", BitConverter.ToString(data));
                        return null;
                    }
                    indication.ControlEndpoint = HostProtocolAddressInformation.Decode(data.Skip(cursor).Take(length).ToArray());
                    // Bytes after the endpoint structure are not examined.
                    cursor += length;
                }
            }
            else
            {
                Logger.Warn("DisconnectRequestIndication: Failed parsing Data << {Data} >>.", BitConverter.ToString(data));
                return null;
            }

            return indication;
        }

        public override string ToString()
        {
            return $"{{ \"{nameof(CommunicationChannelID)}\": {CommunicationChannelID}, " +
                   $"\"{nameof(ControlEndpoint)}\": {{{ControlEndpoint}}}" +
                   $" }}";
        }
    }
}
