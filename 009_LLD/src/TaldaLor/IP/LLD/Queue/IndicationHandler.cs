/*
 * Drives a tunnelling or routing session. It holds the current state object, the channel and the
 * sequence counters, and turns outgoing telegrams, heartbeats and incoming requests into commands.
 * States are swapped through ChangeState, which runs each new state's Execute at once against this
 * handler, so states read and write the shared properties here and may chain further transitions.
 * Outgoing telegrams and heartbeat requests go through CommandQueue, while acknowledgements and
 * disconnect replies go straight out through Settings.mk.SendData. Results reach subscribers
 * through the three events, raised by the Do methods.
 */
namespace TaldaLor.IP.LLD.Queue
{
    using TaldaLor.Common.Utils.CommonLogging;
    using TaldaLor.Interface.Connection;
    using TaldaLor.Interface.Driver;
    using TaldaLor.Interface.Driver.CEmi;
    using TaldaLor.Interface.Messages;
    using TaldaLor.IP.Interface;
    using TaldaLor.IP.Interface.Commands;
    using TaldaLor.IP.Interface.CommonType;
    using TaldaLor.IP.Interface.Indications;
    using TaldaLor.IP.Interface.ProtocolData.HPAI;
    using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;
    using TaldaLor.IP.LLD.Queue.State;
    using System;
    using System.Collections.Concurrent;
    using System.Threading;

    /// <summary>
    /// Disposable because it owns a timer; Dispose releases only that timer and leaves event
    /// subscribers and the current state attached.
    /// </summary>
    internal class IndicationHandler : IDisposable
    {
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<IndicationHandler>();

        /// <summary>
        /// Null whenever no heartbeat runs; StartHeartbeat, StopHeartbeat and Dispose each dispose
        /// it and set it back to null.
        /// </summary>
        private Timer heartbeatTimer;
        private bool disposed;
        /// <summary>
        /// Taken only by SendTelegram; the heartbeat and SendRequestResponse paths enqueue or send
        /// without it.
        /// </summary>
        private object sendLock;

        internal BaseState CurrentState { get; set; }
        internal ConnectionSettings Settings { get; set; }
        internal ConcurrentQueue<BaseCommand> CommandBuffer { get; private set; }
        internal CommandQueue CommandQueue { get; private set; }
        internal byte ChannelId { get; set; }
        /// <summary>
        /// Outgoing tunnelling sequence number; SendTelegram stamps the current value on each
        /// request and then increments it, so as a byte it runs 0 to 255 and wraps back to 0 in the
        /// default unchecked context.
        /// </summary>
        internal byte SequenceCounter { get; set; }
        /// <summary>
        /// Expected sequence number of incoming requests; SendRequestResponse only reads it and
        /// never advances it.
        /// </summary>
        internal byte ReceiveSequenceCounter { get; set; }
        internal IndividualAddress PhysicalAddress { get; set; }
        internal IndividualAddress TargetPhysicalAddress { get; set; }
        internal ProcedureType Procedure { get; set; }

        internal IndicationHandler(ConnectionSettings settings, ConcurrentQueue<BaseCommand> queue, CommandQueue commandQueue)
        {
            heartbeatTimer = null;
            disposed = false;
            sendLock = new object();
            // IdleState runs before the lines below assign Settings, CommandBuffer, Procedure and
            // CommandQueue, so its Execute sees them still unset.
            ChangeState(new IdleState());

            Settings = settings;
            CommandBuffer = queue;
            Procedure = ProcedureType.None;

            CommandQueue = commandQueue;

            PhysicalAddress = new IndividualAddress();
        }

        internal void SetPhysicalAddress(IndividualAddress address)
        {
            // With Settings.mn set, the address is handled here with no state transition;
            // otherwise the remote path below targets another device.
            if (Settings.mn)
            {
                Procedure = ProcedureType.Local;
                // Only a first assignment is accepted: once PhysicalAddress no longer converts to
                // 0, later calls log and return without raising a response.
                if ((int)PhysicalAddress == 0)
                {
                    PhysicalAddress = address;

                    DoMessageEvent(new SetPhysicalAddressResponseMessage(true, PhysicalAddress));
                }
                else
                {
                    Logger.Info<IndividualAddress>("PhysicalAddress was already set. Skip. PhysicalAddress: {PhysicalAddress}", address);
                }

                return;
            }

            // Procedure and target are stored before the transition because
            // ConnectDeviceManagementState.Execute runs synchronously inside ChangeState and sees
            // these values.
            Procedure = ProcedureType.Remote;
            TargetPhysicalAddress = address;
            ChangeState(new ConnectDeviceManagementState());
        }

