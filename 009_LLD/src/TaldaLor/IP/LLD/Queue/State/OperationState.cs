/*
 * Routes each indication received while the link is in operation to a handler chosen by its
 * runtime type, and works on the shared connection data held by the inherited _indicationHandler.
 * Every handler first requires ConnectionManager.IsConnected, and most also require the
 * indication's CommunicationChannel to match the stored one. Responses are matched only against
 * the head of the Commands queue: they copy their SequenceCounter onto that command and clear
 * IsWaitingForResponse. Incoming L_Data indications, tunnelled or routed, are converted to a
 * Telegram and raised through DoMessageEvent. Both disconnect paths end in ConnectionDisconnect,
 * which zeroes the channel and both counters.
 */
using System;
using System.Linq;

using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Messages;
using TaldaLor.Interface.Driver.CEmi;
using TaldaLor.Interface.Driver.cEmi.Services.LData.Responses;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;
using TaldaLor.IP.LLD.Queue.Handler;
using TaldaLor.Interface.Driver;
 
namespace TaldaLor.IP.LLD.Queue.State
{
    /// <summary>
    /// A BaseState for the operational phase that handles only indications; it keeps no state of
    /// its own beyond the shared logger.
    /// </summary>
    internal class OperationState : BaseState
    {
        private static readonly LogManagerFactory _log = LogManager.GetLogger<OperationState>();
        /// <summary>
        /// Tests the indication against six types in turn and hands it to the first match, then
        /// returns. A type outside these six is only logged at Info and has no other effect.
        /// </summary>
        internal override void HandleIndication(BaseIndication baseIndication)
        {
            _log.Info<BaseIndication>("RECV: BaseIndication | Request: {@request}", baseIndication);

            if (baseIndication is ConnectionStateResponseIndication connectionStateResponseIndication)
            {
                HandleConnectionStateResponseIndication(connectionStateResponseIndication);
                return;
            }

            if (baseIndication is DisconnectRequestIndication disconnectRequestIndication)
            {
                HandleDisconnectRequestIndication(disconnectRequestIndication);
                return;
            }

            if (baseIndication is DisconnectResponseIndication disconnectResponseIndication)
            {
                HandleDisconnectResponseIndication(disconnectResponseIndication);
                return;
            }

            if (baseIndication is TunnellingAckIndication tunnellingAckIndication)
            {
                HandleTunnellingAckIndication(tunnellingAckIndication);
                return;
            }

            if (baseIndication is TunnellingRequestIndication tunnellingRequestIndication)
            {
                HandleTunnellingRequestIndication(tunnellingRequestIndication);
                return;
            }

            if (baseIndication is RoutingIndication routingIndication)
            {
                HandleRoutingIndication(routingIndication);

                return;
            }

            _log.Info<BaseIndication>("RECV: unknown :BaseIndication | Request: {@request}", baseIndication);
        }

        /// <summary>
        /// Answers a connection-state request, but only when the channel matches and the head of
        /// the queue is a ConnectionStateRequestCommand.
        /// </summary>
        private void HandleConnectionStateResponseIndication(
            ConnectionStateResponseIndication connectionStateResponseIndication)
        {
            if (!_indicationHandler.ConnectionManager.IsConnected)
            {
                _log.Warn("This STATE cannot handle messages.");
                return;
            }

            if (connectionStateResponseIndication.CommunicationChannel != _indicationHandler.CommunicationChannel)
            {
                _log.Warn("CommunicationChannel is different. Ignoring ...");
                return;
            }

            // FirstOrDefault returns null on an empty queue, so the null test below covers that
            // case as well as a head of another type.
            var baseCommand = _indicationHandler.Commands.FirstOrDefault();

            if ((baseCommand == null) ||
                !(baseCommand is ConnectionStateRequestCommand))
            {
                _log.Warn("First command is not a Connection State Request Command. Ignoring ...");
                return;
            }

            // The head command is marked answered before the status is checked, so every status
            // ends the wait, including the error statuses.
            baseCommand.SequenceCounter = connectionStateResponseIndication.SequenceCounter;

            var ccsResponseStatus = connectionStateResponseIndication.ResponseStatus;

            baseCommand.IsWaitingForResponse = false;

            // A status without a case here raises no message, although the command has already
            // stopped waiting.
            switch (ccsResponseStatus)
            {
                case ConnectionStateResponseStatus.NoErrorResponse:
                    _indicationHandler.DoMessageEvent(new ServerKnxStatusMessage(ConnectionState.Connected));
                    break;
                // These two statuses raise a full ConnectionStateMessage with the cable
                // disconnected and reason ServerNotReachable. OutOfOperational below only reports
                // the server status as Disconnected.
                case ConnectionStateResponseStatus.NoResponse:
                case ConnectionStateResponseStatus.OutOfOperationalReadyCable:
                    _indicationHandler.DoMessageEvent(
                        new ConnectionStateMessage(
                            ConnectionState.Disconnected,
                            KNXCableState.Disconnected,
                            ConnectionStateChangedReason.ServerNotReachable));
                    break;

                case ConnectionStateResponseStatus.OutOfOperational:
                    _indicationHandler.DoMessageEvent(new ServerKnxStatusMessage(ConnectionState.Disconnected));
                    break;
            }
        }

