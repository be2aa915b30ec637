using HidSharp;
using TaldaLor.API.Model;
using TaldaLor.API.Model.EventArgs;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Messages;
using TaldaLor.IP.Interface.CommonType;
using TaldaLor.IP.LLD;
using TaldaLor.TP.LLD;
using TaldaLor.TP.LLD.Connection;
using TaldaLor.USB.LLD;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using Device = TaldaLor.API.Model.Device;

#region Suppress_CS0067

#pragma warning disable 67

#endregion Suppress_CS0067

namespace TaldaLor.API
{
    public class TaldaLorAPI : IPEAKnxAPI, IDisposable
    {
        #region Logging

        private static readonly LogManagerFactory Logger = LogManager.GetLogger<TaldaLorAPI>();

        #endregion Logging

        #region Constructor

        public TaldaLorAPI()
            : this(Assembly.GetEntryAssembly())
        {
        }

        public TaldaLorAPI(Assembly entryAssembly)
        {
            _individualAddress = new IndividualAddress();
            _isDisposed = false;
            _lock = new object();
            this.ConnectionType = default(ConnectionType);
            HandleEvents = true;
            Devices = new List<Device>();
        }

        #endregion Constructor

        #region Members

        private ITPLowLevelDriver _tpDriver;

        private IUSBLowLevelDriver _usbDriver;

        private IIPLowLevelDriver _ipDriver;

        private IndividualAddress _individualAddress;

        private bool _isDisposed;

        private object _lock;

        private static List<SupportedDPT> s_supportedDPTs = null;

        #endregion Members

        #region Events

        public event EventHandler<BaseMessage> MessageEvent;

        public event EventHandler<BusmonMessage> BusmonDataReceived;

        public event EventHandler<ConnectionStateMessage> ConnectionStateChanged;

        public event EventHandler<DeviceStateMessage> DeviceStateReceived;

        public event EventHandler<ProductIDMessage> ProductIDReceived;

        public event EventHandler<OpenConnectionInitializationFinishedMessage> OpenConnectionInitializationFinished;

        public event EventHandler<TelegramMessage> TelegramReceived;

        public event EventHandler<PhysicalAddressFromDeviceMessage> PhysicalAddressFromDeviceReceived;

        public event EventHandler<SetPhysicalAddressResponseMessage> SetPhysicalAddressResponseReceived;

        #endregion Events

        #region Properties

        public bool HandleEvents { get; set; }

        public List<Device> Devices { get; private set; }

        /// <summary>
        /// This function initializes the low level driver.
        /// </summary>
        /// <param name="connectionType"> sets the type of low level driver to be used </param>
        internal void Initialize(ConnectionType connectionType)
        {
            ConnectionType connectionType2 = connectionType;
            switch (connectionType2)
            {
                case ConnectionType.DataLink:
                    this.Initialize(connectionType, new TPLowLevelDriver());
                    return;
                case ConnectionType.USB:
                    this.Initialize(connectionType, new USBLowLevelDriver());
                    return;
                case ConnectionType.IP:
                    this.Initialize(connectionType, new IPLowLevelDriver());
                    return;
                default:
                    break;
            }
            throw new ArgumentException($"Can't initialize {connectionType} TaldaLorAPI. Type not supported.");
        }

        internal void Initialize(ConnectionType connectionType, object driver)
        {
            // Any driver from an earlier connection is unsubscribed and disposed first, so only
            // one driver field is non-null at a time and no message reaches driver_MessageEvent
            // twice.
            this.Deinitialize();

            // ConnectionType is set before the driver is initialized. If driver initialization
            // throws, the type stays set while the field for that driver may be null or half set
            // up.
            this.ConnectionType = connectionType;

            if (connectionType == ConnectionType.DataLink)
            {
                // Invoke Initialize() when driver as TPLowLevelDriver
                this._tpDriver = (driver as ITPLowLevelDriver);
                this._tpDriver.Initialize();
                this._tpDriver.MessageEvent += this.driver_MessageEvent;
            }
            else if (connectionType == ConnectionType.USB)
            {
                // Invoke Initialize() when driver as USBLowLevelDriver
                this._usbDriver = (driver as IUSBLowLevelDriver);
                // For USB the handler is attached before Initialize, so messages raised during
                // initialization are delivered. The DataLink and IP branches attach it after
                // Initialize.
                this._usbDriver.MessageEvent += this.driver_MessageEvent;
                this._usbDriver.Initialize();
            }
            else if (connectionType == ConnectionType.IP)
            {
                // Invoke Initialize() when driver as IPLowLevelDriver
                this._ipDriver = (driver as IIPLowLevelDriver);
                this._ipDriver.Initialize();
                this._ipDriver.MessageEvent += this.driver_MessageEvent;

            }
            else
            {
                throw new ArgumentException($"Can't initialize {connectionType} TaldaLorAPI. Type not supported.");
            }
        }

