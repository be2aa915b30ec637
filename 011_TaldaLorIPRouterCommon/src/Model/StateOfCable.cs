/*
 * Enumerates cable states and connection progress; connection states carry explicit integer values
 * zero to two.
 */
namespace TaldaLor.IP.Router.Common.Model
{
    public enum ECableState
    {
        Connected,

        Disconnected,

        Disabled
    }

    public enum EConnectionState
    {
        Disconnected = 0,

        Connecting = 1,

        Connected = 2
    }
}
