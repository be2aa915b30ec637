/*
 * Parses a disconnect response frame. The shared header check confirms the core service type and
 * the disconnect-response code, then the two bytes that follow become the channel ID and the
 * status. Failures are logged and yield null instead of an exception.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;
using TaldaLor.IP.Interface.ProtocolData.ServiceFamily;
using System;

namespace TaldaLor.IP.Interface.Indications
{
    public class DisconnectResponseIndication : BaseIndication
    {
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<DisconnectResponseIndication>();
        public DisconnectResponseIndication(byte[] data) : base(data)
        {

        }
        public byte CommunicationChannelID { get; set; }
        public ConnectionStateResponseStatus Status { get; set; }

        /// <summary>
        /// Returns null for null or empty input, for a rejected header, or when fewer than two
        /// bytes follow the header. For example, the six-byte header returns index 6, so data must
        /// hold at least 8 bytes, with byte 6 read as the channel and byte 7 as the status.
        /// </summary>
        public static DisconnectResponseIndication TryParse(byte[] data)
        {
            DisconnectResponseIndication indication = default;
            if (data == default || data.Length == 0)
            {
                Logger.Error(StringResources.GetString(30002));
                return indication;
            }
            var parsed = new DisconnectResponseIndication(data);
            var index = 0;
            index = IndicationHelper.CheckResponseHeader(data, ServiceType.Core, CodeKind.DisconnectResponse);
            if (index == -1 || data.Length < index + 2)
            {
                Logger.Warn(StringResources.GetString(29393), BitConverter.ToString(data));
                return indication;
            }

            parsed.CommunicationChannelID = data[index++];
            parsed.Status = (ConnectionStateResponseStatus)data[index++];
            indication = parsed;
            return indication;
        }

        public override string ToString()
        {
            return string.Format(StringResources.GetString(29245), CommunicationChannelID, Status);
        }
    }
}
