namespace TaldaLor.Interface.Driver
{
    /// <summary>
    /// Repeat bit of the control field: 0 lets the medium repeat the frame, 1 does not.
    /// </summary>
    public enum Repeat
    {
        AllowRepetition = 0,
        NoRepetition = 1
    }
}
