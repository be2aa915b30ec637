/*
 * Parses a router synchronize request without the shared header helper. TryParse checks the fixed
 * 8-byte header byte by byte and verifies that its last four bytes hold the total message length.
 * It then reads an IPv4 address, a port and the remaining bytes as filter settings. Reading past
 * the end, or an invalid address, makes the catch return null, so a short or malformed message
 * never throws to the caller.
 */
using System;
using System.Linq;
using System.Net;
using TaldaLor.Common;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.IP.Interface.Indications.Interconnection
{
    public class ConnectedRouterSynchronizeRequestIndication : BaseIndication
    {
        private static readonly LogManagerFactory logger = LogManager.GetLogger<ConnectedRouterSynchronizeRequestIndication>();

        /// <summary>
        /// Used both as the value the first byte must have and as the offset where the header ends
        /// and the address begins.
        /// </summary>
        private const int HEADER = 8;

        public ConnectedRouterSynchronizeRequestIndication([NotNull] byte[] data)
                                : base(data)
        { }

        #region properties
        public IPAddress Address { get; set; }
        public int Port { get; set; }
        /// <summary>
        /// Holds every byte after the port, possibly none when the message ends at offset 16.
        /// </summary>
        public byte[] FilterSettings { get; set; }
        #endregion

        #region public
        [CanBeNull]
        public static ConnectedRouterSynchronizeRequestIndication TryParse([NotNull] byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                logger.Error("Failed to parse data - not enough bytes");
                return null;
            }

            ConnectedRouterSynchronizeRequestIndication response = null;
            int index = 0;

            try
            {
                response = new ConnectedRouterSynchronizeRequestIndication(data);

                bool headerError = data[index++] != HEADER;
                if (headerError)
                {
                    logger.Warn("failed to decode the index<{index}> field ", BitConverter.ToString(data));
                    return null;
                }

                if (data[index++] != Constants.TunnelLayerCode)
                {
                    logger.Warn("failed to decode protocol field to ip address <{data}> ", BitConverter.ToString(data));
                    return null;
                }

                // Only the router interconnection service family is accepted.
                if (data[index++] != (byte)ProtocolData.ServiceFamily.ServiceType.BelriniaIpRouter)
                {
                    logger.Warn("failed to decode protocol version field to ip address <{data}> ", BitConverter.ToString(data));
                    return null;
                }

                // The fourth header byte must equal the value from ArrayResources.GetInt(2).
                if (data[index++] != ArrayResources.GetInt(2))
                {
                    logger.Warn("failed to decode protocol version field to ip address <{data}> ", BitConverter.ToString(data));
                    return null;
                }

                // repeat until last receive index matches total length
                int sumValue = 0;
                // Bytes 4 to 7 are folded, most significant first, into the total length; for 00
                // 00 00 1A the result is 26, so the array must hold exactly 26 bytes.
                while (index < HEADER)
                {
                    sumValue = (sumValue << 8) | data[index++];
                }

                if (sumValue != data.Length)
                {
                    logger.Warn("failed to decode protocol version field field with the value <{sumValue}>", BitConverter.ToString(data));
                    return null;
                }

                // Layout after the header: address at offsets 8 to 11, port decoded by DecodeInt32
                // starting at offset 12, filter settings from offset 16 on.
                response.Address = new IPAddress(data.Skip(index).Take(4).ToArray());
                index += 4;
                response.Port = TaldaLor.Interface.Extensions.DecodeInt32(data, index);
                index += 4;
                response.FilterSettings = data.Skip(index).ToArray();
            }
            catch (Exception)
            {
                logger.Warn("failed to get a valid ip address from <{data}>", BitConverter.ToString(data));
                response = null;
            }

            return response;
        }

        public override string ToString()
            => $"ConnectedRouterSynchronizeRequestIndication";
        #endregion
    }
}