        public ConnectionType ConnectionType { get; private set; }

        public ConnectionState State
        {
            get
            {
                // ConnectionType picks which driver field to read, because only that one is
                // populated. With the default ConnectionType the default ConnectionState is
                // returned and no driver is touched.
                ConnectionType ConnToCheck = this.ConnectionType;

                if (ConnToCheck == ConnectionType.DataLink)
                    return this._tpDriver.State;

                if (ConnToCheck == ConnectionType.USB)
                    return this._usbDriver.State;

                if (ConnToCheck == ConnectionType.IP)
                    return this._ipDriver.State;

                return default(ConnectionState);
            }
        }

        /// <summary>
        /// Retrieves all HID Devices.
        /// </summary>
        /// <returns>An IEnumerable of HID Devices.</returns>
        public IEnumerable<HidDevice> GetHIDDevices()
        {
            IEnumerable<HidDevice> ipInterfaces = null;

            try
            {
                // A throwaway driver is used only for enumeration and disposed afterwards, leaving
                // the active connection alone. Any failure is logged and gives an empty list,
                // never null.
                using (USBLowLevelDriver usbLowLevelDriver = new USBLowLevelDriver())
                {
                    ipInterfaces = usbLowLevelDriver.GetHIDDevices();
                }
            }
            catch (Exception ex)
            {
                ipInterfaces = new List<HidDevice>();
                Logger.Error(ex.ToString());
            }

            return ipInterfaces;
        }


        /// <summary>
        /// Retrieves all IP interfaces.
        /// </summary>
        /// <param name="searchRequestTimeoutMs"> Sets the timeout for the search request in ms </param>
        /// <param name="networkAdapterAddress"> IP address of the network adapter used to do the search request </param>
        /// <returns>An IEnumerable of IPInterfaceSearch results of all IP interfaces, empty on error</returns>
        public Task<IEnumerable<IPInterfaceSearch>> GetIPInterfaces(int searchRequestTimeoutMs, IPAddress networkAdapterAddress = null)
        {
            var tcs = new TaskCompletionSource<IEnumerable<IPInterfaceSearch>>();

            // The search runs on a pool thread and the task finishes through tcs. Errors are
            // logged and end as an empty list, so the returned task never faults.
            _ = Task.Run(
                async () =>
                {
                    IEnumerable<IPInterfaceSearch> ipInterfaces = null;

                    try
                    {
                        using (IPLowLevelDriver ipLowLevelDriver = new IPLowLevelDriver())
                        {
                            ipLowLevelDriver.Initialize();
                            ipInterfaces = await ipLowLevelDriver.GetIPInterfaces(searchRequestTimeoutMs, networkAdapterAddress);
                            tcs.TrySetResult(ipInterfaces);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.ToString());
                        tcs.TrySetResult(new List<IPInterfaceSearch>());
                    }
                });

            return tcs.Task;
        }