        internal void GetPhysicalAddress()
        {
            // Set before ChangeState so the state's Execute, which runs immediately, already sees
            // a local procedure.
            Procedure = ProcedureType.Local;

            ChangeState(new ConnectDeviceManagementState());
        }

        internal DriverResult SendTelegram(Telegram telegram)
        {
            // Serialises building and enqueuing, so two concurrent callers cannot stamp the same
            // SequenceCounter value or enqueue out of counter order.
            lock (sendLock)
            {
                BaseCommand command;
                if (Settings.mn)
                {
                    command = new RoutingIndicationCommand(telegram, Settings.mk.LocalEndPoint, Settings.ml);
                }
                else
                {
                    Logger.Debug<string>("TunnellRequest with CEmiMessage Code L_Data_Req (Low) and Address-Type {AddressType}!", telegram.ToString());

                    TunnellingRequestCommand command2;
                    {
                        // The telegram is wrapped as a cEMI L_Data_Req frame and encoded to bytes
                        // that become the tunnelling request payload.
                        var data = CEmiTelegramHandler.TelegramToLDataService(telegram, CEmiMessageCode.L_Data_Req).Encode();
                        var request = new TunnellingRequestCommand(ChannelId, SequenceCounter, data, Settings.mk.LocalEndPoint, Settings.ml);
                        // Incremented as soon as the request is built, before EnqueueCommand
                        // reports its result; for example a counter of 255 stamps 255 on this
                        // request and then becomes 0.
                        SequenceCounter++;

                        command2 = request;
                    }

                    command = command2;
                }

                // The queue's DriverResult is returned unchanged; the routing branch above uses no
                // sequence number.
                return CommandQueue.EnqueueCommand(command);
            }
        }

        internal void ChangeState(BaseState newState)
        {
            // Assigned before Execute so that a state calling ChangeState from its own Execute
            // leaves the newer state current once the nested call returns.
            CurrentState = newState;
            CurrentState.Execute(this);
        }

        internal event EventHandler<BaseMessage> MessageEvent;

        internal event EventHandler<IPInterfaceSearch> IPInterfaceFoundEvent;

        internal event EventHandler<IPInterfaceDescription> IPInterfaceDescriptionEvent;

        internal void DoIPInterfaceFoundEvent(IPInterfaceSearch indication)
        {
            // Copied to a local first so an unsubscribe on another thread between the null check
            // and the call cannot leave a null delegate to invoke; the other two raisers follow
            // the same pattern.
            EventHandler<IPInterfaceSearch> handler = IPInterfaceFoundEvent;
            if (handler != null)
            {
                handler.Invoke(this, indication);
            }
        }

        internal void DoIPInterfaceDescriptionEvent(IPInterfaceDescription indication)
        {
            EventHandler<IPInterfaceDescription> handler = IPInterfaceDescriptionEvent;
            if (handler != null)
            {
                handler.Invoke(this, indication);
            }
        }

        internal void DoMessageEvent(BaseMessage msg)
        {
            EventHandler<BaseMessage> handler = MessageEvent;
            if (handler != null)
            {
                handler.Invoke(this, msg);
            }
        }

        internal void StopHeartbeat()
        {
            // Does nothing when no timer runs, so calling it twice has no further effect.
            if (heartbeatTimer != null)
            {
                Logger.Info("Heartbeat timer stopped!");

                heartbeatTimer.Dispose();
                heartbeatTimer = null;
            }
        }

        internal void StartHeartbeat()
        {
            // A running timer is disposed first so that at most one heartbeat timer fires.
            if (heartbeatTimer != null)
            {
                heartbeatTimer.Dispose();
                heartbeatTimer = null;
            }

            Logger.Info("Heartbeat timer started!");
            // Due time and period are both Constants.HeartbeatBegin; the direct call below sends
            // the first connection state request at once instead of after one period.
            heartbeatTimer = new Timer(HeartbeatCallback, null, Constants.HeartbeatBegin, Constants.HeartbeatBegin);
            HeartbeatCallback(null);
        }

