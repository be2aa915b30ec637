namespace TaldaLor.USB.LLD.ProtocolCommon;

/// <summary>
/// Enum UsbEmi
/// </summary>
internal enum UsbEmi : byte
{
    /// <summary>
    /// The EMI1
    /// </summary>
    Emi1 = 0x00,
    /// <summary>
    /// The EMI2
    /// </summary>
    Emi2 = 0x01,
    /// <summary>
    /// The cEMI
    /// </summary>
    CEmi = 0x02,
    /// <summary>
    /// Value 3 is reserved; the byte may still carry it from a device.
    /// </summary>
    Reserved = 0x03
}