        /// <summary>
        /// Retrieves all information of one IP interface.
        /// </summary>
        /// <param name="destinationAddress"> IP address of the IP interface which is used as endpoint for the description request </param>
        ///<param name="isNat"> IP address from adapter and interface are different </param>
        /// <param name="descriptionRequestTimeoutMs"> Sets the timeout for the description request in ms </param>
        /// <param name="networkAdapterAddress"> IP address of the network adapter used to do the description request </param>
        /// <returns> An IPInterfaceDescription object which contains the configuration details of an IP interface, null on error </returns>
        public Task<IPInterfaceDescription> GetIPInterfaceDescription(
            IPEndPoint destinationAddress, bool isNat,
            int descriptionRequestTimeoutMs, IPAddress networkAdapterAddress = null)
        {
            var tcs = new TaskCompletionSource<IPInterfaceDescription>();

            // The catch and the finally both call TrySetResult. Only the first call takes effect,
            // so on error the task ends with null, and on success ret is set in finally.
            _ = Task.Run(
                async () =>
                {
                    IPInterfaceDescription ret = null;

                    try
                    {
                        using (IPLowLevelDriver ipLowLevelDriver = new IPLowLevelDriver())
                        {
                            ipLowLevelDriver.Initialize();
                            ret = await ipLowLevelDriver.GetIPInterfaceDescription(destinationAddress, isNat, descriptionRequestTimeoutMs, networkAdapterAddress);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex.ToString());
                        tcs.TrySetResult(null);
                    }
                    finally
                    {
                        tcs.TrySetResult(ret);
                    }
                });

            return tcs.Task;
        }

        /// <summary>
        /// Opens a connection using windows port name / com port.
        /// </summary>
        /// <param name="portName"> The name of the serial port. </param>
        /// <param name="baudRate"> The baud rate of the serial port. </param>
        /// <returns> The result of opening the connection. </returns>
        public Result OpenConnection(string portName, int baudRate)
        {
            Logger.Info("Open connection (port name, baud rate): {0}, {1}", portName, baudRate);
            // Each OpenConnection tears down any earlier driver before creating a new one, so
            // opening again replaces the current connection.
            Initialize(ConnectionType.DataLink);
            // Serial framing is fixed at 8 data bits, one stop bit and even parity; only the port
            // name and the baud rate vary.
            Result result = new Result(_tpDriver.OpenConnection(new SerialPortParameters(portName, baudRate, 8, StopBits.One, Parity.Even)));
            return result;
        }

        /// <summary>
        /// Opens a connection using a HID device (the device was retrieved by using GetHIDDevices beforehand).
        /// </summary>
        /// <param name="device"> The HID device to connect to. </param>
        /// <returns> The result of opening the connection. </returns>
        public Result OpenConnection(HidDevice device)
        {
            Result result = null;


            Logger.Info("Open connection to HID device: {0}", device);
            Initialize(ConnectionType.USB);
            result = new Result(_usbDriver.OpenConnection(device));


            return result;
        }

        /// <summary>
        /// Opens a connection using to an IP interface.
        /// </summary>
        /// <param name="destinationAddress"> The destination address of the IP interface. </param>
        /// <param name="networkAdapterAddress"> Optional, if more than one IP interface found, you will need to pass a valid networkAdapterAddress in order to
        /// specify the network adapter to be used. </param>
        /// <param name="isNat"> Set this parameter to true if this interface sits behind a IP router that does NAT. The IP interface
        /// will send its IP address and port number within messages, so it make sense to set this flag to true. </param>
        /// <param name="isRouting"> Set this to false if you want to use it as tunneling connection.
        /// Not all IP interfaces support both connection options. </param>
        /// <returns> The result of opening the connection. </returns>
        public Result OpenConnection(IPEndPoint destinationAddress, bool isNat, bool isRouting, IPAddress networkAdapterAddress = null)
        {
            Result result = null;

            Logger.Info("Open connection to IP interface: {0}", destinationAddress);
            Initialize(ConnectionType.IP);
            result = new Result(_ipDriver.OpenConnection(destinationAddress, isNat, isRouting, networkAdapterAddress));
            return result;
        }

        /// <summary>
        /// Closes connection to KNX network if open or IPInterface.
        /// </summary>
        public Result CloseConnection()
        {
            DriverResult driverResult;
            ILowLevelDriver activeLowLevelDriver = GetActiveLowLevelDriver();

            Result result;

            if (activeLowLevelDriver == null)
            {
                Logger.Warn("Connection not opened.");
                result = new Result(false, "Connection not opened.");
            }
            else
            {
                Logger.Info("Close connection ...");
                driverResult = activeLowLevelDriver.CloseConnection();
                result = new Result(driverResult);
            }

            return result;
        }

