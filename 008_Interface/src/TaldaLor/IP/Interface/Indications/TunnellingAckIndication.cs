/*
 * Parses a tunnelling acknowledgement. After IndicationHelper accepts the header, a 4-byte body
 * supplies the channel id, sequence counter and status. Failures give null, with logging only for
 * size, header and body-length rejections.
 */
using TaldaLor.Common.Utils.CommonLogging;
using System;
using TaldaLor.IP.Interface.ProtocolData;
using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;
using TaldaLor.IP.Interface.ProtocolData.ServiceFamily;

namespace TaldaLor.IP.Interface.Indications
{
    public class TunnellingAckIndication : BaseIndication
    {
        public byte CommunicationChannelID { get; set; }
        public byte SequenceCounter { get; set; }
        public TunnellingStatus Status { get; set; }
        private static readonly LogManagerFactory logger = LogManager.GetLogger<TunnellingAckIndication>();
        private const byte minimumPacketSize = 0x04;
        /// <summary>
        /// Expected body length byte: the length byte, channel id, sequence counter and status, one
        /// byte each.
        /// </summary>
        private static readonly byte tunnelingStructureLen = 0x04;
        public TunnellingAckIndication(byte[] data) : base(data) { }
        public static TunnellingAckIndication TryParse(byte[] data)
        {
            int position = 0; TunnellingAckIndication ret; bool invalidMessage = false;
            // The 4-byte floor only guards the first checks; a frame cut short later throws on
            // indexing and ends in the catch.
            if (data == null || data.Length < minimumPacketSize) { logger.Error("The data container for parsing does not satisfy the required minimum size of 4 bytes."); ret = null; }

            else
            {
                ret = new TunnellingAckIndication(data);
                try
                {
                    position = IndicationHelper.CheckResponseHeader(data, ServiceType.Tunnelling, LevelKind.TunnellingAck);
                    invalidMessage = position == -1;
                    if (invalidMessage) { logger.Warn("Invalid message structure", BitConverter.ToString(data)); ret = null; }
                    else
                    {
                        int len = data[position++];
                        // position has already moved past the length byte, so a mismatch is
                        // rejected before any field is read.
                        if (len != tunnelingStructureLen) { logger.Warn("Unsupported frame structure length, 0x04 expected", len); ret = null; }
                        else
                        {
                            ret.CommunicationChannelID = data[position++];
                            ret.SequenceCounter = data[position++];
                            // The enum cast accepts any byte, so a status value with no named
                            // TunnellingStatus member still parses.
                            ret.Status = (TunnellingStatus)data[position++];
                        }
                    }
                }
                catch (Exception)
                {
                    ret = null;
                }
            }
            return ret;
        }

        /// <summary>
        /// Formats the three parsed fields, for example "ChannelID: 3 - Sequence: 12 - Status: "
        /// followed by the status.
        /// </summary>
        public override string ToString() => $"ChannelID: {CommunicationChannelID} - Sequence: {SequenceCounter} - Status: {Status}";
    }
}
