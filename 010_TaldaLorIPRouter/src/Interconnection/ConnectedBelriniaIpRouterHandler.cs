using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;
using TaldaLor.Interface.CommonType;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Messages;
using TaldaLor.IP.Interface.Commands.Interconnection;
using TaldaLor.IP.Interface.Connection.TCP;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.Indications.Interconnection;
using TaldaLor.IP.Interface.Util;
using TaldaLor.IP.Router.Connection;
using TaldaLor.IP.Router.Routing;
using TaldaLor.IP.Router.Tunnelling;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;

namespace TaldaLor.IP.Router.Interconnection
{
    /// <summary>
    /// Forwards telegrams between the local TP line, tunnelling, routing and the configured
    /// connected routers over TCP. All forwarding runs on one worker thread fed by bufferQueue.
    /// </summary>
    internal class ConnectedBelriniaIpRouterHandler : IDisposable
    {
        private static readonly LogManagerFactory log = LogManager.GetLogger<ConnectedBelriniaIpRouterHandler>();

        //--------------------------------------------------------------------------------
        // enthält alle verbundenen ConnectedRouter
        private object connectedRoutersLock = new object();
        private List<ConnectedBelriniaIpRouter> connectedRouters;
        private TcpServer tcpServer;
        
        //--------------------------------------------------------------------------------
        // Verarbeitet die von den Connected Belrinia Router erhaltenen Telegramme
        // Pufferelement zur Verarbeitung gehaltener Rahmen
        private object bufferLock = new object();
        private ConcurrentQueue<QueueItem> bufferQueue = new ConcurrentQueue<QueueItem>();
        // Variable für eine beständige Warteschleife im Thread
        private bool running;
        private Thread runner;

        // Handler für das Routing zuständig
        private KNXnetIPRoutingHandler routingHandler;
        // Verbindung zum TP
        private IKnxConnection tpConnection;
        private KNXnetIPTunnellingHandler tunnellingHandler;
        // wurde die Handler-Instanz bereits disposed? catching multiple dispose calls
        private bool disposed;

        /// <summary>
        /// Raised on the TCP receive thread for every synchronize request, after the response has
        /// been sent.
        /// </summary>
        internal event EventHandler<ConnectedRouterSynchronizeEventArgs> ConnectedRouterSynchronizeIndicationReceived;
        /// <summary>
        /// Carries the endpoint named in the delete indication, which need not be the endpoint of
        /// the sender.
        /// </summary>
        internal event EventHandler<System.Net.IPEndPoint> ConnectedRouterDeleteIndicationReceived;

        internal ConnectedBelriniaIpRouterHandler(KNXnetIPTunnellingHandler tunnellingHandler, KNXnetIPRoutingHandler routingHandler, IKnxConnection tpConnection)
        {
            //--------------------------------------------------------------------------------
            // Tunnelling\Routing
            this.tunnellingHandler = tunnellingHandler;
            this.tunnellingHandler.TunnellingRequestReceived += tunnellingHandler_TunnellingRequestReceived;
            this.routingHandler = routingHandler;
            this.routingHandler.RoutingIndicationReceived += routingHandler_RoutingIndicationReceived;
            //--------------------------------------------------------------------------------
            // TP - Message
            this.tpConnection = tpConnection;
            this.tpConnection.MessageEvent += tpConnection_MessageEvent;
            //--------------------------------------------------------------------------------
            // Initialisierung der ConnectedRouter
            InitializeConnectedRouters();
            //--------------------------------------------------------------------------------
            // Initialisierung des Threads

            running = true;
            // The worker starts only after InitializeConnectedRouters has assigned
            // connectedRouters, because processing iterates that list. Telegrams raised by the
            // subscriptions above before this point are only queued, not lost.
            runner = new Thread(Worker);
            runner.Start();
        }

        /// <summary>
        /// Initialisiert die verbundenen Router eines IP-Routers
        /// </summary>
        private void InitializeConnectedRouters()
        {
            // zuerst initialisieren wir die Liste
            connectedRouters = IPRouterHelper.IPRouterSettings.TaldalorIpRouter;

            // dann erstellen wir einen Server der auf eingehende Nachrichten der verbundenen Router lauscht
            this.tcpServer = new TcpServer(new IPEndPoint(IPHelper.FindLanAddressOrLoopback(), IPRouterHelper.IPRouterSettings.TcpPort));
            // Subscribed only after connectedRouters is assigned, because the handler reads the
            // list.
            this.tcpServer.DataReceived += connectedRoutersListener_DataReceived;
            

            // und legen uns Verbindungen zu den verbundenen Router(n) an
            foreach (ConnectedBelriniaIpRouter connectedRouter in connectedRouters)
                connectedRouter.IsConnected = connectedRouter.TcpClient.Connect(connectedRouter.EndPoint);
        }