        /// <summary>
        /// Use this to send commands to the KNX network.
        /// The desired DatapointType need to be initialized first.
        /// </summary>
        /// <param name="datapointType">DatapointType which data is used for the KNX Telegram.</param>
        /// <param name="isReadCommand">True to send a read command, otherwise a write command.</param>
        /// <returns> Returns true if the command was successfully sent, depending on the used
        ///           connection type even if the communication partner received it. </returns>
        public SendCommandResult SendCommand(DatapointType datapointType, bool isReadCommand)
        {
            SendCommandResult result = null;

            Logger.Debug("Send command: {0}, {1}", datapointType, isReadCommand);
            // The telegram's source is the last individual address learned from the device or set
            // successfully. Before that it is a freshly constructed IndividualAddress.
            result = SendCommand(datapointType.CreateTelegram(_individualAddress, isReadCommand));
            return result;
        }

        public SendCommandResult SendCommand(byte[] destinationAddress, bool isReadCommand, byte[] data)
        {
            SendCommandResult result = null;

            // BitConverter.ToString throws on a null array, so a null destinationAddress or null
            // data fails here, before anything is sent.
            Logger.Debug("Send command: {0}, {1}, {2}", BitConverter.ToString(destinationAddress), isReadCommand, BitConverter.ToString(data));
            result = SendCommand(DatapointType.CreateTelegram(_individualAddress, destinationAddress, isReadCommand, data));
            return result;
        }

        /// <summary>
        /// Use this to send commands with a Telegram object to the KNX network.
        /// </summary>
        /// <param name="telegram"> Created with DPTType.CreateTelegram </param>
        /// <returns> Returns true if the command was successfully sent, depending on the used
        ///           connection type even if the communication partner received it. </returns>
        public SendCommandResult SendCommand(Telegram telegram)
        {
            SendCommandResult result = null;
            // A null driver means no connection type is set, either because nothing was opened or
            // because a closed-state message already caused teardown.
            ILowLevelDriver activeLowLevelDriver = (ILowLevelDriver)GetActiveLowLevelDriver();
            DriverResult driverResult;

            if (activeLowLevelDriver == null)
            {
                Logger.Warn("Connection not opened.");
                result = new SendCommandResult(false, "Connection not opened.", null);
            }
            else if (telegram == null)
            {
                result = new SendCommandResult(false, "No telegram to send.", null);
            }
            else
            {
                driverResult = activeLowLevelDriver.SendTelegram(telegram);
                Logger.Info("Sent Command - {0},{1} - {2} - {3}", telegram.SourceAddress, BitConverter.ToString(telegram.DestinationAddress), BitConverter.ToString(telegram.Payload), driverResult.Success);
                // Success and Message come straight from the driver. The telegram is returned as
                // well so callers can match it to later events.
                result = new SendCommandResult(driverResult.Success, driverResult.Message, telegram);
            }

            return result;
        }

        /// <summary>
        /// Request the reset of low level device.
        /// </summary>
        public Result RequestReset()
        {
            ILowLevelDriver activeLowLevelDriver = GetActiveLowLevelDriver();

            Result result = null;
            if (activeLowLevelDriver == null)
            {
                Logger.Warn("Connection not opened.");
                result =  new Result(false, "Connection not opened.");
            }
            else
            {
                Logger.Info("Request Reset ...");
                result = new Result(activeLowLevelDriver.RequestReset());
            }

            return result;
        }

        /// <summary>
        /// Request the state information of low level device.
        /// </summary>
        public Result RequestState()
        {
            Result result = null;

            Logger.Info("Request State ...");

            // The operations from here to ActivateCRC exist only on the serial data-link driver.
            // For USB or IP they return a failed Result and do not touch any driver.
            if (ConnectionType != ConnectionType.DataLink)
            {
                result = new Result(false);
            }
            else
            {
                // ConnectionType can be DataLink while _tpDriver is null, for example when driver
                // initialization failed. In that case the cast gives null and the call throws.
                ITPLowLevelDriver activeLowLevelDriver = (ITPLowLevelDriver)this.GetActiveLowLevelDriver();
                result = new Result(activeLowLevelDriver.RequestState());
            }

            return result;
        }

        /// <summary>
        /// Activate Busmonitor mode.
        /// To receive raw data events.
        /// </summary>
        public Result ActivateBusmonitorMode()
        {
            ILowLevelDriver activeLowLevelDriver = this.GetActiveLowLevelDriver();

            Result result = null;
            if (activeLowLevelDriver == null)
            {
                Logger.Warn("Connection not opened.");
                result = new Result(false, "Connection not opened.");
            }
            else
            {
                Logger.Info("Activate Busmonitor Mode ...");
                result = new Result(activeLowLevelDriver.ActivateBusmonitorMode());
            }

            return result;
        }

