/*
 * Converts a device information block between raw bytes and a DeviceInfo object. Decode walks one
 * index through the fields in a fixed order, advancing by a Constants length after each. Encode
 * writes the same fields in the same order into a fixed-size buffer, so the two methods must agree
 * on field order and widths.
 */
using System;
using System.Linq;
using System.Net;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using TaldaLor.Interface.Driver;

namespace TaldaLor.IP.Interface.ProtocolData.DIB
{
    public class DeviceInfo
    {
        /// <summary>
        /// Encode writes this as the first byte and uses it as the buffer size, so every encoded
        /// block has this length whatever the friendly name is.
        /// </summary>
        private const byte StructLength = 54;
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<DeviceInfo>();

        /// <summary>
        /// Devices returns its supported KNX Medium, current status, KNX subnet address and project installation identifier.
        /// </summary>
        public KNXMedium KNXMedium { get; set; }
        public DeviceStatus DeviceStatus { get; set; }
        public IndividualAddress IndividualAddress { get; set; }
        public ProjectInstallationIdentifier ProjectInstallationIdentifier { get; set; }
        public byte[] SerialNumber { get; set; }
        public IPAddress RoutingMulticastAddress { get; set; }
        public string MACAddress { get; set; }
        public string FriendlyName { get; set; }

        public static DeviceInfo Decode(byte[] data)
        {
            int idx = 0;
            var deviceInfo = new DeviceInfo();

            // The left idx is read as 0 before data[idx++] fetches the length byte, so this tests
            // the declared length against the array: a length byte of 54 on a 50-byte array
            // returns null.
            if (idx + data[idx++] > data.Length)
            {
                Logger.Warn("Received DIB is corrupt '{0}'", BitConverter.ToString(data));
                return null;
            }

            // The second byte is the description type code. Any value other than
            // Constants.TunnelSlotIndex ends decoding with null.
            if (Constants.TunnelSlotIndex == data[idx++])
            {
                deviceInfo.KNXMedium = (KNXMedium)data[idx++];
            }
            else
            {
                Logger.Warn("Received DIB structure not supported '{0}'", BitConverter.ToString(data));
                return null;
            }

            deviceInfo.DeviceStatus = (DeviceStatus)data[idx++];
            // Each field is cut from idx and idx is then moved on by the same constant, so
            // changing one length shifts every later field.
            deviceInfo.IndividualAddress = IndividualAddress.Parse(data.Skip(idx).Take(Constants.SearchRequestFlags).ToArray());
            idx += Constants.SearchRequestFlags;
            deviceInfo.ProjectInstallationIdentifier = ProjectInstallationIdentifier.Decode(data.Skip(idx).Take(Constants.SearchResponseFlags).ToArray());
            idx += Constants.SearchResponseFlags;
            deviceInfo.SerialNumber = new byte[Constants.DeviceStatusCode];
            Array.Copy(data, idx, deviceInfo.SerialNumber, 0, Constants.DeviceStatusCode);
            idx += Constants.DeviceStatusCode;
            deviceInfo.RoutingMulticastAddress = new IPAddress(data.Skip(idx).Take(Constants.DeviceCapabilityMask).ToArray());
            idx += Constants.DeviceCapabilityMask;
            // BitConverter gives uppercase hex pairs joined by dashes, which are turned into
            // colons: bytes 00 1A 2B 3C 4D 5E become 00:1A:2B:3C:4D:5E.
            deviceInfo.MACAddress = BitConverter.ToString(data.Skip(idx).Take(Constants.SerialNumberSegment).ToArray()).Replace("-", ":");
            idx += Constants.SerialNumberSegment;
            // The name runs to the first zero byte or to the end of the array. ISO-8859-1 maps
            // each byte to one character.
            deviceInfo.FriendlyName = System.Text.Encoding.GetEncoding("ISO-8859-1").GetString(data.Skip(idx).TakeWhile(b => b > 0).ToArray());

            return deviceInfo;
        }

        internal byte[] Encode()
        {
            byte[] rbuf = null;
            var idx = 0;

            // calculate proper size
            rbuf = new byte[StructLength];

            // structure length
            rbuf[idx++] = StructLength;
            // description type code
            rbuf[idx++] = Constants.TunnelSlotIndex;
            // knx medium
            rbuf[idx++] = (byte)this.KNXMedium;
            // device_status
            rbuf[idx++] = (byte)this.DeviceStatus;
            // knx subnet address
            byte[] address = this.IndividualAddress.EncodeAddress();
            // Only the first two bytes of the encoded address are written.
            rbuf[idx++] = address[0];
            rbuf[idx++] = address[1];
            // project installation identif.
            byte[] pi_id = this.ProjectInstallationIdentifier.Encode();
            Array.Copy(pi_id, 0, rbuf, idx, pi_id.Length);
            idx += pi_id.Length;
            // serial number
            Array.Copy(this.SerialNumber, 0, rbuf, idx, this.SerialNumber.Length);
            idx += this.SerialNumber.Length;
            var ipBytes = this.RoutingMulticastAddress.GetAddressBytes();
            Array.Copy(ipBytes, 0, rbuf, idx, ipBytes.Length);
            idx += ipBytes.Length;
            // MAC address
            var mac = this.MACAddress.Replace(StringResources.GetString(32200), "").StringToHexBytes();
            Array.Copy(mac, 0, rbuf, idx, mac.Length);
            idx += mac.Length;
            // friendly name
            var friendly = System.Text.Encoding.GetEncoding("ISO-8859-1").GetBytes(this.FriendlyName);
            // Bytes after the name stay zero in the new buffer, which is where Decode's TakeWhile
            // stops. A name longer than the remaining space makes Array.Copy throw.
            Array.Copy(friendly, 0, rbuf, idx, friendly.Length);
            idx += 30;

            return rbuf;
        }
    }
}
