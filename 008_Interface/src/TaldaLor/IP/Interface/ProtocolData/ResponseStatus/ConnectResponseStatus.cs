namespace TaldaLor.IP.Interface.ProtocolData.ResponseStatus
{
  // See 3.8.4 Advanced chapter 2.6

  /// <summary>
  /// The connect response status state
  /// </summary>
  public enum ConnectResponseStatus : byte
  {
    /// <summary>
    /// The no error
    /// </summary>
    NoError = 0x00,

    /// <summary>
    /// The connection type error
    /// </summary>
    ConnectionTypeError = 0x22,

    /// <summary>
    /// The connection option error
    /// </summary>
    ConnectionOptionError = 0x23,

    /// <summary>
    /// The no more connections error
    /// </summary>
    NoMoreConnectionsError = 0x24,

    /// <summary>
    /// The no more unique connections error
    /// </summary>
    NoMoreUniqueConnectionsError = 0x25,

    /// <summary>
    /// The tunnelling layer error: the requested tunnelling layer is not supported
    /// </summary>
    TunnellingLayerError = 0x29
  }
}
