using System;
using System.Linq;
using HidSharp;

namespace TaldaLor.USB.LLD
{
    /// <summary>
    /// How the router names a KNX USB interface: its serial number, and which of the HID devices
    /// with that serial number it is.
    /// </summary>
    public static class HidDeviceExtensions
    {
        /// <summary>
        /// The serial number, or an empty string when the device does not tell it.
        /// </summary>
        public static string GetTaldaLorSerialNumber(this HidDevice device)
        {
            try
            {
                return device.GetSerialNumber() ?? string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The position among the connected devices of the same vendor, product and serial number
        /// (ordered by path), or -1 without a serial number.
        /// </summary>
        public static int GetTaldaLorDeviceIndex(this HidDevice device)
        {
            string serialNumber = device.GetTaldaLorSerialNumber();
            if (serialNumber.Length == 0)
                return -1;
            return DeviceList.Local.GetHidDevices(device.VendorID, device.ProductID, null, serialNumber)
                .Select(d => d.DevicePath).OrderBy(path => path, StringComparer.Ordinal).ToList().IndexOf(device.DevicePath);
        }
    }
}