        public Result SetAckInformation(bool nack, bool busy, bool addressed)
        {
            Result result = null;

            Logger.Info("Set ACK Information (nack, busy, addressed): {0}, {1}, {2}", nack, busy, addressed);

            if (ConnectionType != ConnectionType.DataLink)
            {
                result = new Result(false);
            }
            else
            {
                ITPLowLevelDriver activeLowLevelDriver = (ITPLowLevelDriver)this.GetActiveLowLevelDriver();
                result = new Result(activeLowLevelDriver.SetAckInformation(nack, busy, addressed));
            }

            return result;
        }

        /// <summary>
        /// Request the product id of low level device.
        /// </summary>
        public Result RequestProductID()
        {
            Result result = null;

            Logger.Info("Request Product ID ...");

            if (ConnectionType != ConnectionType.DataLink)
            {
                result = new Result(false);
            }
            else
            {
                ITPLowLevelDriver activeLowLevelDriver = (ITPLowLevelDriver)this.GetActiveLowLevelDriver();
                result = new Result(activeLowLevelDriver.RequestProductID());
            }

            return result;
        }

        /// <summary>
        /// Activate busy mode of low level device.
        /// </summary>
        public Result ActivateBusyMode()
        {
            Result result = null;

            Logger.Info("Activate busy mode of device ...");

            if (ConnectionType != ConnectionType.DataLink)
            {
                result = new Result(false);
            }
            else
            {
                ITPLowLevelDriver activeLowLevelDriver = (ITPLowLevelDriver)this.GetActiveLowLevelDriver();
                result = new Result(activeLowLevelDriver.ActivateBusyMode());
            }

            return result;
        }

        /// <summary>
        /// Reset busy mode of low level device.
        /// </summary>
        public Result ResetBusyMode()
        {
            Result result = null;

            Logger.Info("Reset busy mode of device ...");

            if (ConnectionType != ConnectionType.DataLink)
            {
                result = new Result(false);
            }
            else
            {
                ITPLowLevelDriver activeLowLevelDriver = (ITPLowLevelDriver)this.GetActiveLowLevelDriver();
                result = new Result(activeLowLevelDriver.ResetBusyMode());
            }

            return result;
        }

        /// <summary>
        /// Set busy and nack retry count of low level device.
        /// </summary>
        public Result SetMaximumRetryCount(int busyCount, int nackCount)
        {
            Result result = null;

            Logger.Info("Set Maximum Retry Count (busy, nack): {0}, {1} ...", busyCount, nackCount);

            if (ConnectionType != ConnectionType.DataLink)
            {
                result = new Result(false);
            }
            else
            {
                ITPLowLevelDriver activeLowLevelDriver = (ITPLowLevelDriver)this.GetActiveLowLevelDriver();
                result = new Result(activeLowLevelDriver.SetMaximumRetryCount(busyCount, nackCount));
            }

            return result;
        }

        /// <summary>
        /// Activate CRC calculation of low level device.
        /// </summary>
        public Result ActivateCRC()
        {
            Result result = null;

            Logger.Info("Activate CRC");

            if (ConnectionType != ConnectionType.DataLink)
            {
                result = new Result(false);
            }
            else
            {
                ITPLowLevelDriver activeLowLevelDriver = (ITPLowLevelDriver)this.GetActiveLowLevelDriver();
                result = new Result(activeLowLevelDriver.ActivateCRC());
            }

            return result;
        }

        public Result SetPhysicalAddress(int area, int line, int deviceAddress)
        {
            ILowLevelDriver activeLowLevelDriver = (ILowLevelDriver)GetActiveLowLevelDriver();
            DriverResult driverResult;
            Result result = null;
            IndividualAddress oldIndividualAddress;

            Logger.Info("Set Physical Address: {0}, {1}, {2}", area, line, deviceAddress);

            if (activeLowLevelDriver == null)
            {
                Logger.Warn("Connection not opened.");
                result = new Result(false, "Connection not opened.");
            }
            else
            {
                // The area, line and device values are passed to the driver as given, with no
                // range check here. The stored _individualAddress changes only when a successful
                // SetPhysicalAddressResponseMessage arrives.
                oldIndividualAddress = new IndividualAddress()
                {
                    Area = area,
                    Line = line,
                    DeviceAddress = deviceAddress
                };

                driverResult = activeLowLevelDriver.SetPhysicalAddress(oldIndividualAddress);
                result = new Result(driverResult);
            }

            return result;
        }

