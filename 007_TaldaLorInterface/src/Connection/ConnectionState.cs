namespace TaldaLor.Interface.Connection
{
    /// <summary>
    /// State of the connection to the interface; the default (0) means closed.
    /// </summary>
    public enum ConnectionState
    {
        Disconnected = 0,
        Connecting,
        Connected,
        Disconnecting,
        ConnectionBroken
    }
}
