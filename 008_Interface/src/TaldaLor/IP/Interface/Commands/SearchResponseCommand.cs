using TaldaLor.IP.Interface.CommonType;
using TaldaLor.IP.Interface.ProtocolData.DIB;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using System;

namespace TaldaLor.IP.Interface.Commands
{
    /// <summary>
    /// Creates a search response command.
    /// </summary>
    public class SearchResponseCommand : BaseCommand
    {
        // ReSharper disable once InconsistentNaming
        private const byte HEADER_SIZE_10 = 0x06;


        /// <summary>
        /// Initializes a new instance of the <see cref="SearchResponseCommand"/> class with the specified <paramref name="controlEndpoint"/>, <paramref name="deviceInfo"/> and <paramref name="supportedServiceFamilies"/>, <paramref name="isNat"/>, <paramref name="source"/> and <paramref name="destination"/>.
        /// </summary>
        /// <param name="controlEndpoint">The control endpoint.</param>
        /// <param name="deviceInfo">The device information.</param>
        /// <param name="supportedServiceFamilies">The supported service families.</param>
        /// <param name="isNat">if set to <c>true</c> the NET address will be returned.</param>
        /// <param name="source">The source network endpoint.</param>
        /// <param name="destination">The destination network endpoint.</param>
        public SearchResponseCommand(HostProtocolAddressInformation controlEndpoint, DeviceInfo deviceInfo, SupportedServiceFamilies supportedServiceFamilies, bool isNat, System.Net.IPEndPoint source, System.Net.IPEndPoint destination) : base(source, destination)
        {
            // The response goes unicast to the endpoint that sent the search request.
            IsMulticast = false;
            CommandData = GenerateCommandData(controlEndpoint, deviceInfo, supportedServiceFamilies, isNat);
        }

        /// <summary>
        /// Returns the command as human readable format
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var description = string.Format(StringResources.GetString(24561));
            return description;
        }

        /// <summary>
        /// Generates the command data.
        /// </summary>
        /// <remarks>
        /// 
        /// | Field           | Length   | Description                                 |
        /// |-----------------|----------|---------------------------------------------|
        /// | Header Size     | 1 Octets | 06h                                         |
        /// | Protocol Version| 1 Octet  | 10h                                         |
        /// | Service Type    | 2 Octets | Structure service type id                   |
        /// | Total Length    | 2 Octets | Total length of the structure.              |
        /// | HPAI Length     | 1Octets  | Length of the HPAI                          |
        /// | HPAI Type       | 1 Octet  | 0x01 IPV4_UDP/0x02 TCP                      |
        /// | IP Address      | 4 Octets | IPv4 address of the host                    |
        /// | Port            | 2 Octets | IPv4 port of the host in Big Endian format. |
        /// | Device DIB      | N Octets | Device information                          |
        /// | Families DIB    | N Octets | Supported service families                  |
        /// </remarks>
        /// <param name="controlEndpoint">The control endpoint.</param>
        /// <param name="deviceInfo">The device information.</param>
        /// <param name="supportedServiceFamilies">The supported service families.</param>
        /// <param name="isNat">if set to <c>true</c> the NET address will be returned.</param>
        /// <returns></returns>
        private static byte[] GenerateCommandData(HostProtocolAddressInformation controlEndpoint, DeviceInfo deviceInfo, SupportedServiceFamilies supportedServiceFamilies, bool isNat)
        {
            // All three blocks are encoded first because the total length depends on their
            // combined size.
            var hpai      = controlEndpoint.Encode(isNat);
            var dib1      = deviceInfo.Encode();
            var dib2      = supportedServiceFamilies.Encode();
            // Total length is header plus HPAI plus both DIBs, e.g. 6 + 8 + 54 + 10 = 78 (0x004E).
            var totalSize = HEADER_SIZE_10 + hpai.Length + dib1.Length + dib2.Length;
            var data      = new byte[totalSize];
            var index     = 0;

            data[index++] = Constants.ServiceFamilyId;
            data[index++] = Constants.TunnelLayerCode;
            // Service type 0x0202, high byte first.
            data[index++] = 0x02;
            data[index++] = 0x02;
            // Total length is big endian; the shift keeps the high byte for frames over 255 bytes.
            data[index++] = (byte)((totalSize >> 8) & 0xFF);
            data[index++] = (byte)(totalSize & 0xFF);

            // The blocks must follow in this order: HPAI, device DIB, then families DIB. A
            // receiver parses them by position.
            Array.Copy(hpai, 0, data, index, hpai.Length);
            // The index moves past each block so the next one is written right after it, with no
            // gap.
            index+= hpai.Length;

            Array.Copy(dib1, 0, data, index, dib1.Length);
            index += dib1.Length;

            // No index update is needed after the last block, since the buffer ends exactly there.
            Array.Copy(dib2, 0, data, index, dib2.Length);

            return data;
        }
    }
}
