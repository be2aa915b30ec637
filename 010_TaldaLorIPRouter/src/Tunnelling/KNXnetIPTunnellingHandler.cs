/*
 * Bridges KNXnet/IP tunnelling and device-management clients on the IP side with the KNX bus
 * connection. Three producers put work into one shared queue: UDP datagrams from the router IP
 * connection, messages from the bus connection, and telegrams handed in through
 * EnqueuTelegramForSending. A single worker thread drains that queue in order, so connect,
 * disconnect, connection-state, tunnelling, device-configuration and description requests are all
 * answered on that thread, while tunnelling acks are handled at once on the receiving thread. When
 * the queue is idle the worker sweeps connections for heartbeat timeouts about once per second.
 * Dispose stops the worker, unhooks both events and drops every connection, and the disposed flag
 * checked under bufferLock makes later input be dropped.
 */
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using TaldaLor.Interface.CommonType;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Driver.CEmi;
using TaldaLor.Interface.Driver.CEmi.Message;
using TaldaLor.Interface.Driver.PID;
using TaldaLor.Interface.Messages;
using TaldaLor.IP.Interface;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Connection;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.ProtocolData.CRD;
using TaldaLor.IP.Interface.ProtocolData.CRI;
using TaldaLor.IP.Interface.ProtocolData.DIB;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;
using TaldaLor.IP.Interface.Util;
using TaldaLor.IP.Router.Common;
using TaldaLor.IP.Router.Common.Model;
using TaldaLor.IP.Router.Connection;
using TaldaLor.IP.Router.Routing;
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using System.Threading;
using ProtocolData = TaldaLor.IP.Interface.ProtocolData;

namespace TaldaLor.IP.Router.Tunnelling
{
    /// <summary>
    /// Handler for KNX net IP tunneling messages
    /// </summary>
    internal class KNXnetIPTunnellingHandler : IDisposable
    {
        #region Fields
        /// <summary>
        /// Static logger shared by all instances; static so the static helper methods below can log
        /// too.
        /// </summary>
        private static readonly LogManagerFactory log = LogManager.GetLogger<KNXnetIPTunnellingHandler>();

        /// <summary>
        /// IP-side connection: its DataReceived event feeds the queue, and its IPConnection sends
        /// every reply and supplies the local endpoint put into response headers. Set to null
        /// during Dispose.
        /// </summary>
        RouterIpConnection routerIpConnection;
        /// <summary>
        /// Bus-side connection: its MessageEvent feeds the queue, and it sends tunnelled telegrams
        /// to the bus and reports state and counters for property reads. Assign it through
        /// KnxConnection so the event subscription moves with the value.
        /// </summary>
        IKnxConnection knxConnection;

        /// <summary>
        /// Producers take this lock around their disposed check and enqueue, and Dispose takes it
        /// while unhooking events and dropping connections. The worker dequeues without it and
        /// relies on the ConcurrentQueue for that.
        /// </summary>
        private readonly object bufferLock = new object();
        /// <summary>
        /// Mixed queue holding TunnellingIndication, BaseMessage and Telegram entries; UpdateQueue
        /// picks the handler by runtime type and logs and discards anything else.
        /// </summary>
        private readonly ConcurrentQueue<object> bufferQueue = new ConcurrentQueue<object>();

        /// <summary>
        /// Loop condition for Worker; set to true just before the thread starts and cleared by
        /// Dispose.
        /// </summary>
        private bool running = false;
        /// <summary>
        /// The only thread that dequeues from bufferQueue; started in the constructor and cleared
        /// in Dispose after the join.
        /// </summary>
        private Thread runner;

        /// <summary>
        /// Holds the tunnelling and device-management connections keyed by communication channel
        /// ID; lookups, allocation, release and address slots all go through it.
        /// </summary>
        private readonly TunnellingConnectionHandler tunnellingConnectionHandler;
        /// <summary>
        /// Receives telegrams that tunnelling clients sent to individual addresses, so they are
        /// also handled on the routing side.
        /// </summary>
        private readonly KNXnetIPRoutingHandler routingHandler;

        /// <summary>
        /// Minimum time between two heartbeat-timeout sweeps in CheckConnectionsTimeout.
        /// </summary>
        private const int CONNECTIONS_CHECK_INTERVAL_MS = 1000;
        /// <summary>
        /// Time of the last sweep; it starts at construction time, so the first sweep runs no
        /// sooner than one interval after the handler is created.
        /// </summary>
        private DateTime lastConnectionsCheck = DateTime.UtcNow;

        #endregion

        #region Properties

        /// <summary>
        /// Event fires when tunnnelling telegram received, execpt connection was aborted
        /// </summary>
        internal event EventHandler<Telegram> TunnellingRequestReceived;

        /// <summary>
        /// Raises when a telegram was received
        /// </summary>
        internal event EventHandler<Telegram> TelegramReceived;

