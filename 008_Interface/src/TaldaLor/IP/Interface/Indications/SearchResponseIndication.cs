/*
 * Parses a search response frame into three length-prefixed structures read back to back: the host
 * endpoint, a device description and the supported service families. TryParse validates the
 * core-service header, then walks the body with a running position, and each length byte counts
 * itself. Input that is null, shorter than 8 bytes, has a wrong header or fails while decoding
 * yields null.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.ProtocolData;
using TaldaLor.IP.Interface.ProtocolData.DIB;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.IP.Interface.ProtocolData.ServiceFamily;
using TaldaLor.Interface;
using System;
using System.Linq;
namespace TaldaLor.IP.Interface.Indications
{
    public class SearchResponseIndication : BaseIndication
    {
        internal HostProtocolAddressInformation HostEndpoint { get; set; }
        internal DeviceInfo DeviceDescription { get; set; }
        internal SupportedServiceFamilies SupportedFamilies { get; set; }
        private static readonly LogManagerFactory logger = LogManager.GetLogger<SearchResponseIndication>();
      
        internal SearchResponseIndication(byte[] data) : base(data) { }
        public static SearchResponseIndication TryParse(byte[] data)
        {
            int position = 0; SearchResponseIndication ret; bool invalidMessage = false;
            if (data == null || data.Length < 8) { logger.Error("The data container for parsing does not satisfy the required minimum size of 8 bytes."); ret = null; }

            else
            {
                ret = new SearchResponseIndication(data);
                try
                {
                    position = IndicationHelper.CheckResponseHeader(data, ServiceType.Core, CodeKind.SearchResponse);
                    invalidMessage = position == -1;

                    if (invalidMessage)
                    {
                        logger.Warn("Invalid message structure", BitConverter.ToString(data));
                        ret = null;
                    }
                    else
                    {
                        // Each structure's length byte is included in its slice and in the step.
                        // With the body at offset 6, an endpoint length of 8 covers bytes 6 to 13
                        // and moves position to 14, where the next length byte is read.
                        int len = data[position];
                        ret.HostEndpoint = HostProtocolAddressInformation.Decode(data.Skip(position)
                            .Take(len).ToArray());
                        position += len;
                        // If the frame ends right after the endpoint, this index is past the array
                        // end; the throw is caught and the method returns null.
                        len = data[position];
                        ret.DeviceDescription = DeviceInfo.Decode(data.Skip(position).Take(len).ToArray());
                        position += len;
                        len = data[position];
                        ret.SupportedFamilies = SupportedServiceFamilies.Decode(data.Skip(position).Take(len).ToArray());
                        position += len;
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
        /// Needs all three parsed parts and formats them as name:address - ip:port.
        /// </summary>
        public override string ToString() => $"{DeviceDescription.FriendlyName}:{DeviceDescription.IndividualAddress} - {HostEndpoint.IPAddress}:{HostEndpoint.PortNumber}";
    }
}