        public static List<SupportedDPT> GetSupportedDatapointTypes()
        {
            // The list is built lazily and cached for the process. There is no lock, so two
            // threads calling first may both build it, and the last assignment wins.
            if (s_supportedDPTs == null)
            {
                s_supportedDPTs = ListSupportedDPTS();
            }
            return s_supportedDPTs;
        }

        public static T CreateDPTInstance<T>() where T : DatapointType
        {
            // Casting through object lets the generic T take the result. A T that is a subclass
            // but lacks a parameterless constructor makes Activator throw.
            return (T)(object)CreateDPTInstance(typeof(T));
        }

        public static DatapointType CreateDPTInstance(Type DPTType)
        {
            // Only strict subclasses pass; DatapointType itself is rejected. The true argument
            // lets Activator use a non-public parameterless constructor.
            if (!DPTType.IsSubclassOf(typeof(DatapointType)))
            {
                throw new ArgumentException("Datapoint type not found!");
            }
            return Activator.CreateInstance(DPTType, true) as DatapointType;
        }

        public void Dispose()
        {
            
            // Dispose can be called more than once; only the first call runs Deinitialize.
            // GC.SuppressFinalize runs on every call.
            if (!_isDisposed)
            {
                Dispose(disposing: true);
            }
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                Deinitialize();
            }
            _isDisposed = true;
        }
        #endregion




        #region Private Member
        private void Deinitialize()
        {
            lock (_lock)
            {
                // ConnectionType is reset first, so code that reads it under the lock sees no
                // active connection while drivers are being disposed.
                ConnectionType = default(ConnectionType);

                if (_tpDriver != null)
                {
                    // The handler is removed before Dispose so a disposing driver cannot call back
                    // into this instance.
                    _tpDriver.MessageEvent -= this.driver_MessageEvent;
                    ((IDisposable)_tpDriver).Dispose();
                    _tpDriver = null;
                }

                if (_usbDriver != null)
                {
                    _usbDriver.MessageEvent -= this.driver_MessageEvent;
                    ((IDisposable)_usbDriver).Dispose();
                    _usbDriver = null;
                }

                if (_ipDriver != null)
                {
                    _ipDriver.MessageEvent -= this.driver_MessageEvent;
                    ((IDisposable)_ipDriver).Dispose();
                    _ipDriver = null;
                }
            }
        }



