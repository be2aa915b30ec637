using HidSharp;
using TaldaLor.API.Model;
using TaldaLor.IP.Interface.CommonType;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Messages;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace TaldaLor.API
{
    /// <summary>
    /// One entry point for serial, USB and IP connections as listed in ConnectionType. It is
    /// IDisposable, so release each instance with using or Dispose.
    /// </summary>
    public interface IPEAKnxAPI : IDisposable
    {
        /// <summary>
        /// Typed with the BaseMessage base class, so handlers must test the runtime type to reach
        /// message-specific data.
        /// </summary>
        event EventHandler<BaseMessage> MessageEvent;

        event EventHandler<BusmonMessage> BusmonDataReceived;

        /// <summary>
        /// Handlers get each change as a ConnectionStateMessage. The State property gives the
        /// current value without subscribing.
        /// </summary>
        event EventHandler<ConnectionStateMessage> ConnectionStateChanged;

        /// <summary>
        /// RequestState is documented as asynchronous and returns only a Result, so device state
        /// comes through DeviceStateMessage values raised here.
        /// </summary>
        event EventHandler<DeviceStateMessage> DeviceStateReceived;

        /// <summary>
        /// RequestProductID documents ProductIDMessage as its outcome. Subscribe before calling it
        /// so the reply is not missed.
        /// </summary>
        event EventHandler<ProductIDMessage> ProductIDReceived;

        /// <summary>
        /// Named for the end of connection initialization. This is separate from the Result that
        /// OpenConnection returns.
        /// </summary>
        event EventHandler<OpenConnectionInitializationFinishedMessage> OpenConnectionInitializationFinished;

        event EventHandler<TelegramMessage> TelegramReceived;

        /// <summary>
        /// No method on this interface reads the physical address. SetPhysicalAddress only writes
        /// it, so the device's address is available only through this message.
        /// </summary>
        event EventHandler<PhysicalAddressFromDeviceMessage> PhysicalAddressFromDeviceReceived;

        /// <summary>
        /// This is separate from the Result that SetPhysicalAddress returns. Subscribe before
        /// calling SetPhysicalAddress if the response message is needed.
        /// </summary>
        event EventHandler<SetPhysicalAddressResponseMessage> SetPhysicalAddressResponseReceived;

        /// <summary>
        /// Returns a enumarable list of USB interfaces.
        /// </summary>
        /// <returns>Enumarable list of USB interfaces.</returns>
        IEnumerable<HidDevice> GetHIDDevices();

        /// <summary>
        /// Gets a enumarable list of IP interfaces.
        /// </summary>
        /// <param name="searchRequestTimeoutMs">Search request timeout in milli seconds.</param>
        /// <param name="networkAdapterAddress">(Optional) Network adapter address for broadcasting.</param>
        /// <returns>Enumarable list of IP interfaces.</returns>
        Task<IEnumerable<IPInterfaceSearch>> GetIPInterfaces(int searchRequestTimeoutMs, IPAddress networkAdapterAddress = null);
        
        /// <summary>
        /// Gets a IP interface description.
        /// </summary>
        /// <param name="destinationAddress">IP adress of the device.</param>
        /// <param name="isNat">Specifies if the device is behind a NAT.</param>
        /// <param name="descriptionRequestTimeoutMs">Request timeout in milli seconds.</param>
        /// <param name="networkAdapterAddress">(Optional) Network adapter address for broadcasting.</param>
        /// <returns>IP interface description.</returns>
        Task<IPInterfaceDescription> GetIPInterfaceDescription(IPEndPoint destinationAddress, bool isNat, int descriptionRequestTimeoutMs, IPAddress networkAdapterAddress = null);
        
        /// <summary>
        /// Opens the serial connection.
        /// </summary>
        /// <param name="portName">Name of the serial port.</param>
        /// <param name="baudRate">The serial baud rate.</param>
        /// <returns>Operation result.</returns>
        Result OpenConnection(string portName, int baudRate);

        /// <summary>
        /// Opens the USB connection.
        /// </summary>
        /// <param name="device">The USB device to open.</param>
        /// <returns>Operation result.</returns>
        Result OpenConnection(HidDevice device);

        /// <summary>
        /// Opens the IP connection.
        /// </summary>
        /// <param name="destinationAddress">IP adress of the device.</param>
        /// <param name="isNat">Specifies if the device is behind a NAT.</param>
        /// <param name="isRouting">Specifies if his is a routing connection.</param>
        /// <param name="networkAdapterAddress">(Optional) Network adapter address for broadcasting.</param>
        /// <returns>Operation result.</returns>
        Result OpenConnection(IPEndPoint destinationAddress, bool isNat, bool isRouting, IPAddress networkAdapterAddress = null);

        /// <summary>
        /// Closes the connection.
        /// </summary>
        /// <returns>Operation result.</returns>
        Result CloseConnection();
        
        /// <summary>
        /// Gets the type of the open connection.
        /// </summary>
        /// <value>The type of the connection.</value>
        ConnectionType ConnectionType { get; }

        /// <summary>
        /// Gets a value indicating if the driver is connected.
        /// </summary>
        ConnectionState State { get; }

        /// <summary>
        /// Sends a command with the given datapoint type and mode.
        /// </summary>
        /// <param name="datapointType">Datapoint type.</param>
        /// <param name="isReadCommand">Specifies if this is a read command.</param>
        /// <returns>Send command result.</returns>
        SendCommandResult SendCommand(DatapointType datapointType, bool isReadCommand);
        
        /// <summary>
        /// Sends a command with the given destination address and mode.
        /// </summary>
        /// <param name="destinationAddress">Destination address.</param>
        /// <param name="isReadCommand">Specifies if this is a read command.</param>
        /// <param name="data">The payload to send.</param>
        /// <returns>Send command result.</returns>
        SendCommandResult SendCommand(byte[] destinationAddress, bool isReadCommand, byte[] data);
        
        /// <summary>
        /// Sends the given telegram.
        /// </summary>
        /// <param name="telegram">The telegram.</param>
        /// <returns>Send command result.</returns>
        SendCommandResult SendCommand(Telegram telegram);

        /// <summary>
        /// Requests a device reset.
        /// </summary>
        /// <returns>Operation result.</returns>
        Result RequestReset();

        /// <summary>
        /// Requests the device state. This is asynchronous operation.
        /// </summary>
        /// <returns>Operation result.</returns>
        Result RequestState();

        /// <summary>
        /// Activates the busmonitor mode of the driver.
        /// </summary>
        /// <returns>Operation result.</returns>
        Result ActivateBusmonitorMode();

        /// <summary>
        /// Sets the telegram receive acknowledge information.
        /// </summary>
        /// <param name="nack">Send NACK</param>
        /// <param name="busy">Send BUSY</param>
        /// <param name="addressed">Addressed</param>
        /// <returns>Operation result.</returns>
        Result SetAckInformation(bool nack, bool busy, bool addressed);

        /// <summary>
        /// Requests the product identifier of the device.
        /// </summary>
        /// <returns>
        /// Operation result.
        /// Triggers ProductIDMessage event.
        /// </returns>
        Result RequestProductID();

        /// <summary>
        /// Activates the current busy mode until the reset command has been sent.
        /// </summary>
        /// <returns>Operation result.</returns>
        Result ActivateBusyMode();

        /// <summary>
        /// Deactivates the busy mode and allow normal operation.
        /// </summary>
        /// <returns>Operation result.</returns>
        Result ResetBusyMode();

        /// <summary>
        /// Set the number of retries the driver repeats the telegram communication process if a BUSY state occurs.
        /// </summary>
        /// <param name="busyCount">Busy counte. Always a writing value, reading is not supported.</param>
        /// <param name="nackCount">Nack counter. Always a writing value, reading is not supported.</param>
        /// <returns>Operation result.</returns>
        Result SetMaximumRetryCount(int busyCount, int nackCount);

        /// <summary>
        /// Activates the CRC mode for telegram transmission. Transmitting telegrams without CRC will result in a missing acknowledge.
        /// </summary>
        /// <returns>Operation result.</returns>
        Result ActivateCRC();

        /// <summary>
        /// Sets a new physical address to the device.
        /// </summary>
        /// <remarks>
        /// Setting most significant and least significant bit of the physical address will result in 0 by masking.
        /// </remarks>
        /// <param name="area">Area number (0-15).</param>
        /// <param name="line">Line number (0-15).</param>
        /// <param name="deviceAddress">Device address (0-255).</param>
        /// <returns>Operation result.</returns>
        Result SetPhysicalAddress(int area, int line, int deviceAddress);
    }
}