        /// <summary>
        /// Handles a disconnect started by the remote side. After the connection and channel
        /// checks, it tears down with reason DataConnectionServerRequest and does not look at the
        /// command queue.
        /// </summary>
        private void HandleDisconnectRequestIndication(
            DisconnectRequestIndication disconnectRequestIndication)
        {
            if (!_indicationHandler.ConnectionManager.IsConnected)
            {
                _log.Warn("This STATE cannot handle messages.");
                return;
            }

            if (disconnectRequestIndication.CommunicationChannel != _indicationHandler.CommunicationChannel)
            {
                _log.Warn<byte>("CommunicationChannel is different. {CommunicationChannel} Ignoring ...", disconnectRequestIndication.CommunicationChannel);
                return;
            }

            ConnectionDisconnect(ConnectionStateChangedReason.DataConnectionServerRequest);
        }

        /// <summary>
        /// Completes a disconnect that this side requested, when the head of the queue is a
        /// DisconnectRequestCommand.
        /// </summary>
        private void HandleDisconnectResponseIndication(
            DisconnectResponseIndication disconnectResponseIndication)
        {
            if (!_indicationHandler.ConnectionManager.IsConnected)
            {
                _log.Warn("This STATE cannot handle messages.");
                return;
            }

            var baseCommand = _indicationHandler.Commands.FirstOrDefault();

            if ((baseCommand == null) ||
                !(baseCommand is DisconnectRequestCommand))
            {
                _log.Warn("First command not a Disconnect Request Command. Ignoring ...");
                return;
            }

            baseCommand.SequenceCounter = disconnectResponseIndication.SequenceCounter;

            // The sequence counter is always copied. Only a NoErrorResponse clears the wait and
            // disconnects, using the Reason stored on the request. Any other status leaves the
            // request waiting.
            var responseOk = disconnectResponseIndication.ResponseStatus == DisconnectResponseStatus.NoErrorResponse;
            if (responseOk)
            {
                baseCommand.IsWaitingForResponse = false;
                ConnectionDisconnect(((DisconnectRequestCommand)baseCommand).Reason);
            }
        }

        private void HandleTunnellingAckIndication(TunnellingAckIndication tunnellingAckIndication)
        {
            if (!_indicationHandler.ConnectionManager.IsConnected)
            {
                _log.Warn("This STATE cannot handle messages.");
                return;
            }

            // IsEmpty is tested first because First() throws on an empty sequence.
            if (_indicationHandler.Commands.IsEmpty || !(_indicationHandler.Commands.First() is TunnellingRequestCommand))
            {
                _log.Warn("First command not a Tunnel Request. Ignoring ...");
                return;
            }

            var tunnelReq = _indicationHandler.Commands.First() as TunnellingRequestCommand;

            if (tunnellingAckIndication.CommunicationChannel != _indicationHandler.CommunicationChannel)
            {
                _log.Warn<byte>("CommunicationChannel is different. {CommunicationChannel} Ignoring ...", tunnellingAckIndication.CommunicationChannel);
                return;
            }

            // The ack counts only if its tunnel counter matches the one in the head request. For
            // example, a request sent with 5 and acked with 5 stops waiting. An ack carrying 4 is
            // logged, and the request keeps waiting.
            if (tunnelReq.TunnelSequenceCounter == tunnellingAckIndication.TunnelSequenceCounter)
            {
                tunnelReq.SequenceCounter = tunnellingAckIndication.SequenceCounter;
                tunnelReq.IsWaitingForResponse = false;
            }
            else
            {
                _log.Warn<byte, byte>("Wrong sequence counter, expected {Expected}, received {received}", tunnelReq.TunnelSequenceCounter, tunnellingAckIndication.TunnelSequenceCounter);
            }
        }

