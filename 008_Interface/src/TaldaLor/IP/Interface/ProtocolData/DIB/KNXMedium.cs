namespace TaldaLor.IP.Interface.ProtocolData.DIB
{
  // KNX ANM Vol. 3/8/4 V1.0 AppendixA App.4.3 KNXnet/IP Stack Device Hardware (4.3.2)

  /// <summary>
  /// The knx medium
  /// </summary>
  public enum KNXMedium : byte
  {
    /// <summary>
    /// The knxnet/ip TP1
    /// </summary>
    TP1 = 0x02,

    /// <summary>
    /// The knxnet/ip PL110
    /// </summary>
    PL110 = 0x04,

    /// <summary>
    /// The knxnet/ip radiofrequency
    /// </summary>
    RF = 0x10
  }
}
