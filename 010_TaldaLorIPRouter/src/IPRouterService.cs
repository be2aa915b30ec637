/*
 * Connects the router worker to its stored configuration, its filter rules and the UI's requests.
 * ReadSettings builds the settings from the configuration store and derives the subnet mask and
 * default gateway from the chosen IP address. Program passes ReadSettings in as loadSettings, so
 * each Start and each multicast query reads the store again. Start runs the worker and, only when
 * the worker reports Running, loads the filters and pushes them along with the group address type.
 * Handle maps each UI message to a worker call and builds the reply, and a stop also sets
 * StopRequested, which Program waits on before it ends.
 */
using System;
using System.Linq;
using System.Threading;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver;
using TaldaLor.IP.Interface.Util;
using TaldaLor.IP.Router.Common.Configuration;
using TaldaLor.IP.Router.Common.CrossAppCommunication.Messages;
using TaldaLor.IP.Router.Common.Filters;
using TaldaLor.IP.Router.Common.Model;
using TaldaLor.IP.Router.Settings;

namespace TaldaLor.IP.Router
{
  /// <summary>
  /// The router service: starts the worker with the stored configuration and filter rules and
  /// answers the UI's cross-app messages.
  /// </summary>
  internal class IPRouterService
  {
    private static readonly LogManagerFactory log = LogManager.GetLogger<IPRouterService>();

    private readonly IPRouterWorker worker;
    private readonly Func<IPRouterSettings> loadSettings;
    private readonly IFiltersRepository filters;

    internal IPRouterService(IPRouterWorker worker, Func<IPRouterSettings> loadSettings, IFiltersRepository filters)
    {
      this.worker = worker;
      this.loadSettings = loadSettings;
      this.filters = filters;
    }

    /// <summary>
    /// Set by a StopRouter message.
    /// </summary>
    internal ManualResetEventSlim StopRequested { get; } = new ManualResetEventSlim();

    /// <summary>
    /// Enum.Parse throws when the stored group address type names no GroupAddressType member.
    /// Program's catch around the first Start then logs the failure.
    /// </summary>
    internal static IPRouterSettings ReadSettings(IConfigurationRepository configuration)
    {
      var ipAddress = configuration.IpAddress;
      return new IPRouterSettings
      {
        IpAddress = ipAddress,
        SubnetMask = IPHelper.FindSubnetMask(ipAddress),
        DefaultGateway = IPHelper.FindDefaultGateway(ipAddress),
        UsbDevice = configuration.UsbDevice,
        COMPort = configuration.ComPort,
        RoutingMulticastAddress = configuration.MulticastAddress,
        FriendlyName = configuration.DeviceName,
        IndividualAddress = IndividualAddress.Parse(configuration.PhysicalAddress),
        GroupAddressType = Enum.Parse<GroupAddressType>(configuration.GroupAddressType)
      };
    }

    /// <summary>
    /// Starts (or restarts) the router and hands it the stored filter rules.
    /// </summary>
    internal void Start()
    {
      var settings = loadSettings();
      worker.StartIPRouter(settings);
      // Returns early when the worker did not come up, so filter rules are loaded and pushed only
      // to a running router.
      if (!worker.Running)
      {
        log.Warn("The IP router did not start.");
        return;
      }

      filters.Load();
      worker.UpdateFilterRules(filters.InputFilters, filters.OutputFilters, settings.GroupAddressType);
      log.Info("The IP router is running.");
    }

    /// <summary>
    /// Runs a UI message on the worker and returns the answer for the UI, or null.
    /// </summary>
    internal BaseMessage Handle(BaseMessage message)
    {
      switch (message)
      {
        // Start and Restart share one path. Start itself restarts the worker with freshly read
        // settings, and the reply reports whether the worker is running afterwards.
        case StartRouterMessage:
        case RestartRouterMessage:
          Start();
          return RouterState();
        case StopRouterMessage:
          worker.StopIPRouter();
          // Setting StopRequested releases Program's wait, so a StopRouter message also ends the
          // service process.
          StopRequested.Set();
          return RouterState();
        case GetIpRouterStateMessage:
          return RouterState();
        case GetKnxConnectionStateMessage:
          return new KnxConnectionStateMessage { ConnectionState = worker.KnxConnectionState };
        case GetUsbDevicesMessage:
          return new AvailableUsbDevicesMessage { AvailableDevices = IPRouterWorker.FindUsbDevices().ToList() };
        case TestUsbConnectionMessage test:
          // Blocks the pipe handler on the task's Result until the USB test finishes.
          return new TestUsbConnectionResponseMessage { UsbDevice = test.UsbDevice, UsbOpenConnectionStatus = worker.TestUsbConnection(test.UsbDevice).Result };
        case RequestIPInterfacesMessage:
          return new IPInterfacesMessage { IpInterfaces = worker.GetIPInterfaces(1000).Result.Select(i => new IPInterface(i)).ToList() };
        case GetMulticastAddressRequestMessage:
          // Reads the configuration again instead of using the running settings. When no multicast
          // address is set, the reply carries a null string.
          return new GetMulticastAddressResponseMessage { IpAddresse = loadSettings().RoutingMulticastAddress?.ToString() };
        default:
          // Returning null tells Program to send nothing back on the reply pipe.
          log.Info("No answer to {0}", message);
          return null;
      }
    }

    private IpRouterStateMessage RouterState() => new IpRouterStateMessage { IsRunning = worker.Running };
  }
}
