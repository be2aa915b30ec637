/*
 * Builds a description response frame: a six-byte header carrying the total length, then the
 * encoded device information, supported service families and manufacturer data. The constructor
 * builds the frame once, stores it as CommandData and clears the multicast flag. No reply wait is
 * set.
 */
using TaldaLor.IP.Interface.ProtocolData.DIB;
using System;
using System.Net;

namespace TaldaLor.IP.Interface.Commands
{
    public class DescriptionResponseCommand : BaseCommand
    {
        private const byte KnxHeaderSize = 6;

        public DescriptionResponseCommand(DeviceInfo deviceInfo,
                                          SupportedServiceFamilies supportedServiceFamilies,
                                          ManufacturerData manufacturerData,
                                          bool isNat,
                                          IPEndPoint source,
                                          IPEndPoint destination)
           : base(source, destination)
        {
            CommandData = CreateDescriptionResponseFrame(deviceInfo, supportedServiceFamilies, manufacturerData, isNat);

            IsMulticast = false;
        }

        public override string ToString()
        {
            var result = string.Format(StringResources.GetString(24214), Array.Empty<object>());
            return result;
        }

        private static byte[] CreateDescriptionResponseFrame(
                                                                    DeviceInfo deviceInfo,
                                                                    SupportedServiceFamilies supportedServiceFamilies,
                                                                    ManufacturerData manufacturerData,
                                                                    bool isNat)
        {
            var deviceInfoBytes = deviceInfo.Encode();
            var supportedServices = supportedServiceFamilies.Encode();
            var manufacturerDataBytes = manufacturerData.Encode();

            // The total counts the header plus all three blocks, so an empty block adds nothing;
            // for example, 6 + 54 + 8 + 0 gives 68.
            var lenght = KnxHeaderSize + deviceInfoBytes.Length + supportedServices.Length + manufacturerDataBytes.Length;

            var result = new byte[lenght];
            var currentIndex = 0;

            result[currentIndex++] = Constants.ServiceFamilyId;

            result[currentIndex++] = Constants.TunnelLayerCode;

            result[currentIndex++] = 0x02;

            result[currentIndex++] = 0x04;

            // The length is big-endian, high byte first: 68 is written as 0x00 then 0x44.
            result[currentIndex++] = (byte)(lenght >> 8);

            result[currentIndex++] = (byte)(lenght & 0xff);

            // Copy device info.
            Array.Copy(deviceInfoBytes, 0, result, currentIndex, deviceInfoBytes.Length);
            // currentIndex moves past each copied block so that the next one lands directly after
            // it.
            currentIndex += deviceInfoBytes.Length;

            // Copy supported services
            if (supportedServices.Length > 0)
            {
                // An empty services block is skipped; since it added zero to the length, no gap is
                // left in the frame.
                Array.Copy(supportedServices, 0, result, currentIndex, supportedServices.Length);
                currentIndex += supportedServices.Length;
            }

            // Copy what ever the manufacturer wishes to reveal.
            if (manufacturerDataBytes.Length > 0)
            {
                // When manufacturer data is present it is the last block, so it ends exactly at
                // the frame's final byte.
                Array.Copy(manufacturerDataBytes, 0, result, currentIndex, manufacturerDataBytes.Length);
                currentIndex += manufacturerDataBytes.Length;
            }

            return result;
        }
    }
}