        /// <summary>
        /// Gets/Sets the KNXnet/IP connection
        /// </summary>
        internal IKnxConnection KnxConnection
        {
            get => knxConnection;
            // Replacing the connection moves the MessageEvent subscription: the old connection is
            // unhooked first, so it no longer feeds this queue, and then the new one is hooked.
            set
            {
                if (knxConnection != null)
                {
                    knxConnection.MessageEvent -= knxConnection_MessageEvent;
                }

                knxConnection = value;
                // The value must not be null, because the subscription dereferences it right after
                // the assignment.
                knxConnection.MessageEvent += knxConnection_MessageEvent;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Hooks the IP receive event, starts the worker, attaches the bus connection through the
        /// property setter and stores the routing handler, in that order. From the moment the event
        /// is hooked, datagrams can reach the queue.
        /// </summary>
        internal KNXnetIPTunnellingHandler(KNXnetIPRoutingHandler routingHandler, IKnxConnection knxConnection, RouterIpConnection routerIpConnection)
        {
            // The connection handler gets the same router IP connection, so connections it manages
            // can send on the same socket.
            tunnellingConnectionHandler = new TunnellingConnectionHandler(routerIpConnection);
            this.routerIpConnection = routerIpConnection;
            // From here on, UDP datagrams reach routerIpConnection_DataReceived on the receiving
            // thread.
            this.routerIpConnection.DataReceived += routerIpConnection_DataReceived;

            // running is set before Start, so the worker's loop condition already holds on its
            // first check.
            runner = new Thread(Worker);
            running = true;
            runner.Start();

            // Goes through the setter, so knxConnection_MessageEvent gets subscribed here.
            KnxConnection = knxConnection;

            // Assigned last, after the worker thread and the bus subscription are already running.
            this.routingHandler = routingHandler;
        }

        #endregion

        #region Methodes

        /// <summary>
        /// Enqueue a telegram that was received from KNX bus to be send into ethernet network
        /// </summary>
        /// <param name="telegram">telegram</param>
        internal void EnqueuTelegramForSending(Telegram telegram)
        {
            // The telegram is later handled by HandleTelegram on the worker thread, which forwards
            // it to the tunnelling clients.
            lock (bufferLock)
            {
                // Once Dispose has finished, input is logged and discarded instead of queued.
                if (disposed != false)
                {
                    log.Info("Telegram was dropped because handler is disposing");
                    return;
                }
                bufferQueue.Enqueue(telegram);
            }
        }

        /// <summary>
        /// Event handler when data received from router ip
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">TUNNELLING_REQUEST received from client</param>
        private void routerIpConnection_DataReceived(object sender, IPMessageReceivedEventArgs e)
        {
            // Datagrams sent to the routing multicast address or the default multicast address are
            // ignored here, so only traffic addressed to this device goes through tunnelling
            // handling.
            if (e.PacketInformation.Address.Equals(IPRouterHelper.IPRouterSettings.RoutingMulticastAddress) ||
                e.PacketInformation.Address.Equals(Interface.Constants.DEFAULT_MULTICAST_ADDRESS))
            {
                return;
            }

            // Parsing and enqueueing both happen under the lock, so the disposed check and the
            // enqueue cannot be separated by Dispose's locked cleanup.
            lock (bufferLock)
            {
                if (disposed != false)
                {
                    log.Info("Indication was dropped because handler is disposing");
                    return;
                }
                // A null result means the datagram was not recognised as a known service; it is
                // logged as hex and dropped with no reply.
                var indication = IndicationParser.TryParse(e.Data);
                if (indication == null)
                {
                    log.Warn("Received unknown data: {0}", BitConverter.ToString(e.Data));
                    return;
                }

                log.Debug("Received ip indication:{0}", indication);

                var ipIndication = new TunnellingIndication(e.RemoteEndPoint as IPEndPoint, indication);

                // Tunnelling acks skip the queue and are handled at once on the receiving thread,
                // still under bufferLock, so they do not wait behind queued requests and bus
                // telegrams.
                if (ipIndication.Indication is TunnellingAckIndication)
                {
                    HandleTunnellingAckIndication(ipIndication);
                }
                else
                {
                    // Every other indication is handled later, in arrival order, on the worker
                    // thread.
                    bufferQueue.Enqueue(ipIndication);
                }
            }
        }

        /// <summary>
        /// Event handler when data received from knxConnection
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">message received</param>
        private void knxConnection_MessageEvent(object sender, BaseMessage e)
        {
            // Runs on the bus connection's thread; only TelegramMessage entries are acted on
            // later, in HandleKnxMessage.
            log.Debug("Received message {0}", e);
            lock (bufferLock)
            {
                if (disposed != false)
                {
                    log.Info("Message received from KNX bus was dropped because handler is disposing");
                    return;
                }
                // Queued as the raw message; unwrapping happens on the worker.
                bufferQueue.Enqueue(e);
            }
        }

        /// <summary>
        /// Async update/send buffer and heartbeat
        /// </summary>
        private void Worker()
        {
            log.Debug("Starting tunneling worker");
            // Runs until Dispose clears running. It sleeps 100 ms only when the queue looks empty,
            // and then still calls UpdateQueue, which on an empty queue runs the timeout sweep.
            // While entries are waiting it handles one entry per pass with no sleep.
            while (running != false)
            {
                if (bufferQueue.IsEmpty)
                {
                    Thread.Sleep(100);
                }
                UpdateQueue();
            }
        }

        /// <summary>
        /// Check, and handle buffer for indications/messages
        /// </summary>
        private void UpdateQueue()
        {
            // An idle queue is the only time the heartbeat sweep runs, so while entries keep
            // arriving the sweep is put off.
            if (bufferQueue.IsEmpty)
            {
                CheckConnectionsTimeout();
                return;
            }

            // Only this worker dequeues, so after the empty check TryDequeue is expected to
            // succeed. Its exception is thrown outside the try below, so it leaves UpdateQueue and
            // Worker.
            if (bufferQueue.TryDequeue(out var entry) == false)
            {
                log.Error("Could not dequeue buffer entry!");
                throw new ConcurrentQueueTryDequeueException();
            }

            // Handler exceptions are logged together with the entry and then swallowed, so one bad
            // entry does not stop the worker loop.
            try
            {
                //Handle IP Indications
                if (entry is TunnellingIndication tunnellingIndication)
                {
                    HandleIPIndication(tunnellingIndication);
                    return;
                }

                //Handle messages
                if (entry is BaseMessage message)
                {
                    HandleKnxMessage(message);
                    return;
                }

                //Handle telegrams
                if (entry is Telegram telegram)
                {
                    HandleTelegram(telegram);
                    return;
                }

                // Reached only for entries that are none of the three handled types.
                log.Warn("Received unknown entry in buffer queue:{0}", entry);
            }
            catch (Exception e)
            {
                log.Error("Handler - could not handle received indication {0}!", e, entry);
            }
        }

        /// <summary>
        /// Drops connections that have been silent too long, at most once per
        /// CONNECTIONS_CHECK_INTERVAL_MS.
        /// </summary>
        private void CheckConnectionsTimeout()
        {
            // Example: after a sweep at 12.000 s, every call before 13.000 s returns here and does
            // nothing.
            if (DateTime.UtcNow < lastConnectionsCheck.AddMilliseconds(CONNECTIONS_CHECK_INTERVAL_MS))
            {
                return;
            }

            // Counts down and fetches the list again by index on each pass, so if DropConnection
            // removes an entry, the entries still to be visited keep their positions.
            for (int i = tunnellingConnectionHandler.GetAllConnections(true).Count - 1;  i >= 0; i = i - 1)
            {
                var connection = tunnellingConnectionHandler.GetAllConnections(true)[i];
                // A connection is dropped once more than
                // KNX_NET_IP_SERVER_HEARTBEAT_REQUEST_TIMEOUT_MS has passed since its
                // LastReceivedTime. In this file that time is refreshed by connection state
                // requests, through ConnectionHeartbeatReceived.
                if (DateTime.UtcNow > connection.LastReceivedTime.AddMilliseconds(Interface.Constants.KNX_NET_IP_SERVER_HEARTBEAT_REQUEST_TIMEOUT_MS))
                {
                    connection.DropConnection("Connection->LastHeartbeat timeout");
                }
            }

            // The sweep time is stored after the loop, so the next interval is counted from the
            // end of this sweep.
            lastConnectionsCheck = DateTime.UtcNow;
        }

        /// <summary>
        /// Picks the handler by the indication's runtime type; the first match handles the
        /// indication and returns. Types with no branch are logged as errors and get no reply.
        /// </summary>
        private void HandleIPIndication(TunnellingIndication ipIndication)
        {
            // Every dispatched indication is logged with its raw bytes at info level, before the
            // type check.
            log.Info("Received indication {0}", BitConverter.ToString(ipIndication.Indication.IndicationData));

            if (ipIndication.Indication is ConnectRequestIndication connectRequestIndication)
            {
                HandleConnectRequestIndication(ipIndication);
                return;
            }
            if (ipIndication.Indication is DisconnectRequestIndication disconnectRequestIndication)
            {
                HandleDisconnectRequestIndication(ipIndication);
                return;
            }
            if (ipIndication.Indication is DisconnectResponseIndication disconnectResponseIndication)
            {
                HandleDisconnectResponseIndication(ipIndication);
                return;
            }
            if (ipIndication.Indication is ConnectionStateRequestIndication connectionStateRequestIndication)
            {
                HandleConnectionStateRequestIndication(ipIndication);
                return;
            }
            if (ipIndication.Indication is TunnellingRequestIndication tunnellingRequestIndication)
            {
                HandleTunnellingRequestIndication(ipIndication);
                return;
            }
            if (ipIndication.Indication is TunnellingAckIndication tunnellingAckIndication)
            {
                HandleTunnellingAckIndication(ipIndication);
                return;
            }
            if (ipIndication.Indication is DeviceConfigurationRequestIndication deviceConfigurationRequestIndication)
            {
                HandleDeviceConfigurationRequestIndication(ipIndication);
                return;
            }
            if (ipIndication.Indication is DeviceConfigurationAckIndication deviceConfigurationAckIndication)
            {
                HandleDeviceConfigurationAckIndication(ipIndication);
                return;
            }
            if (ipIndication.Indication is DescriptionRequestIndication descriptionRequestIndication)
            {
                HandleDescriptionRequestIndication(ipIndication);
                return;
            }

            // Only reached when none of the type checks above matched.
            log.Error("Unknown/unhandled indication {0}!", ipIndication);
        }
        
        /// <summary>
        /// Validates the request, allocates a channel, attaches a data link layer handler and
        /// answers with CONNECT_RESPONSE. Each failure path sends an error response with channel 0
        /// and allocates nothing.
        /// </summary>
        private void HandleConnectRequestIndication(TunnellingIndication entry)
        {
            var connectRequestIndication = entry.Indication as ConnectRequestIndication;

            // Rejects a request with no connection request information, or one whose raw
            // connection type or tunnelling layer fails GetErrorConnectResponseStatus.
            if (connectRequestIndication.ConnectionRequestInformation == null ||
                GetErrorConnectResponseStatus(connectRequestIndication) != ConnectResponseStatus.NoError)
            {
                log.Warn("Received connect indication with no connection request information or error in indication" +
                    "received: {0}", BitConverter.ToString(connectRequestIndication.IndicationData));

                // The status is computed a second time here, so the response carries the exact
                // error that caused the rejection.
                var errorConnectResponseCommand = GetErrorConnectResponseCommand(connectRequestIndication, GetErrorConnectResponseStatus(connectRequestIndication));
                routerIpConnection.IPConnection.SendData(errorConnectResponseCommand.Destination, errorConnectResponseCommand.CommandData);
                return;
            }

            //Allocate tunnelling connection
            TunnellingConnection connection = null;
            // The device-management flag, the control and data HPAIs and the sender's endpoint
            // decide how the channel is allocated. The returned status is only used when no
            // connection comes back.
            var responseStatus = tunnellingConnectionHandler.TakeConnection(
                connectRequestIndication.ConnectionRequestInformation is DeviceManagementConnectionRequestInformation,
                connectRequestIndication.ControlEndpoint,
                connectRequestIndication.DataEndpoint, entry.RemoteEndPoint, out connection);
            // A null connection means no channel was allocated, and the handler's status is sent
            // back to the client.
            if (connection == null)
            {
                ConnectResponseCommand connectResponseCommand = GetErrorConnectResponseCommand(connectRequestIndication, responseStatus);
                routerIpConnection.IPConnection.SendData(connectResponseCommand.Destination, connectResponseCommand.CommandData);
                return;
            }

            //Create DataLinkLayerHandler
            var dataLinkLayerConnectionHandler = new DataLinkLayerConnectionHandler(routerIpConnection.IPConnection.LocalEndPoint, knxConnection,  connection, this);

            // Each connection gets its own DataLinkLayerConnectionHandler. Group telegrams from
            // the client and group telegrams from the bus are both routed through it.
            connection.DataLinkLayerConnectionHandler = dataLinkLayerConnectionHandler;

            //Setup HPAI information for router
            var hostProtocolAddressInformation = new Interface.ProtocolData.HPAI.HostProtocolAddressInformation(routerIpConnection.IPConnection.LocalEndPoint);
 
            // A tunnelling request gets its assigned individual address; a device-management
            // request gets empty response data.
            var connectionResponseData = GetConnectionResponseData(connectRequestIndication.ConnectionRequestInformation, connection);

            // A successful response carries the new channel ID, the router's HPAI and the NAT flag
            // of the connection, and goes to the connection's stored control endpoint.
            var connectResponseCommandSend = new ConnectResponseCommand(connection.CommunicationChannelID,
                 ConnectResponseStatus.NoError, hostProtocolAddressInformation, connectionResponseData, connection.IsNat,
                     routerIpConnection.IPConnection.LocalEndPoint, connection.ControlEndPoint);

            //Send ConnectResponse
            routerIpConnection.IPConnection.SendData(connectResponseCommandSend.Destination, connectResponseCommandSend.CommandData);
        }

        /// <summary>
        /// Releases the channel and always answers, echoing the requested channel ID with the
        /// status returned by ReleaseConnection, whether the channel existed or not.
        /// </summary>
        private void HandleDisconnectRequestIndication(TunnellingIndication entry)
        {
            var disconnectRequestIndication = entry.Indication as DisconnectRequestIndication;
            // The release happens before the response is built, so the channel is already free
            // when the client reads the answer.
            var disconnectResponseStatus = tunnellingConnectionHandler.ReleaseConnection(disconnectRequestIndication.CommunicationChannelID);

            //Send response: but use sender endpoint when HPAI was set to 0.0.0.0
            var responseEndpoint = disconnectRequestIndication.ControlEndpoint.IPAddress.Equals(IPAddress.Any)
                                         ? entry.RemoteEndPoint
                                         : IPRouterHelper.CreateEndPoint(disconnectRequestIndication.ControlEndpoint);

            // The reply goes out directly on the router socket, not through the released
            // connection.
            var disconnectResponseCommand = new DisconnectResponseCommand(disconnectRequestIndication.CommunicationChannelID, disconnectResponseStatus, routerIpConnection.IPConnection.LocalEndPoint, responseEndpoint);
            routerIpConnection.IPConnection.SendData(disconnectResponseCommand.Destination, disconnectResponseCommand.CommandData);
        }

        /// <summary>
        /// Only logs the response; no connection state changes here.
        /// </summary>
        private static void HandleDisconnectResponseIndication(TunnellingIndication entry)
        {
            var disconnectResponseIndication = entry.Indication as DisconnectResponseIndication;
            log.Debug("Received disconnect response {0}", disconnectResponseIndication);
        }

        /// <summary>
        /// Answers a heartbeat. A known channel gets its receive time refreshed, and the status
        /// reports either an unknown channel, a bus connection that is down, or no error.
        /// </summary>
        private void HandleConnectionStateRequestIndication(TunnellingIndication entry)
        {
            var connectionStateRequestIndication = entry.Indication as ConnectionStateRequestIndication;

            //get connection
            var connection = tunnellingConnectionHandler.GetConnection(connectionStateRequestIndication.CommunicationChannelID);
            // Unknown channels pass null here, and nothing happens.
            ConnectionHeartbeatReceived(connection);
            // A status is produced for unknown channels too, so the client still gets an answer.
            ConnectionStateResponseStatus connectionStateResponseStatus = GetConnectionStateResponseStatus(connection, connectionStateRequestIndication.CommunicationChannelID);

            // An unknown channel is answered at the HPAI from the request; a known one at the
            // control endpoint stored when it connected.
            var controlEndpoint = connection == null ? IPRouterHelper.CreateEndPoint(connectionStateRequestIndication.ControlEndpoint) : connection.ControlEndPoint;

            var connectionStateResponseCommand = new ConnectionStateResponseCommand(connectionStateRequestIndication.CommunicationChannelID,
                            connectionStateResponseStatus, routerIpConnection.IPConnection.LocalEndPoint, controlEndpoint);
            routerIpConnection.IPConnection.SendData(connectionStateResponseCommand.Destination, connectionStateResponseCommand.CommandData);
        }

        /// <summary>
        /// Takes in a TUNNELLING_REQUEST. The expected counter is acked and processed, and then
        /// ReceiveSequenceCounter goes up by one in byte arithmetic, so 255 wraps to 0. The
        /// previous counter is acked again but not processed; any other counter is dropped with no
        /// ack. Group telegrams go to the connection's data link layer handler. All other telegrams
        /// are confirmed to the sender, sent to the bus, copied to the other clients and handed to
        /// routing.
        /// </summary>
        private void HandleTunnellingRequestIndication(TunnellingIndication entry)
        {
            var tunnellingRequestIndication = entry.Indication as TunnellingRequestIndication;

            //get connection for this request
            var connection = tunnellingConnectionHandler.GetConnection(tunnellingRequestIndication.CommunicationChannelID);
            // An unknown channel gets no ack at all.
            if (connection == null)
            {
                log.Info("Tunnelling Indication received, but connection was not found {0}!", tunnellingRequestIndication);
                return;
            }

            //Check if the received sequence number is one behind, then ack only
            if (tunnellingRequestIndication.SequenceCounter != connection.ReceiveSequenceCounter &&
                tunnellingRequestIndication.SequenceCounter != (byte)(connection.ReceiveSequenceCounter - 1))
            {
                // Example with ReceiveSequenceCounter 5: counter 5 is acked and processed, 4 is
                // acked only as a repeat, and 7 ends here silently. With expected 0, the byte cast
                // makes 255 the accepted repeat.
                return;
            }

            //Send ack to client
            var tunnellingAckCommand = new TunnellingAckCommand(connection.CommunicationChannelID, tunnellingRequestIndication.SequenceCounter,
                Interface.ProtocolData.ResponseStatus.TunnellingStatus.NoError, routerIpConnection.IPConnection.LocalEndPoint, connection.DataEndPoint);
            // The ack echoes the received counter and goes to the data endpoint, before the
            // telegram is processed.
            routerIpConnection.IPConnection.SendData(tunnellingAckCommand.Destination, tunnellingAckCommand.CommandData);

            // A repeated request stops here after its ack, so it is not handled twice and the
            // counter does not move.
            if (tunnellingRequestIndication.SequenceCounter != connection.ReceiveSequenceCounter)
            {
                return;
            }

            //Handle telegram
            var telegram = CEmiTelegramHandler.LDataServiceToTelegram(tunnellingRequestIndication.LDataService);
            // Raised for every newly accepted request, whatever its destination type, before any
            // forwarding.
            DoTunnellingRequestReceived(telegram);
            // Group-addressed telegrams are handled only on the sending connection's own data link
            // layer handler; no confirmation is queued here for them.
            if (telegram.DestinationAddressType == DestinationAddressType.GroupAddress)
            {
                //handle on same DataLinkLayerConnection
                connection.DataLinkLayerConnectionHandler.IPIndicationReceived(tunnellingRequestIndication.LDataService, telegram);
            }
            else
            {
                //Set TelegramReceivedEvent
                OnTelegramReceived(telegram);

                // The L_Data confirmation is built from the original service and the connection's
                // individual address, and queued back to the requesting client.
                log.Debug("Confirming tunnelling request {0}", tunnellingRequestIndication);
                var confirmation = CEmiTelegramHandler.EncodeLDataConfirmResponse(tunnellingRequestIndication.LDataService, connection.PhysicalAddress);
                connection.EnqueueTunnellingRequestMessage(confirmation);

                // The telegram is put on the KNX bus after the confirmation has been queued.
                knxConnection.SendMessage(telegram, true);

                // Encoded once as an L_Data indication and shared by all the other clients below.
                var payload = CEmiTelegramHandler.TelegramToLDataService(telegram, CEmiMessageCode.LDataInd).Encode();

                //forward to all device config connections
                var connections = tunnellingConnectionHandler.GetAllConnections(false);
                foreach (var c in connections)
                {
                    // The requesting connection is skipped, since it already received the
                    // confirmation.
                    if (c != connection)
                    {
                        c.EnqueueTunnellingRequestMessage(payload);
                    }
                }

                //handle on telegram layer
                routingHandler.EnqueuTelegram(telegram);
            }

            //Higher SequenceCounter
            connection.ReceiveSequenceCounter = (byte)(connection.ReceiveSequenceCounter + 1);
        }

        /// <summary>
        /// Reached from routerIpConnection_DataReceived on the receiving thread, under bufferLock;
        /// the ack is passed to the matching connection.
        /// </summary>
        private void HandleTunnellingAckIndication(TunnellingIndication entry)
        {
            var tunnellingAckIndication = entry.Indication as TunnellingAckIndication;

            log.Debug("TUNNELLING_ACK received:{0}", entry.Indication);

            //Search the connection
            HandleCommandAck(tunnellingAckIndication.CommunicationChannelID, tunnellingAckIndication);
        }

        /// <summary>
        /// Same sequence scheme as tunnelling requests, using the connection's single
        /// ReceiveSequenceCounter. After the ack, the cEMI message code selects property read,
        /// property write or a T_Data request. The counter goes up even for ignored or unknown
        /// codes, but not when a sub-handler throws; that exception ends up in UpdateQueue's catch.
        /// </summary>
        private void HandleDeviceConfigurationRequestIndication(TunnellingIndication entry)
        {
            var deviceConfigurationRequestIndication = entry.Indication as DeviceConfigurationRequestIndication;

            var connection = tunnellingConnectionHandler.GetConnection(deviceConfigurationRequestIndication.CommunicationChannelID);
            if (connection == null)
            {
                log.Info("Device configuration request received, but connection was not found {0}!", deviceConfigurationRequestIndication);
                return;
            }

            //Check if the received sequence number is one behind, then ack only
            if (deviceConfigurationRequestIndication.SequenceCounter != connection.ReceiveSequenceCounter &&
                deviceConfigurationRequestIndication.SequenceCounter != (byte)(connection.ReceiveSequenceCounter - 1))
            {
                // Example with ReceiveSequenceCounter 9: 9 is processed, 8 is only acked again,
                // and 12 is dropped with no ack.
                return;
            }

            //Send ack to client
            var deviceConfigurationAckCommand = new DeviceConfigurationAckCommand(connection.CommunicationChannelID, deviceConfigurationRequestIndication.SequenceCounter,
                DeviceConfigurationStatus.NoError, routerIpConnection.IPConnection.LocalEndPoint, connection.DataEndPoint);
            // A DEVICE_CONFIGURATION_ACK goes to the data endpoint before the cEMI content is
            // looked at.
            routerIpConnection.IPConnection.SendData(deviceConfigurationAckCommand.Destination, deviceConfigurationAckCommand.CommandData);

            // A repeat stops after its ack, without processing and without a counter change.
            if (deviceConfigurationRequestIndication.SequenceCounter != connection.ReceiveSequenceCounter)
            {
                return;
            }

            //handle cEmiType from payload
            var messageCode = CEmiTelegramHandler.GetMessageCode(deviceConfigurationRequestIndication.CEmiMessage);
            // Property reads and writes are answered from local settings; T_Data requests are
            // answered with the matching indication code.
            switch (messageCode)
            {
                case CEmiMessageCode.MPropReadReq:
                    HandleMPropReadReq(deviceConfigurationRequestIndication, connection);
                    break;
                case CEmiMessageCode.MPropWriteReq:
                    HandleMPropWriteReq(deviceConfigurationRequestIndication, connection);
                    break;

                // Each request type is answered with its indication counterpart, which becomes the
                // message code of the reply.
                case CEmiMessageCode.TDataIndividualReq:
                    HandleTDataMessageReq(deviceConfigurationRequestIndication, connection, CEmiMessageCode.TDataIndividualInd);
                    break;
                case CEmiMessageCode.TDataConnectedReq:
                    HandleTDataMessageReq(deviceConfigurationRequestIndication, connection, CEmiMessageCode.TDataConnectedInd);
                    break;
                // Incoming T_Data indications are accepted and counted, but they produce no reply.
                case CEmiMessageCode.TDataIndividualInd:
                case CEmiMessageCode.TDataConnectedInd:
                    break;

                // Unknown codes are logged only; no cEMI answer is queued.
                default:
                    log.Warn("Unknown message {1} received cEmi type {0}", messageCode, deviceConfigurationRequestIndication);
                    break;
            }

            //Higher SequenceCounter
            connection.ReceiveSequenceCounter = (byte)(connection.ReceiveSequenceCounter + 1);
        }

        /// <summary>
        /// Unlike tunnelling acks, this ack goes through the queue and is handled on the worker
        /// thread before being passed to the matching connection.
        /// </summary>
        private void HandleDeviceConfigurationAckIndication(TunnellingIndication entry)
        {
            var deviceConfigurationAckIndication = entry.Indication as DeviceConfigurationAckIndication;

            log.Debug("DEVICE_CONFIGURATION_ACK received:{0}", deviceConfigurationAckIndication);

            //Search the connection
            HandleCommandAck(deviceConfigurationAckIndication.CommunicationChannelID, deviceConfigurationAckIndication);
        }

        /// <summary>
        /// Answers a DESCRIPTION_REQUEST with device information, supported service families and
        /// manufacturer data. No connection is needed.
        /// </summary>
        private void HandleDescriptionRequestIndication(TunnellingIndication entry)
        {
            var descriptionRequestIndication = entry.Indication as DescriptionRequestIndication;

            //IP Address could not be checked in host protocoll indication, it could be null/0.0.0.0
            //Use endpoint of socket connection
            IPEndPoint controlEnpoint = new IPEndPoint(descriptionRequestIndication.ControlEndpoint.IPAddress, (int)descriptionRequestIndication.ControlEndpoint.PortNumber);
            // When the sender's endpoint is used, the port from the HPAI is discarded too.
            if (controlEnpoint.Address.Equals(IPAddress.Any))
            {
                controlEnpoint = entry.RemoteEndPoint;
            }

            // Null means building the response threw an exception, which was logged; nothing is
            // sent.
            var descriptionResponseCommand = GetDescriptionResponseCommand(controlEnpoint);
            if (descriptionResponseCommand == null)
            {
                log.Warn("Create description response failed");
                return;
            }

            log.Debug("Sending description response to {0}, {1}", descriptionResponseCommand.Destination, descriptionResponseCommand.CommandData);
            routerIpConnection.IPConnection.SendData(descriptionResponseCommand.Destination, descriptionResponseCommand.CommandData);
        }

        // object type device object (0) [core]
        private void HandleMPropReadReq(DeviceConfigurationRequestIndication deviceConfigurationRequestIndication, TunnellingConnection connection)
        {
            // Decodes the cEMI M_PropRead.req and dispatches on object type; every path queues
            // exactly one confirmation on the connection.
            var cEmiPropertyReadRequest = CEmiPropertyReadRequest.Decode(deviceConfigurationRequestIndication.CEmiMessage);

            // Only the device object and the interface object have property tables here.
            switch (cEmiPropertyReadRequest.ObjectType)
            {
                case CEmiObjectType.DeviceObject:
                    HandleMPropReadReqDeviceObject(cEmiPropertyReadRequest, connection, deviceConfigurationRequestIndication);
                    break;
                case CEmiObjectType.InterfaceObject:
                    HandleMPropReadReqKNXnetIPParameterObject(cEmiPropertyReadRequest, connection, deviceConfigurationRequestIndication);
                    break;

                // Any other object type gets a confirmation with element count 0 and one zero data
                // byte, the negative form also used for unknown properties.
                default:
                    var cemiPropertyReadCon = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                            cEmiPropertyReadRequest.PropertyId, 0, cEmiPropertyReadRequest.StartIndex, new byte[] { 0 }).Encode();
                    connection.EnqueueDeviceConfigurationRequestMessage(cemiPropertyReadCon);
                    log.Warn("Received unknown object type {0} in property read request {1}", cEmiPropertyReadRequest.ObjectType, deviceConfigurationRequestIndication);
                    break;
            }
        }

        /// <summary>
        /// Answers reads of the device object. Each reply echoes the request's object type,
        /// instance, property ID, element count and start index, and adds the value bytes.
        /// </summary>
        private void HandleMPropReadReqDeviceObject(CEmiPropertyReadRequest cEmiPropertyReadRequest, TunnellingConnection connection, DeviceConfigurationRequestIndication deviceConfigurationRequestIndication)
        {
            switch ((DeviceObjectPID)cEmiPropertyReadRequest.PropertyId)
            {
                // The serial number bytes come straight from the router settings.
                case DeviceObjectPID.SERIAL_NUMBER:
                    var propertyReadConSerialNumber = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType,
                        cEmiPropertyReadRequest.ObjectInstance, cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                        cEmiPropertyReadRequest.StartIndex, IPRouterHelper.IPRouterSettings.DeviceSerial).Encode();
                    connection.EnqueueDeviceConfigurationRequestMessage(propertyReadConSerialNumber);
                    break;

                // The value is the bus connection's maximum APDU length, encoded by its own Encode
                // extension.
                case DeviceObjectPID.MAX_APDU_LENGTH:
                    var propertyReadConMaxApduLength = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType,
                        cEmiPropertyReadRequest.ObjectInstance, cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                        cEmiPropertyReadRequest.StartIndex, knxConnection.MaxApduLength.Encode()).Encode();
                    connection.EnqueueDeviceConfigurationRequestMessage(propertyReadConMaxApduLength);
                    break;

                case DeviceObjectPID.DEVICE_DESCRIPTOR_TYPE:
                    //0: System b device, mask version 07B0
                    var propertyReadDeviceDescriptorType = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType,
                        cEmiPropertyReadRequest.ObjectInstance, cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                        cEmiPropertyReadRequest.StartIndex, CEmiTelegramHandler.EncodeMaskVersion(CEmiMaskVersion.MaskVersion_07B0)).Encode();
                    connection.EnqueueDeviceConfigurationRequestMessage(propertyReadDeviceDescriptorType);
                    break;

