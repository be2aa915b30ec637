namespace TaldaLor.IP.Interface.ProtocolData.CRI
{
  /// <summary>
  /// The tunnelling layers
  /// KNX Version: 3.8.4 Advanced chapter Tunneling
  /// </summary>
  public enum TunnellingLayer : byte
  {
    /// <summary>
    /// The link layer
    /// </summary>
    LinkLayer = 0x02,

    /// <summary>
    /// The raw
    /// </summary>
    Raw = 0x04,

    /// <summary>
    /// The bus monitor
    /// </summary>
    BusMonitor = 0x80
  }
}
