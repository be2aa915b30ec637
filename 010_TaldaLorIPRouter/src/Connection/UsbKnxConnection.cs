/*
 * Provides a KNX connection over a USB HID device by wrapping a USB low-level driver.
 * OpenConnection creates the driver if needed, initializes it, subscribes to its messages, then
 * looks up the HID device first by product name and path and then by name alone, and opens it. If
 * no device is found or opening fails, the driver is disposed and set to null. A null driver means
 * "not open" to SendMessage, and a later OpenConnection creates a fresh driver. Incoming driver
 * messages either update State, PhysicalAddress or MaxApduLength, or are forwarded through
 * MessageEvent.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using HidSharp;
using TaldaLor.Common.Utils;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Messages;
using TaldaLor.IP.Router.Common.Model;
using TaldaLor.USB.LLD;

namespace TaldaLor.IP.Router.Connection
{
    /// <inheritdoc />
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Disposable pattern completeley implemented, since SealedClass only. But this suppression is needed to eliminate compiler warning.")]
    internal class UsbKnxConnection : IKnxConnection
    {
        /// <summary>
        /// One logger is shared by all instances of this class.
        /// </summary>
        private static readonly LogManagerFactory log = LogManager.GetLogger<UsbKnxConnection>();

        private readonly UsbDevice usbDevice;
        /// <summary>
        /// Null whenever the connection is closed or has failed to open; SendMessage relies on this
        /// to refuse sending.
        /// </summary>
        private IUSBLowLevelDriver usbDriver;

        /// <summary>
        /// Set only by Dispose(true), under disposeSync, so that later Dispose calls do nothing.
        /// </summary>
        private bool disposed;
        private readonly object disposeSync = new object();

	    /// <summary>
        ///     Konstruktor.
        /// </summary>
        /// <param name="usbDevice">Beschreibt das Geraet.</param>
        internal UsbKnxConnection(UsbDevice usbDevice)
        {
            this.usbDevice = usbDevice;
            State = new ConnectionState();
            // Default used until the driver reports a MaxApduLengthMessage, which replaces it.
            MaxApduLength = 14;
            usbDriver = new USBLowLevelDriver();
        }

        /// <summary>
        ///     Returns the usb device.
        /// <value>The usb device.</value>
        /// </summary>
        internal UsbDevice UsbDevice => usbDevice;

        /// <inheritdoc />
        public ConnectionState State { get; private set; }

        /// <inheritdoc />
        public uint NumberOfMessagesSent { get; private set; }

        /// <inheritdoc />
        public ushort NumberOfLostMessages { get; private set; }

        /// <inheritdoc />
        public IndividualAddress PhysicalAddress { get; private set; }


        /// <inheritdoc />
        public ushort MaxApduLength { get; private set; }

        /// <inheritdoc />
        public event EventHandler<BaseMessage> MessageEvent;

        /// <inheritdoc />
        public event EventHandler<ConnectionState> KnxConnectionStateChanged;

        /// <inheritdoc />
        public DriverResult OpenConnection()
        {
            // Needed when an earlier failed open or DisposeDriver has discarded the driver, so the
            // connection can be opened again.
            if (usbDriver == null)
                usbDriver = new USBLowLevelDriver();
            usbDriver.Initialize();
            // The handler is detached again in DisposeDriver, so a failed open leaves no
            // subscription behind.
            usbDriver.MessageEvent += usbDriver_MessageEvent;
            log.Info("Opening USB-KNX connection.");

            // The exact name and path match is preferred; if the path no longer matches, the first
            // device with the same product name is taken instead.
            HidDevice device = usbDriver.GetHIDDevices().FirstOrDefault(a => a.ProductName == usbDevice.Name && a.DevicePath == usbDevice.Path);
            if (device == null)
                device = usbDriver.GetHIDDevices().FirstOrDefault(a => a.ProductName == usbDevice.Name);

            if (device == null)
            {
                // Holds the same lock as Dispose, so the driver is not released by two threads at
                // once.
                lock (disposeSync)
                {
                    DisposeDriver();
                }
                const string str = "Could not find a USB-KNX-Device.";
                log.Warn(str);
                // Updates State and tells listeners that both the bus connection and the cable are
                // down.
                DoKnxConnectionStateChanged(new ConnectionState { State = EConnectionState.Disconnected, CableState = ECableState.Disconnected });
                return new DriverResult(false, str);
            }

            var openConnectionResult = usbDriver.OpenConnection(device);

            
            // The driver's result is returned unchanged; on failure the driver is also discarded
            // so nothing stays half open.
            if (!openConnectionResult.Success)
            {
                lock (disposeSync)
                {
                    DisposeDriver();
                }
            }

            return openConnectionResult;
        }

        /// <inheritdoc />
        public DriverResult SendMessage(Telegram telegram, bool sendWithPhysicalAddress = false)
        {
            if (usbDriver != null)
            {
                if (!sendWithPhysicalAddress)
                {
                    // A source address of 0.0.0 counts as unset and is replaced by the address the
                    // device reported; any other address, or any address when
                    // sendWithPhysicalAddress is true, is sent as given.
                    if (telegram.SourceAddress.Area == 0 &&
                        telegram.SourceAddress.Line == 0 &&
                        telegram.SourceAddress.DeviceAddress == 0)
                        telegram.SourceAddress = PhysicalAddress;
                }

                log.Info("Senden von " + telegram.SourceAddress + " an " +
                            (BitConverter.ToString(telegram.DestinationAddress)) + ": " +
                            (BitConverter.ToString(telegram.Payload)));
                log.Debug("Sending Telegram {0}", telegram);

                return usbDriver.SendTelegram(telegram);
            }

            // Reached when OpenConnection was never called, failed, or the connection was
            // disposed.
            log.Info("KNX-USB-Schnittstelle nicht ge√∂ffnet.");
            return new DriverResult(false, "KNX-USB-Schnittstelle nicht ge√∂ffnet.");
        }

        /// <summary>
        ///     Eventhandler fuer Uebergeordneten usbDriver.
        /// </summary>
        /// <param name="sender">Absender.</param>
        /// <param name="e">Argumente fuer das neue Event.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void usbDriver_MessageEvent(object sender, BaseMessage e)
        {
            log.Debug("Received Message: {0}", e.ToString());
            // Connection state and maximum APDU length are taken over here; only the physical
            // address message and all other messages reach MessageEvent.
            if (e is ConnectionStateMessage)
            {
                DoKnxConnectionStateChanged(ConnectionUtils.ConvertMessage(e as ConnectionStateMessage));
            }
            else if (e is PhysicalAddressFromDeviceMessage)
            {
                // Listeners are raised before PhysicalAddress is stored, so during this event the
                // property still holds the previous value.
                DoMessageEvent(e);
                PhysicalAddress = ((PhysicalAddressFromDeviceMessage)e).Address;
            }
            else if (e is MaxApduLengthMessage)
            {
                // Consumed here without being forwarded to MessageEvent.
                MaxApduLength = ((MaxApduLengthMessage) e).MaxApduLength;
            }
            else
            {
                DoMessageEvent(e);
            }
        }

        /// <summary>
        ///     Eventhandler Methode, die das MessageEvent aufruft.
        /// </summary>
        /// <param name="message">Message, die vom Driver an den Adapter geschickt wird.</param>
        private void DoMessageEvent(BaseMessage message)
        {
            // The delegate is copied first, so a handler removed between the check and the call
            // cannot cause a null invocation.
            var handler = MessageEvent;
            if (handler != null) handler(this, message);
        }

        /// <summary>
        ///     Eventhandler Methode, die das KnxConnectionStateChanged aufruft.
        /// </summary>
        /// <param name="connectionState">Verbindungsstatus des Busses.</param>
        private void DoKnxConnectionStateChanged(ConnectionState connectionState)
        {
            // State is set before notifying, so handlers reading State see the new value.
            State = connectionState;
            var handler = KnxConnectionStateChanged;
            if (handler != null) handler(this, connectionState);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Freigeben der unbenutzen Ressourcen.
        /// </summary>
        /// <param name="disposing">True bei direkten Zerstoeren, andernfalls False.</param>
        public void Dispose(bool disposing)
        {
            log.Info("Disposing UsbKnxConnection.");
            lock (disposeSync)
            {
                // A second Dispose call returns here; Dispose(false) neither releases the driver
                // nor marks the object disposed.
                if (disposed) return;
                if (disposing)
                {
                    DisposeDriver();
                    disposed = true;
                }
            }
        }

        /// <summary>
        /// Callers hold disposeSync. Setting usbDriver to null makes SendMessage report the
        /// interface as not open.
        /// </summary>
        internal void DisposeDriver()
        {
            if (usbDriver != null)
            {
                usbDriver.Dispose();
                usbDriver.MessageEvent -= usbDriver_MessageEvent;
                usbDriver = null;
            }
        }
    }
}
