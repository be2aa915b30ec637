namespace TaldaLor.IP.Router.Common.Model
{
    public enum ECableState
    {
        Connected,

        Disconnected
    }

    /// <summary>
    /// Explicit values keep stored or cast numbers stable.
    /// </summary>
    public enum EConnectionState
    {
        NotConnected = 0,

        Connecting = 1,

        Connected = 2
    }
}
