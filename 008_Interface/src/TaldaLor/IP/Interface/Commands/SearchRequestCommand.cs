using TaldaLor.IP.Interface.CommonType;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using System;

namespace TaldaLor.IP.Interface.Commands
{
    /// <summary>
    /// Creates a search request command.
    /// </summary>
    public class SearchRequestCommand : BaseCommand
    {
        // ReSharper disable once InconsistentNaming
        private const byte HEADER_SIZE_10 = 0x0E;

        /// <summary>
        /// Initializes a new instance of the <see cref="SearchRequestCommand"/> class with the specified <paramref name="controlEndpoint"/>, <paramref name="isNat"/>, <paramref name="source"/> and <paramref name="destination"/>.
        /// </summary>
        /// <param name="controlEndpoint">The control endpoint.</param>
        /// <param name="isNat">if set to <c>true</c> the NET address will be returned.</param>
        /// <param name="source">The source network endpoint.</param>
        /// <param name="destination">The destination network endpoint.</param>
        public SearchRequestCommand(HostProtocolAddressInformation controlEndpoint, bool isNat, System.Net.IPEndPoint source, System.Net.IPEndPoint destination) : base(source, destination)
        {
            // Search requests are sent as multicast so that any gateway on the segment can answer.
            IsMulticast = true;
            CommandData = GenerateCommandData(controlEndpoint, isNat);
        }

        /// <summary>
        /// Returns the command as human readable format
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var description = string.Format(StringResources.GetString(24111));
            return description;
        }

        /// <summary>
        /// Generates the command data.
        /// </summary>
        /// <remarks>
        /// 
        /// | Field            | Length    | Description                                 |
        /// |------------------|-----------|---------------------------------------------|
        /// | Header size      | 1 Octet   | 06h                                         |
        /// | Protocol version | 1 Octet   | 10h                                         |
        /// | Service type id  | 2 Octets  | Service type descriptor                     |
        /// | Total length     | 2 Octets  | Total length of the request structure (0Eh) |
        /// | HPAI Length      | 1Octets   | Length of the HPAI                          |
        /// | Host Protocol    | 1 Octet   | 0x01 IPV4_UDP/0x02 TCP                      |
        /// | IP Address       | 4 Octets  | IPv4 address of the host                    |
        /// | Port             | 2 Octets  | IPv4 port of the host in Big Endian format. |
        /// </remarks>
        /// <param name="controlEndpoint">The control endpoint.</param>
        /// <param name="isNat">if set to <c>true</c> the NET address will be returned.</param>
        /// <returns></returns>
        private static byte[] GenerateCommandData(HostProtocolAddressInformation controlEndpoint, bool isNat)
        {
            // The buffer has a fixed size of 14 bytes: a 6-byte header plus an 8-byte HPAI. An
            // encoded HPAI longer than 8 bytes would make the copy below throw.
            var data      = new byte[HEADER_SIZE_10];
            var index     = 0;

            data[index++] = Constants.ServiceFamilyId;
            data[index++] = Constants.TunnelLayerCode;
            // Service type 0x0201, high byte first.
            data[index++] = 0x02;
            data[index++] = 0x01;
            // The length high byte is always zero, because the frame size fits in one byte.
            data[index++] = 0x00;
            // The fixed size is reused as the low byte of the total length, so the header and the
            // buffer always state the same 14 bytes.
            data[index++] = HEADER_SIZE_10;

            // With isNat set, the endpoint encodes a different address, so the requester can be
            // reached through address translation.
            var hpai      = controlEndpoint.Encode(isNat);

            Array.Copy(hpai, 0, data, index, hpai.Length);

            return data;
        }
    }
}