        /// <summary>
        /// Accepts incoming tunnelled frames strictly in order, using
        /// _indicationHandler.ReceiveSequenceCounter as the next expected tunnel counter.
        /// </summary>
        private void HandleTunnellingRequestIndication(
            TunnellingRequestIndication tunnellingRequestIndication)
        {
            if (!_indicationHandler.ConnectionManager.IsConnected)
            {
                _log.Warn("This STATE cannot handle messages.");
                return;
            }

            if (tunnellingRequestIndication.CommunicationChannel != _indicationHandler.CommunicationChannel)
            {
                _log.Warn<byte>("CommunicationChannel is different. {CommunicationChannel} Ignoring ...", tunnellingRequestIndication.CommunicationChannel);
                return;
            }

            // A frame whose counter differs from the expected one is dropped without a log entry
            // and leaves the counter unchanged. For example, with 3 expected, frame 3 is processed
            // and the counter becomes 4. A repeated frame 3 is then ignored.
            if (tunnellingRequestIndication.TunnelSequenceCounter.Equals(_indicationHandler.ReceiveSequenceCounter))
            {
                _log.Debug("TunnelINDICATION receives incoming CEMIMessage");

                // Only L_Data indications become telegrams. A null or different cEMI message still
                // advances the counter below.
                if ((tunnellingRequestIndication.EmiMessage != null) &&
                    (tunnellingRequestIndication.EmiMessage.MessageCode == LDataMessageCode.LDataIndication))
                {
                    Telegram telegram = CEmiTelegramHandler.LDataServiceToTelegram(tunnellingRequestIndication.EmiMessage);

                    if (telegram == null)
                    {
                        _log.Warn("Error converting LDataServiceToTelegram");
                        // Advancing before the early return keeps a frame that fails to convert
                        // from blocking every later frame.
                        _indicationHandler.ReceiveSequenceCounter++;
                        return;
                    }

                    _log.Debug<Telegram>("LawecessingCommandHandler: {Telegram}", telegram);

                    _indicationHandler.DoMessageEvent(new TelegramMessage(telegram, 0));
                }

                // The counter advances for every in-sequence frame, even when it carries no L_Data
                // indication, so the next expected frame stays in step. When conversion fails, the
                // counter is advanced before that path returns.
                _indicationHandler.ReceiveSequenceCounter++;
            }
        }

        /// <summary>
        /// Routed frames face no channel or sequence check, only the connection check. Each routed
        /// L_Data indication is converted and raised.
        /// </summary>
        private void HandleRoutingIndication(RoutingIndication routingIndication)
        {
            if (_indicationHandler.ConnectionManager.IsConnected is false)
            {
                _log.Warn("This STATE cannot handle messages.");
                return;
            }


            _log.Debug("DealingCommandHandler: ROUTING_INDICATION_RCV");


            if (routingIndication.EmiMessage != null &&
                routingIndication.EmiMessage.MessageCode == LDataMessageCode.LDataIndication)
            {
                Telegram telegram = CEmiTelegramHandler.LDataServiceToTelegram(routingIndication.EmiMessage);
                if (telegram == null)
                {
                    _log.Warn("Error converting LDataServiceToTelegram");
                    // A routed frame that fails to convert is dropped. No counter is involved on
                    // this path.
                    return;
                }

                _log.Debug<Telegram>("LawecessingCommandHandler: {Telegram}", telegram);

                _indicationHandler.DoMessageEvent(new TelegramMessage(telegram, 0));
            }
        }


        /// <summary>
        /// Shared teardown for both disconnect paths. It closes the connection with the given
        /// reason, stops the heartbeat, and then resets the channel, the send counter and the
        /// receive counter to 0, so that a new connection starts counting from zero.
        /// </summary>
        private void ConnectionDisconnect(
            ConnectionStateChangedReason connectionStateChangedReason)
        {
            _indicationHandler.ConnectionManager.Connection.Disconnect(connectionStateChangedReason);

            _indicationHandler.StopHeartbeat();

            _indicationHandler.CommunicationChannel = 0;
            _indicationHandler.SequenceCounter = 0;
            _indicationHandler.ReceiveSequenceCounter = 0;
        }
    }
}
