/*
 * Holds the router's settings as plain mutable properties with no validation: IP addressing, the
 * USB or serial TP interface, KNX routing parameters, filter and interconnection options, and
 * bus-monitor logging. Other code reads it through IPRouterHelper.IPRouterSettings; the tunnelling
 * handler, for example, derives its channel addresses from IndividualAddress.
 */
using System.Collections.Generic;
using System.Net;
using TaldaLor.Interface.Driver;
using TaldaLor.IP.Router.Common.Filters;
using TaldaLor.IP.Router.Common.Model;
using TaldaLor.IP.Router.Interconnection;

namespace TaldaLor.IP.Router.Settings
{
  public class IPRouterSettings
  {
    #region IP

    public bool UseDHCP { get; set; }
    public IPAddress IpAddress { get; set; }
    public IPAddress SubnetMask { get; set; }
    public IPAddress DefaultGateway { get; set; }

    #endregion IP

    #region USB

    public UsbDevice UsbDevice { get; set; }
    #endregion USB

    #region TP

    /// <summary>
    /// Serial port of the TP interface; used when no USB device is set.
    /// </summary>
    public string COMPort { get; set; }

    #endregion TP

    #region KNX

    public IPAddress RoutingMulticastAddress { get; set; }
    public IPAddress LocalRoutingMulticastAddress { get; set; }
    public string FriendlyName { get; set; }
    /// <summary>
    /// Defaults to an empty string; the other reference-typed properties start as null until
    /// assigned.
    /// </summary>
    public string TimestampType { get; set; } = string.Empty;
    /// <summary>
    /// The tunnelling handler clones and increments this value to build its channel addresses, so
    /// it must be set before that handler is constructed.
    /// </summary>
    public IndividualAddress IndividualAddress { get; set; }
    public byte[] DeviceSerial { get; set; }
    public ushort RoutingBusyWaitTimeMs { get; set; }
    public int NetworkMonitorPort { get; set; }

    #endregion KNX

    #region Filter Table

    public ushort SerialNumberNoZero { get; set; }

    #endregion Filter Table

    #region Interconnection Router

    public IPAddress RemoteActingAsHostIP { get; set; }
    public IPAddress RemoteActingAsHostPort { get; set; }
    public IPAddress RemoteHostIP { get; set; }
    public GroupAddressType GroupAddressType { get; set; }
    public List<FilterRule> FilterRules { get; set; }
    public List<FilterRule> FilterAcceptAlwaysRules { get; set; }
    public int Direction { get; set; }

    /// <summary>
    /// Starts as an empty list, so entries can be added without a null check, unlike FilterRules
    /// and FilterAcceptAlwaysRules.
    /// </summary>
    public List<ConnectedBelriniaIpRouter> TaldalorIpRouter { get; set; } = new List<ConnectedBelriniaIpRouter>();
    public int TcpPort { get; set; }

    #endregion Interconnection Router

    #region Debugging
    public bool LogBusMonitorData { get; set; }

    public string LogBusMonitorDataPath { get; set; }
    #endregion
  }
}