        internal void driver_MessageEvent(object sender, BaseMessage message)
        {
            // A ConnectionStateMessage whose State equals the enum default counts as a closed
            // connection; all other message types leave this false.
            bool isConnectionClosed = !(message is ConnectionStateMessage) ? false : (((ConnectionStateMessage)message).State == default(ConnectionState));

            if (isConnectionClosed)
            {
                // Teardown runs on a separate task so the driver raising this event is not
                // unsubscribed and disposed from inside its own callback. Deinitialize takes
                // _lock, so it cannot interleave with another Deinitialize. Teardown runs only if
                // the driver that was active here is still the active one.
                object closedDriver = _tpDriver ?? (object)_usbDriver ?? _ipDriver;
                Task.Factory.StartNew(() =>
                {
                    lock (_lock)
                    {
                        if (closedDriver != null && (closedDriver == _tpDriver || closedDriver == _usbDriver || closedDriver == _ipDriver))
                        {
                            Deinitialize();
                        }
                    }
                });
            }

            // Copying the delegate first means a handler removed on another thread between the
            // null check and the call cannot cause a null dereference.
            EventHandler<BaseMessage> messageEvent = MessageEvent;
            if (messageEvent != null)
            {
                // MessageEvent receives every driver message, even when HandleEvents is false. The
                // typed events below are raised only when HandleEvents is true.
                messageEvent(sender, message);
            }

            if (!HandleEvents)
            {
                return;
            }

            // The branches are exclusive and checked in this order, so a message type deriving
            // from one tested earlier is handled by that earlier branch only.
            if (message is TelegramMessage)
            {
                DoTelegramReceived((TelegramMessage)message);
                OnTelegramReceived(((TelegramMessage)message).Telegram);
            }
            else if (message is ConnectionStateMessage)
            {
                DoConnectionStateChanged((ConnectionStateMessage)message);
            }
            else if (message is BusmonMessage)
            {
                DoBusmonDataReceived((BusmonMessage)message);
            }
            else if (message is DeviceStateMessage)
            {
                DoDeviceStateReceived((DeviceStateMessage)message);
            }
            else if (message is ProductIDMessage)
            {
                DoProductIDReceived((ProductIDMessage)message);
            }
            else if (message is OpenConnectionInitializationFinishedMessage)
            {
                DoOpenConnectionInitializationFinished((OpenConnectionInitializationFinishedMessage)message);
            }
            else if (message is TelegramFailedMessage)
            {
                OnTelegramFailed(((TelegramFailedMessage)message).Telegram);
            }
            else if (message is PhysicalAddressFromDeviceMessage)
            {
                DoPhysicalAddressFromDeviceReceived((PhysicalAddressFromDeviceMessage)message);
                // The address a device reports replaces the source address used for every later
                // SendCommand.
                _individualAddress = ((PhysicalAddressFromDeviceMessage)message).Address;
            }
            else if (message is SetPhysicalAddressResponseMessage)
            {
                // The stored address changes only on a successful response, and before subscribers
                // are told, so handlers already see the new address.
                if (((SetPhysicalAddressResponseMessage)message).Success)
                {
                    _individualAddress = ((SetPhysicalAddressResponseMessage)message).Address;
                }
                DoSetPhysicalAddressResponseReceived((SetPhysicalAddressResponseMessage)message);
            }
        }

        internal void OnTelegramReceived(Telegram telegram)
        {
            // GroupValueRead telegrams carry no value to apply, so only the other command types
            // update datapoints.
            if (telegram.TelegramCommandType != TelegramCommandType.GroupValueRead)
            {
                FindDatapointAndExecute(telegram, delegate (Device device, Datapoint datapoint)
                {
                    // HandleTelegram decides whether the payload changed the value.
                    // DatapointChanged is raised only when it returns true.
                    bool changed = datapoint.DatapointType.HandleTelegram(telegram.Payload);

                    if (changed)
                    {
                        device.DoDatapointChanged(new DatapointEventArgs(datapoint));
                    }
                });
            }
        }

        internal void OnTelegramFailed(Telegram telegram)
        {
            FindDatapointAndExecute(telegram, delegate (Device device, Datapoint datapoint)
            {
                device.DoNACKReceived(new DatapointEventArgs(datapoint));
            });
        }

        private void FindDatapointAndExecute(Telegram telegram, Action<Device, Datapoint> executeOnSuccess)
        {
            // Every datapoint whose group address list holds the destination is handled, so one
            // telegram can update several datapoints across several devices. Devices must not be
            // changed from another thread during this loop.
            bool found = false;
            foreach (Device device in Devices)
            {
                foreach (Datapoint datapoint in device.Datapoints)
                {
                    // Addresses are compared byte by byte with SequenceEqual, so they must match
                    // in both length and content.
                    if (datapoint.DatapointType.GroupAddress.Any((byte[] ga) => ga.SequenceEqual(telegram.DestinationAddress)))
                    {
                        executeOnSuccess(device, datapoint);
                        found = true;
                        Logger.Info("Found datapoint in device {0} with the specified group address: {1}", device.Name, BitConverter.ToString(telegram.DestinationAddress));
                    }
                }
            }
            if (!found)
                Logger.Info("Didn't found datapoint in devices list with the specified group address: {0}", BitConverter.ToString(telegram.DestinationAddress));
        }

        internal void DoConnectionStateChanged(ConnectionStateMessage message)
        {
            // A handler removed on another thread between the check and the call can make this
            // throw. MessageEvent copies the delegate first to avoid that.
            if (this.ConnectionStateChanged != null)
            {
                this.ConnectionStateChanged(this, message);
            }
        }

