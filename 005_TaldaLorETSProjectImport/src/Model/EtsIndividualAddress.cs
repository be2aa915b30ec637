/*
 * Represents a device's individual address as an area, a line and an optional device number, plus
 * names and a description copied from the ETS objects. Equality and hashing use only the three
 * numbers.
 */
using System;

using TaldaLor.ETS.Project.Import.ETS.Model;

namespace TaldaLor.ETS.Project.Import.Model
{
    public class EtsIndividualAddress
    {
        public int Area { get; set; }

        public int Line { get; set; }

        public int? DeviceAddress { get; set; }

        public string AreaName { get; set; }

        public string LineName { get; set; }

        public string Description { get; set; }


        public EtsIndividualAddress() { }


        public EtsIndividualAddress(DeviceInstance device, Line line, Area area)
        {
            if (area == null) throw new ArgumentNullException(nameof(area));
            if (line == null) throw new ArgumentNullException(nameof(line));
            if (device == null) throw new ArgumentNullException(nameof(device));

            // int.Parse throws when the area or line address is not an integer.
            Area = int.Parse(area.Address);
            AreaName = area.Name;
            Line = int.Parse(line.Address);
            LineName = line.Name;
            Description = device.Description;

            DeviceAddress = GetDeviceAddress(device);
        }


        /// <summary>
        /// Returns null instead of throwing when the device address text is not an integer.
        /// </summary>
        private static int? GetDeviceAddress(DeviceInstance x)
        {
            if (int.TryParse(x.Address, out var y))
                return y;

            return null;
        }


        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            var address = obj as EtsIndividualAddress;

            if (address == null) return false;

            // Comparing the nullable device addresses treats two nulls as equal, but a null and a
            // number as different.
            return Area == address.Area
                && Line == address.Line
                && DeviceAddress == address.DeviceAddress;
        }


        public override int GetHashCode()
        {
            return Area.GetHashCode() + 19 * Line.GetHashCode() + 19 * DeviceAddress.GetHashCode();
        }
    }
}
