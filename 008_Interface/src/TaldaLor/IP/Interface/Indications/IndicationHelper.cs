/*
 * Validates the fixed six-byte response header shared by indication parsers and flattens parsed
 * search and description responses into interface summary objects. CheckResponseHeader returns the
 * offset where the body starts, which parsers such as the disconnect response read from. On any
 * mismatch it logs the raw bytes as hex and returns -1. The two mapping methods copy fields one to
 * one, turning enum-like values and service family IDs into strings.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.CommonType;
using TaldaLor.IP.Interface.ProtocolData.ServiceFamily;
using System;
using System.Linq;

namespace TaldaLor.IP.Interface.Indications
{
    public class IndicationHelper
    {
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<IndicationHelper>();
        /// <summary>
        /// Checks the bytes in order: family ID, tunnel layer code, service type, service code,
        /// then a big-endian 16-bit length that must equal the whole array length, not just the
        /// body. On success the returned index is always 6. For example, an 8-byte frame must carry
        /// 0x00, 0x08 in bytes 4 and 5.
        /// </summary>
        public static int CheckResponseHeader(byte[] data, ServiceType serviceType, object serviceTypeValue)
        {
            var index = 0;
            if (data.Length < 6)
            {
                Logger.Warn(StringResources.GetString(29212), BitConverter.ToString(data));
                return -1;
            }

            if (data[index++] != Constants.ServiceFamilyId)
            {
                Logger.Warn(StringResources.GetString(29412), BitConverter.ToString(data));
                return -1;
            }

            if (data[index++] != Constants.TunnelLayerCode)
            {
                Logger.Warn(StringResources.GetString(29316), BitConverter.ToString(data));
                return -1;
            }

            if (data[index++] != (byte)serviceType)
            {
                Logger.Warn(StringResources.GetString(29273), BitConverter.ToString(data));
                return -1;
            }

            if (data[index++] != (byte)serviceTypeValue)
            {
                Logger.Warn(StringResources.GetString(29311), BitConverter.ToString(data));
                return -1;
            }

            var payloadLength = data[index++] << 8 | data[index++];
            if (payloadLength != data.Length)
            {
                Logger.Warn(StringResources.GetString(29212), BitConverter.ToString(data));
                return -1;
            }

            return index;
        }

        /// <summary>
        /// Expects HostEndpoint, DeviceDescription and SupportedFamilies to be populated by a
        /// completed parse. Each supported family becomes its ID string, in the original order.
        /// </summary>
        public static IPInterfaceSearch GetIPInterface(SearchResponseIndication indication)
        {
            var result = new IPInterfaceSearch();
            result.IPAddress = indication.HostEndpoint.IPAddress;
            result.PortNumber = indication.HostEndpoint.PortNumber;
            result.FriendlyName = indication.DeviceDescription.FriendlyName;
            result.KNXMedium = indication.DeviceDescription.KNXMedium.ToString();
            result.DeviceStatus = indication.DeviceDescription.DeviceStatus.ToString();
            result.IndividualAddress = indication.DeviceDescription.IndividualAddress;
            result.ProjectInstallationIdentifier = indication.DeviceDescription.ProjectInstallationIdentifier.ToString();
            result.SerialNumber = indication.DeviceDescription.SerialNumber;
            result.RoutingMulticastAddress = indication.DeviceDescription.RoutingMulticastAddress;
            result.MACAddress = indication.DeviceDescription.MACAddress;
            // ToList builds the list at once, so the result does not depend on later changes to
            // the indication's family collection.
            result.ServiceFamilies = indication.SupportedFamilies.ServiceFamilies.Select((pkt) => pkt.ServiceFamilyId.ToString()).ToList();
            return result;
        }

        /// <summary>
        /// Does the same mapping as GetIPInterface but without the endpoint. Manufacturer ID, port
        /// and router address are copied only when ManufacturerInfo exists, and otherwise keep the
        /// result's defaults.
        /// </summary>
        public static IPInterfaceDescription GetIPInterfaceDescription(DescriptionResponseIndication indication)
        {
            var result = new IPInterfaceDescription();
            result.FriendlyName = indication.DeviceInformation.FriendlyName;
            result.KNXMedium = indication.DeviceInformation.KNXMedium.ToString();
            result.DeviceStatus = indication.DeviceInformation.DeviceStatus.ToString();
            result.IndividualAddress = indication.DeviceInformation.IndividualAddress;
            result.ProjectInstallationIdentifier = indication.DeviceInformation.ProjectInstallationIdentifier.ToString();
            result.SerialNumber = indication.DeviceInformation.SerialNumber;
            result.RoutingMulticastAddress = indication.DeviceInformation.RoutingMulticastAddress;
            result.MACAddress = indication.DeviceInformation.MACAddress;
            result.ServiceFamilies = indication.SupportedServices.ServiceFamilies.Select((pkt) => pkt.ServiceFamilyId.ToString()).ToList();

            if (indication.ManufacturerInfo != null)
            {
                result.ManufacturerID = indication.ManufacturerInfo.ManufacturerID;
                result.ConnectedRoutersListeningPort = indication.ManufacturerInfo.PortNumber;
                result.RouterAddress = indication.ManufacturerInfo.Address;
            }

            return result;
        }
    }
}
