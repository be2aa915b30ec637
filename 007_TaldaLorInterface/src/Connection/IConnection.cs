/*
 * Exposes a connection's state and cable state, raises ConnectionStateChanged with a message, and
 * closes with a given reason.
 */
using System;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Messages;

namespace TaldaLor.Interface.Connection
{
    public interface IConnection
    {
        ConnectionState State { get; }

        KNXCableState KNXCableState { get; }

        event EventHandler<BaseMessage> ConnectionStateChanged;

        DriverResult Disconnect(ConnectionStateChangedReason reason);
    }
}
