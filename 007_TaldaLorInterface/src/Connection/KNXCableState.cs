namespace TaldaLor.Interface.Connection
{
    /// <summary>
    /// State of the KNX bus cable as the interface reports it.
    /// </summary>
    public enum KNXCableState
    {
        Unknown = 0,
        PlugIn,
        NotOperational,
        Short
    }
}
