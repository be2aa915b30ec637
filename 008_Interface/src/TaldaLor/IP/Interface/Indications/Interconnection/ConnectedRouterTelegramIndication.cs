/*
 * Parses a router telegram indication. After the empty check and the header check for the
 * BelriniaIpRouter service and ConnectedRouterTelegram kind, TryParse hands all bytes after the
 * header to TelegramHandler.DecodeTelegram. A header failure returns null, but a decoding failure
 * still returns the indication.
 */
using System;
using System.Linq;
using TaldaLor.Common;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver;

namespace TaldaLor.IP.Interface.Indications.Interconnection
{
    public class ConnectedRouterTelegramIndication : BaseIndication
    {
        private static readonly LogManagerFactory logger = LogManager.GetLogger<ConnectedRouterTelegramIndication>();

        public ConnectedRouterTelegramIndication([NotNull] byte[] data)
            : base(data)
        { }

        #region properties
        /// <summary>
        /// Null when TelegramHandler.DecodeTelegram threw, so callers must check it even on a
        /// non-null result.
        /// </summary>
        public Telegram Telegram { get; set; }
        #endregion

        #region public
        [CanBeNull]
        public static ConnectedRouterTelegramIndication TryParse([NotNull] byte[] data)
        {

            if (data == null || data.Length == 0)
            {
                logger.Error("Failed to parse data - not enough bytes");
                return null;
            }

            var response = new ConnectedRouterTelegramIndication(data);
            int index = 0;
            index = IndicationHelper.CheckResponseHeader(data, ProtocolData.ServiceFamily.ServiceType.BelriniaIpRouter, StatusKind.ConnectedRouterTelegram);
            bool headerError = index == -1;
            if (headerError)
            {
                logger.Warn("failed to check the response header <{data}>", BitConverter.ToString(data));
                return null;
            }

            // The exception is logged with only the payload bytes in hex and swallowed; the
            // indication keeps its raw bytes and is still returned.
            try
            {
                response.Telegram = TelegramHandler.DecodeTelegram(data.Skip(index).ToArray());
            }
            catch (Exception)
            {
                logger.Warn("failed to decode the telegram <{telegram}>", BitConverter.ToString(data.Skip(index).ToArray()));
                response.Telegram = null;
            }

            return response;
        }

        public override string ToString()
            => $"ConnectedRouterTelegramIndication";
        #endregion
    }
}
