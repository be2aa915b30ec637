/*
 * Opens a tunnelling connection. Execute queues a connect request with tunnelling request
 * information, and HandleIndication handles only connect responses, ignoring every other
 * indication. On success it stores the channel id, switches to OperationState, starts the
 * heartbeat and takes the individual address from the response data. On failure it disconnects the
 * connection with a connection error.
 */
using System.Linq;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.ProtocolData.CRD;
using TaldaLor.IP.Interface.ProtocolData.CRI;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;

namespace TaldaLor.IP.LLD.Queue.State;

internal class ConnectTunnellingState : BaseState
{
    static readonly LogManagerFactory __log = LogManager.GetLogger<ConnectTunnellingState>();

    internal override void Execute(IndicationHandler? ih)
    {
        base.Execute(ih);
        Handler!.CommandQueue.EnqueueCommand(new ConnectRequestCommand
        (
            new(Handler.Context.Connection.LocalEndPoint!),
            new(Handler.Context.Connection.LocalEndPoint!),
            Handler.Context.RemoteEndPoint,
            new TunnellingConnectionRequestInformation(),
            Handler.Context.Connection.LocalEndPoint!,
            Handler.Context.Client)
        );
    }

    internal override void HandleIndication(BaseIndication indication)
    {
        if (indication is ConnectResponseIndication result) HandleConnectResponseIndication(result);
        else __log.Info($"Ignore Indication: {indication}");

    }

    private void HandleConnectResponseIndication(ConnectResponseIndication indication)
    {
        // Counters and channel id are zeroed before the head command is checked, so the new
        // connection starts from sequence zero even when the response matches no command.
        Handler!.SendSequenceCounter = 0;
        Handler.ChannelId = 0;
        var command = Handler.PendingCommands.FirstOrDefault();
        Handler.ReceiveSequenceCounter = 0;

        if (command == null || command is not ConnectRequestCommand)
        {
            __log.Warn("No Command");
            return;
        }

        command.ResponseFrame = indication.Frame;

        var ch = indication.Status == ConnectResponseStatus.NoError;
        command.IsPending = false;

        // The command is already marked as no longer pending, so a rejected connect completes it
        // before the disconnect.
        if (!ch)
        {
            __log.Info("Response Status");
            Handler.Context.Connection.Disconnect(ConnectionStateChangedReason.ConnectionError);
            return;
        }

        Handler.ChannelId = indication.ChannelId;
        Handler.ChangeState(new OperationState());
        Handler.StartHeartbeat();
        __log.Info($"KnxAddress = {indication.ChannelId}");
        // The cast requires a successful response to carry TunnellingConnectionResponseData, and
        // it runs only after the state change and heartbeat start.
        Handler.IndividualAddress = ((TunnellingConnectionResponseData)indication.ConnectionResponseData).KnxAddress;
    }
}