        /// <summary>
        /// Runs on a thread-pool thread for timer ticks and on the caller's thread for the first
        /// call from StartHeartbeat.
        /// </summary>
        private void HeartbeatCallback(object state = null)
        {
            // A disconnected Settings.mk skips this tick but leaves the timer running, so requests
            // resume on a later tick once the state changes.
            if (((IConnection)Settings.mk).State == ConnectionState.Disconnected)
            {
                Logger.Info("No valid connection - skip heartbeat callback!");
                return;
            }

            // Exceptions are logged rather than rethrown, since an unhandled exception on a timer
            // thread would end the process.
            try
            {
                var connectionState = new HostProtocolAddressInformation(Settings.mk.LocalEndPoint);
                var command = new ConnectionStateRequestCommand(ChannelId, connectionState, Settings.mm, Settings.mk.LocalEndPoint, Settings.ml);
                CommandQueue.EnqueueCommand(command);
            }
            catch (Exception ex)
            {
                Logger.Warn("Exception: {Exception}", ex);
            }
        }

        internal void SendRequestResponse(BaseIndication message)
        {
            // Each reply is sent directly through Settings.mk.SendData rather than through
            // CommandQueue; indications of any other type are ignored.
            if (message is DisconnectRequestIndication disc)
            {
                // A request for another channel gets no reply at all.
                if (disc.mb != ChannelId)
                {
                    Logger.Warn<byte>("Received wrong ChannelID {ChannelID}!", disc.mb);
                    return;
                }
                Logger.Debug("DisconnectRequest received, DisconnectResponse send!");

                var command = new DisconnectResponseCommand(disc.mb, ConnectionStateResponseStatus.NoError, Settings.mk.LocalEndPoint, Settings.ml);
                Settings.mk.SendData(command.md, command.mf);
            }
            else if (message is TunnellingRequestIndication tunnell)
            {
                if (tunnell.mb != ChannelId)
                {
                    Logger.Warn<byte>("Received wrong ChannelID {ChannelID}!", tunnell.mb);
                    return;
                }

                // Accepts the expected number or the one before it, so a repeat of the previous
                // request is acknowledged again; the byte cast wraps, so with
                // ReceiveSequenceCounter 0 both 0 and 255 pass, and with 5 only 5 and 4 pass.
                if (!(tunnell.mc == ReceiveSequenceCounter || tunnell.mc == (byte)(ReceiveSequenceCounter - 1)))
                {
                    Logger.Warn<byte, byte>("Received wrong SequenceNumber! Received: {RSN}   current SequenceNumber: {SN}!", ReceiveSequenceCounter, tunnell.mc);
                    return;
                }

                Logger.Debug("TunnellingRequestIndication received, TunnellingAck send!");

                // The ack echoes the received channel and sequence number rather than the
                // handler's own counters.
                var response = new TunnellingAckCommand(tunnell.mb, tunnell.mc, TunnellingStatus.NoError, Settings.mk.LocalEndPoint, Settings.ml);
                Settings.mk.SendData(response.md, response.mf);

                // Blocks the calling thread for 10 ms after each ack before returning.
                Thread.Sleep(10);
            }
            else if (message is DeviceConfigurationRequestIndication dev)
            {
                if (dev.mb != ChannelId)
                {
                    Logger.Warn<byte>("Received wrong ChannelID {ChannelID}!", dev.mb);
                    return;
                }

                // Same acceptance window as for tunnelling requests: the current or previous
                // sequence number, wrapping at the byte boundary.
                if (!(dev.mc == ReceiveSequenceCounter || dev.mc == (byte)(ReceiveSequenceCounter - 1)))
                {
                    Logger.Warn<byte, byte>("Received wrong SequenceNumber! Received: {RSN}    is required: {SN}!", ReceiveSequenceCounter, dev.mc);
                    return;
                }

                Logger.Debug("DeviceConfigurationRequestIndication received, DeviceConfigurationAck send!");

                var response = new DeviceConfigurationAckCommand(dev.mb, dev.mc, DeviceConfigurationStatus.NoError, Settings.mk.LocalEndPoint, Settings.ml);
                Settings.mk.SendData(response.md, response.mf);

                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // Repeated Dispose calls return here, so the timer is released only once.
            if (disposed)
            {
                return;
            }

            // On the disposing false path the method only marks the object disposed.
            if (disposing)
            {
                Logger.Info("Dispose InterfaceHandler start!");
                if (heartbeatTimer != null)
                {
                    heartbeatTimer.Dispose();
                    heartbeatTimer = null;
                }
            }

            disposed = true;
        }
    }
}
