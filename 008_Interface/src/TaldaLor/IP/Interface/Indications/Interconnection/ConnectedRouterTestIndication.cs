/*
 * Recognizes a router test indication: TryParse accepts non-empty bytes whose header passes
 * IndicationHelper.CheckResponseHeader for the BelriniaIpRouter service and ConnectedRouterTest
 * kind. It returns an instance holding the raw bytes with no payload fields.
 */
using System;
using TaldaLor.Common;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.IP.Interface.Indications.Interconnection
{
    public class ConnectedRouterTestIndication : BaseIndication
    {
        private static readonly LogManagerFactory logger = LogManager.GetLogger<ConnectedRouterTestIndication>();

        public ConnectedRouterTestIndication([NotNull] byte[] data)
            : base(data)
        { }

        #region public
        [CanBeNull]
        public static ConnectedRouterTestIndication TryParse([NotNull] byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                logger.Error("Failed to parse data - not enough bytes");
                return null;
            }

            int index = 0;
            var response = new ConnectedRouterTestIndication(data);
            // Only -1 is treated as failure; nothing past the header is read, so the message may
            // end right after it.
            index = IndicationHelper.CheckResponseHeader(data, ProtocolData.ServiceFamily.ServiceType.BelriniaIpRouter, StatusKind.ConnectedRouterTest);
            bool error = index == -1;
            if (error)
            {
                logger.Warn("Message Code<{mc}> unexpected", BitConverter.ToString(data));
                return null;
            }

            return response;
        }

        public override string ToString()
            => $"ConnectedRouterTestIndication";
        #endregion
    }
}
