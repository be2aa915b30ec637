namespace TaldaLor.USB.LLD.ProtocolCommon;

/// <summary>
/// Enum UsbDeviceFeature.
/// </summary>
internal enum UsbDeviceFeature : byte
{
    /// <summary>
    /// The fail
    /// </summary>
    Fail = 0x00,
    /// <summary>
    /// The busy
    /// </summary>
    Busy = 0x01,
    /// <summary>
    /// The bus connected
    /// </summary>
    BusConnected = 0x02,
    /// <summary>
    /// The knx connected
    /// </summary>
    KnxConnected = 0x03,
    /// <summary>
    /// The knx physical address set
    /// </summary>
    KnxPhysicalAddressSet = 0x04,
    /// <summary>
    /// Highest defined feature code; the enum is byte-sized, so codes must stay within 0 to 255.
    /// </summary>
    Extended = 0x05
}
