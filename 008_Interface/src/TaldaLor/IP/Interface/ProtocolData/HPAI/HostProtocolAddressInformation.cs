/*
 * Converts a host protocol address information block between bytes and an object. The block holds
 * a length byte, a protocol code, an IPv4 address and a big-endian port. Decode returns an object
 * only for IPv4UDP. When bind_local_addr is set, Encode leaves the address and port as zero.
 */
using System;
using System.Linq;
using System.Net;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.IP.Interface.ProtocolData.HPAI
{
    public class HostProtocolAddressInformation
    {
        private const byte StructLength = 8;
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<HostProtocolAddressInformation>();
        internal PriorityKind ProtocolCode { get; set; }
        public IPAddress IPAddress { get; set; }
        public int PortNumber { get; set; }

        /// <summary>
        /// Always marks the block as IPv4UDP, whatever the endpoint's address family.
        /// </summary>
        public HostProtocolAddressInformation(IPEndPoint endPoint)
        {
            this.ProtocolCode = PriorityKind.IPv4UDP;
            this.PortNumber = endPoint.Port;
            this.IPAddress = endPoint.Address;
        }

        public HostProtocolAddressInformation()
        {
        }

        internal static HostProtocolAddressInformation Decode(byte[] data)
        {
            var idx = 0;
            var hpai = new HostProtocolAddressInformation();

            // The first byte must equal StructLength exactly. Otherwise a warning is logged and
            // null is returned.
            if (StructLength != data[idx++])
            {
                Logger.Warn("Received HPAI structure not supported '{0}'", BitConverter.ToString(data));
                return null;
            }
            hpai.ProtocolCode = (PriorityKind)data[idx++];

            switch (hpai.ProtocolCode)
            {
                case PriorityKind.IPv4UDP:
                    // just for udp 
                    hpai.IPAddress = new IPAddress(data.Skip(idx).Take(Constants.DeviceCapabilityMask).ToArray());
                    idx += Constants.DeviceCapabilityMask;
                    // C# evaluates the left operand first, so the first byte is the high byte:
                    // 0x12 followed by 0x34 gives 4660.
                    hpai.PortNumber = (data[idx++] << 8) | data[idx++];
                    break;
                // TCP and unknown codes both give null, so callers get an object only for UDP.
                case PriorityKind.IPv4TCP:
                    // not supported now
                    return null;
                default:
                    return null;
            }
            return hpai;
        }

        internal byte[] Encode(bool bind_local_addr)
        {
            byte[] rbuf = null;
            var idx = 0;

            // calculate proper size
            if (bind_local_addr)
                rbuf = new byte[StructLength];
            else
                rbuf = new byte[] { (byte)StructLength, (byte)this.ProtocolCode, 0, 0, 0, 0, 0, 0 };

            rbuf[idx++] = (byte)StructLength;
            rbuf[idx++] = (byte)this.ProtocolCode;

            if (bind_local_addr)
                return rbuf;

            var ip = this.IPAddress.GetAddressBytes();
            if (4 != ip.Length)
                Logger.Warn("Wrong IPv4 address length '{0}'", BitConverter.ToString(ip));
            else
                for (var i = 0; i < ip.Length; ++i)
                    rbuf[idx++] = ip[i];
            // The port is written high byte first, so 4660 becomes 0x12 followed by 0x34, the same
            // order Decode reads.
            rbuf[idx++] = (byte)((this.PortNumber >> 8) & 0xFF);
            rbuf[idx++] = (byte)(this.PortNumber & 0xFF);

            return rbuf;
        }

        public override string ToString()
        {
            // Gives the address text, a colon, then the decimal port.
            return string.Format("{0}:{1}", this.IPAddress, this.PortNumber);
        }
    }

}
