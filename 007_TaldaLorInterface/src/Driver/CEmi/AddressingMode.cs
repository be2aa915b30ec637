namespace TaldaLor.Interface.Driver.CEmi
{
    /// <summary>
    /// Carries the telegram's Repeat bit in the first control field.
    /// </summary>
    public enum AddressingMode
    {
        AllowRepetition = 0,
        NoRepetition = 1
    }
}
