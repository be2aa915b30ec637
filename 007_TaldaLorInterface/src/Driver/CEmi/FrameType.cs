namespace TaldaLor.Interface.Driver.CEmi
{
    /// <summary>
    /// Bit 7 of the first cEMI control field: 1 is a standard frame.
    /// </summary>
    public enum FrameType
    {
        Extended = 0,
        Standard = 1
    }
}
