using System;

namespace TaldaLor.IP.Interface.ProtocolData.DIB
{
  /// <summary>
  /// The device status
  /// </summary>
  [Flags]
  public enum DeviceStatus : byte
  {
    /// <summary>
    /// The normal mode
    /// </summary>
    NormalMode = 0x00,

    /// <summary>
    /// The programming mode
    /// </summary>
    ProgrammingMode = 0x01
  }
}
