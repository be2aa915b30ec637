/*
 * Lists KNX USB HID devices and drives one through a USBConnection and a CommandQueue that share
 * the same connection. Initialize must run first, because it creates both objects; before it,
 * OpenConnection, SendTelegram and the other forwarding calls meet a null CommandQueue. Each
 * public call checks its argument or the connection state, then hands the work to the CommandQueue
 * and returns its DriverResult. Connection state changes and queue messages both leave through
 * MessageEvent, with the driver as sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HidSharp;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Messages;
using TaldaLor.USB.LLD.Connection;
using TaldaLor.USB.LLD.Queue;

namespace TaldaLor.USB.LLD
{
    /// <summary>
    /// Driver for KNX USB interfaces (HID): lists them, opens one and runs its EMI conversation.
    /// </summary>
    public class USBLowLevelDriver : IUSBLowLevelDriver
    {
        /// <summary>
        /// The vendor of the supported KNX USB interfaces (as the router names it).
        /// </summary>
        private const int SupportedVendorId = 0x0C72;

        internal IUSBConnection Connection;
        internal CommandQueue CommandQueue;

        public event EventHandler<BaseMessage> MessageEvent;

        /// <summary>
        /// Before Initialize and after Dispose, Connection is null, so State gives the default
        /// ConnectionState value.
        /// </summary>
        public ConnectionState State => Connection?.State ?? default(ConnectionState);

        public DriverResult Initialize()
        {
            Connection = new USBConnection();
            CommandQueue = new CommandQueue(Connection);
            // The lambdas read MessageEvent when they fire, so handlers added after Initialize
            // still receive both kinds of message.
            Connection.ConnectionStateChanged += (sender, message) => MessageEvent?.Invoke(this, message);
            CommandQueue.MessageEvent += (sender, message) => MessageEvent?.Invoke(this, message);
            return new DriverResult(true);
        }

        public IEnumerable<HidDevice> GetHIDDevices()
        {
            // ToList takes a snapshot, so devices plugged in or removed later do not change a list
            // that was already returned.
            return DeviceList.Local.GetHidDevices().Where(device => device.VendorID == SupportedVendorId).ToList();
        }

        public DriverResult OpenConnection(HidDevice device)
        {
            if (device == null)
                return new DriverResult(false, "No HID device given.");
            return CommandQueue.OpenConnection(device);
        }

        public DriverResult CloseConnection()
        {
            if (State != ConnectionState.Connected)
                return new DriverResult(false, "The connection is not open.");
            return CommandQueue.Close(ConnectionStateChangedReason.UserRequest);
        }

        public DriverResult SendTelegram(Telegram telegram)
        {
            if (telegram == null)
                return new DriverResult(false, "No telegram given.");
            return CommandQueue.SendTelegram(telegram);
        }

        public DriverResult RequestReset()
        {
            if (State != ConnectionState.Connected)
                return new DriverResult(false, "The connection is not open.");
            return CommandQueue.Initialize();
        }

        public DriverResult ActivateBusmonitorMode() => CommandQueue.ActivateBusmonitorMode();

        public DriverResult SetPhysicalAddress(IndividualAddress address) => CommandQueue.SetPhysicalAddress(address);

        public void Dispose()
        {
            // The queue is disposed before the connection it was built on. Nulling both afterwards
            // makes State fall back to its default.
            CommandQueue?.Dispose();
            Connection?.Dispose();
            CommandQueue = null;
            Connection = null;
        }
    }
}
