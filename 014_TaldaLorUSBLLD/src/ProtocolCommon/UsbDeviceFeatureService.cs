namespace TaldaLor.USB.LLD.ProtocolCommon;

/// <summary>
/// Enum UsbDeviceFeatureService
/// </summary>
internal enum UsbDeviceFeatureService : byte
{
    /// <summary>
    /// The get value.
    /// </summary>
    GetValue = 0x00,
    /// <summary>
    /// The set value
    /// </summary>
    SetValue = 0x01,
    /// <summary>
    /// The reserved
    /// </summary>
    Reserved2 = 0x02,
    /// <summary>
    /// The reserved
    /// </summary>
    Reserved3 = 0x03,
    /// <summary>
    /// The USB configuration service (bus connection status reports)
    /// </summary>
    UsbConfiguration = 0x04
}
