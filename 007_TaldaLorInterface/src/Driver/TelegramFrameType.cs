namespace TaldaLor.Interface.Driver
{
    /// <summary>
    /// Bit 7 of the control field: 1 is a standard frame, 0 an extended one.
    /// </summary>
    public enum TelegramFrameType
    {
        Extended = 0,
        Standard = 1
    }
}
