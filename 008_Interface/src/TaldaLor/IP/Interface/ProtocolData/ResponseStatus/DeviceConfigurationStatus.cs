#pragma warning disable CA1008

namespace TaldaLor.IP.Interface.ProtocolData.ResponseStatus
{
  /// <summary>
  /// The device configuration status
  /// </summary>
  public enum DeviceConfigurationStatus
  {
    /// <summary>
    /// The no error
    /// </summary>
    NoError = 0x00
  }
}