        internal void DoBusmonDataReceived(BusmonMessage message)
        {
            if (this.BusmonDataReceived != null)
            {
                this.BusmonDataReceived(this, message);
            }
        }

        internal void DoDeviceStateReceived(DeviceStateMessage message)
        {
            if (this.DeviceStateReceived != null)
            {
                this.DeviceStateReceived(this, message);
            }
        }

        internal void DoProductIDReceived(ProductIDMessage message)
        {
            if (this.ProductIDReceived != null)
            {
                this.ProductIDReceived(this, message);
            }
        }

        internal void DoOpenConnectionInitializationFinished(OpenConnectionInitializationFinishedMessage message)
        {
            if (this.OpenConnectionInitializationFinished != null)
            {
                this.OpenConnectionInitializationFinished(this, message);
            }
        }

        internal void DoTelegramReceived(TelegramMessage message)
        {
            if (this.TelegramReceived != null)
            {
                this.TelegramReceived(this, message);
            }
        }

        internal void DoPhysicalAddressFromDeviceReceived(PhysicalAddressFromDeviceMessage message)
        {
            if (this.PhysicalAddressFromDeviceReceived != null)
            {
                this.PhysicalAddressFromDeviceReceived(this, message);
            }
        }

        internal void DoSetPhysicalAddressResponseReceived(SetPhysicalAddressResponseMessage message)
        {
            if (this.SetPhysicalAddressResponseReceived != null)
            {
                this.SetPhysicalAddressResponseReceived(this, message);
            }
        }

        private ILowLevelDriver GetActiveLowLevelDriver()
        {
            ConnectionType connectionType3;

            connectionType3 = ConnectionType;
            switch (connectionType3)
            {
                // Maps the current ConnectionType to its driver field. For the default type it
                // logs a warning and returns null, and callers treat null as not connected.
                case ConnectionType.DataLink:
                    return this._tpDriver;
                case ConnectionType.USB:
                    return this._usbDriver;
                case ConnectionType.IP:
                    return this._ipDriver;
                default:
                    break;
            }
            Logger.Warn("ConnectionType not supported ({0})", this.ConnectionType);

            return null;
        }

        private static List<SupportedDPT> ListSupportedDPTS()
        {
            // The DPT types come from a referenced assembly that must already be loaded into the
            // AppDomain. First throws InvalidOperationException if it is not referenced or not
            // loaded.
            AssemblyName target = (from ass in Assembly.GetExecutingAssembly().GetReferencedAssemblies()
                                   where ass.Name.Equals("TaldaLor.API.Model.ManualDPT")
                                   select ass).First();
            Assembly target2 = AppDomain.CurrentDomain.GetAssemblies().First((Assembly ass) => ass.FullName.Equals(target.FullName));
            // Only concrete classes assignable to DatapointType are taken, and names ending in '$'
            // are skipped. Each one must be creatable through Activator, or the whole listing
            // fails.
            IEnumerable<Type> enumerable = target2.GetTypes().Where((Type type) => typeof(DatapointType).IsAssignableFrom(type)
            && type.IsClass && !type.IsAbstract && !type.FullName.EndsWith("$"));
            List<SupportedDPT> list = new List<SupportedDPT>();
            foreach (Type item in enumerable)
            {
                DatapointType obj = (DatapointType)Activator.CreateInstance(item, true);
                list.Add(new SupportedDPT(item, obj.ID, obj.Name, obj.DataLengthInBits));
            }

            // IDs are compared as invariant-culture numbers, so "5.1" sorts before "5.10" only if
            // their numeric values differ. IDs that are not numbers (such as "HVACMode_Z") follow,
            // in ordinal order.
            list.Sort(delegate (SupportedDPT a, SupportedDPT b)
            {
                bool isNumA = double.TryParse(a.ID, NumberStyles.Float, CultureInfo.InvariantCulture, out double num);
                bool isNumB = double.TryParse(b.ID, NumberStyles.Float, CultureInfo.InvariantCulture, out double numB);
                return isNumA && isNumB ? num.CompareTo(numB) : isNumA != isNumB ? isNumB.CompareTo(isNumA) : string.CompareOrdinal(a.ID, b.ID);
            });
            return list;
        }
        #endregion


        #region Suppress_CS0067

#pragma warning restore 67

        #endregion Suppress_CS0067
    }
}