        #region Event Handler

        private void tpConnection_MessageEvent(object sender, BaseMessage e)
        {
            log.Debug("IP_Router: tpConnection_MessageEvent: {0}", e);
            // Only telegram messages are queued; other message types from the TP connection are
            // ignored.
            if (e is TelegramMessage telegramMessage)
            {
                AddMessageToQueue(new QueueItem(MessageSource.TPConnection, telegramMessage.Telegram));
            }
        }

        private void tunnellingHandler_TunnellingRequestReceived(object sender, Telegram e)
        {
            log.Debug("IP_Router: tunnellingHandler_TunnellingRequestReceived: {0}", e);

            // fügen das Telegram der Liste hinzu
            AddMessageToQueue(new QueueItem(MessageSource.Tunnelling, e));
        }

        private void routingHandler_RoutingIndicationReceived(object sender, Telegram e)
        {
            log.Debug("IP_Router: routingHandler_RoutingIndicationReceived: {0}", e);

            // fügen das Telegram der Liste hinzu
            AddMessageToQueue(new QueueItem(MessageSource.Routing, e));
        }

        /// <summary>
        /// Handles the received Telegram.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">Object <see cref="TcpMessageReceivedEventArgs"/> containing emitted data.</param>
        private void connectedRoutersListener_DataReceived(object sender, TcpMessageReceivedEventArgs e)
        {
            log.Info("IP_Router: Data received from {0}: {1} bytes", e.RemoteEndPoint.ToString(), e.Data.Length);
            log.Debug("IP_Router: Received {1} bytes from a verbundenen IP-Router {0}: {2}", e.RemoteEndPoint.ToString(), e.Data.Length, BitConverter.ToString(e.Data));

            var indication = IndicationParser.TryParse(e.Data);
            // Data that does not parse is dropped after logging and gets no reply.
            if (indication == null)
            {
                log.Debug("IP_Router: Unable to parse data from connected router: {0}", BitConverter.ToString(e.Data));
                return;
            }

            // A test indication is answered at once with a test command to the sender and is not
            // queued.
            if (indication is ConnectedRouterTestIndication)
            {
                log.Info("IP_Router: Test Indikator received from {0}: {1}", e.RemoteEndPoint.ToString(), BitConverter.ToString(e.Data));

                var testCommand = new ConnectedRouterTestCommand();
                tcpServer.Send(e.RemoteEndPoint as IPEndPoint, testCommand.GetBytes());
                return;
            }

            if (indication is ConnectedRouterTelegramIndication connectedRouterTelegramIndication)
            {
                log.Info("IP_Router: ConnectedRouterTelegramIndication received from {0}: {1}", e.RemoteEndPoint.ToString(), BitConverter.ToString(e.Data));
                ConnectedBelriniaIpRouter connectedRouter;

                // Zugriff muss geschützt werden
                lock (connectedRoutersLock)
                {
                    // Telegram indications are matched by IP address only, not port.
                    // SingleOrDefault throws if two configured routers share an address, so each
                    // address may appear only once in connectedRouters.
                    connectedRouter = connectedRouters.SingleOrDefault(cr => cr.EndPoint.Address.Equals((e.RemoteEndPoint as IPEndPoint).Address));

                    if (connectedRouter == null)
                    {
                        log.Warn("IP_Router: Handler message from unknown ConnectedRouter {0}", e.RemoteEndPoint.ToString());
                        return;
                    }

                    AddMessageToQueue(new QueueItem(MessageSource.ConnectedBelriniaIpRouter, connectedRouterTelegramIndication.Telegram, connectedRouter));
                }
            }
            else if (indication is ConnectedRouterSynchronizeRequestIndication connectedRouterSynchronizeRequestIndication)
            {
                log.Info("IP_Router: ConnectedRouterSynchronizeIndication received from {0}: {1}", e.RemoteEndPoint.ToString(), e.Data.Length);
                log.Debug("IP_Router: ConnectedRouterSynchronizeIndication from {0}: {1} bytes {2}", e.RemoteEndPoint.ToString(), e.Data.Length, BitConverter.ToString(e.Data));

                // Antwort senden
                tcpServer.Send(e.RemoteEndPoint as IPEndPoint, new ConnectedRouterSynchronizeResponseCommand().GetBytes());

                // Event auslösen
                DoConnectedRouterSynchronizeIndicationReceived(new ConnectedRouterSynchronizeEventArgs(connectedRouterSynchronizeRequestIndication.Address,
                                                                                                       connectedRouterSynchronizeRequestIndication.Port,
                                                                                                       connectedRouterSynchronizeRequestIndication.FilterSettings));
            }
            else if (indication is ConnectedRouterDeleteIndication connectedRouterDeleteIndication)
            {
                log.Info("IP_Router: ConnectedRouterDeleteIndication received from {0}: {1}", e.RemoteEndPoint.ToString(), BitConverter.ToString(e.Data));

                // Zugriff muss geschützt werden
                lock (connectedRoutersLock)
                {
                    // Looked up and removed under the lock so that SendTelegramToConnectedRouters
                    // does not iterate the list while it changes.
                    var router = FindRouter(connectedRouterDeleteIndication.Address, connectedRouterDeleteIndication.Port);

                    if (router != null)
                        connectedRouters.Remove(router);

                    // Raised whether or not a router was found and removed. Handlers run while
                    // connectedRoutersLock is held, so a handler that waits on another thread
                    // using this lock would block.
                    DoConnectedRouterDeleteIndicationReceived(new IPEndPoint(connectedRouterDeleteIndication.Address, connectedRouterDeleteIndication.Port));
                }
            }
            else
                log.Warn("IP_Router: Unknow indication from {0}", indication.ToString());

        }

