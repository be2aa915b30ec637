using TaldaLor.IP.Interface.CommonType;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Driver.CEmi;
using System;

namespace TaldaLor.IP.Interface.Commands
{
    /// <summary>
    /// Creates a routing indication data message.
    /// </summary>
    public class RoutingIndicationCommand : BaseCommand
    {
        // ReSharper disable once InconsistentNaming
        private const byte HEADER_SIZE_10 = 0x06;

        /// <summary>
        /// The KNX telegram.
        /// </summary>
        public Telegram Telegram { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RoutingIndicationCommand"/> class with the specified KNX <paramref name="telegram"/>, <paramref name="source"/> and <paramref name="destination"/>.
        /// </summary>
        /// <param name="telegram">The KNX telegram.</param>
        /// <param name="source">The source network endpoint.</param>
        /// <param name="destination">The destination network endpoint.</param>
        public RoutingIndicationCommand(Telegram telegram, System.Net.IPEndPoint source, System.Net.IPEndPoint destination) : base(source, destination)
        {
            // Routing indications go out as multicast, unlike the search response, which is sent
            // unicast back to the requester.
            IsMulticast = true;
            Telegram    = telegram;
            CommandData = GenerateCommandData(telegram);
        }

        /// <summary>
        /// Returns the command as human readable format
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var description = string.Format(StringResources.GetString(24068));
            return description;
        }

        /// <summary>
        /// Generates the command data.
        /// </summary>
        /// <remarks>
        /// 
        /// | Field             | Length  | Description                                            |
        /// |-------------------|---------|--------------------------------------------------------|
        /// | Header Length     | 1 Octet | 06h                                                    |
        /// | Protocol Version  | 1 Octet | 10h                                                    |
        /// | Service Type      | 2 Octet | Value is the same as KNXnet/IP_ServiceType encoding    |
        /// | Total Length      | 2 Octet | Equivalent to HEADER_SIZE_10 + cEMI Message Length     |
        /// | cEMI Message Data | N Octet | cEMI Message Data.                                     |
        /// </remarks>
        /// <param name="telegram">The KNX telegram.</param>
        /// <returns></returns>
        private byte[] GenerateCommandData(Telegram telegram)
        {
            // The telegram is wrapped as an L_Data indication before framing, so the payload
            // length is known only after encoding.
            var cemi      = CEmiTelegramHandler.TelegramToLDataService(telegram, CEmiMessageCode.LDataInd).Encode();
            // The total length counts the six header bytes plus the payload, e.g. a 15-byte cEMI
            // message gives 21 (0x0015).
            var totalSize = HEADER_SIZE_10 + cemi.Length;
            var data      = new byte[totalSize];
            var index     = 0;

            data[index++] = Constants.ServiceFamilyId;
            data[index++] = Constants.TunnelLayerCode;
            // Service type is written high byte first, 0x0530 for a routing indication.
            data[index++] = 0x05;
            data[index++] = 0x30;
            // Total length is big endian across two bytes; a frame over 65535 bytes would lose its
            // high bits here.
            data[index++] = (byte)((totalSize >> 8) & 0xFF);
            data[index++] = (byte)(totalSize & 0xFF);

            // The payload starts right after the six header bytes, at index 6.
            Array.Copy(cemi, 0, data, index, cemi.Length);

            return data;
        }
    }
}
