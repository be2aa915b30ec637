/*
 * Parses a router delete indication that names an endpoint. After the empty check and a header
 * check by IndicationHelper.CheckResponseHeader for the BelriniaIpRouter service and
 * ConnectedRouterDelete kind, TryParse reads an IPv4 address and a port from the bytes that follow
 * the header. Every failure is logged and yields null instead of an exception.
 */
using System;
using System.Linq;
using System.Net;
using TaldaLor.Common;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.IP.Interface.Indications.Interconnection
{
    public class ConnectedRouterDeleteIndication : BaseIndication
    {
        private static readonly LogManagerFactory logger = LogManager.GetLogger<ConnectedRouterDeleteIndication>();

        public ConnectedRouterDeleteIndication([NotNull] byte[] data)
            : base(data)
        { }

        #region properties
        /// <summary>
        /// Set only by TryParse, from the four bytes right after the header.
        /// </summary>
        public IPAddress Address { get; set; }
        public int Port { get; set; }
        #endregion

        #region public
        [CanBeNull]
        public static ConnectedRouterDeleteIndication TryParse([NotNull] byte[] data)
        {
            int index = 0;

            if (data == null || data.Length == 0)
            {
                logger.Error("Failed to parse data - not enough bytes");
                return null;
            }

            var response = new ConnectedRouterDeleteIndication(data);
            // The returned value is the offset where the payload begins, or -1 when the header
            // does not match.
            index = IndicationHelper.CheckResponseHeader(data, ProtocolData.ServiceFamily.ServiceType.BelriniaIpRouter, StatusKind.ConnectedRouterDelete);
            var headerError = index == -1;
            if (headerError)
            {
                logger.Warn("failed to check the response header <{data}>", BitConverter.ToString(data));
                return null;
            }

            // With fewer than four bytes after the header the IPAddress constructor throws, so the
            // catch returns null rather than a half-filled object.
            try
            {
                // new instance ip address
                response.Address = new IPAddress(data.Skip(index).Take(4).ToArray());
                index += 4;
                response.Port = TaldaLor.Interface.Extensions.DecodeInt32(data, index);
                index += 4;
            }
            catch (Exception)
            {
                logger.Warn("failed to get a valid ip address from <{data}>", BitConverter.ToString(data));
                return null;
            }

            return response;
        }

        public override string ToString()
            => $"ConnectedRouterDeleteIndication";
        #endregion
    }
}
