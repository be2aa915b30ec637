using System;
using System.Collections.Generic;
using HidSharp;
using TaldaLor.Interface.Driver;

namespace TaldaLor.USB.LLD
{
    /// <summary>
    /// Interface: IUSBLowLevelDriver
    /// </summary>
    public interface IUSBLowLevelDriver : ILowLevelDriver, IDisposable
    {
        /// <summary>
        /// Enumerate the HID devices.
        /// </summary>
        /// <returns>An enumerable collection of HID devices.</returns>
        IEnumerable<HidDevice> GetHIDDevices();
        
        /// <summary>
        /// Open a specific HID device.
        /// </summary>
        /// <param name="device">The HID device to open.</param>
        /// <returns>Processing result and caused messages.</returns>
        DriverResult OpenConnection(HidDevice device);
    }
}
