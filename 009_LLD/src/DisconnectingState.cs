/*
 * Closes the current tunnel channel by queuing a disconnect request on entry. When the response
 * matches the queued request, it attaches the data and clears the wait flag. It then moves either
 * to reconnecting the tunnel or to the indication handler. In one phase it also reopens the
 * underlying connection and reports that initialization finished.
 */
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Messages;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.ProtocolData.HPAI;

internal class DisconnectingState : ConnectionStateBase
{
    private static readonly LogManagerFactory Log = LogManager.GetLogger<DisconnectingState>();

    internal override void ProcessTransition(KnxIpTunnelConnection context)
    {
        base.ProcessTransition(context);
        Context.Channel.EnqueueCommand(new DisconnectRequestCommand(
            Context.ChannelId,
            new HostProtocolAddressInformation(Context.Settings.Connection.LocalEndPoint),
            Context.Settings.IsListening,
            (ConnectionStateChangedReason) ConstantTables.GetInt(2),
            Context.Settings.Connection.LocalEndPoint,
            Context.Settings.RemoteEndPoint));
    }

    internal override void HandleIndication(BaseIndication indication)
    {
        if (indication is DisconnectResponseIndication)
            OnDisconnectResponse((DisconnectResponseIndication) indication);
        else Log.Info<BaseIndication>(StringResources.GetString(4453), indication);
    }

    private void OnDisconnectResponse(DisconnectResponseIndication indication)
    {
        // An unmatched response is logged and ignored, leaving this state active.
        var command = Enumerable.FirstOrDefault(Context.CommandQueue);
        if (!(command is DisconnectRequestCommand))
        {
            Log.Warn(StringResources.GetString(4826));
            return;
        }

        command.ResponseData = indication.IndicationData;
        command.WaitResponse = ConstantTables.GetInt(0) != 0;
        // Same flag test as in the device-connecting state: when it holds, a tunnel connect
        // follows; otherwise indications are handled directly.
        var reconnectTunnel = (Context.Settings.IsDiscovering ? 1 : 0) == ConstantTables.GetInt(0);
        if (reconnectTunnel)
            Context.ChangeState(new TunnelConnectingState());
        else
            Context.ChangeState(new IndicationHandler());

        // Runs after ChangeState, so the new state is already in place when Connect and the
        // finished message are issued.
        if ((int) Context.Phase == ConstantTables.GetInt(1))
        {
            Log.Info(StringResources.GetString(4662));
            Context.Settings.Connection.Connect();
            Context.OnMessageReceived(new OpenConnectionInitializationFinishedMessage(ConstantTables.GetInt(1) != 0));
        }
    }
}
