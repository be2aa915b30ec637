/*
 * Lists why a connection changed state. UNSPECIFIED is zero, so an unset reason reads as
 * unspecified; the listener reports DriverDisposed or ConnectionLost when receiving stops.
 */
namespace TaldaLor.Interface.Connection
{
    public enum ConnectionStateChangedReason
    {
        UNSPECIFIED = 0,
        UserRequest,
        ClientRequest,
        DisconnectRequest,
        DataConnectionServerRequest,
        Connecting,
        Reconnect,
        PlugChanged,
        DriverError,
        DriverDisposed,
        ConnectionError,
        ConnectionLost,
        ConnectionTimeout,
        RuntimeException,
        ServerNotReachable,
        NoMoreConnections,
        KNXCableNotResponding,
        ErrorBitIPStack,
        ErrorConnectionClosed,
        SOCKET_EXCEPTION,
        NETWORK_ADAPTER_CHANGED,
        TunnellingInternalError,
        TunnellingNoResponseFromClient
    }
}
