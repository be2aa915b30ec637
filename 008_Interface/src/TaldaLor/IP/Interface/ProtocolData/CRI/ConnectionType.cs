namespace TaldaLor.IP.Interface.ProtocolData.CRI
{
  /// <summary>
  /// The connection types
  /// KNX Version: TaldaLor.IP.Interface.3.8.4 Advanced 3/3_8_4 Transport Layer chapter 2.6.2
  /// </summary>
  public enum ConnectionType : byte
  {
    /// <summary>
    /// The device management connection
    /// </summary>
    DeviceManagementConnection = 0x03,

    /// <summary>
    /// The tunnel connection
    /// </summary>
    TunnellingConnection = 0x04,

    /// <summary>
    /// The remote logging connection
    /// </summary>
    RemoteLoggingConnection = 0x05,

    /// <summary>
    /// The remote configuration connection
    /// </summary>
    RemoteConfigurationConnection = 0x06,

    /// <summary>
    /// The object server connection
    /// </summary>
    ObjectServerConnection = 0x07
  }
}
