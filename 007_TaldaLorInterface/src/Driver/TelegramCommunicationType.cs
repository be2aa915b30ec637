namespace TaldaLor.Interface.Driver
{
    /// <summary>
    /// The top two bits of the TPCI.
    /// </summary>
    public enum TelegramCommunicationType
    {
        UnnumberedDataPacket = 0,
        NumberedDataPacket = 1,
        UnnumberedControlData = 2,
        NumberedControlData = 3
    }
}
