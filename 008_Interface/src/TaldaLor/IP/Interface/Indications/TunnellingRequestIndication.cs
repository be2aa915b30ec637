/*
 * Parses a tunnelling request. After the empty check and the header check for the Tunnelling
 * service with the TunnellingRequest kind, TryParse reads a message code, channel id and sequence
 * counter, skips one byte and decodes the rest as an LDataService. Failures up to the message code
 * return null; a failed LDataService decode still returns the indication with that property null.
 */
using System;
using System.Linq;
using TaldaLor.Common;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver.CEmi;

namespace TaldaLor.IP.Interface.Indications
{
    public class TunnellingRequestIndication : BaseIndication
    {
        #region vars
        private static readonly LogManagerFactory logger = LogManager.GetLogger<TunnellingRequestIndication>();
        /// <summary>
        /// The first byte after the header must equal this code, or the message is rejected.
        /// </summary>
        private static readonly byte MessageCode = (byte)0x04;
        #endregion

        public TunnellingRequestIndication([NotNull] byte[] data)
            : base(data)
        {
        }

        #region properties
        public byte CommunicationChannelID { get; set; }
        public byte SequenceCounter { get; set; }
        public LDataService LDataService { get; set; }
        #endregion

        #region public

        [CanBeNull]
        public static TunnellingRequestIndication TryParse([NotNull] byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                logger.Error("Failed to parse data - not enough bytes");
                return null;
            }

            var response = new TunnellingRequestIndication(data);
            int index = 0;

            index = IndicationHelper.CheckResponseHeader(data, ProtocolData.ServiceFamily.ServiceType.Tunnelling, LevelKind.TunnellingRequest);
            bool headerError = index == -1;
            if (headerError)
            {
                logger.Warn("failed to check the response header <{data}>", BitConverter.ToString(data));
                return null;
            }

            // Guarantees the message code, channel id and sequence counter bytes; for a header
            // offset of 6, a 9-byte array passes and an 8-byte one is logged and rejected.
            if (data.Length < index + 3)
            {
                logger.Warn("Failed to parse data - not enough bytes <{data}>", BitConverter.ToString(data));
                return null;
            }

            // check message code
            int mc = data[index++];
            if (mc != MessageCode)
            {
                logger.Warn("Message Code<{mc}> unexpected", mc);
                return null;
            }

            // Channel id and sequence counter are present, as the length was checked above.
            response.CommunicationChannelID = data[index++];
            response.SequenceCounter = data[index++];
            index++;                        // reserved byte

            try
            {
                // Receives every byte after the reserved byte; a thrown exception is logged and
                // leaves LDataService null.
                response.LDataService = LDataService.Decode(data.Skip(index).ToArray());
            }
            catch (Exception)
            {
                logger.Warn("failed to decode the ldataservice from {data}", BitConverter.ToString(data.Skip(index).ToArray()));
                response.LDataService = null;
            }

            return response;
        }

        /// <summary>
        /// Shows the channel id and sequence counter followed by IndicationData as hyphen-separated
        /// hex.
        /// </summary>
        public override string ToString()
            => string.Format("CommunicationChannelID {0}, SequenceCounter {1}, Data {2}", CommunicationChannelID, SequenceCounter, BitConverter.ToString(IndicationData));
        #endregion
    }
}