        private ConnectedBelriniaIpRouter FindRouter(IPAddress ipAddress, int tcpPort)
        {
            // Unlike the telegram lookup, this matches address and port together. A delete for the
            // right address but another port finds nothing.
            return connectedRouters.FirstOrDefault(cr => cr.EndPoint.Equals(new IPEndPoint(ipAddress, tcpPort)));
        }
        /// <summary>
        ///     Adds a new <see cref="ConnectedBelriniaIpRouter"/> into the list of connected routers. If the router is already
        ///     registered, it will be replaced by the current one.
        /// </summary>
        /// <param name="router">ConnectedBelriniaIpRouter to be added.</param>
        public void AddOrUpdateConnectedRouter(ConnectedBelriniaIpRouter router)
        {
            lock (connectedRoutersLock)
            {
                // Routers are identified by full endpoint, so the same address on another port is
                // added as a second entry.
                var foundRouter = connectedRouters.FirstOrDefault(cr => cr.EndPoint.Equals(router.EndPoint));

                // Existiert der Eintrag so entfernen wir diesen aus der Liste
                if (foundRouter != null)
                    connectedRouters.Remove(foundRouter);

                // ruguläre Add-Operation
                connectedRouters.Add(router);

                // Für die Kommunikation mit dem ConnectedBelriniaIpRouter wird auch eine TCP-Connection 
                // benötigt.
                router.IsConnected = router.TcpClient.Connect(router.EndPoint);
            }
        }

        #endregion Event Handler

        /// <summary>
        ///     Places a new element in the queue.
        /// </summary>
        /// <param name="item">QueueItem element for the queue.</param>
        private void AddMessageToQueue(QueueItem item)
        {
            lock (bufferLock)
            {
                // wird Dispose aufgerufen so kommt es unter Umständen zu einem kurzen Lock,
                // wenn ober verwaltet Ressourcen bereits disposed sind wird diese Operation übersprungen
                if (this.disposed)
                {
                    log.Info("IP_Router: Dispose active - skipping message handling");
                    return;
                }

                this.bufferQueue.Enqueue(item);
            }
        }

        /// <summary>
        ///     Processor thread that takes care of processing queued queue items (knx messages).
        /// </summary>
        private void Worker()
        {
            log.Debug("IP_Router: ConnectedBelriniaIpRouterHandler: Worker thread starting.");
            while (this.running)
            {
                // Only one queue item is handled per pass, so with the 25 ms pause at most about
                // 40 items per second (1000 / 25) are processed. A burst larger than that waits in
                // bufferQueue.
                Thread.Sleep(25);
                UpdateQueue();
            }
        }

        /// <summary>
        ///     This method dequeues the buffered knx messages and processes them according their origin.
        /// </summary>
        private void UpdateQueue()
        {
            // Only this worker thread dequeues, so after a non-empty check TryDequeue has an item
            // to take.
            if (this.bufferQueue.IsEmpty)
                return;

            QueueItem item = null;
            if (!this.bufferQueue.TryDequeue(out item))
            {
                log.Error("IP_Router: TryDequeue failed. A exception is thrown.");
                throw new ConcurrentQueueTryDequeueException();
            }
                        
            // behandeln das aktuell gehaltene Element
            switch (item.MessageSource)
            {
                // Knx Nachricht vom knx medium angekommen
                case MessageSource.TPConnection:
                // Knx Nachricht vom tunneling angekommen
                case MessageSource.Tunnelling:
                // Knx Nachricht vom routing angekommen
                case MessageSource.Routing:
                    // Telegrams from the TP line, tunnelling and routing all go to the connected
                    // routers. Telegrams that came from a connected router never take this path,
                    // so they are not sent back to the routers.
                    SendTelegramToConnectedRouters(item.MessageSource, item.Telegram);
                    break;
                case MessageSource.ConnectedBelriniaIpRouter:
                    // Quelle ist ein verbundener IP-Router
                    HandleConnectedBelriniaIpRouterMessage(item);
                    break;
                default:
                    log.Warn("IP_Router: found an item in queue without a message source {0} {1}", item.MessageSource, item.Telegram);
                    break;
            }
        }

