#pragma warning disable CA1008

namespace TaldaLor.IP.Interface.ProtocolData.ResponseStatus
{
  // See 3.8.4 Advanced chapter 2.8

  /// <summary>
  /// The connection state response status
  /// </summary>
  public enum ConnectionStateResponseStatus
  {
    /// <summary>
    /// The no error
    /// </summary>
    NoError = 0x00,

    /// <summary>
    /// The connection identifier error
    /// </summary>
    ConnectionIDError = 0x21,

    /// <summary>
    /// The data connection error
    /// </summary>
    DataConnectionError = 0x26,

    /// <summary>
    /// The knx connection error
    /// </summary>
    KNXConnectionError = 0x27
  }
}

#pragma warning restore CA1008
