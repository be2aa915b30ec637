namespace TaldaLor.IP.Interface.ProtocolData.ServiceFamily
{
  /// <summary>
  /// The service types
  /// KNX Version: KNX ANM Vol. 3/8/4 V1.0 AppendixA App.1.3 KNXnet/IP services (Table 1.3.5 1.3.8br>
  /// tp8) KNXnet/IP v.2 (KNX - TaldaLor.IP.Interface.3.8.4 - 2009) - Advanced chapter 2.2
  /// </summary>
  public enum ServiceType : byte
  {
    /// <summary>
    /// The core
    /// </summary>
    Core = 0x02,

    /// <summary>
    /// The device management
    /// </summary>
    DeviceManagement = 0x03,

    /// <summary>
    /// The tunnelling
    /// </summary>
    Tunnelling = 0x04,

    /// <summary>
    /// The routing
    /// </summary>
    Routing = 0x05,

    /// <summary>
    /// The remote logging
    /// </summary>
    RemoteLogging = 0x06,

    /// <summary>
    /// The remote configuration and diagnosis
    /// </summary>
    RemoteConfigurationAndDiagnosis = 0x07,

    /// <summary>
    /// The object server
    /// </summary>
    ObjectServer = 0x08,

    /// <summary>
    /// The TaldaLor.IP.Interface router
    /// </summary>
    BelriniaIpRouter = 0xFF
  }
}