                // Unknown property IDs get element count 0 and one zero data byte.
                default:
                    log.Warn("Received unknown {0} in object type device (0) received indication {1}", (DeviceObjectPID)cEmiPropertyReadRequest.PropertyId, deviceConfigurationRequestIndication);
                    var propertyReadCon = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType,
                            cEmiPropertyReadRequest.ObjectInstance, cEmiPropertyReadRequest.PropertyId, 0,
                            cEmiPropertyReadRequest.StartIndex, new byte[] { 0 }).Encode();
                    connection.EnqueueDeviceConfigurationRequestMessage(propertyReadCon);
                    break;
            }
        }

        //object type: knx/ip parameter object (11)
        private void HandleMPropReadReqKNXnetIPParameterObject(CEmiPropertyReadRequest cEmiPropertyReadRequest, TunnellingConnection connection, DeviceConfigurationRequestIndication deviceConfigurationRequestIndication)
        {
            // Exactly one confirmation is built by the switch and queued once at the end; every
            // branch, the default included, assigns response.
            byte[] response = null;

            switch ((KNXNetIPParameterPID)cEmiPropertyReadRequest.PropertyId)
            {
                case KNXNetIPParameterPID.PROJECT_INSTALLATION_ID:
                    response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType,
                                    cEmiPropertyReadRequest.ObjectInstance, cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                                    cEmiPropertyReadRequest.StartIndex, IPRouterConstants.PROJECT_INSTALLATION_ID).Encode();
                    break;

                case KNXNetIPParameterPID.KNX_INDIVIDUAL_ADDRESS:
                    response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType,
                        cEmiPropertyReadRequest.ObjectInstance, cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                        cEmiPropertyReadRequest.StartIndex, IPRouterHelper.IPRouterSettings.IndividualAddress.EncodeAddress()).Encode();
                    break;

                // Index 0 returns two bytes, 0 and MAX_NUMBER_OF_TUNNELLING_CHANNELS, as the
                // element count. Any other index reads the stored slot addresses.
                case KNXNetIPParameterPID.ADDITIONAL_INDIVIDUAL_ADDRESSES:
                    //depends on index what 
                    if (cEmiPropertyReadRequest.StartIndex == 0)
                    {
                        response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                                     cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                                     cEmiPropertyReadRequest.StartIndex, new byte[] { 0, IPRouterConstants.MAX_NUMBER_OF_TUNNELLING_CHANNELS }).Encode();
                    }
                    else
                    {
                        // The 1-based cEMI start index becomes a 0-based slot position; for
                        // example StartIndex 1 with 2 elements asks for the first two slots.
                        var physicalAddresses = tunnellingConnectionHandler.GetTunnellingConnectionsPhysicalAddresses(cEmiPropertyReadRequest.NumberOfElements, cEmiPropertyReadRequest.StartIndex - 1);
                        response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                                 cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                                 cEmiPropertyReadRequest.StartIndex, physicalAddresses).Encode();
                    }
                    break;

                // Fixed one-byte value; it does not depend on any setting.
                case KNXNetIPParameterPID.IP_ASSIGNMENT_METHOD:
                    response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                                 cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                                 cEmiPropertyReadRequest.StartIndex, new byte[] { 1 }).Encode();
                    break;

                // The current address, mask and gateway come from the same settings as the
                // configured ones further down, so both sets of properties always read the same.
                case KNXNetIPParameterPID.CURRENT_IP_ADDRESS_IN_USE:
                    response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                                 cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                                 cEmiPropertyReadRequest.StartIndex, IPRouterHelper.IPRouterSettings.IpAddress.GetAddressBytes()).Encode();
                    break;

                case KNXNetIPParameterPID.CURRENT_SUBNET_MASK:
                    response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                                 cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                                 cEmiPropertyReadRequest.StartIndex, IPRouterHelper.IPRouterSettings.SubnetMask.GetAddressBytes()).Encode();
                    break;

                case KNXNetIPParameterPID.CURRENT_DEFAULT_GATEWAY:
                    response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                                 cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                                 cEmiPropertyReadRequest.StartIndex, IPRouterHelper.IPRouterSettings.DefaultGateway.GetAddressBytes()).Encode();
                    break;

                // Same source as CURRENT_IP_ADDRESS_IN_USE.
                case KNXNetIPParameterPID.IP_ADDRESS:
                    response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                                 cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                                 cEmiPropertyReadRequest.StartIndex, IPRouterHelper.IPRouterSettings.IpAddress.GetAddressBytes()).Encode();
                    break;

                case KNXNetIPParameterPID.SUBNET_MASK:
                    response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                                 cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                                 cEmiPropertyReadRequest.StartIndex, IPRouterHelper.IPRouterSettings.SubnetMask.GetAddressBytes()).Encode();
                    break;

                case KNXNetIPParameterPID.DEFAULT_GATEWAY:
                    response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                            cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                            cEmiPropertyReadRequest.StartIndex, IPRouterHelper.IPRouterSettings.DefaultGateway.GetAddressBytes()).Encode();
                    break;

                // The MAC address string from IPHelper is converted into bytes with
                // StringToHexBytes.
                case KNXNetIPParameterPID.KNXNETIP_DEVICE_MAC_ADDRESS:
                    response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                                 cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                                 cEmiPropertyReadRequest.StartIndex, IPHelper.GetMACAddress().StringToHexBytes()).Encode();
                    break;

                // Reports the fixed default multicast constant, while the routing multicast
                // address below comes from the settings.
                case KNXNetIPParameterPID.SYSTEM_SETUP_MULTICAST_ADDRESS:
                    response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                                 cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                                 cEmiPropertyReadRequest.StartIndex, Interface.Constants.DEFAULT_MULTICAST_ADDRESS.GetAddressBytes()).Encode();
                    break;

                case KNXNetIPParameterPID.ROUTING_MULTICAST_ADDRESS:
                    response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                                 cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                                 cEmiPropertyReadRequest.StartIndex, IPRouterHelper.IPRouterSettings.RoutingMulticastAddress.GetAddressBytes()).Encode();
                    break;

                // Fixed TTL value of 16, not read from any setting.
                case KNXNetIPParameterPID.TTL:
                    response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                                 cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                                 cEmiPropertyReadRequest.StartIndex, new byte[] { 16 }).Encode();
                    break;

                case KNXNetIPParameterPID.KNXNETIP_DEVICE_CAPABILITIES:
                    response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                                 cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                                 cEmiPropertyReadRequest.StartIndex, IPRouterConstants.KNX_NET_IP_DEVICE_CAPABILITIES).Encode();
                    break;

                // One state byte, worked out from both the bus connection and the IP connection at
                // the moment of the read.
                case KNXNetIPParameterPID.KNXNETIP_DEVICE_STATE:
                    response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                                 cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                                 cEmiPropertyReadRequest.StartIndex, new byte[] { IPRouterHelper.GetDeviceState(knxConnection, routerIpConnection.IPConnection) }).Encode();
                    break;

                // Counter of messages sent on the IP side; MSG_TRANSMIT_TO_KNX reports the bus
                // side.
                case KNXNetIPParameterPID.MSG_TRANSMIT_TO_IP:
                    response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                                 cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                                 cEmiPropertyReadRequest.StartIndex, routerIpConnection.IPConnection.NumberOfMessagesSent.Encode()).Encode();
                    break;

                case KNXNetIPParameterPID.MSG_TRANSMIT_TO_KNX:
                    response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                                 cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                                 cEmiPropertyReadRequest.StartIndex, knxConnection.NumberOfMessagesSent.Encode()).Encode();
                    break;

                case KNXNetIPParameterPID.KNXNETIP_DEVICE_FRIENDLY_NAME:
                   //depends on start index
                    if (cEmiPropertyReadRequest.StartIndex == 0)
                    {
                        // Index 0 returns the element count as two bytes, 0 and 30.
                        response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                                     cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                                     cEmiPropertyReadRequest.StartIndex, new byte[] { 0, 30 }).Encode();
                    }
                    else
                    {
                        // Any other index returns NumberOfElements bytes of the name, zero-padded
                        // by GetEncodedFriendlyNamePart.
                        response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                                     cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                                     cEmiPropertyReadRequest.StartIndex, GetEncodedFriendlyNamePart(cEmiPropertyReadRequest.NumberOfElements,
                                     cEmiPropertyReadRequest.StartIndex)).Encode();
                    }

                    break;

                // Reads the same setting that a property write of ROUTING_BUSY_WAIT_TIME changes,
                // so a write shows up in later reads.
                case KNXNetIPParameterPID.ROUTING_BUSY_WAIT_TIME:
                    response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                                 cEmiPropertyReadRequest.PropertyId, cEmiPropertyReadRequest.NumberOfElements,
                                 cEmiPropertyReadRequest.StartIndex, IPRouterHelper.IPRouterSettings.RoutingBusyWaitTimeMs.Encode()).Encode();

                    break;
                // Unknown property IDs get element count 0 and one zero data byte.
                default:
                    log.Warn("Received unknown {0} in knx/ip parameter object (11) received indication {1}", (KNXNetIPParameterPID)cEmiPropertyReadRequest.PropertyId, deviceConfigurationRequestIndication);
                    response = new CEmiPropertyReadConfirm(cEmiPropertyReadRequest.ObjectType, cEmiPropertyReadRequest.ObjectInstance,
                            cEmiPropertyReadRequest.PropertyId, 0,
                            cEmiPropertyReadRequest.StartIndex, new byte[] { 0 }).Encode();
                    break;
            }
            // The single point where the read confirmation is queued to the client.
            connection.EnqueueDeviceConfigurationRequestMessage(response);
        }

        #region M_PropWrite.req
        private void HandleMPropWriteReq(DeviceConfigurationRequestIndication deviceConfigurationRequestIndication, TunnellingConnection connection)
        {
            // Writes are accepted only on the interface object; any other object type gets a
            // negative confirmation with element count 0.
            var cEmiPropertyWriteRequest = CEmiPropertyWriteRequest.Decode(deviceConfigurationRequestIndication.CEmiMessage);
            switch (cEmiPropertyWriteRequest.ObjectType)
            {
                case CEmiObjectType.InterfaceObject:
                    HandleMPropWriteReqKNXnetIPParameterObject(cEmiPropertyWriteRequest, connection, deviceConfigurationRequestIndication);
                    break;

                default:
                    var cemiPropertyWriteCon = new CEmiPropertyWriteConfirm(cEmiPropertyWriteRequest.ObjectType, cEmiPropertyWriteRequest.ObjectInstance,
                            cEmiPropertyWriteRequest.PropertyId, 0, cEmiPropertyWriteRequest.StartIndex, new byte[] { 0 }).Encode();
                    connection.EnqueueDeviceConfigurationRequestMessage(cemiPropertyWriteCon);
                    log.Warn("Received unknown object type {0} in property write request {1}", cEmiPropertyWriteRequest.ObjectType, deviceConfigurationRequestIndication);

                    break;
            }
        }

        //object type: knx/ip parameter object (11)
        private void HandleMPropWriteReqKNXnetIPParameterObject(CEmiPropertyWriteRequest cEmiPropertyWriteRequest,
            TunnellingConnection connection, DeviceConfigurationRequestIndication deviceConfigurationRequestIndication)
        {
            // Two properties can be written. The positive confirmation with empty data is built
            // before the value is applied, but it is only queued at the end, so a write that
            // throws queues nothing.
            byte[] response = null;

            switch ((KNXNetIPParameterPID)cEmiPropertyWriteRequest.PropertyId)
            {
                // The confirmation echoes the request's element count and start index.
                case KNXNetIPParameterPID.ADDITIONAL_INDIVIDUAL_ADDRESSES:
                    response = new CEmiPropertyWriteConfirm(cEmiPropertyWriteRequest.ObjectType, cEmiPropertyWriteRequest.ObjectInstance,
                               cEmiPropertyWriteRequest.PropertyId, cEmiPropertyWriteRequest.NumberOfElements,
                               cEmiPropertyWriteRequest.StartIndex, new byte[] { }).Encode();
                    // The addresses are parsed from the raw cEMI message and stored from the
                    // 0-based slot StartIndex - 1, matching the read side.
                    var physicalAddresses = CEmiTelegramHandler.GetAdditionalIndividualAddresses(deviceConfigurationRequestIndication.CEmiMessage);
                    tunnellingConnectionHandler.SetTunnellingConnectionsPhysicalAddresses(cEmiPropertyWriteRequest.NumberOfElements,
                        cEmiPropertyWriteRequest.StartIndex - 1, physicalAddresses);
                    break;

                case KNXNetIPParameterPID.ROUTING_BUSY_WAIT_TIME:
                    response = new CEmiPropertyWriteConfirm(cEmiPropertyWriteRequest.ObjectType, cEmiPropertyWriteRequest.ObjectInstance,
                               cEmiPropertyWriteRequest.PropertyId, cEmiPropertyWriteRequest.NumberOfElements,
                               cEmiPropertyWriteRequest.StartIndex, new byte[] { }).Encode();
                    // Changes the shared router setting, so later reads of this property return
                    // the new value.
                    IPRouterHelper.IPRouterSettings.RoutingBusyWaitTimeMs = CEmiTelegramHandler.GetRoutingBusyWaitTime(deviceConfigurationRequestIndication.CEmiMessage);
                    break;

                // Unknown writes get element count 0 and an error byte of 7, unlike the zero byte
                // used on the read path.
                default:
                    log.Warn("Received unknown {0} in knx/ip parameter object (11) received indication {1}", (KNXNetIPParameterPID)cEmiPropertyWriteRequest.PropertyId, deviceConfigurationRequestIndication); 
                     response = new CEmiPropertyWriteConfirm(cEmiPropertyWriteRequest.ObjectType, cEmiPropertyWriteRequest.ObjectInstance,
                            cEmiPropertyWriteRequest.PropertyId, 0, cEmiPropertyWriteRequest.StartIndex, new byte[] { 7 }).Encode();
                    break;
            }

            connection.EnqueueDeviceConfigurationRequestMessage(response);
        }
        #endregion

        //TDataIndividual.req, TDataConnected.req
        private void HandleTDataMessageReq(DeviceConfigurationRequestIndication deviceConfigurationRequestIndication, TunnellingConnection connection, CEmiMessageCode messageCode)
        {
            // Reads the property ID from the T_Data payload; only the object type property is
            // answered.
            var interfaceObjectProperty = CEmiTelegramHandler.GetTDataInterfaceObjectProperty(deviceConfigurationRequestIndication.CEmiMessage);
            switch ((IndependentPropertiesPID)interfaceObjectProperty)
            {
                // The object index, start index and element count are echoed back from the
                // request.
                case IndependentPropertiesPID.ObjectType:
                    byte objectIndex = CEmiTelegramHandler.GetTDataObjectIndex(deviceConfigurationRequestIndication.CEmiMessage);
                    int startIndex = CEmiTelegramHandler.GetTDataStartIndex(deviceConfigurationRequestIndication.CEmiMessage);
                    int numberOfElements = CEmiTelegramHandler.GetTDataNumberOfElements(deviceConfigurationRequestIndication.CEmiMessage);
                    //object type: knx/ip parameter object (11)
                    byte[] response = CEmiTelegramHandler.EncodeTDataMessage(messageCode, ApplicationLayerControlField.PropertyValueResponse,
                        objectIndex, interfaceObjectProperty, numberOfElements, startIndex,
                        new byte[] { 0, 11 });
                    // The value is 0, 11, the object type of the KNX/IP parameter object, sent as
                    // a PropertyValueResponse with the indication code chosen by the caller.
                    connection.EnqueueDeviceConfigurationRequestMessage(response);
                    break;

                // Other property IDs get no answer at all.
                default:
                    log.Warn("{0} -> {1} not handled yet!", (IndependentPropertiesPID)interfaceObjectProperty, deviceConfigurationRequestIndication);
                    break;
            }
        }
        #endregion

        #region Static methods
        /// <summary>
        /// Builds the response data for a successful connect from the request type: a tunnelling
        /// request gets the connection's individual address, a device-management request gets empty
        /// data, and any other type gets null.
        /// </summary>
        private static ProtocolData.CRD.ConnectionResponseData GetConnectionResponseData(ProtocolData.CRI.ConnectionRequestInformation connectionRequestInformation, TunnellingConnection tunnellingConnection)
        {
            if (connectionRequestInformation is Interface.ProtocolData.CRI.TunnellingConnectionRequestInformation)
            {
                return new Interface.ProtocolData.CRD.TunnellingConnectionResponseData()
                {
                    IndividualAddress = tunnellingConnection.PhysicalAddress
                };
            }

            //DeviceManagementConnectionResponseData
            if (connectionRequestInformation is Interface.ProtocolData.CRI.DeviceManagementConnectionRequestInformation)
            {
                return new Interface.ProtocolData.CRD.DeviceManagementConnectionResponseData();
            }

            // Only reached for request types that are neither tunnelling nor device management.
            log.Error("Connection request information not supported {0}", connectionRequestInformation);
            return null;
        }

        /// <summary>
        /// An unknown channel wins over bus state; otherwise a bus that is disconnected, or whose
        /// cable is reported unplugged, gives KNXConnectionError.
        /// </summary>
        private ProtocolData.ResponseStatus.ConnectionStateResponseStatus GetConnectionStateResponseStatus(TunnellingConnection tunnellingConnection, int communicationChannelId)
        {
            if (tunnellingConnection == null)
            {
                log.Warn("Connection state response for a not existing connection with communicationchannel {0}", communicationChannelId);
                return ConnectionStateResponseStatus.ConnectionIDError;
            }

            //knx connection: hmm? not connected, but could this happen?
            if (knxConnection.State.State == EConnectionState.Disconnected || knxConnection.State.CableState == ECableState.Disconnected)
            {
                log.Warn("Connection state response: knx connection is not available");
                return ConnectionStateResponseStatus.KNXConnectionError;
            }

            // The channel exists and the bus is up.
            return ConnectionStateResponseStatus.NoError;
        }

        /// <summary>
        /// Builds the failure CONNECT_RESPONSE: channel ID 0, the router's HPAI, tunnelling
        /// response data with an empty individual address, and the given status.
        /// </summary>
        private ConnectResponseCommand GetErrorConnectResponseCommand(ConnectRequestIndication connectRequestIndication, ConnectResponseStatus connectResponseStatus)
        {
            var hostProtocolInformation = new HostProtocolAddressInformation(routerIpConnection.IPConnection.LocalEndPoint);

            var connectionResponseData = new TunnellingConnectionResponseData();
            connectionResponseData.IndividualAddress = new IndividualAddress();

            return new ConnectResponseCommand(0, connectResponseStatus, hostProtocolInformation,
                connectionResponseData, connectRequestIndication.ControlEndpoint.IPAddress.Equals(IPAddress.Any),
                routerIpConnection.IPConnection.LocalEndPoint, IPRouterHelper.CreateEndPoint(connectRequestIndication.ControlEndpoint));
        }
        /// <summary>
        /// Checks raw bytes of the request: offset 6 must be a defined ConnectionType, or the
        /// result is ConnectionTypeError. For type 0x04, the tunnel connection, offset 8 must be
        /// LinkLayer, or the result is TunnellingLayerError. Every other defined type passes with
        /// no layer check.
        /// </summary>
        private static ConnectResponseStatus GetErrorConnectResponseStatus(ConnectRequestIndication connectRequestIndication)
        {
            //1.3 ConnectionType < version of supported service not implemented and not tested
            if (!Enum.IsDefined(typeof(ConnectionType), connectRequestIndication.IndicationData[6]))
            {
                return ConnectResponseStatus.ConnectionTypeError;
            }

            //2 Check knxlayer if TUNNELING_CONNECTION and Test for TUNNELING_LAYER, BUT could be a undefined knx layer where we also may not connect! But still not connect in DeviceManagementConnection
            if (connectRequestIndication.IndicationData[6] == 0x04)
            {
                // Example: a request with 0x04 at offset 6 and a layer byte other than LinkLayer
                // at offset 8 is rejected with TunnellingLayerError.
                if (connectRequestIndication.IndicationData[8] != (byte)TunnellingLayer.LinkLayer)
                {
                    return ConnectResponseStatus.TunnellingLayerError;
                }
            }

            return ConnectResponseStatus.NoError;
        }

        /// <summary>
        /// Records the time of a heartbeat; a null connection from an unknown channel is ignored.
        /// </summary>
        private static void ConnectionHeartbeatReceived(TunnellingConnection tunnellingConnection)
        {
            if (tunnellingConnection == null)
            {
                return;
            }

            // UTC is used here, matching the comparison in CheckConnectionsTimeout.
            tunnellingConnection.LastReceivedTime = DateTime.UtcNow;
        }
        #endregion
        /// <summary>
        /// Unwraps telegram messages from the bus and passes them to HandleTelegram; all other
        /// message types are dropped without logging.
        /// </summary>
        void HandleKnxMessage(BaseMessage message)
        {
            if (message is TelegramMessage)
            {
                var telegram = ((TelegramMessage)message).Telegram;
                HandleTelegram(telegram);
            }
        }

        /// <summary>
        /// Handle telegram which received on the knx telegram layer
        /// </summary>
        /// <param name="telegram">telegram from the bus</param>
        void HandleTelegram(Telegram telegram)
        {
            // Runs on the worker thread for telegrams from the bus and for telegrams queued by
            // EnqueuTelegramForSending.
            log.Debug("Handling telegram {0}->{1}->{2}", telegram.SourceAddress, BitConverter.ToString(telegram.DestinationAddress), BitConverter.ToString(telegram.Payload));

            //Forward telegrams to tunnelling connection, which should receive telegrams from data link layer
            var tunnellingConnections = tunnellingConnectionHandler.GetAllConnections(false);
            foreach (var connection in tunnellingConnections)
            {
                if (telegram.DestinationAddressType == DestinationAddressType.GroupAddress)
                {
                    //Group address telegrams are forwarded only to data link layers with an active connection for the source address
                    if (connection.DataLinkLayerConnectionHandler.HasActiveConnection(telegram.SourceAddress))
                    {
                        connection.DataLinkLayerConnectionHandler.KnxMessageReceived(telegram);
                    }
                }
                else
                {
                    // A telegram with an individual destination is sent to every connection in the
                    // list, encoded as an L_Data indication once per connection.
                    var payload = CEmiTelegramHandler.TelegramToLDataService(telegram, CEmiMessageCode.LDataInd).Encode();
                    connection.EnqueueTunnellingRequestMessage(payload);
                }
            }
        }

        /// <summary>
        /// Builds the DESCRIPTION_RESPONSE addressed to the given endpoint; any exception while
        /// reading settings or the MAC address is logged and gives null.
        /// </summary>
        private TaldaLor.IP.Interface.Commands.DescriptionResponseCommand GetDescriptionResponseCommand(IPEndPoint debugMonitor)
        {
            try
            {
                var deviceInfo = new DeviceInfo();
                deviceInfo.KNXMedium = KNXMedium.TP1;
                deviceInfo.DeviceStatus = DeviceStatus.NormalMode;
                deviceInfo.IndividualAddress = IPRouterHelper.IPRouterSettings.IndividualAddress;
                // An empty project identifier, unlike the PROJECT_INSTALLATION_ID constant
                // returned for property reads.
                deviceInfo.ProjectInstallationIdentifier = new ProjectInstallationIdentifier();
                deviceInfo.SerialNumber = IPRouterHelper.IPRouterSettings.DeviceSerial;
                deviceInfo.RoutingMulticastAddress = IPRouterHelper.IPRouterSettings.RoutingMulticastAddress;
                deviceInfo.MACAddress = IPHelper.GetMACAddress();
                deviceInfo.FriendlyName = IPRouterHelper.IPRouterSettings.FriendlyName;

                // Advertises the core, device management, tunnelling and routing families, each at
                // version 0x01.
                var serviceFamilies = new SupportedServiceFamilies();
                serviceFamilies.ServiceFamilies.Add(new ServiceFamilyItem(Interface.ProtocolData.ServiceFamily.ServiceType.Core, (byte)0x01));
                serviceFamilies.ServiceFamilies.Add(new ServiceFamilyItem(Interface.ProtocolData.ServiceFamily.ServiceType.DeviceManagement, (byte)0x01));
                serviceFamilies.ServiceFamilies.Add(new ServiceFamilyItem(Interface.ProtocolData.ServiceFamily.ServiceType.Tunnelling, (byte)0x01));
                serviceFamilies.ServiceFamilies.Add(new ServiceFamilyItem(Interface.ProtocolData.ServiceFamily.ServiceType.Routing, (byte)0x01));

                var manufacturerData = new ManufacturerData();
                // The manufacturer block carries the router's own IP address and network monitor
                // port.
                manufacturerData.ManufacturerID = Interface.Constants.TALDALOR_MANUFACTURER_CODE;
                manufacturerData.Address = IPRouterHelper.IPRouterSettings.IpAddress;
                manufacturerData.PortNumber = IPRouterHelper.IPRouterSettings.NetworkMonitorPort;

                return new DescriptionResponseCommand(deviceInfo, serviceFamilies, manufacturerData,
                    false, routerIpConnection.IPConnection.LocalEndPoint, debugMonitor);
            }
            catch (Exception e)
            {
                // The caller treats null as failure and sends nothing.
                log.Error("Could not create description response", e);
            }
            return null;
        }

        /// <summary>
        /// Passes an ack to the connection that owns the channel, which handles its own pending
        /// sends; acks for unknown channels are logged and ignored.
        /// </summary>
        private void HandleCommandAck(byte communicationChannelId, BaseIndication baseIndication)
        {
            var connection = tunnellingConnectionHandler.GetConnection(communicationChannelId);
            if (connection == null)
            {
                log.Info("Received ip connection indication but no connection was found. ChannelId:{0} Indication:{1}", communicationChannelId, baseIndication);
                return;
            }

            connection.HandleIPConnectionIndication(baseIndication);
        }

        /// <summary>
        /// Get Byte array of a encoded friendly name part
        /// </summary>
        /// <param name="numberOfElements">byte count</param>
        /// <param name="startIndex">startIndex of friendly name part</param>
        /// <returns>byte array</returns>
        private static byte[] GetEncodedFriendlyNamePart(int numberOfElements, int startIndex)
        {
            // Returns exactly numberOfElements bytes, zero-padded, from the Latin-1 bytes of the
            // friendly name, with startIndex counted from 1. Example: name "Router", startIndex 5,
            // 4 elements gives s = 4; 4 + 4 > 6, so 2 bytes, "er", are copied and the last two
            // bytes stay 0. A start past the end of the name gives all zeros.
            byte[] result = new byte[numberOfElements];
            // Each character becomes exactly one byte in this encoding, so the byte index matches
            // the character index.
            var friendlyNameBytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(IPRouterHelper.IPRouterSettings.FriendlyName);
            int s = startIndex - 1;
            // Without this check Array.Copy would be given a source offset beyond the name.
            if (s < friendlyNameBytes.Length)
            {
                // Copies the full count if it fits, otherwise only what is left from s.
                int availableLength = s + numberOfElements <= friendlyNameBytes.Length ? numberOfElements : friendlyNameBytes.Length - s;
                Array.Copy(friendlyNameBytes, s, result, 0, availableLength);
            }

            return result;
        }

        /// <summary>
        /// Raises the TunnellingRequestReceived event
        /// </summary>
        /// <param name="telegram">received telegram</param>
        private void DoTunnellingRequestReceived(Telegram telegram)
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot cause a null call. Subscribers run on the worker thread and hold up the
            // queue while they run.
            var handler = TunnellingRequestReceived;
            if (handler != null)
            {
                handler(this, telegram);
            }

        }

        /// <summary>
        /// Raises the TelegramReceived event
        /// </summary>
        /// <param name="telegram">the telegram</param>
        private void OnTelegramReceived(Telegram telegram)
        {
            // Same local-copy pattern; raised only for requests with a non-group destination, and
            // synchronously on the worker thread.
            var handler = TelegramReceived;
            if (handler == null)
            {
                return;
            }

            handler(this, telegram);
        }
        #region IDisposable Support
        /// <summary>
        /// Read by the producers under bufferLock; set only at the very end of Dispose(true).
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Disposes the handler
        /// </summary>
        public void Dispose()
        {
            // The managed cleanup runs once; the finalizer call is suppressed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed cleanup, done only when disposing is true; later calls only log and return.
        /// </summary>
        void Dispose(bool disposing)
        {
            log.Info("Disposing");
            // Repeated calls stop here, so the worker, the events and the connections are torn
            // down only once.
            if (disposed != false)
            {
                return;
            }

            if (disposing)
            {
                // Makes the worker loop end after its current pass.
                running = false;

                if (runner != null)
                {
                    // Waits at most 42 ms for the worker, then continues and clears the reference
                    // whether or not the thread has ended.
                    runner.Join(42);
                    runner = null;
                }

                // Event unhooking and connection drops are done under the lock, together with the
                // producers' disposed checks.
                lock (bufferLock)
                {
                    if (knxConnection != null)
                    {
                        knxConnection.MessageEvent -= knxConnection_MessageEvent;
                        knxConnection = null;
                    }

                    if (tunnellingConnectionHandler != null)
                    {
                        // Every connection, fetched with the same argument used in the timeout
                        // sweep, is dropped with a disposing reason.
                        var connections = tunnellingConnectionHandler.GetAllConnections(true);
                        foreach (var connection in connections)
                        {
                            connection.DropConnection("KNXnetIPHandler: Disposing");
                        }
                    }

                    if (routerIpConnection != null)
                    {
                        routerIpConnection.DataReceived -= routerIpConnection_DataReceived;
                        routerIpConnection = null;
                    }
                }

                // From here on, all three producers log and discard their input.
                disposed = true;
            }
        }
        #endregion
    }
}
