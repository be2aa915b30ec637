namespace TaldaLor.IP.Router.Connection;

using System;
using TaldaLor.IP.Router.Common.Model;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Messages;

/// <summary>
/// The bus side of the router: TP, USB or the dummy connection.
/// </summary>
internal interface IKnxConnection : IDisposable
{
    ConnectionState State { get; }

    uint NumberOfMessagesSent { get; }

    ushort NumberOfLostMessages { get; }

    IndividualAddress PhysicalAddress { get; }

    ushort MaxApduLength { get; }

    event EventHandler<ConnectionState> KnxConnectionStateChanged;

    event EventHandler<BaseMessage> MessageEvent;

    DriverResult OpenConnection();

    DriverResult SendMessage(Telegram telegram, bool onlyKnxDriverRouterSend = false);
}
