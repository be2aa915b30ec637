/*
 * Opens a device management connection. Execute stops the heartbeat, queues a disconnect of the
 * current channel unless the context is device-management-only, and then queues a connect request
 * with device management request information. Responses are matched against the first entry of
 * PendingCommands. A successful connect response stores the channel id and moves to a state chosen
 * by the procedure type. A failed one disconnects the connection with a connection error.
 */
using System.Linq;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.ProtocolData.CRI;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;

namespace TaldaLor.IP.LLD.Queue.State;

internal class ConnectDeviceManagementState : BaseState
{
    static readonly LogManagerFactory __log = LogManager.GetLogger<ConnectDeviceManagementState>();

    internal override void Execute(IndicationHandler? ih)
    {
        base.Execute(ih);

        // toggle is true when the context is not device-management-only; only then is the existing
        // channel disconnected, with reason Reconnect and the current channel id, before the
        // connect request is queued.
        var toggle = !Handler!.Context.DeviceManagementOnly;
        Handler.StopHeartbeat();

        if (toggle)
        {
            Handler.CommandQueue.EnqueueCommand(new DisconnectRequestCommand
            (
                Handler.ChannelId,
                new(Handler.Context.Connection.LocalEndPoint!),
                Handler.Context.RemoteEndPoint,
                ConnectionStateChangedReason.Reconnect,
                Handler.Context.Connection.LocalEndPoint!,
                Handler.Context.Client)
            );
        }

        Handler.CommandQueue.EnqueueCommand(new ConnectRequestCommand
        (
            new(Handler.Context.Connection.LocalEndPoint!),
            new(Handler.Context.Connection.LocalEndPoint!),
            Handler.Context.RemoteEndPoint,
            new DeviceManagementConnectionRequestInformation(),
            Handler.Context.Connection.LocalEndPoint!,
            Handler.Context.Client)
        );
    }

    internal override void HandleIndication(BaseIndication indication)
    {
        if (indication is ConnectResponseIndication result) HandleConnectResponseIndication(result);
        else if (indication is DisconnectResponseIndication result2) HandleDisconnectResponseIndication(result2);
        else __log.Info($"Ignore Indication: {indication}");
    }

    void HandleConnectResponseIndication(ConnectResponseIndication indication)
    {
        // Both sequence counters and the channel id are reset before the command check, so even a
        // response that matches no command clears them.
        Handler!.ReceiveSequenceCounter = 0;
        var command = Handler.PendingCommands.FirstOrDefault();
        Handler.ChannelId = 0;
        Handler.SendSequenceCounter = 0;

        // Only a ConnectRequestCommand at the head of PendingCommands is completed; an empty list
        // or any other command type is logged and the response is dropped.
        if (command == null || command is not ConnectRequestCommand)
        {
            __log.Warn("No Command");
            return;
        }

        command.ResponseFrame = indication.Frame;

        var toggle = indication.Status == ConnectResponseStatus.NoError;
        // IsPending is cleared for both outcomes, so a rejected connect also finishes its command
        // before the connection is disconnected.
        command.IsPending = false;

        if (!toggle)
        {
            __log.Info($"Response Status = {indication.Status}");
            Handler.Context.Connection.Disconnect(ConnectionStateChangedReason.ConnectionError);
            return;
        }

        Handler.ChannelId = indication.ChannelId;
        __log.Info($"ProcedureType = {Handler.ProcedureType}");

        // Each known procedure type moves to its own next state. Any other value only logs a
        // warning and leaves this state active, with the new channel id already stored.
        switch (Handler.ProcedureType)
        {
            case ProcedureType.Bus:
                Handler.ChangeState(new GetPhysicalAddressState());
                break;
            case ProcedureType.Tunnelling:
                Handler.ChangeState(new SetPhysicalAddressTunnellingState());
                break;
            case ProcedureType.Routing:
                Handler.ChangeState(new SetPhysicalAddressRoutingState());
                break;
            default:
                __log.Warn($"Unknown procedure: {Handler.ProcedureType}");
                break;
        }
    }

    void HandleDisconnectResponseIndication(DisconnectResponseIndication indication)
    {
        var command = Handler!.PendingCommands.FirstOrDefault();
        // Only a DisconnectRequestCommand at the head of PendingCommands is completed here, with
        // its response frame attached; no state change follows from this response.
        var toggle = command is null || command is not DisconnectRequestCommand;

        switch (toggle)
        {
            case true:
                __log.Warn("No Command");
                break;
            default:
                command!.ResponseFrame = indication.Frame;
                command.IsPending = false;
                break;
        }
    }
}
