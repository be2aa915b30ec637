namespace TaldaLor.USB.LLD.ProtocolCommon
{
    /// <summary>
    /// Enum UsbProtocol
    /// </summary>
    internal enum UsbProtocol : byte
    {
        /// <summary>
        /// KNXP_USB_DEVICE
        /// </summary>
        Device = 0x00,
        /// <summary>
        /// KNXP_USB_FIRMWARE_UPDATE
        /// </summary>
        FirmwareUpdate = 0x01,
        /// <summary>
        /// KNXP_USB_EMI
        /// </summary>
        Emi = 0x02,
        /// <summary>
        /// Codes 4 through 14 have no name, so a received byte may not match any member.
        /// </summary>
        Reserved = 0x03,
        Extended = 0x0F
    }
}
