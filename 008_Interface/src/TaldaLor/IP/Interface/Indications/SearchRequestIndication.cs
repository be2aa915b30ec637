/*
 * Parses a search request frame whose body is a single host protocol address structure. TryParse
 * validates the core-service header, decodes that structure and returns null on any rejected or
 * failing input. Only the size and header failures are logged.
 */
using TaldaLor.Common.Utils.CommonLogging;
using System;
using System.Linq;
using TaldaLor.IP.Interface.ProtocolData;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.IP.Interface.ProtocolData.ServiceFamily;

namespace TaldaLor.IP.Interface.Indications
{
    public class SearchRequestIndication : BaseIndication
    {
        public HostProtocolAddressInformation DiscoveryEndpoint { get; set; }
        private static readonly LogManagerFactory logger = LogManager.GetLogger<SearchRequestIndication>();
        public SearchRequestIndication(byte[] data) : base(data) { }
        public static SearchRequestIndication TryParse(byte[] data)
        {
            int position = 0; SearchRequestIndication ret; bool invalidMessage = false;
            if (data == null || data.Length < 8) { logger.Error("The data container for parsing does not satisfy the required minimum size of 8 bytes."); ret = null; }

            else
            {
                ret = new SearchRequestIndication(data);
                try
                {
                    // -1 signals a header that is not a core search request; otherwise the result
                    // is the offset of the address structure.
                    position = IndicationHelper.CheckResponseHeader(data, ServiceType.Core, CodeKind.SearchRequest);
                    invalidMessage = position == -1;
                    if (invalidMessage)
                    {
                        logger.Warn("Invalid message structure", BitConverter.ToString(data));
                        ret = null;
                    }
                    else
                    {
                        // position is not advanced here, so the slice passed to Decode starts with
                        // the length byte itself. For example, len 8 at offset 6 hands bytes 6
                        // through 13 to Decode.
                        var len = data[position];
                        ret.DiscoveryEndpoint = HostProtocolAddressInformation.Decode(data.Skip(position)
                                .Take(len).ToArray());
                        position += len;
                    }
                }
                catch (Exception)
                {
                    // Exceptions from indexing or decoding are swallowed without logging, unlike
                    // the checks above.
                    ret = null;
                }
            }


            return ret;
        }
        public override string ToString() => $"EP: {DiscoveryEndpoint.IPAddress}:{DiscoveryEndpoint.PortNumber}";


    }
}
