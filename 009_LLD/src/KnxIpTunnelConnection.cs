/*
 * Holds one KNXnet/IP tunnelling connection and runs it as a state machine: ChangeState stores a
 * new state object and at once lets it process the transition, with this connection as its
 * context. Outgoing telegrams become tunnelling requests, which carry the channel id and a send
 * sequence counter, or routing indications while discovering. Either kind is queued on the shared
 * command channel. Incoming indications are dispatched by type: disconnect, tunnelling and device
 * configuration requests are checked against the channel id and answered directly on the
 * connection, while search and description responses are raised as events. A periodic timer queues
 * connection state requests as a heartbeat until it is stopped or the object is disposed.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Threading;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Driver.CEmi;
using TaldaLor.Interface.Messages;
using TaldaLor.IP.Interface;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.CommonType;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.IP.Interface.ProtocolData.ResponseStatus;
using TaldaLor.IP.LLD;

internal class KnxIpTunnelConnection : IDisposable
{
    private static readonly LogManagerFactory log = LogManager.GetLogger<KnxIpTunnelConnection>();

    /// <summary>
    /// Replaced only through ChangeState, which also runs the new state's transition.
    /// </summary>
    internal ConnectionStateBase CurrentState { get; set; }

    internal ConnectionSettings Settings { get; set; } = null;
    internal ConcurrentQueue<BaseCommand> CommandQueue { get; private set; } = null;
    internal IpCommandQueue Channel { get; private set; } = null;
    /// <summary>
    /// Compared with the channel id of every incoming disconnect, tunnelling and device
    /// configuration request, and written into outgoing tunnelling requests and heartbeats.
    /// </summary>
    internal byte ChannelId { get; set; } = 0;
    /// <summary>
    /// Used as the counter of the next outgoing tunnelling request, then incremented by
    /// SendTelegram; the byte wraps from 255 to 0.
    /// </summary>
    internal byte SendSequence { get; set; } = 0;
    /// <summary>
    /// Incoming requests pass the check when their counter equals this value or is one below it.
    /// This class reads the value but never advances it.
    /// </summary>
    internal byte ExpectedSequence { get; set; } = 0;

    internal IndividualAddress PhysicalAddress { get; set; } = null;

    /// <summary>
    /// Holds the address handed to ProcessPhysicalAddress outside discovery, set before the
    /// connecting state is entered.
    /// </summary>
    internal IndividualAddress TargetAddress { get; set; } = null;

    internal Phase Phase { get; set; }

    /// <summary>
    /// Where tunnelling and device configuration frames of the open channel go: the data endpoint of
    /// the connect response, or the control endpoint for a NAT client or a server answering 0.0.0.0:0.
    /// </summary>
    internal IPEndPoint DataEndPoint { get; private set; }

    /// <summary>
    /// Example: a response endpoint with port 0 or address Any, a null endpoint, or a listening
    /// connection all yield Settings.RemoteEndPoint. Any other endpoint is copied as the new
    /// target.
    /// </summary>
    internal void SetDataEndPoint(ConnectResponseIndication response)
    {
        var endpoint = response.ResponseEndpoint;
        this.DataEndPoint = this.Settings.IsListening || endpoint == null || endpoint.PortNumber == 0 || IPAddress.Any.Equals(endpoint.IPAddress)
            ? this.Settings.RemoteEndPoint
            : new IPEndPoint(endpoint.IPAddress, endpoint.PortNumber);
    }

    private Timer heartbeatTimer = null;

    private bool disposed = false;

    private object syncRoot = null;

    internal KnxIpTunnelConnection(ConnectionSettings settings, ConcurrentQueue<BaseCommand> commandQueue, IpCommandQueue channel)
    {
        // ChangeState is called last, because the initial state's transition receives this
        // connection and may read the fields set above.
        this.syncRoot = new object();
        this.PhysicalAddress = new IndividualAddress();
        this.Channel = channel;
        this.Settings = settings;
        this.CommandQueue = commandQueue;
        this.Phase = Phase.None;
        this.ChangeState(new IndicationLogHandler());
    }

    /// <summary>
    /// Processes an individual address for the device
    /// </summary>
    /// <param name="address"></param>
    internal void ProcessPhysicalAddress(IndividualAddress address)
    {
        // During discovery the address is only stored and reported back as a successful response.
        // Otherwise it becomes the target of an address assignment run by a new connecting state.
        if (this.Settings.IsDiscovering)
        {
            log.Info<IndividualAddress>("DriverProfile: set IndividualAddress {0}", address);
            this.PhysicalAddress = address;
            OnMessageReceived(new SetPhysicalAddressResponseMessage(true, this.PhysicalAddress));
        }
        else
        {
            // Phase and TargetAddress are set before ChangeState, because the new state's
            // transition runs synchronously inside that call.
            this.Phase = Phase.AddressAssignment;
            this.TargetAddress = address;
            this.ChangeState(new DeviceConnectingState());
        }
    }

    /// <summary>
    /// Handles the loss of the connection and starts connecting again
    /// </summary>
    internal void ProcessConnectionLoss()
    {
        // The connecting state is entered again with the Reconnecting phase, so its transition can
        // tell this case apart from address assignment.
        this.Phase = Phase.Reconnecting;
        this.ChangeState(new DeviceConnectingState());
    }

    /// <summary>
    /// Enqueues a telegram for transmission and returns a driver result
    /// </summary>
    /// <param name="telegram"></param>
    internal DriverResult SendTelegram(Telegram telegram)
    {
        // The lock makes reading and incrementing SendSequence and queuing the command one step,
        // so concurrent callers never reuse a counter or queue frames out of counter order.
        lock (this.syncRoot)
        {
            bool isRouting = false;
            // While discovering, no tunnel channel is used: the telegram goes out as a routing
            // indication to the remote endpoint.
            if (this.Settings.IsDiscovering)
            {
                log.Debug<string>("Sending telegram failed: {0}", telegram.ToString());
                isRouting = true;
            }

            // Wrap the Telegram in a L_Data service and prepare it for the right connection type (Tunnelling or Routing)
            BaseCommand command;
            if (!isRouting)
            {
                byte channelId = this.ChannelId;
                byte sequence = this.SendSequence;
                // The current counter goes into this frame and the stored one moves on; for
                // example, a counter of 255 sends 255 and stores 0.
                this.SendSequence = (byte)(sequence + 1);
                // The telegram is encoded as a cEMI L_Data service with the LDataInd message code
                // and addressed to DataEndPoint, not to the control endpoint.
                command = new TunnellingRequestCommand(channelId, sequence, CEmiTelegramHandler.TelegramToLDataService(telegram, CEmiMessageCode.LDataInd).Encode(), this.Settings.Connection.LocalEndPoint, this.DataEndPoint);
            }
            else
            {
                command = new RoutingIndicationCommand(telegram, this.Settings.Connection.LocalEndPoint, this.Settings.RemoteEndPoint);
            }

            // Enqueue the message for transmission
            return this.Channel.EnqueueCommand(command);
        }
    }

    /// <summary>
    /// Switches the state and lets the new state process the transition.
    /// </summary>
    /// <param name="newState"></param>
    internal void ChangeState(ConnectionStateBase newState)
    {
        // Assigning before ProcessTransition means that if the transition calls ChangeState
        // itself, the state set by that inner call stays current.
        this.CurrentState = newState;
        this.CurrentState.ProcessTransition(this);
    }

    /// <summary>
    /// Driver Event to pass messages to anyone who subscribes.
    /// </summary>
    internal event EventHandler<BaseMessage> MessageReceived;

    internal event EventHandler<IPInterfaceSearch> InterfaceFound;

    internal event EventHandler<IPInterfaceDescription> InterfaceDescriptionReceived;

    internal void OnInterfaceFound(IPInterfaceSearch interfaceSearch)
    {
        // The delegate is copied to a local, so a subscriber removed between the null check and
        // the call cannot cause a null invocation.
        EventHandler<IPInterfaceSearch> handler = this.InterfaceFound;
        if (handler == null)
        {
            return;
        }

        handler(this, interfaceSearch);
    }

    internal void OnInterfaceDescriptionReceived(IPInterfaceDescription interfaceDescription)
    {
        EventHandler<IPInterfaceDescription> handler = this.InterfaceDescriptionReceived;
        if (handler == null)
        {
            return;
        }

        handler(this, interfaceDescription);
    }

    /// <summary>
    /// Raises a drivermessage event.
    /// </summary>
    /// <param name="driverMessage"></param>
    internal void OnMessageReceived(BaseMessage driverMessage)
    {
        EventHandler<BaseMessage> eventHandler = this.MessageReceived;
        if (eventHandler == null)
        {
            return;
        }

        eventHandler(this, driverMessage);
    }

    /// <summary>
    /// Stops the heartbeat timer.
    /// </summary>
    internal void StopHeartbeat()
    {
        log.Info(StringResources.GetString(7651));
        // Calling this when no timer runs only logs.
        if (this.heartbeatTimer != null)
        {
            this.heartbeatTimer.Dispose();
            this.heartbeatTimer = null;
        }
    }

    /// <summary>
    /// Starts the heartbeat timer. This timer sends connection state requests to the server.
    /// If the server is faulty, the device will run into timeouts.
    /// </summary>
    internal void StartHeartbeat()
    {
        // Any running timer is disposed first, so a restart never leaves two heartbeat timers
        // firing.
        if (this.heartbeatTimer != null)
        {
            this.heartbeatTimer.Dispose();
            this.heartbeatTimer = null;
        }

        log.Info("...Started heartbeat...");
        // The first timer tick comes after one full interval, so the call below sends the first
        // request at once on the caller's thread.
        this.heartbeatTimer = new Timer(this.SendHeartbeat, null, Constants.HEARTBEAT_INTERVAL_MS, Constants.HEARTBEAT_INTERVAL_MS);
        this.SendHeartbeat(null);
    }

    private void SendHeartbeat(object state = null)
    {
        // Ticks are skipped only in the Disconnected state. The timer keeps running, so heartbeats
        // resume once the connection leaves that state.
        if (((TaldaLor.Interface.Connection.IConnection)this.Settings.Connection).State == TaldaLor.Interface.Connection.ConnectionState.Disconnected)
        {
            log.Info("Heartbeat iteration skipped because connection is not established.");
            return;
        }

        // This runs on a timer callback thread, where an unhandled exception would end the
        // process, so failures are only logged.
        try
        {
            // The request carries the channel id and the local endpoint as host protocol address
            // information; IsListening is passed through to the command.
            var connectionStateRequest = new ConnectionStateRequestCommand(this.ChannelId, new HostProtocolAddressInformation(this.Settings.Connection.LocalEndPoint), this.Settings.IsListening, this.Settings.Connection.LocalEndPoint, this.Settings.RemoteEndPoint);
            this.Channel.EnqueueCommand(connectionStateRequest);
        }
        catch (Exception e)
        {
            log.Warn("Exception inside heartbeat handling: {0}", e);
        }
    }

    internal void HandleIndication(BaseIndication driverIndication)
    {
        switch (driverIndication)
        {
            case DisconnectRequestIndication indication:
                // A disconnect request for another channel is ignored. For this channel a response
                // is sent at once, bypassing the command queue, to RemoteEndPoint rather than
                // DataEndPoint.
                if (!indication.CommunicationChannelID.Equals(this.ChannelId))
                {
                    log.Warn<byte>("No communication channel found with ID: {0}", indication.CommunicationChannelID);
                    return;
                }

                log.Debug("Device disconnected by knx bus");
                BaseCommand disconnectResponse = new DisconnectResponseCommand(indication.CommunicationChannelID, ConnectionStateResponseStatus.NoError, this.Settings.Connection.LocalEndPoint, this.Settings.RemoteEndPoint);
                this.Settings.Connection.SendData(disconnectResponse.Destination, disconnectResponse.CommandData);
                break;
            case TunnellingRequestIndication indication:
                if (!indication.CommunicationChannelID.Equals(this.ChannelId))
                {
                    log.Warn<byte>("No communication channel found with ID: {0}", indication.CommunicationChannelID);
                    return;
                }

                // Example: with ExpectedSequence 0, counters 0 and 255 pass, because the byte cast
                // wraps 0 - 1 to 255. A repeated frame one below the expected value is
                // acknowledged again.
                if (indication.SequenceCounter != this.ExpectedSequence && indication.SequenceCounter != (byte)(this.ExpectedSequence - 1))
                {
                    log.Warn<byte, byte>("Sequencecounter does not match, local is: {0}, received is: {1}", this.ExpectedSequence, indication.SequenceCounter);
                    return;
                }

                /* We always need to confirm with an ack, as otherwise we will run into trouble with the device we are connecting to.
                 */
                BaseCommand tunnellingAck = new TunnellingAckCommand(indication.CommunicationChannelID, indication.SequenceCounter, TunnellingStatus.NoError, this.Settings.Connection.LocalEndPoint, this.DataEndPoint);
                this.Settings.Connection.SendData(tunnellingAck.Destination, tunnellingAck.CommandData);
                log.Debug("TUNNELING: Handle Incoming Request");
                // Blocks the thread handling indications for the delay read from the constant
                // table before the next indication is handled.
                Thread.Sleep(ConstantTables.GetInt(10));
                break;
            case SearchResponseIndication indication:
                // Search and description responses are converted to interface objects and raised
                // as events, without any channel or sequence check.
                this.OnInterfaceFound(IndicationHelper.GetIPInterface(indication));
                break;
            case DescriptionResponseIndication indication:
                this.OnInterfaceDescriptionReceived(IndicationHelper.GetIPInterfaceDescription(indication));
                break;
            case DeviceConfigurationRequestIndication indication:
                if (!indication.CommunicationChannelID.Equals(this.ChannelId))
                {
                    log.Warn<byte>("No communication channel found with ID: {0}", indication.CommunicationChannelID);
                    return;
                }

                // Same window as for tunnelling requests: the expected counter or the one before
                // it.
                if (indication.SequenceCounter != this.ExpectedSequence && indication.SequenceCounter != (byte)(this.ExpectedSequence - 1))
                {
                    log.Warn<byte, byte>("DEVICE_CONFIGURATION_REQUEST: Sequencecounter does not match, local is: {0}, received is: {1}", this.ExpectedSequence, indication.SequenceCounter);
                    return;
                }

                /* We always need to confirm with an ack, as otherwise we will run 
                 * into trouble with the device we are connecting to.
                 */
                BaseCommand deviceConfigurationAck = new DeviceConfigurationAckCommand(indication.CommunicationChannelID, indication.SequenceCounter, DeviceConfigurationStatus.NoError, this.Settings.Connection.LocalEndPoint, this.DataEndPoint);
                this.Settings.Connection.SendData(deviceConfigurationAck.Destination, deviceConfigurationAck.CommandData);
                log.Debug("DEVICE_CONFIGURATION: Handle Incoming Request");
                // Same blocking delay as after a tunnelling acknowledgement.
                Thread.Sleep(ConstantTables.GetInt(10));
                break;
        }
    }

    /// <summary>
    /// Dispose Implementation
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Dispose implementation.
    /// </summary>
    /// <param name="disposing"></param>
    private void Dispose(bool disposing)
    {
        // Repeated calls only log and return, so Dispose can be called more than once.
        if (this.disposed)
        {
            log.Info(StringResources.GetString(4264));
            return;
        }

        if (disposing)
        {
            // The heartbeat timer is released only on the disposing path; the flag below is set on
            // both paths.
            if (this.heartbeatTimer != null)
            {
                this.heartbeatTimer.Dispose();
                this.heartbeatTimer = null;
            }
        }

        this.disposed = true;
    }
}
