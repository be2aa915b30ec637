/*
 * Routes each incoming indication, by its runtime type, to a handler that updates the shared
 * Context. Handlers for the tunnel are ignored while Settings.IsDiscovering is true, and routing
 * indications are ignored while it is false. Responses and acks are matched only against the head
 * of Context.CommandQueue by command type. A match gets its ResponseData set and WaitResponse
 * cleared, but the command is left in the queue. Tunnel disconnects all end in
 * DisconnectClientRequest, which resets the sequence counters and ChannelId.
 */
using TaldaLor.Common.Utils.CommonLogging;
using System.Linq;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Driver.CEmi;
using TaldaLor.Interface.Messages;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;

internal class IndicationHandler : ConnectionStateBase
{
    private static readonly LogManagerFactory _log = LogManager.GetLogger<IndicationHandler>();

    internal override void HandleIndication(BaseIndication indication)
    {
        _log.Info<BaseIndication>("Indication received {0}", indication);

        // Type patterns are tested in order and the first match wins. Any other indication type is
        // only logged.
        switch (indication)
        {
            case ConnectionStateResponseIndication connectionStateResponseIndication:
                ConnectionStateResponse(connectionStateResponseIndication);
                break;

            case DisconnectRequestIndication disconnectRequestIndication:
                DisconnectRequest(disconnectRequestIndication);
                break;

            case DisconnectResponseIndication disconnectResponseIndication:
                DisconnectResponse(disconnectResponseIndication);
                break;

            case TunnellingAckIndication tunnellingAckIndication:
                TunnellingAck(tunnellingAckIndication);
                break;

            case TunnellingRequestIndication tunnellingRequestIndication:
                TunnellingRequest(tunnellingRequestIndication);
                break;

            case RoutingIndication routingIndication:
                Routing(routingIndication);
                break;

            default:
                _log.Info<BaseIndication>("No BaseService available for {0}", indication);
                break;
        }
    }

    private void ConnectionStateResponse(ConnectionStateResponseIndication connectionStateResponseIndication)
    {
        var log = _log;

        if (Context.Settings.IsDiscovering)
        {
            log.Warn("No channel waiting for ConnectionStateResponse");
            return;
        }

        if (connectionStateResponseIndication.CommunicationChannelID != Context.ChannelId)
        {
            log.Warn("CommunicationChannelID missmatch");
            return;
        }

        // Only the command at the head of the queue is considered. A state response that arrives
        // while another kind of command is first is dropped.
        var workingBaseCommand = Context.CommandQueue.FirstOrDefault();

        if (workingBaseCommand is null || !(workingBaseCommand is ConnectionStateRequestCommand))
        {
            log.Warn("ConnectionStates: no connection state request available");
            return;
        }

        // The command is marked as answered before the status is examined, so this happens for
        // every status, including ones the switch below does not list.
        workingBaseCommand.ResponseData = connectionStateResponseIndication.IndicationData;
        workingBaseCommand.WaitResponse = false;

        var connectionState = connectionStateResponseIndication.Status;

        // ConnectionIDError and DataConnectionError break the session locally. KNXConnectionError
        // only reports the bus as broken and keeps the channel. Any other status produces no
        // message.
        switch (connectionState)
        {
            case ConnectionStateResponseStatus.NoError:
                Context.OnMessageReceived(new ServerKnxStatusMessage(ConnectionState.Connected));
                break;

            case ConnectionStateResponseStatus.ConnectionIDError:
            case ConnectionStateResponseStatus.DataConnectionError:
                Context.OnMessageReceived(new ConnectionStateMessage(ConnectionState.ConnectionBroken, KNXCableState.NotOperational, ConnectionStateChangedReason.DisconnectRequest));
                // The server no longer holds the channel: open a new one.
                Context.Channel.StopSession();
                break;

            case ConnectionStateResponseStatus.KNXConnectionError:
                Context.OnMessageReceived(new ServerKnxStatusMessage(ConnectionState.ConnectionBroken));
                break;
        }
    }

    /// <summary>
    /// A disconnect from the server for our own channel tears down the local side with the reason
    /// DisconnectRequest. Requests naming another channel are only logged.
    /// </summary>
    private void DisconnectRequest(DisconnectRequestIndication disconnectRequestIndication)
    {
        var log = _log;

        if (Context.Settings.IsDiscovering)
        {
            log.Warn("No channel waiting");
            return;
        }

        if (disconnectRequestIndication.CommunicationChannelID != Context.ChannelId)
        {
            log.Warn<byte>("DisconnectRequest for 0x{0:X}", disconnectRequestIndication.CommunicationChannelID);
            return;
        }

        var iDisconnectType = ConnectionStateChangedReason.DisconnectRequest;

        DisconnectClientRequest(iDisconnectType);
    }

