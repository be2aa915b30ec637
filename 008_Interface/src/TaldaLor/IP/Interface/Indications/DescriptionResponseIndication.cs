/*
 * Parses a description response packet into device information, supported service families and,
 * when present, manufacturer data. TryParse validates the response header through IndicationHelper
 * and then walks the body as a run of length-prefixed structures. In each structure the first byte
 * gives its total size, including that byte, and the slice is handed to the matching Decode
 * method. A malformed structure makes TryParse return null rather than a partly filled object.
 * ToString renders a small JSON-like block with the device's friendly name.
 */
using System;
using System.Diagnostics;
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.ProtocolData.DIB;
using TaldaLor.IP.Interface.ProtocolData.ServiceFamily;

namespace TaldaLor.IP.Interface.Indications
{
    public class DescriptionResponseIndication : BaseIndication
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DeviceInfo deviceInformation;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SupportedServiceFamilies supportedServiceFamilies;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ManufacturerData manufacturerData;

        private static readonly LogManagerFactory Logger = LogManager.GetLogger<DescriptionResponseIndication>();

        internal DeviceInfo DeviceInformation { get => deviceInformation; set => deviceInformation = value; }
        internal SupportedServiceFamilies SupportedServices { get => supportedServiceFamilies; set => supportedServiceFamilies = value; }
        internal ManufacturerData ManufacturerInfo { get => manufacturerData; set => manufacturerData = value; }

        public DescriptionResponseIndication(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Returns null on empty input, on a failed header check or on any structure that does not
        /// fit the array; the third structure is optional.
        /// </summary>
        public static DescriptionResponseIndication TryParse(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                Logger.Error("Data to Small! >>{Data}<<.");
                return null;
            }

            var indication = new DescriptionResponseIndication(data);

            var cursor = IndicationHelper.CheckResponseHeader(data, ServiceType.Core, CodeKind.DescriptionResponse);
            // A negative cursor from the header check means the header did not match, so parsing
            // falls through to the warning branch.
            if (cursor != -1 && HasStructure(data, cursor))
            {
                var structureLength = data[cursor];
                // The slice starts at the length byte itself, so Decode receives the full
                // structure; for example, a length byte of 54 at cursor 6 covers bytes 6 to 59 and
                // moves the cursor to 60.
                indication.DeviceInformation = DeviceInfo.Decode(data.Skip(cursor).Take(structureLength).ToArray());
                cursor += structureLength;

                if (!HasStructure(data, cursor))
                {
                    Logger.Warn("DescriptionResponseIndication: Failed parsing Data << {Data} >>.", BitConverter.ToString(data));
                    return null;
                }

                structureLength = data[cursor];
                indication.SupportedServices = SupportedServiceFamilies.Decode(data.Skip(cursor).Take(structureLength).ToArray());
                cursor += structureLength;

                // Manufacturer data is read only if bytes remain after the service families; when
                // none remain, ManufacturerInfo stays null, but remaining bytes that do not form a
                // valid structure reject the whole packet. Bytes after the third structure are
                // ignored.
                if (cursor < data.Length)
                {
                    if (!HasStructure(data, cursor))
                    {
                        Logger.Warn("DescriptionResponseIndication: Failed parsing Data << {Data} >>.", BitConverter.ToString(data));
                        return null;
                    }

                    structureLength = data[cursor];
                    indication.ManufacturerInfo = ManufacturerData.Decode(data.Skip(cursor).Take(structureLength).ToArray());
                    cursor += structureLength;
                }
            }
            else
            {
                Logger.Warn("DescriptionResponseIndication: Failed parsing Data << {Data} >>.", BitConverter.ToString(data));
                return null;
            }

            return indication;
        }

        /// <summary>
        /// A structure is valid only if its length byte lies inside the array, is non-zero and the
        /// structure ends within the array; the non-zero check keeps the cursor advancing.
        /// </summary>
        private static bool HasStructure(byte[] data, int cursor)
        {
            return cursor >= 0 && cursor < data.Length && data[cursor] > 0 && cursor + data[cursor] <= data.Length;
        }

        public override string ToString()
        {
            // Only the friendly name is written, and DeviceInformation is dereferenced directly,
            // so this expects an instance returned by a successful TryParse.
            var retval = $"{Environment.NewLine}{{{Environment.NewLine}";

            retval += $"\t\"DeviceInformation\": {{{Environment.NewLine}" +
                      $"\t\t\"Device Name\": \"{DeviceInformation.FriendlyName}\",{Environment.NewLine}";

            retval += $"\t}},{Environment.NewLine}" +
                       "}";
            return retval;
        }
    }
}
