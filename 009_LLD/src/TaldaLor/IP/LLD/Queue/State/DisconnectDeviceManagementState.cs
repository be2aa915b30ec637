/*
 * Closes the device management channel. Execute queues a disconnect request for the current
 * channel id with reason Reconnect, and only disconnect responses are handled. When the response
 * matches the pending disconnect, the state moves to ConnectTunnellingState, or to OperationState
 * if the context is device-management-only.
 */
using System.Linq;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Messages;

namespace TaldaLor.IP.LLD.Queue.State;

internal class DisconnectDeviceManagementState : BaseState
{
    static readonly LogManagerFactory __log = LogManager.GetLogger<DisconnectDeviceManagementState>();

    internal override void Execute(IndicationHandler? ih)
    {
        base.Execute(ih);
        Handler!.CommandQueue.EnqueueCommand(new DisconnectRequestCommand
        (
            Handler.ChannelId,
            new(Handler.Context.Connection.LocalEndPoint!),
            Handler.Context.RemoteEndPoint,
            ConnectionStateChangedReason.Reconnect,
            Handler.Context.Connection.LocalEndPoint!,
            Handler.Context.Client)
        );
    }

    internal override void HandleIndication(BaseIndication indication)
    {
        if (indication is DisconnectResponseIndication result2) HandleDisconnectResponseIndication(result2);
        else __log.Info($"Ignore Indication: {indication}");
    }

    void HandleDisconnectResponseIndication(DisconnectResponseIndication indication)
    {
        var command = Handler!.PendingCommands.FirstOrDefault();
        // An empty list or a different head command leaves the state unchanged and only logs a
        // warning.
        var toggle = command is null || command is not DisconnectRequestCommand;

        switch (toggle)
        {
            case true:
                __log.Warn("No Command");
                break;
            default:
                command!.ResponseFrame = indication.Frame;

                // toggle is reused here to mean that a tunnelling connection should follow.
                toggle = Handler.Context.DeviceManagementOnly is false;
                command.IsPending = false;

                if (toggle)
                {
                    Handler.ChangeState(new ConnectTunnellingState());
                }
                else
                {
                    Handler.ChangeState(new OperationState());
                }

                // For the Bus procedure, the state change is followed by a finished-initialization
                // message carrying true and a call to Connect on the connection. Other procedures
                // stop after the state change.
                if (Handler.ProcedureType == ProcedureType.Bus)
                {
                    __log.Info("ConnectDevice");
                    Handler.DoMessageEvent(new OpenConnectionInitializationFinishedMessage(true));
                    Handler.Context.Connection.Connect();
                }
                break;
        }
    }
}
