/*
 * Closes the tunnel. On entry it always stops the heartbeat. If the transport is already
 * disconnected, it only calls Disconnect with UserRequest; otherwise it queues a disconnect
 * request for the current channel id. A disconnect response is attached to the command at the head
 * of the queue, and only a NoError status leads to disconnecting the transport.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;
using TaldaLor.IP.Interface;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;
using System.Linq;

internal class DisconnectHandler : ConnectionStateBase
{
    private static readonly LogManagerFactory Log = LogManager.GetLogger<DisconnectHandler>();

    #region Overrides

    internal override void ProcessTransition(KnxIpTunnelConnection aConnection)
    {
        base.ProcessTransition(aConnection);
        Context.StopHeartbeat();

        // The transport is already down, so no request is queued and no response will be waited
        // for.
        if (((IConnection)Context.Settings.Connection).State == ConnectionState.Disconnected)
        {
            Log.Info(StringResources.GetString(4716));
            ((IConnection)Context.Settings.Connection).Disconnect(ConnectionStateChangedReason.UserRequest);
            return;
        }

        Context.Channel.EnqueueCommand(
            new DisconnectRequestCommand(
                Context.ChannelId,
                new HostProtocolAddressInformation(Context.Settings.Connection.LocalEndPoint),
                Context.Settings.IsListening,
                ConnectionStateChangedReason.UserRequest,
                Context.Settings.Connection.LocalEndPoint,
                Context.Settings.RemoteEndPoint
            )
        );
    }

    /// <summary>
    /// Only disconnect responses are acted on, and all other indications are logged and dropped.
    /// </summary>
    internal override void HandleIndication(BaseIndication aIndication)
    {
        if (aIndication is DisconnectResponseIndication)
        {
            processDisconnectResponseIndication((DisconnectResponseIndication)aIndication);
        }
        else
        {
            Log.Info("Received and ignored {telegram}", aIndication);
        }
    }

    #endregion

    #region Process IPTunneling messages

    private void processDisconnectResponseIndication(DisconnectResponseIndication aDisconnectResponseIndication)
    {
        // In routing mode no tunnel was opened, so this response belongs to no pending disconnect
        // and is dropped.
        if (Context.Settings.IsDiscovering)
        {
            Log.Warn("State machine not in WaitingForCommandDelayed-state, ignoring incoming response...");
            return;
        }

        // The response is used only when the oldest pending command is a DisconnectRequestCommand.
        var command = Context.CommandQueue.FirstOrDefault();
        if (command is null || !(command is DisconnectRequestCommand))
        {
            Log.Warn("No disconnect request command waiting, ignoring incoming response...");
            return;
        }

        // The command stops waiting whatever the status is.
        command.ResponseData = aDisconnectResponseIndication.IndicationData;
        command.WaitResponse = false;

        var ret = aDisconnectResponseIndication.Status == ConnectionStateResponseStatus.NoError;

        // With an error status nothing more happens here, and the transport is left in its current
        // state.
        if (ret)
        {
            ((IConnection)Context.Settings.Connection).Disconnect(ConnectionStateChangedReason.UserRequest);
        }
    }

    #endregion

}