        /// <summary>
        /// Sendet ein Telegramm an alle angeschlossenen Router
        /// </summary>
        /// <param name="source">Quelle des Telegramms</param>
        /// <param name="telegram">Das zu sendende Telegramm</param>
        private void SendTelegramToConnectedRouters(MessageSource source, Telegram telegram)
        {
            log.Info("IP_Router: Sending telegram to connected routers from {0}:{1}->{2} {3}",
                       source, telegram.SourceAddress, BitConverter.ToString(telegram.DestinationAddress), BitConverter.ToString(telegram.Payload));

            // Built once and the same bytes go to every router that passes its filter.
            var connectedRouterTelegramCommand = new ConnectedRouterTelegramCommand(telegram);

            // Zugriff muss geschützt werden
            lock (connectedRoutersLock)
            {
                foreach (var item in connectedRouters)
                {
                    // kein Senden der Nachricht wenn die Router-Verbindung noch nicht besteht
                    if (item.IsConnected == false)
                        continue;

                    // Each router has its own outbound filter, so one telegram can reach some
                    // routers and not others.
                    if (!item.FilterWorker.ForwardOutboundTelegram(telegram.DestinationAddressType, telegram.DestinationAddress))
                        continue;

                    item.TcpClient.Send(connectedRouterTelegramCommand.GetBytes());
                }
            }
        }

        private void HandleConnectedBelriniaIpRouterMessage(QueueItem item)
        {

            log.Info("IP_Router: Handling telegram from {0}:{1} {2}", item.Telegram.SourceAddress, BitConverter.ToString(item.Telegram.DestinationAddress), BitConverter.ToString(item.Telegram.Payload));

            // Only telegram indications from a known router put an item with this source in the
            // queue, and they always set Sender.
            if (item.Sender == null)
            {
                log.Error("IP_Router:  ConnectedBelriniaIpRouter in QueueItem should not be null");
                return;
            }

            // The receiving router's inbound filter decides. A passing telegram goes to all three
            // local paths: TP, tunnelling and routing.
            if (item.Sender.FilterWorker.ForwardInboundTelegram(item.Telegram.DestinationAddressType, item.Telegram.DestinationAddress))
            {
                // Weiterleitung an den TP
                tpConnection.SendMessage(item.Telegram, false);

                // Weiterleitung an das Tunneling
                tunnellingHandler.EnqueuTelegramForSending(item.Telegram);

                // Weiterleitung an das Routing
                routingHandler.EnqueuTelegram(item.Telegram);
            }
        }

        private void DoConnectedRouterSynchronizeIndicationReceived(ConnectedRouterSynchronizeEventArgs e)
        {
            ConnectedRouterSynchronizeIndicationReceived?.Invoke(this, e);
        }

        private void DoConnectedRouterDeleteIndicationReceived(IPEndPoint e)
        {
            ConnectedRouterDeleteIndicationReceived?.Invoke(this, e);
        }

        /// <summary>
        ///     Gibt alle verwalteten Ressourcen frei
        /// </summary>
        public void Dispose()
        {
            // Dispose(true) //I am calling you from Dispose, it's safe
            this.Dispose(true);

            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Gibt die vom Objekt verwendeten Ressoucen frei.
        /// </summary>
        /// <param name="disposing">
        /// True to release both managed and unmanaged resources; false to release only unmanaged resources
        /// </param>
        private void Dispose(bool disposing)
        {
            log.Info("IP_Router: Dispose KnxConnection");

            // Already called? skip
            if (this.disposed)
                return;

            // only clean up when disposing
            // otherwise the gc will take care of that
            if (disposing)
            {
                // stop the worker loop
                this.running = false;

                // wait for the worker thread to terminate
                if (runner != null)
                {
                    // Waits at most 10 seconds. The worker notices running == false only after its
                    // current 25 ms pause and item, and runner is cleared even if the thread is
                    // still alive.
                    runner.Join(10000);
                    runner = null;
                }

                // Verhindert Race conditions
                lock (bufferLock)
                {
                    // Unregister EventHandler
                    if (tcpServer != null)
                    {
                        // Detached before disposing, so no more data from connected routers
                        // reaches this handler.
                        tcpServer.DataReceived -= connectedRoutersListener_DataReceived;
                        tcpServer.Dispose();
                        tcpServer = null;
                    }

                    if (tpConnection != null)
                    {
                        tpConnection.MessageEvent -= tpConnection_MessageEvent;
                        tpConnection = null;
                    }

                }

                // set the instance as disposed
                this.disposed = true;
            }
        }
    }
}
