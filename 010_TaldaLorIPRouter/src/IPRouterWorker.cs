/*
 * Runs a KNXnet/IP router on top of one KNX bus link, which is picked from the settings as USB, TP
 * over a serial port, or a dummy link. All routing, tunnelling, router-interconnection and
 * discovery handlers share that link and one RouterIpConnection. StartIPRouter first stores the
 * settings in the static IPRouterHelper.IPRouterSettings, which later steps read. It then builds
 * the handlers in dependency order. StopIPRouter and Dispose tear them down again. Messages from
 * the bus link and from the IP handlers come back out as events, and most of those events are
 * raised on thread-pool tasks. The class also offers stand-alone probes: listing USB devices,
 * testing a USB or TP link, testing another router over TCP, and searching for IP interfaces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Commands.Interconnection;
using TaldaLor.IP.Interface.CommonType;
using TaldaLor.IP.Interface.Connection.TCP;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.Indications.Interconnection;
using TaldaLor.IP.Interface.Util;
using TaldaLor.IP.LLD;
using TaldaLor.IP.Router.Common.Filters;
using TaldaLor.IP.Router.Common.Model;
using TaldaLor.IP.Router.Connection;
using TaldaLor.IP.Router.Filter;
using TaldaLor.IP.Router.Interconnection;
using TaldaLor.IP.Router.Routing;
using TaldaLor.IP.Router.Settings;
using TaldaLor.IP.Router.Tunnelling;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Messages;
using TaldaLor.USB.LLD;

namespace TaldaLor.IP.Router
{
  /// <summary>
  /// Holds at most one bus link and one set of handlers at a time. The Running flag decides whether
  /// a start first stops and whether RestartKnxConnection does anything.
  /// </summary>
  public class IPRouterWorker : IDisposable
  {
    #region Fields & Properties

    private static readonly TaldaLor.Common.Utils.CommonLogging.LogManagerFactory log = LogManager.GetLogger<IPRouterWorker>();

    /// <summary>
    /// FindUsbDevices reports only HID devices whose vendor ID is in this array.
    /// </summary>
    private static readonly int[] SupportedHidVendorIds = new[] { 0x0c72 };

    /// <summary>
    /// The active bus link. InitializeKnxConnection replaces it and DisposeResources sets it to
    /// null, so every reader must handle null.
    /// </summary>
    private IKnxConnection knxConnection;

    /// <summary>
    /// The one IP connection that the routing, tunnelling and discovery handlers are all built on.
    /// </summary>
    private RouterIpConnection routerIpConnection;

    private DiscoveryRequestHandler discoveryRequestHandler;

    private KNXnetIPRoutingHandler routingHandler;

    private KNXnetIPTunnellingHandler tunnellingHandler;

    private ConnectedBelriniaIpRouterHandler connectedRouterHandler;

    /// <summary>
    /// The last lists passed to UpdateFilterRules, held as the same list objects the caller passed.
    /// Routers synchronized before any update get these empty lists.
    /// </summary>
    private List<FilterRule> incomingRules = new List<FilterRule>();

    private List<FilterRule> outgoingRules = new List<FilterRule>();

    /// <summary>
    /// Set by Dispose(bool) so later Dispose calls do nothing.
    /// </summary>
    private bool disposed;

    #region Events

    /// <summary>
    /// Unlike the other events, this one is raised synchronously on the thread that reported the
    /// state change.
    /// </summary>
    public event EventHandler<ConnectionState> KnxConnectionStateChanged;

    /// <summary>
    /// Raised on a thread-pool task for each telegram from the bus link and for each telegram
    /// reported by the routing or tunnelling handler.
    /// </summary>
    public event EventHandler<TelegramMessage> TelegramReceived;

    internal event EventHandler<PhysicalAddressFromDeviceMessage> PhysicalAddressFromDeviceReceived;

    internal event EventHandler<SetPhysicalAddressResponseMessage> SetPhysicalAddressResponseReceived;

    internal event EventHandler<ProductIDMessage> ProductIDReceived;

    internal event EventHandler<DeviceStateMessage> DeviceStateReceived;

    #endregion

    /// <summary>
    /// Läuft der IP-Router noch?
    /// </summary>
    public bool Running { get; private set; }

    /// <summary>
    /// Rückgabe der KnxConnection
    /// </summary>
    public ConnectionState KnxConnectionState
    {
      // With no link, before start or after stop, this returns a new ConnectionState instead of
      // null. This lets SendMessage read .State without a null check.
      get { return knxConnection != null ? knxConnection.State : new ConnectionState(); }
    }

    /// <summary>
    /// Returns the current USB-Device
    /// </summary>
    public UsbDevice UsbDevice
    {
      // This is null unless the active link is a UsbKnxConnection.
      get { return knxConnection is UsbKnxConnection ? (knxConnection as UsbKnxConnection).UsbDevice : null; }
    }

    /// <summary>
    /// Returns the serial port of the current TP connection
    /// </summary>
    public string FtdiSerialNumber
    {
      // The value comes from the shared settings, not from the connection, and only when the
      // active link is a TpKnxConnection.
      get { return knxConnection is TpKnxConnection ? IPRouterHelper.IPRouterSettings.COMPort : null; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// Construction opens nothing. StartIPRouter must be called before the router does anything.
    /// </summary>
    public IPRouterWorker()
    {
      Running = false;
      // LogIpInterfaces is async void, so the interface search and its logging run on in the
      // background after the constructor returns.
      LogIpInterfaces();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Finds all connected usb devices
    /// </summary>
    /// <returns>All found devices</returns>
    public static IEnumerable<UsbDevice> FindUsbDevices()
    {
      try
      {
        // ToList runs the query before the using block disposes the driver, so device names and
        // serial numbers are read while the driver is still open.
        using (var _usbLowLevelDriver = new USBLowLevelDriver())
        {
          var _usbDevices = _usbLowLevelDriver.GetHIDDevices();

          // Only HID devices whose vendor ID is in SupportedHidVendorIds are returned. The list is
          // made inside the try, so a failing device read is caught below.
          return
            _usbDevices
              .Where(_device => SupportedHidVendorIds.Contains(_device.VendorID))
              .Select(_device => new UsbDevice
                                 {
                                   Name = _device.GetProductName(),
                                   Path = _device.DevicePath,
                                   SerialNumber = _device.GetTaldaLorSerialNumber(),
                                   DeviceIndex = _device.GetTaldaLorDeviceIndex()
                                 })
              .ToList();
        }
      }
      catch (Exception _ex)
      {
        IPRouterWorker.log.Error(_ex.ToString());
        // Any failure gives an empty list, so callers cannot tell "no devices" apart from "search
        // failed".
        return new List<UsbDevice>();
      }
    }

    /// <summary>
    /// Startet den IP-Router mit allen in den Settings angegebenen Daten.
    /// </summary>
    /// <param name="ipRouterSettings">IPRouter Settings</param>
    public void StartIPRouter(IPRouterSettings ipRouterSettings)
    {
      // The precondition is checked before any state changes. A string longer than
      // Device.MAX_CHARS throws ArgumentException, and a null TimestampType throws
      // NullReferenceException through .Length.
      if (ipRouterSettings.TimestampType.Length > TaldaLor.IP.Router.Common.Model.Device.MAX_CHARS)
      {
        throw new ArgumentException("Timestamp-Type String to long");
      }

      // Starting while running tears everything down first, so a second start never leaves two
      // sets of handlers.
      if (Running)
      {
        log.Warn("IP-Router already running, try to stop the router before starting again.");
        this.StopIPRouter();
      }

      // The order matters. Settings are stored before InitializeKnxConnection reads them. Routing
      // needs the link and the IP connection, tunnelling needs routing, SetTunnellingHandler links
      // routing back to tunnelling, and the interconnection handler needs both.
      try
      {
        Running = true;

        //store parameter
        IPRouterHelper.IPRouterSettings = ipRouterSettings;
        
        //start interconnection handler
        this.InitializeKnxConnection();

        //start routing
        this.routerIpConnection = new TaldaLor.IP.Router.Connection.RouterIpConnection(true);
        // The filter rules follow through UpdateFilterRules.
        this.routingHandler = new KNXnetIPRoutingHandler(knxConnection, routerIpConnection, ipRouterSettings.GroupAddressType, new List<FilterRule>(), new List<FilterRule>());
        // Routing and tunnelling feed the same method, so telegrams from either IP path surface
        // through TelegramReceived just like bus telegrams.
        this.routingHandler.TelegramReceived += this.HandleIPRouterTunnelTelegramReceived;
        
        //start tunneling
        this.tunnellingHandler = new KNXnetIPTunnellingHandler(routingHandler, knxConnection, routerIpConnection);
        this.routingHandler.SetTunnellingHandler(tunnellingHandler);
        this.tunnellingHandler.TelegramReceived += this.HandleIPRouterTunnelTelegramReceived;

        //start the interconnection with other routers
        this.connectedRouterHandler = new ConnectedBelriniaIpRouterHandler(tunnellingHandler, routingHandler, knxConnection);
        this.connectedRouterHandler.ConnectedRouterSynchronizeIndicationReceived += this.HandleConnectedRouterSynchronize;

        //start discovery request
        this.discoveryRequestHandler = new DiscoveryRequestHandler(routerIpConnection);

      }
      catch (Exception _ex)
      {
        // Exceptions are logged, not rethrown. The caller sees a failed start only through Running
        // being false.
        log.Warn(_ex.ToString());
        Running = false;
      }
    }

    /// <summary>
    /// Updates the filter rules.
    /// </summary>
    /// <param name="incomingRules">The incoming rules.</param>
    /// <param name="outgoingRules">The outgoing rules.</param>
    /// <param name="groupAddressType">Type of the group address.</param>
    public void UpdateFilterRules(List<FilterRule> incomingRules, List<FilterRule> outgoingRules, GroupAddressType groupAddressType)
    {
      // This needs a prior successful StartIPRouter, because routingHandler is null before start
      // and after stop. The rules go to routing first and are then kept for routers synchronized
      // later.
      routingHandler.UpdateFilterRules(incomingRules, outgoingRules, groupAddressType);
      this.incomingRules = incomingRules;
      this.outgoingRules = outgoingRules;
    }

    /// <summary>
    /// Restart the KnxConnection with a new Settings
    /// </summary>
    /// <param name="ipRouterSettings">IpRouterSettings</param>
    public void RestartKnxConnection(IPRouterSettings ipRouterSettings)
    {
      // This applies the same TimestampType precondition as StartIPRouter, before anything is
      // touched.
      if (ipRouterSettings.TimestampType.Length > TaldaLor.IP.Router.Common.Model.Device.MAX_CHARS)
      {
        throw new ArgumentException("Timestamp-Type String to long");
      }

      try
      {
        // When not running the call does nothing. Only the bus link is rebuilt; the IP connection
        // and the handlers stay and are pointed at the new link.
        if (Running)
        {
          //store parameter
          IPRouterHelper.IPRouterSettings = ipRouterSettings;

          //start interconnection handler
          this.InitializeKnxConnection();

          //start routing
          this.routingHandler.KnxConnection = knxConnection;

          //start tunneling
          this.tunnellingHandler.KnxConnection = knxConnection;
        }
      }
      catch (Exception _ex)
      {
        log.Warn(_ex.ToString());
        Running = false;
      }
    }

    /// <summary>
    /// Sends a Message to the KnxConnection
    /// </summary>
    /// <param name="telegram">Knx Telegram</param>
    /// <returns>Send Result</returns>
    public DriverResult SendMessage(Telegram telegram)
    {
      // Sending is refused unless the link reports Connected. That includes the case with no link,
      // where KnxConnectionState gives a fresh state.
      if (this.KnxConnectionState.State != EConnectionState.Connected)
      {
        string _message = "Driver connection is not ready";
        log.Warn(_message);
        return new DriverResult(false, _message);
      }
      // The telegram is queued on both the tunnelling and routing handlers and then sent on the
      // bus link. Only the bus send's DriverResult is returned to the caller.
      this.tunnellingHandler.EnqueuTelegramForSending(telegram);
      this.routingHandler.EnqueuTelegram(telegram);
      return this.knxConnection.SendMessage(telegram, false);
    }

    /// <summary>
    /// Stops the connection for KNX
    /// </summary>
    public void StopIPRouter()
    {
      // DisposeResources checks each field for null, so stopping a router that never started only
      // sets Running to false.
      this.DisposeResources();
      this.Running = false;
    }

    /// <summary>
    /// Changes the ip address
    /// </summary>
    /// <param name="newIpAddress"></param>
    public void RestartIpConnection(IPAddress newIpAddress = null)
    {
      log.Info("Test", newIpAddress);
      if (newIpAddress != null)
      {
        // This overwrites the shared settings object in place, so anything else holding
        // IPRouterHelper.IPRouterSettings sees the new address.
        IPRouterHelper.IPRouterSettings.IpAddress = newIpAddress;
        IPRouterHelper.IPRouterSettings.SubnetMask = IPHelper.FindSubnetMask(newIpAddress);
        IPRouterHelper.IPRouterSettings.DefaultGateway = IPHelper.FindDefaultGateway(newIpAddress);
      }
      // The IP connection is restarted on the settings' address. When an address is passed, the
      // mask and gateway are first derived from it.
      this.routerIpConnection.RestartIpConnection(true);
    }

    /// <summary>
    /// Resolves to true only if the first data received from the remote endpoint parses as a
    /// ConnectedRouterTestIndication. Timeout, an unparsable reply, or an exception all resolve to
    /// false. The first TrySetResult wins: with a timeout of 2000 and a valid reply at 300 ms, the
    /// result is true and the false set at 2000 ms is ignored.
    /// </summary>
    internal Task<bool> TestConnectedRouter(IPAddress ipAddress, int port, int timeout)
    {
      var _tcs = new TaskCompletionSource<bool>();

      // The work runs on the thread pool, and the caller gets the TaskCompletionSource task, not
      // the task from Task.Run.
      Task.Run(async () =>
               {
                 TcpClient _tcpClient = null;

                 // Both the reply handler and the timeout path call this. The null check turns the
                 // second call into a no-op.
                 Action _cleanUp = () =>
                                   {
                                     if (_tcpClient != null)
                                     {
                                       _tcpClient.Dispose();
                                       _tcpClient = null;
                                     }
                                   };

                 try
                 {
                   EventHandler<TcpMessageReceivedEventArgs> _tcpChallengingResponseReceived = null;

                   _tcpClient = new TcpClient();
                   _tcpChallengingResponseReceived = (_s, _e) =>
                                                     {
                                                       // The handler removes itself first, so only the
                                                       // first received data decides the result.
                                                       _tcpClient.DataReceived -= _tcpChallengingResponseReceived;

                                                       var _testIndication = ConnectedRouterTestIndication.TryParse(_e.Data);
                                                       _tcs.TrySetResult(_testIndication != null);

                                                       _cleanUp();
                                                     };

                   _tcpClient.Connect(new IPEndPoint(ipAddress, port));
                   // The handler is subscribed before the command is sent, so a fast reply is not
                   // missed.
                   _tcpClient.DataReceived += _tcpChallengingResponseReceived;
                   _tcpClient.Send(new ConnectedRouterTestCommand().CommandData);

                   // The delay always runs to its end, even after a reply has already set the
                   // result.
                   await Task.Delay(timeout);

                   _cleanUp();
                   _tcs.TrySetResult(false);
                 }
                 catch (Exception _ex)
                 {
                   log.Error(_ex.ToString());
                   _cleanUp();
                   _tcs.TrySetResult(false);
                 }
               });

      return _tcs.Task;
    }

    /// <summary>
    /// The old link is disposed, then the source is picked in this order: a UsbDevice in the
    /// settings, then a non-empty COMPort, then a dummy link. The dummy link is not opened here.
    /// OpenConnection's result is not inspected, so progress reaches callers only through state
    /// change events. On the TP path the state handler is attached before opening, so states raised
    /// while opening are forwarded. On the USB path it is attached after opening, so those states
    /// are not forwarded.
    /// </summary>
    private void InitializeKnxConnection()
    {
      // Cleanup
      if (knxConnection != null)
      {
        knxConnection.Dispose();
      }

      if (IPRouterHelper.IPRouterSettings.UsbDevice != null)
      {
        knxConnection = new UsbKnxConnection(IPRouterHelper.IPRouterSettings.UsbDevice);
        knxConnection.OpenConnection();
        knxConnection.MessageEvent += this.knxConnection_MessageEvent;
        knxConnection.KnxConnectionStateChanged += this.knxConnection_KnxConnectionStateChanged;
      }
      else if (!string.IsNullOrEmpty(IPRouterHelper.IPRouterSettings.COMPort))
      {
        knxConnection = new TpKnxConnection();
        knxConnection.KnxConnectionStateChanged += this.knxConnection_KnxConnectionStateChanged;
        knxConnection.OpenConnection();
        knxConnection.MessageEvent += this.knxConnection_MessageEvent;
      }
      else
      {
        knxConnection = new DummyKnxConnection();
        log.Warn("No connection interface starting dummy interface");
        knxConnection.MessageEvent += this.knxConnection_MessageEvent;
        knxConnection.KnxConnectionStateChanged += this.knxConnection_KnxConnectionStateChanged;
      }
    }

    /// <summary>
    /// A router asking to be connected is added with this router's own filter rules.
    /// </summary>
    private void HandleConnectedRouterSynchronize(object sender, ConnectedRouterSynchronizeEventArgs e)
    {
      // A new FilterWorker is built for each synchronize indication. It uses the current rule
      // lists and the group address type from the shared settings.
      var filterWorker = new FilterWorker(IPRouterHelper.IPRouterSettings.GroupAddressType, incomingRules, outgoingRules);
      connectedRouterHandler.AddOrUpdateConnectedRouter(new ConnectedBelriniaIpRouter(new IPEndPoint(e.Address, e.Port), filterWorker));
    }

    private void HandleIPRouterTunnelTelegramReceived(object sender, Telegram telegram)
    {
      // Telegrams from the IP side are wrapped in a TelegramMessage so they travel the same event
      // path as telegrams from the bus link.
      this.DoTelegramReceived(new TelegramMessage(telegram, 0));
    }

    /// <summary>
    /// Disposes all resources of the router
    /// </summary>
    private void DisposeResources()
    {
      // Each part is unsubscribed, disposed and set to null, so a repeated call skips it. The IP
      // connection goes last because the handlers before it were built on it.
      if (connectedRouterHandler != null)
      {
        connectedRouterHandler.ConnectedRouterSynchronizeIndicationReceived -= this.HandleConnectedRouterSynchronize;
        connectedRouterHandler.Dispose();
        connectedRouterHandler = null;
      }

      if (discoveryRequestHandler != null)
      {
        discoveryRequestHandler.Dispose();
        discoveryRequestHandler = null;
      }

      if (routingHandler != null)
      {
        routingHandler.TelegramReceived -= this.HandleIPRouterTunnelTelegramReceived;
        routingHandler.Dispose();
        routingHandler = null;
      }

      if (tunnellingHandler != null)
      {
        tunnellingHandler.TelegramReceived -= this.HandleIPRouterTunnelTelegramReceived;
        tunnellingHandler.Dispose();
        tunnellingHandler = null;
      }

      if (knxConnection != null)
      {
        this.knxConnection.MessageEvent -= this.knxConnection_MessageEvent;
        this.knxConnection.Dispose();
        this.knxConnection.KnxConnectionStateChanged -= this.knxConnection_KnxConnectionStateChanged;
        knxConnection = null;
      }

      if (routerIpConnection != null)
      {
        routerIpConnection.Dispose();
        routerIpConnection = null;
      }
    }

    /// <summary>
    /// Tests if the found usb device can be opened
    /// </summary>
    /// <param name="usbDevice">Usb device</param>
    /// <returns></returns>
    public async Task<UsbOpenConnectionStatus> TestUsbConnection(UsbDevice usbDevice)
    {
      // Possible outcomes: NoModemFound when the device is null, has no name, or fails to open;
      // ConnectionSetupFailed on Disconnected, on an exception, or after 13000 ms; BusLost when a
      // final state arrives with the cable not connected; otherwise Ok. Every path uses
      // TrySetResult, so the first outcome wins.
      var _tcs = new TaskCompletionSource<UsbOpenConnectionStatus>();

      System.Threading.CancellationTokenSource _cancel = null;

      // Check device
      if (usbDevice == null || string.IsNullOrEmpty(usbDevice.Name))
      {
        // The probe below still runs, but later TrySetResult calls cannot change this result.
        _tcs.TrySetResult(UsbOpenConnectionStatus.NoModemFound);
      }

      // The Task.Run body only sets up the probe and returns. The outcome usually comes later,
      // from a state event or the timer.
      await Task.Run(() =>
               {
                 IKnxConnection _connection = null;

                 Action _cleanup = () =>
                                   {
                                     if (_connection != null)
                                     {
                                       _connection.Dispose();
                                       _connection = null;
                                     }
                                   };

                 try
                 {
                   EventHandler<ConnectionState> _kcs = null;

                   Action _cleanup2 = () =>
                                      {
                                        if (_cancel != null)
                                        {
                                          _cancel.Dispose();
                                          _cancel = null;
                                        }
                                      };

                   // Runs from the token callback when 13000 ms pass without a final state. It
                   // reports ConnectionSetupFailed and disposes the connection.
                   Action _walkAroundDispose = () =>
                                               {
                                                 _cleanup2();
                                                 _connection.KnxConnectionStateChanged -= _kcs;
                                                 _tcs.TrySetResult(UsbOpenConnectionStatus.ConnectionSetupFailed);
                                                 _cleanup();
                                               };

                   // Connecting is an interim state and is ignored. Any other state ends the test.
                   // Example: a Connected state with CableState Connected gives Ok, while the same
                   // state with any other cable state gives BusLost.
                   _kcs = (_s, _e) =>
                          {
                            if (_e.State == EConnectionState.Connecting)
                            {
                              return;
                            }

                            _cleanup2();
                            _connection.KnxConnectionStateChanged -= _kcs;

                            if (_e.State == EConnectionState.Disconnected)
                            {
                              _tcs.TrySetResult(UsbOpenConnectionStatus.ConnectionSetupFailed);
                            }
                            else if (_e.CableState != ECableState.Connected)
                            {
                              _tcs.TrySetResult(UsbOpenConnectionStatus.BusLost);
                            }
                            else
                            {
                              _tcs.TrySetResult(UsbOpenConnectionStatus.Ok);
                            }
                            _cleanup();
                          };

                   _connection = new UsbKnxConnection(usbDevice);
                   _connection.KnxConnectionStateChanged += _kcs;

                   var _aquireConnection = _connection.OpenConnection();
                   // A failed open is reported as NoModemFound. The handler is removed first so a
                   // late state event cannot set a different outcome.
                   if (!_aquireConnection.Success)
                   {
                     _connection.KnxConnectionStateChanged -= _kcs;
                     _cleanup();
                     _tcs.TrySetResult(UsbOpenConnectionStatus.NoModemFound);
                   }
                   else if (!_tcs.Task.IsCompleted)
                   {
                     // If no final state arrives within 13000 ms, the registered callback reports
                     // ConnectionFailed and disposes the connection. A state reported first has
                     // already disposed the token source, which drops the timer; a final state
                     // raised while opening has already disposed the connection, so no timer is set.
                     _cancel = new System.Threading.CancellationTokenSource(13000);
                     var _token = _cancel.Token;
                     _token.Register(() => _walkAroundDispose());
                   }
                 }
                 catch (Exception _ex)
                 {
                   IPRouterWorker.log.Error(_ex.ToString());
                   _tcs.TrySetResult(UsbOpenConnectionStatus.ConnectionSetupFailed);
                   _cleanup();
                 }
               });

      // Reading Result blocks the calling thread until an outcome is set, which can take up to the
      // 13000 ms timeout.
      return _tcs.Task.Result;
    }

    /// <summary>
    /// Tests the established set for TP, 
    /// tries to check the individual address
    /// </summary>
    /// <param name="ftdiSerialNumber"></param>
    /// <param name="deviceIndex"></param>
    /// <param name="telegram"></param>
    /// <returns>true if connected</returns>
    public Task<bool> TestTpConnection(string ftdiSerialNumber, int deviceIndex, Telegram telegram)
    {
      // Opens a temporary TP link on the given serial number, sends the given telegram, waits 100
      // ms, and then reports whether the link is Connected. UnauthorizedAccessException from
      // opening, or any exception thrown, faults the returned task instead of giving false.
      var _tcs = new TaskCompletionSource<bool>();

      Task.Run(
        async () =>
        {
          TpKnxConnection _tp_interface = null;
          // The current shared settings are captured here so _cleanup can restore them on every
          // exit path.
          var _routerSettings = IPRouterHelper.IPRouterSettings;

          Action _cleanup = () =>
                            {
                              if (_tp_interface != null)
                              {
                                _tp_interface.Dispose();
                                _tp_interface = null;
                              }
                              IPRouterHelper.IPRouterSettings = _routerSettings;
                            };

          try
          {
            // This replaces the shared global settings with a fresh instance that only carries the
            // COM port. TpKnxConnection takes its port from IPRouterHelper, so a running router's
            // settings are swapped out until _cleanup puts them back.
            IPRouterHelper.IPRouterSettings = new IPRouterSettings();
            IPRouterHelper.IPRouterSettings.COMPort = ftdiSerialNumber;
            _tp_interface = new TpKnxConnection();
            var _aquireConnection = _tp_interface.OpenConnection();
            if (!_aquireConnection.Success)
            {
              // The state is read before _cleanup disposes the interface, because the interface is
              // gone afterwards.
              var _state = _tp_interface.State;
              _cleanup();

              if (_aquireConnection.Exception is UnauthorizedAccessException)
              {
                _tcs.TrySetException(_aquireConnection.Exception);
              }
              else
              {
                // Any other open failure reports the link's own state rather than plain false.
                _tcs.TrySetResult(_state.State == EConnectionState.Connected);
              }
              
              return;
            }

            //send test telegram
            _tp_interface.SendMessage(telegram,false);
            //response wait timeout
            await Task.Delay(100);

            //return connection state
            var _state2 = _tp_interface.State;
            _cleanup();
            _tcs.TrySetResult(_state2.State == EConnectionState.Connected);
          }
          catch (Exception _ex)
          {
            log.Error(_ex.ToString());
            _cleanup();
            _tcs.TrySetException(_ex);
          }
        });

      return _tcs.Task;
    }

    /// <summary>
    /// Messages are dispatched by their runtime type, and the first matching branch wins. Message
    /// types not listed here are dropped.
    /// </summary>
    private void knxConnection_MessageEvent(object sender, BaseMessage message)
    {
      if (message is SetPhysicalAddressResponseMessage)
      {
        SetPhysicalAddressResponseMessage _physicalAddressResponseMessage = message as SetPhysicalAddressResponseMessage;
        this.DoSetPhysicalAddressResponseMessage(_physicalAddressResponseMessage);
        log.Info("Found device address: {0}", _physicalAddressResponseMessage.Address);
      }
      else if (message is TelegramMessage)
      {
        this.DoTelegramReceived(message as TelegramMessage);
      }
      else if (message is PhysicalAddressFromDeviceMessage)
      {
        this.DoPhysicalAddressFromDeviceReceived(message as PhysicalAddressFromDeviceMessage);
      }
      else if (message is ProductIDMessage)
      {
        this.DoProductIDReceived(message as ProductIDMessage);
      }
      else if (message is DeviceStateMessage)
      {
        this.DoDeviceStateReceived(message as DeviceStateMessage);
      }
    }

    /// <summary>
    /// The delegate is copied first, so a subscriber removed between the check and the call cannot
    /// cause a null call. Task.Run keeps slow subscribers off the link's thread, but two telegrams
    /// may reach subscribers out of order.
    /// </summary>
    private void DoTelegramReceived(TelegramMessage telegramMessage)
    {
      var _theEvent = TelegramReceived;

      if (_theEvent != null)
      {
        Task.Run(() => _theEvent(this, telegramMessage));
      }
    }

    /// <summary>
    /// Uses the same copy-then-Task.Run pattern as DoTelegramReceived, which the other Do methods
    /// below repeat.
    /// </summary>
    private void DoSetPhysicalAddressResponseMessage(SetPhysicalAddressResponseMessage setPhysicalAddressResponseMessage)
    {
      var _theEvent = SetPhysicalAddressResponseReceived;

      if (_theEvent != null)
      {
        Task.Run(() => _theEvent(this, setPhysicalAddressResponseMessage));
      }
    }

    private void DoPhysicalAddressFromDeviceReceived(PhysicalAddressFromDeviceMessage physicalAddressResponseMessage)
    {
      var _theEvent = PhysicalAddressFromDeviceReceived;

      if (_theEvent != null)
      {
        Task.Run(() => _theEvent(this, physicalAddressResponseMessage));
      }
    }

    private void DoProductIDReceived(ProductIDMessage productIDResponseMessage)
    {
      var _theEvent = ProductIDReceived;

      if (_theEvent != null)
      {
        Task.Run(() => _theEvent(this, productIDResponseMessage));
      }
    }

    private void DoDeviceStateReceived(DeviceStateMessage deviceStateResponseMessage)
    {
      var _theEvent = DeviceStateReceived;

      if (_theEvent != null)
      {
        Task.Run(() => _theEvent(this, deviceStateResponseMessage));
      }
    }

    private void knxConnection_KnxConnectionStateChanged(object sender, ConnectionState state)
    {
      // State changes are logged and then forwarded on the same thread.
      log.Info("Connection state changed: {0}", state);
      this.DoKnxConnectionStateChanged(state);
    }

    private void DoKnxConnectionStateChanged(ConnectionState state)
    {
      var _theEvent = KnxConnectionStateChanged;

      if (_theEvent != null)
      {
        _theEvent(this, state);
      }
    }

    /// <summary>
    /// The returned task never faults. Errors are logged and turned into an empty list, so callers
    /// can await it without catching.
    /// </summary>
    internal Task<IEnumerable<IPInterfaceSearch>> GetIPInterfaces(int timeout)
    {
      var _tcs = new TaskCompletionSource<IEnumerable<IPInterfaceSearch>>();

      Task.Run(async () =>
               {
                 try
                 {
                   using (var _ipLowLevelDriver = new IPLowLevelDriver())
                   {
                     // The driver is initialized before the search and disposed only after the
                     // awaited search has finished.
                     _ipLowLevelDriver.Initialize();
                     var _ips = await _ipLowLevelDriver.GetIPInterfaces(timeout, null);

                     _tcs.TrySetResult(_ips);
                   }
                 }
                 catch (Exception _ex)
                 {
                   IPRouterWorker.log.Error(_ex.ToString());
                   _tcs.TrySetResult(new List<IPInterfaceSearch>());
                 }
               });

      return _tcs.Task;
    }

    /// <summary>
    /// Awaiting is sufficient here because GetIPInterfaces never faults, so no exception escapes
    /// this async void method.
    /// </summary>
    private async void LogIpInterfaces()
    {
      var _ips = await this.GetIPInterfaces(1000);
      log.Info("Available interfaces:");
      foreach (var _ip in _ips)
      {
        log.Info("{0} -- {1} -- {2}", _ip, _ip.IPAddress, _ip.IndividualAddress);
      }
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Disposes the object and all used ressources.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Disposes the object and all used ressources.
    /// </summary>
    /// <param name="disposing"></param>
    private void Dispose(bool disposing)
    {
      log.Info("Dispose called");
      // "Dispose called" is logged on every call, including repeats. Only the first call releases
      // resources.
      if (disposed)
        return;

      if (disposing)
      {
        this.DisposeResources();
      }

      disposed = true;
    }

    #endregion
  }
}
