/*
 * Opens the tunnel connection and waits for its answer. On entry, discovery mode skips the
 * handshake, and any other mode queues one connect request on the channel. When a connect response
 * arrives, it is attached to the command at the head of the context's command queue. A NoError
 * response then sets up the shared channel context: sequence counters, channel id, data endpoint
 * and individual address. The handler then starts the heartbeat and switches to IndicationHandler.
 * Any other status stops the heartbeat, drops the transport and reports a failed initialization.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Messages;
using TaldaLor.IP.Interface;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.ProtocolData.CRD;
using TaldaLor.IP.Interface.ProtocolData.CRI;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;
using System.Linq;

internal class ConnectHandler : ConnectionStateBase
{
    private static readonly LogManagerFactory Log = LogManager.GetLogger<ConnectHandler>();

    #region Overrides

    /// <summary>
    /// Runs on entry to this state. The base transition runs first so that Context refers to the
    /// given connection before any setting is read.
    /// </summary>
    internal override void ProcessTransition(KnxIpTunnelConnection aConnection)
    {
        base.ProcessTransition(aConnection);

        // In discovery mode no connect request is sent. The transport is connected, success is
        // reported at once and the state moves straight on.
        if (Context.Settings.IsDiscovering)
        {
            Context.Settings.Connection.Connect();
            Context.OnMessageReceived(new OpenConnectionInitializationFinishedMessage(true));
            Context.ChangeState(new IndicationHandler());
        }
        else
        {
            // Both address-information blocks are built from the same local endpoint. The request
            // goes from the local endpoint to the configured remote endpoint.
            Context.Channel.EnqueueCommand(
            new ConnectRequestCommand(
                new HostProtocolAddressInformation(Context.Settings.Connection.LocalEndPoint),
                new HostProtocolAddressInformation(Context.Settings.Connection.LocalEndPoint),
                Context.Settings.IsListening,
                new TunnellingConnectionRequestInformation(),
                Context.Settings.Connection.LocalEndPoint,
                Context.Settings.RemoteEndPoint
            )
        );
        }
    }

    /// <summary>
    /// Every indication is logged. Only connect responses are acted on, and all other types are
    /// logged again and dropped.
    /// </summary>
    internal override void HandleIndication(BaseIndication aIndication)
    {
        Log.Info(StringResources.GetString(5526), aIndication);

        if (aIndication is ConnectResponseIndication)
        {
            processConnectResponseIndication((ConnectResponseIndication)aIndication);
        }
        else
        {
            Log.Info("Received and ignored {telegram}", aIndication);
        }
    }

    #endregion

    #region Process IPTunneling messages

    /// <summary>
    /// Responses that come in during discovery are ignored, because that path never queued a
    /// connect request.
    /// </summary>
    private void processConnectResponseIndication(ConnectResponseIndication aConnectResponseIndication)
    {
        if (Context.Settings.IsDiscovering)
        {
            Log.Warn("State machine not in WaitingForCommandDelayed-state, ignoring incoming response...");
            return;
        }

        // Only the head of the queue is examined. A response is used only if the oldest pending
        // command is a ConnectRequestCommand; otherwise it is discarded.
        var command = Context.CommandQueue.FirstOrDefault();
        if (command is null || !(command is ConnectRequestCommand))
        {
            Log.Warn("No connect request command waiting, ignoring incoming response...");
            return;
        }

        // The command receives the response and stops waiting whatever the status is, so the
        // channel is no longer blocked on it.
        command.ResponseData = aConnectResponseIndication.IndicationData;
        command.WaitResponse = false;

        if (aConnectResponseIndication.Status == ConnectResponseStatus.NoError)
        {
            var ret = aConnectResponseIndication.ConnectionResponseData is TunnellingConnectionResponseData;

            // The new channel's send and expected sequence counters both restart at zero. Later
            // states read them from the shared context.
            Context.SendSequence = 0x00;
            Context.ExpectedSequence = 0x00;
            Context.ChannelId = aConnectResponseIndication.CommunicationChannelID;
            Context.SetDataEndPoint(aConnectResponseIndication);

            // If the response data is not tunnelling data, the channel id and data endpoint stay
            // set but the state does not change. No finished message is raised.
            if (!ret)
            {
                Log.Warn("Connection response has wrong data {response}!", aConnectResponseIndication.ConnectionResponseData);
            }
            else
            {
                // The individual address comes from the tunnelling response data, and this is the
                // value published to listeners next.
                Context.PhysicalAddress = (aConnectResponseIndication.ConnectionResponseData as TunnellingConnectionResponseData).IndividualAddress;

                Log.Info("Connection established with communication channel id: {communication_channel_id}", aConnectResponseIndication.CommunicationChannelID);

                Context.OnMessageReceived(new PhysicalAddressFromDeviceMessage(Context.PhysicalAddress));

                Context.Settings.Connection.Connect();
                Context.StartHeartbeat();

                // The state is switched to IndicationHandler before the success message is raised.
                Context.ChangeState(new IndicationHandler());
                Context.OnMessageReceived(new OpenConnectionInitializationFinishedMessage(true));
            }
        }
        else
        {
            Log.Info(StringResources.GetString(5662));

            // The disconnect reason depends on the status. ConnectionTypeError maps to
            // RuntimeException, and any other non-NoError status maps to ConnectionTimeout.
            Context.StopHeartbeat();

            ((IConnection)Context.Settings.Connection).Disconnect(aConnectResponseIndication.Status == ConnectResponseStatus.ConnectionTypeError ? ConnectionStateChangedReason.RuntimeException : ConnectionStateChangedReason.ConnectionTimeout);

            Context.OnMessageReceived(new OpenConnectionInitializationFinishedMessage(false));
        }
    }
    #endregion

}
