/*
 * Opens a device-management connection. On entry it stops the heartbeat, may queue a disconnect
 * request for the current channel, and then queues a connect request. Each response is matched
 * against the command at the head of the connection's command queue, which gets the response data
 * and a new wait flag. A successful connect stores the channel id and data endpoint and picks the
 * next handler from the phase. A failed connect disconnects the underlying connection.
 */
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.ProtocolData.CRI;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;

internal class DeviceConnectingState : ConnectionStateBase
{
    private static readonly LogManagerFactory Log = LogManager.GetLogger<DeviceConnectingState>();

    internal override void ProcessTransition(KnxIpTunnelConnection context)
    {
        // Must run first: it assigns Context, which every line below reads.
        base.ProcessTransition(context);
        // The flag, as 0 or 1, is compared with table entry 0 to decide whether the old channel is
        // closed before connecting.
        var disconnectFirst = (Context.Settings.IsDiscovering ? 1 : 0) == ConstantTables.GetInt(0);
        Context.StopHeartbeat();
        if (disconnectFirst)
        {
            Context.Channel.EnqueueCommand(new DisconnectRequestCommand(
                Context.ChannelId,
                new HostProtocolAddressInformation(Context.Settings.Connection.LocalEndPoint),
                Context.Settings.IsListening,
                (ConnectionStateChangedReason) ConstantTables.GetInt(2),
                Context.Settings.Connection.LocalEndPoint,
                Context.Settings.RemoteEndPoint));
        }
        // Queued after the optional disconnect request; both response handlers below expect their
        // matching request at the head of the queue.
        Context.Channel.EnqueueCommand(new ConnectRequestCommand(
            new HostProtocolAddressInformation(Context.Settings.Connection.LocalEndPoint),
            new HostProtocolAddressInformation(Context.Settings.Connection.LocalEndPoint),
            Context.Settings.IsListening,
            new DeviceManagementConnectionRequestInformation(),
            Context.Settings.Connection.LocalEndPoint,
            Context.Settings.RemoteEndPoint));
    }

    internal override void HandleIndication(BaseIndication indication)
    {
        if (indication is ConnectResponseIndication)
            OnConnectResponse((ConnectResponseIndication) indication);
        else if (indication is DisconnectResponseIndication)
            OnDisconnectResponse((DisconnectResponseIndication) indication);
        else Log.Info<BaseIndication>(StringResources.GetString(4298), indication);
    }

    private void OnConnectResponse(ConnectResponseIndication indication)
    {
        // Channel id and both sequence counters are reset before the queue check, so even an
        // unmatched response clears them.
        Context.ChannelId = (byte) ConstantTables.GetInt(0);
        Context.ExpectedSequence = (byte) ConstantTables.GetInt(0);
        Context.SendSequence = (byte) ConstantTables.GetInt(0);
        var command = Enumerable.FirstOrDefault(Context.CommandQueue);
        if (!(command is ConnectRequestCommand))
        {
            Log.Warn(StringResources.GetString(4124));
            return;
        }

        command.ResponseData = indication.IndicationData;
        var succeeded = (int) indication.Status == ConstantTables.GetInt(0);
        // Set before the status branch, so failed responses update the command too.
        command.WaitResponse = ConstantTables.GetInt(0) != 0;
        if (!succeeded)
        {
            Log.Info<ConnectResponseStatus>(StringResources.GetString(4385), indication.Status);
            ((IConnection) Context.Settings.Connection).Disconnect((ConnectionStateChangedReason) ConstantTables.GetInt(10));
            return;
        }

        // The switch uses the phase read here, before the channel id and data endpoint are
        // updated; the log line reads it again afterwards.
        var phase = Context.Phase;
        Context.ChannelId = indication.CommunicationChannelID;
        Context.SetDataEndPoint(indication);
        Log.Info<Phase>(StringResources.GetString(4206), Context.Phase);
        // The phase is offset by table entry 1. A phase equal to that entry selects
        // DeviceConfigurationHandler, one above selects ConfigurationHandler, and two above
        // selects DeviceConfigurationHandler2. Any other phase only logs a warning and stays in
        // this state.
        switch ((int) phase - ConstantTables.GetInt(1))
        {
            case 0:
                Context.ChangeState(new DeviceConfigurationHandler());
                break;
            case 1:
                Context.ChangeState(new ConfigurationHandler());
                break;
            case 2:
                Context.ChangeState(new DeviceConfigurationHandler2());
                break;
            default:
                Log.Warn<Phase>(StringResources.GetString(4566), Context.Phase);
                break;
        }
    }

    private void OnDisconnectResponse(DisconnectResponseIndication indication)
    {
        // Only records the response; no state change follows, so this state stays active for the
        // connect response.
        var command = Enumerable.FirstOrDefault(Context.CommandQueue);
        if (!(command is DisconnectRequestCommand))
        {
            Log.Warn(StringResources.GetString(4750));
            return;
        }

        command.ResponseData = indication.IndicationData;
        command.WaitResponse = ConstantTables.GetInt(0) != 0;
    }
}
