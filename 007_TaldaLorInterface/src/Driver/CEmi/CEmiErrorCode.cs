namespace TaldaLor.Interface.Driver.CEmi
{
    /// <summary>
    /// cEMI property error codes; NoError marks a reply that carries elements.
    /// </summary>
    public enum CEmiErrorCode
    {
        Unspecified = 0x00,
        OutOfRange = 0x01,
        OutOfMaxRange = 0x02,
        OutOfMinRange = 0x03,
        Memory = 0x04,
        ReadOnly = 0x05,
        IllegalCommand = 0x06,
        VoidDataType = 0x07,
        TypeConflict = 0x08,
        PropIndexRangeError = 0x09,
        ValueNotWriteableNow = 0x0A,
        NoError = 0xFF
    }
}
