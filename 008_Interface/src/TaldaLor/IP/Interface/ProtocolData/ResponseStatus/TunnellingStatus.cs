#pragma warning disable CA1008

namespace TaldaLor.IP.Interface.ProtocolData.ResponseStatus
{
  // See 3.8.4 Advanced chapter 3.3.3.4

  /// <summary>
  /// The tunnelling status
  /// </summary>
  public enum TunnellingStatus
  {
    /// <summary>
    /// The no error
    /// </summary>
    NoError = 0x00,

    /// <summary>
    /// The tunnelling layer error
    /// </summary>
    TunnellingLayerError = 0x29
  }
}

#pragma warning restore CA1008
