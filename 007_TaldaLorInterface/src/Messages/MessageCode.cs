namespace TaldaLor.Interface.Messages
{
    /// <summary>
    /// EMI1 message codes.
    /// </summary>
    public enum MessageCode : byte
    {
        PropertyValueWriteRequest = 0x46,
        PropertyValueRead = 0x4C
    }
}