    /// <summary>
    /// The response is matched by the head command's type only. No channel id is compared here.
    /// </summary>
    private void DisconnectResponse(DisconnectResponseIndication disconnectResponseIndication)
    {
        var log = _log;

        if (Context.Settings.IsDiscovering)
        {
            log.Warn("No channel waiting");
            return;
        }

        var workingBaseCommand = Context.CommandQueue.FirstOrDefault();

        if (workingBaseCommand is null || !(workingBaseCommand is DisconnectRequestCommand))
        {
            log.Warn("No disconnect request available");
            return;
        }

        workingBaseCommand.ResponseData = disconnectResponseIndication.IndicationData;
        // On a status other than NoError, the command is still marked as answered, but no local
        // teardown happens.
        var responsed = disconnectResponseIndication.Status == ConnectionStateResponseStatus.NoError;
        workingBaseCommand.WaitResponse = false;

        if (responsed)
        {
            var disconnectReason = ConnectionStateChangedReason.DisconnectRequest;
            // The reason stored on the queued command is passed on, so the reason chosen when the
            // disconnect was sent reaches Disconnect.
            if (workingBaseCommand is DisconnectRequestCommand disconnectRequestCommand)
            {
                disconnectReason = disconnectRequestCommand.DisconnectReason;
            }
            DisconnectClientRequest(disconnectReason);
        }
    }

    private void TunnellingAck(TunnellingAckIndication tunnellingAckIndication)
    {
        var log = _log;

        if (Context.Settings.IsDiscovering)
        {
            log.Warn("No channel waiting");
            return;
        }

        // The checks run in this order: queue head, then channel, then sequence. An ack is
        // consumed only when all three agree.
        if (Context.CommandQueue.IsEmpty || !(Context.CommandQueue.First() is TunnellingRequestCommand))
        {
            log.Warn("No tunnelling request available");
            return;
        }

        var tunnellingCommand = Context.CommandQueue.First() as TunnellingRequestCommand;

        if (tunnellingAckIndication.CommunicationChannelID != Context.ChannelId)
        {
            log.Warn<byte>("Wrong channel id 0x{0:X}", tunnellingAckIndication.CommunicationChannelID);
            return;
        }

        // Example: if the queued request carries 3 and the ack carries 2, the ack is ignored and
        // the request keeps WaitResponse set.
        if (tunnellingCommand.SequenceCounter != tunnellingAckIndication.SequenceCounter)
        {
            log.Warn<byte, byte>("This isn't the sequence counter we wait for. Expected {0} but received {1}", tunnellingCommand.SequenceCounter, tunnellingAckIndication.SequenceCounter);
            return;
        }

        tunnellingCommand.ResponseData = tunnellingAckIndication.IndicationData;
        tunnellingCommand.WaitResponse = false;
    }

    private void TunnellingRequest(TunnellingRequestIndication tunnellingRequestIndication)
    {
        var log = _log;

        if (Context.Settings.IsDiscovering)
        {
            log.Warn("No channel waiting");
            return;
        }

        if (tunnellingRequestIndication.CommunicationChannelID != Context.ChannelId)
        {
            log.Warn<byte>("Wrong channel id 0x{0:X}", tunnellingRequestIndication.CommunicationChannelID);
            return;
        }

        // Only the exact expected number is processed. If 4 is expected, a request with 4 advances
        // the counter to 5, while 3 or 6 is ignored and the counter is left unchanged.
        if (tunnellingRequestIndication.SequenceCounter == Context.ExpectedSequence)
        {
            log.Debug("Received telegram");

            // A request without an LDataInd service is not reported, but it still consumes its
            // sequence number below.
            if (tunnellingRequestIndication.LDataService != null && tunnellingRequestIndication.LDataService.MessageCode == CEmiMessageCode.LDataInd)
            {
                var telegram = CEmiTelegramHandler.LDataServiceToTelegram(tunnellingRequestIndication.LDataService);

                // An undecodable telegram still consumes its sequence number before returning.
                if (telegram is null)
                {
                    log.Warn("Received TelegramMessage not valid");
                    Context.ExpectedSequence++;
                    return;
                }

                log.Debug<Telegram>("{telegram}", telegram);

                Context.OnMessageReceived(new TelegramMessage(telegram, 0));
            }

            Context.ExpectedSequence++;
        }
    }

    /// <summary>
    /// Routing traffic is accepted only in discovering mode. It is not checked against a channel id
    /// or a sequence number, and an undecodable telegram is dropped without further effect.
    /// </summary>
    private void Routing(RoutingIndication routingIndication)
    {
        var log = _log;

        if (Context.Settings.IsDiscovering == false)
        {
            log.Warn("No channel waiting for routing messages");
            return;
        }

        log.Debug("Telegram routing received");

        if (routingIndication.LDataService != null && routingIndication.LDataService.MessageCode == CEmiMessageCode.LDataInd)
        {
            var telegram = CEmiTelegramHandler.LDataServiceToTelegram(routingIndication.LDataService);

            if (telegram is null)
            {
                log.Warn("Telegram from routing indication not valid");
                return;
            }

            log.Debug<Telegram>("{telegram}", telegram);

            Context.OnMessageReceived(new TelegramMessage(telegram, 0));
        }
    }

    /// <summary>
    /// The heartbeat is stopped first. Both counters are set back to 0 so that a later session
    /// numbers from zero. ChannelId is cleared only after Disconnect has been called with the given
    /// reason.
    /// </summary>
    private void DisconnectClientRequest(ConnectionStateChangedReason iDisconnectReason)
    {
        Context.StopHeartbeat();
        Context.SendSequence = 0;
        Context.ExpectedSequence = 0;
        ((IConnection)Context.Settings.Connection).Disconnect(iDisconnectReason);
        Context.ChannelId = 0;
    }
}
