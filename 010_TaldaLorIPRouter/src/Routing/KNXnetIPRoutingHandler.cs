/*
 * Bridges a KNX bus connection and the KNXnet/IP routing multicast group. Bus telegrams and parsed
 * multicast indications are pushed into one shared queue by event handlers under bufferLock. A
 * thread started in the constructor drains that queue one item per pass. Routing indications from
 * IP are checked by destination line, routing counter and inbound filter before going to the bus
 * and any tunnelling handler, while group telegrams from the bus are wrapped as routing
 * indications and multicast. Busy indications skip the queue and go straight to the sender, and
 * Dispose stops the thread before unhooking both event sources.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Connection;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Router.Common.Filters;
using TaldaLor.IP.Router.Connection;
using TaldaLor.IP.Router.Filter;
using TaldaLor.IP.Router.Tunnelling;
using TaldaLor.Interface.CommonType;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Driver.CEmi;
using TaldaLor.Interface.Messages;

namespace TaldaLor.IP.Router.Routing
{
    /// <summary>
    /// Implements the KNX / IP Routing Mode
    /// </summary>
    internal class KNXnetIPRoutingHandler : IDisposable
    {
        /// <summary>
        /// Routing counter value that is forwarded unchanged. Values 1 to 6 lose one per hop and 0
        /// is dropped, so 6 goes out as 5 while 7 goes out as 7.
        /// </summary>
        private const int DONT_DECREMENT_ROUTING_COUNTER_VALUE = 7;
        private static readonly LogManagerFactory log = LogManager.GetLogger<KNXnetIPRoutingHandler>();
        private RouterIpConnection routerIpConnection;
        private IKnxConnection knxConnection;
        private KNXnetIPTunnellingHandler tunnellingHandler;
        private RoutingMessageSender routingMessageSender;
        private FilterWorker filterWorker;
        /// <summary>
        /// Taken by both event handlers and by Dispose while it unhooks them, so an enqueue and the
        /// unhooking never overlap.
        /// </summary>
        private object bufferLock = new object();
        /// <summary>
        /// Holds Telegram objects (from the bus or EnqueuTelegram) and BaseIndication objects (from
        /// IP) together. UpdateQueue dispatches each one by its runtime type.
        /// </summary>
        private ConcurrentQueue<object> bufferQueue = new ConcurrentQueue<object>();
        /// <summary>
        /// Cleared by Dispose to end the Worker loop.
        /// </summary>
        private bool running;
        private Thread runner;
        /// <summary>
        /// Built once from the configured routing multicast address and the default multicast port,
        /// and used as the target of every outgoing routing indication.
        /// </summary>
        private readonly IPEndPoint destinationEndPoint = new IPEndPoint(IPRouterHelper.IPRouterSettings.RoutingMulticastAddress, Constants.DEFAULT_MULTICAST_PORT_NUMBER);
        private DateTime lastRoutingLostMessageSent = DateTime.UtcNow;
        private const int ROUTING_LOST_MESSAGE_INTERVAL_MS = 1000;
        private bool disposed;

        /// <summary>
        /// Raised for each routing indication that passes the destination-line check, before the
        /// routing counter and inbound filter are applied.
        /// </summary>
        internal event EventHandler<Telegram> RoutingIndicationReceived;

        /// <summary>
        /// Raised when a telegram received by routing indication is forwarded into the knx network.
        /// </summary>
        internal event EventHandler<Telegram> TelegramReceived;

        internal KNXnetIPRoutingHandler(IKnxConnection knxConnection, RouterIpConnection rIpConnection, GroupAddressType groupAddressType, List<FilterRule> listInboundFilters, List<FilterRule> listOutboundFilters)
        {
            // Goes through the property setter, which subscribes to MessageEvent. Bus messages can
            // therefore be queued before the worker thread exists, and they wait until it starts.
            this.KnxConnection = knxConnection;
            routerIpConnection = rIpConnection;

            routerIpConnection.DataReceived += routerIpConnection_DataReceived;

            filterWorker = new FilterWorker(groupAddressType, listInboundFilters, listOutboundFilters);

            routingMessageSender = new RoutingMessageSender(rIpConnection, filterWorker);
            running = true;

            // A thread created this way is a foreground thread, so it keeps the process alive
            // until Dispose clears running.
            runner = new Thread(Worker);
            runner.Start();
        }

        /// <summary>
        /// The rules are held by the FilterWorker, which is shared with the RoutingMessageSender.
        /// </summary>
        internal void UpdateFilterRules(List<FilterRule> listInboundFilters, List<FilterRule> listOutboundFilters, GroupAddressType groupAddressType)
        {
            filterWorker.UpdateFilterRules(listInboundFilters, listOutboundFilters, groupAddressType);
        }

        internal IKnxConnection KnxConnection
        {
            get => knxConnection;
            set
            {
                // The previous connection is unhooked first, so replacing it does not deliver bus
                // messages twice.
                if (knxConnection != null)
                {
                    knxConnection.MessageEvent -= knxConnection_MessageEvent;
                }

                knxConnection = value;
                // The value must not be null, since subscribing on a null reference throws.
                knxConnection.MessageEvent += knxConnection_MessageEvent;
            }
        }

        /// <summary>
        /// Optional. While it is null, forwarded routing telegrams go to the bus only.
        /// </summary>
        internal void SetTunnellingHandler(KNXnetIPTunnellingHandler kNXnetIPTunnellingHandler)
        {
            tunnellingHandler = kNXnetIPTunnellingHandler;
        }

        /// <summary>
        /// Enqueues without the lock or the disposed check. The item is then treated exactly like a
        /// telegram from the bus and multicast by HandleKNXTelegram.
        /// </summary>
        internal void EnqueuTelegram(Telegram telegram)
        {
            bufferQueue.Enqueue(telegram);
        }

        private void knxConnection_MessageEvent(object sender, BaseMessage message)
        {
            log.Debug("\nRouting Handler: knxConnection_MessageEvent: for me? '{0}'", message);

            lock (bufferLock)
            {
                if (disposed)
                {
                    log.Info("LDataCon from knx dropped since KNXEmuModeRouter already disposed");
                    return;
                }

                if (message is TelegramMessage)
                {
                    // Bus telegrams (confirmations and indications alike) are queued as plain
                    // telegrams. HandleKNXTelegram later forwards each of them to the multicast
                    // group. A lost connection arrives as a ConnectionStateMessage instead.
                    bufferQueue.Enqueue((message as TelegramMessage).Telegram);
                }
                else
                {
                    log.Info("--> knxConnection message dropped '{0}'", message);
                }
            }
        }

        /// <summary>
        /// Handles incoming knxnet.ip data and parses it
        /// </summary>
        private void routerIpConnection_DataReceived(object sender, IPMessageReceivedEventArgs e)
        {
            // Only datagrams sent to the routing multicast group are handled. Everything else
            // arriving on this connection is ignored.
            if (e.PacketInformation.Address.Equals(IPRouterHelper.IPRouterSettings.RoutingMulticastAddress))
            {

                lock (bufferLock)
                {
                    if (disposed)
                    {
                        log.Info("KnxIpEnvelopeToTelegram dropped since KNXnetIPRouterEmuMode already disposed");
                        return;
                    }

                    // Returns null for data that cannot be parsed, and such datagrams are ignored.
                    BaseIndication indication = IndicationParser.TryParse(e.Data);

                    if (indication != null)
                    {
                        // Busy indications are acted on right away on the receiving thread, so the
                        // sender's wait time takes effect without going through the queue.
                        if (indication is RoutingBusyIndication)
                        {
                            HandleRoutingBusyIndication(indication as RoutingBusyIndication);
                        }
                        else
                        {
                            log.Debug("Filtering for type '{0}'", indication);

                            bufferQueue.Enqueue(indication);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runner
        /// </summary>
        private void Worker()
        {

            log.Debug("Filter-Worker has started ");

            // Each pass sleeps 5 ms and handles at most one item, so a backlog of 100 items takes
            // at least about half a second to drain.
            while (running)
            {
                // Run infinite until closed.
                Thread.Sleep(5);

                UpdateQueue();
            }
        }

        private void UpdateQueue()
        {
            // Only this worker thread dequeues, so a non-empty queue is expected to yield an item
            // below.
            if (bufferQueue.IsEmpty)
            {
                return;
            }

            object obj = null;

            // If this fails, the exception propagates out of Worker.
            if (!bufferQueue.TryDequeue(out obj))
            {
                log.Error("Error dequeue bufferQueue");
                throw new ConcurrentQueueTryDequeueException();
            }

            if (obj is RoutingIndication)
            {
                HandleRoutingIndication(obj as RoutingIndication);
                return;
            }

            // Search requests are dequeued and discarded here.
            if (obj is SearchRequestIndication == false)
            {
                if (obj is Telegram)
                {
                    HandleKNXTelegram(obj as Telegram);
                }
                else
                {
                    log.Warn("TODO in ReadQueue '{0}'", obj.ToString());
                }
            }
        }

        private void HandleRoutingIndication(RoutingIndication obj)
        {
            log.InfoFormat("HandleRoutingIndication '{0}'", BitConverter.ToString(obj.IndicationData));

            // An indication without an L_Data service carries nothing to forward.
            if (obj.LDataService == null)
            {
                log.WarnFormat("RoutingIndication without LDataService '{0}'", BitConverter.ToString(obj.IndicationData));
                return;
            }

            // Drop routed indications with an individual destination address outside of our line
            if (obj.LDataService.DestinationAddressType != DestinationAddressType.GroupAddress)
            {
                var individualAddress = IndividualAddress.Parse(obj.LDataService.DestinationAddress);
                // With a router address of 1.1.x, destination 1.1.5 is kept, 1.2.5 is dropped
                // silently as another line of the same area, and 2.1.5 is dropped and logged.
                switch (individualAddress)
                {
                    case IndividualAddress temp when temp.Area == IPRouterHelper.IPRouterSettings.IndividualAddress.Area && temp.Line == IPRouterHelper.IPRouterSettings.IndividualAddress.Line:
                        break;
                    case IndividualAddress temp when temp.Area == IPRouterHelper.IPRouterSettings.IndividualAddress.Area:
                        return;
                    default:
                        log.InfoFormat("Drop routed indication for '{0}'", BitConverter.ToString(obj.IndicationData));
                        return;
                }
            }

            // The event fires before the counter check, so listeners also see telegrams that are
            // then dropped.
            Telegram telegram = CEmiTelegramHandler.LDataServiceToTelegram(obj.LDataService);

            // Fire the RoutingIndicationReceived event.
            DoRoutingIndicationReceived(telegram);

            // A counter of 0 means no further hops are allowed.
            if (telegram.RoutingCounter == 0)
            {
                log.InfoFormat("Drop telegram with 'RoutingCounter == 0' RoutingIndication for '{0}'", obj.IndicationData);
                return;
            }

            // Filter inbound telegram, so not forwarding into knx net ( discard | forward )
            if (filterWorker.ForwardInboundTelegram(obj.LDataService.DestinationAddressType, obj.LDataService.DestinationAddress))
            {
                // Both the telegram's routing counter and the service's hop count are reduced,
                // unless the value is 7.
                if (telegram.RoutingCounter < DONT_DECREMENT_ROUTING_COUNTER_VALUE)
                {
                    telegram.RoutingCounter -= 1;

                    // decrement hopcount in case of sending telegram to knx
                    obj.LDataService.HopCount -= 1;
                }

                // Fire the TelegramReceived event.
                OnTelegramReceived(telegram);

                // Send LDataServiceToTelegram to knxnet <-> knx tp interface
                knxConnection.SendMessage(telegram, false);

                // feed the tunnelling, if any
                if (tunnellingHandler != null)
                {
                    // Tunnelling clients receive the same telegram that was sent to the bus.
                    tunnellingHandler.EnqueuTelegramForSending(telegram);
                }
            }
        }

        private void HandleRoutingBusyIndication(RoutingBusyIndication obj)
        {
            log.InfoFormat("HandleRoutingBusyIndication '{0}'", BitConverter.ToString((obj as RoutingBusyIndication).IndicationData));

            // The wait time is passed to the sender, which is the same object that sends outgoing
            // multicast indications.
            routingMessageSender.RoutingBusyReceived((obj as RoutingBusyIndication).WaitTime);
        }
        private void HandleKNXTelegram(Telegram instance)
        {
            // While the IP side is disconnected, the telegram is discarded rather than kept for
            // later.
            if (!routerIpConnection.IsConnected)
                return;

            // Check if telegram is from twisted blocked telegram
            if (instance.RoutingCounter == 0)
            {
                log.InfoFormat(
                    $"Drop telegram form {instance.SourceAddress} to {BitConverter.ToString(instance.DestinationAddress)} " +
                    $"with payload { BitConverter.ToString(instance.Payload)} from KNX network, " +
                    "'telegram.routing_counter == 0'");
                return;
            }

            // Check to drop individually addressed telegrams
            if (instance.DestinationAddressType == DestinationAddressType.IndividualAddress)
            {
                // Individually addressed bus telegrams are never routed onto IP.
                log.InfoFormat(
                       $"Drop telegram form {instance.SourceAddress} to {BitConverter.ToString(instance.DestinationAddress)} " +
                       $"with payload { BitConverter.ToString(instance.Payload)} from KNX network, " +
                       "individual address");
                return;
            }

            log.DebugFormat(
                $"Telegram form {instance.SourceAddress} to {BitConverter.ToString(instance.DestinationAddress)} " +
                $"with payload { BitConverter.ToString(instance.Payload)} from KNX network ");

            // The same counter rule applies on this path, so 5 leaves as 4 and 7 leaves as 7.
            if (instance.RoutingCounter < DONT_DECREMENT_ROUTING_COUNTER_VALUE)
            {
                instance.RoutingCounter -= 1;
            }

            // Create a lan indication and send it to lan_endpoint.
            var indication = new RoutingIndicationCommand(instance, routerIpConnection.IPConnection.LocalEndPoint, destinationEndPoint);

            // The indication carries the local endpoint of the IP connection as its source and the
            // multicast endpoint as its destination.
            routingMessageSender.SendMessageToRoutingMulticastAddress(indication);

            // We don't do filtering on routing
        }

        private void DoRoutingIndicationReceived(Telegram telegram)
        {
            // Copying to a local first means a handler removed in the meantime cannot turn the
            // variable null between the check and the call.
            EventHandler<Telegram> handler = RoutingIndicationReceived;
            // Check if event is set.
            if (handler != null)
            {
                // Invoke event.
                handler.Invoke(this, telegram);
            }
        }
        private void OnTelegramReceived(Telegram telegram)
        {
            // Grab copy of event handler.
            EventHandler<Telegram> handler = TelegramReceived;

            // Check if event is set.
            if (handler == null)
            {
                return;
            }

            // Invoke event.
            handler.Invoke(this, telegram);
        }


        /// <summary>
        /// Dispose resources
        /// </summary>
        public void Dispose()
        {
            // Only managed cleanup is done, so the finalizer call is suppressed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose resources
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // Logged on every call, including repeated calls after disposal.
            log.Info("Closing GroupMonitor (inh) KNXnetIPRouterEmuMode");

            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                // The worker sees the cleared flag after its current sleep and item.
                running = false;

                if (runner != null)
                {
                    // Waits at most 500 ms, and the thread reference is dropped whether or not it
                    // has ended.
                    runner.Join(500);
                    runner = null;
                }

                if (routingMessageSender != null)
                {
                    routingMessageSender.Dispose();
                    routingMessageSender = null;
                }

                // Unhooking under the lock lets a handler already inside its locked block finish
                // first.
                lock (bufferLock)
                {
                    if (routerIpConnection != null)
                    {
                        routerIpConnection.DataReceived -= this.routerIpConnection_DataReceived;
                        routerIpConnection = null;
                    }
               
                    if (knxConnection != null)
                    {
                        knxConnection.MessageEvent -= knxConnection_MessageEvent;
                        knxConnection = null;
                    }
                }
                
                // Set only on the disposing path, so later calls return early after the log line.
                disposed = true;
            }
        }
    }
}
