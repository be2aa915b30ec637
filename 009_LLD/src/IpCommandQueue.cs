/*
 * Sends commands for a KNX IP tunnel connection from one worker thread, in order, and retries or
 * gives up on those that wait for a reply. The queue is shared with the tunnel connection object.
 * Only the head command is handled, and it holds back the rest until it is answered, discarded or
 * given up on. Received bytes are parsed into indications and passed first to the tunnel's current
 * state, then to the tunnel itself. Dispose starts the close sequence, lets the worker send what
 * is still unsent, and then detaches and disposes everything.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using TaldaLor.IP.Interface;
using TaldaLor.IP.Interface.CommonType;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Connection;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.Util;
using TaldaLor.IP.LLD;
using TaldaLor.IP.LLD.Queue;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Messages;

internal class IpCommandQueue : ICommandQueue
{
    private static readonly LogManagerFactory _logger = LogManager.GetLogger<IpCommandQueue>();

    private ConnectionSettings _connectionSettings;
    /// <summary>
    /// Shared with the tunnel connection. HandleSend peeks and dequeues only at the head, so
    /// commands go out strictly in order.
    /// </summary>
    private readonly ConcurrentQueue<BaseCommand> _commandQueue = new ConcurrentQueue<BaseCommand>();
    /// <summary>
    /// Connect and disconnect sequences run by switching this object's state handler. Telegram
    /// sending and indication handling also go through it.
    /// </summary>
    private KnxIpTunnelConnection _commandInterface;

    /// <summary>
    /// Taken both by Dispose and by the indication handler, so an indication is never handled while
    /// teardown is running.
    /// </summary>
    private readonly object _disposeSyncObject = new object();
    private bool _disposed = false;
    /// <summary>
    /// Keeps the worker loop running. Dispose clears it only after the close sequence has been
    /// started.
    /// </summary>
    private bool _processCommands = false;
    private Thread _workerThread = null;

    public IpCommandQueue(ConnectionSettings settings)
    {
        _connectionSettings = settings;
        // The tunnel gets the same queue instance, so commands it enqueues are sent by this
        // class's worker.
        _commandInterface = new KnxIpTunnelConnection(settings, _commandQueue, this);
        _processCommands = true;
        _workerThread = new Thread(ProcessCommands) ;
        _workerThread.Start();

        _connectionSettings.Connection.DataReceived += OnIPMessageReceivedEventHandler;

        // This is a static event, so it holds a reference to this instance until Dispose removes
        // the handler.
        NetworkChange.NetworkAddressChanged += OnNetworkAddressChanged;
    }

    private void OnNetworkAddressChanged(object sender, EventArgs e)
    {
        // The check runs only while connected. For example, if the local endpoint address
        // disappears from the LAN address list after an adapter change, the connection is closed
        // with ErrorBitIPStack.
        if (_connectionSettings.Connection.State == ConnectionState.Connected)
        {
            if (!IPHelper.FindLanAddresses().Contains(_connectionSettings.Connection.LocalEndPoint.Address))
            {
                _logger.Info("Network Ändeungs Event abgefangen und Interface.LocalEndpoint ist nicht mehr im nutzbaren Netz. Close Connection");
                CloseConnection(ConnectionStateChangedReason.ErrorBitIPStack);
            }
        }
    }

    public DriverResult OpenConnection()
    {
        DriverResult result = new DriverResult();
        // The state is switched to the connect handler before Settings is assigned. The returned
        // result always reports success.
        _commandInterface.ChangeState(new ConnectHandler());
        _commandInterface.Settings = _connectionSettings;
        return result;
    }

    public DriverResult CloseConnection(ConnectionStateChangedReason argsReason)
    {
        DriverResult result;

        // if connection already closed, disconnect directly
        if (_connectionSettings.Connection.State == ConnectionState.Disconnected)
        {
            string error = "Schließen der Verbindung gestarted";
            _logger.Info(error);
            _connectionSettings.Connection.Disconnect(ConnectionStateChangedReason.UserRequest);
            result = new DriverResult(false, error);
        }
        // while discovering there is no tunnel to close => direct disconnect
        else if (_connectionSettings.IsDiscovering)
        {
            _connectionSettings.Connection.Disconnect(ConnectionStateChangedReason.UserRequest);
            result = new DriverResult();
        }
        // otherwise start close sequence
        else
        {
            // The close sequence runs through the tunnel state, and its commands are sent by the
            // worker loop.
            _commandInterface.ChangeState(new DisconnectHandler());
            result = new DriverResult();
        }

        return result;
    }

    /// <inheritdoc />
    public ConnectionState State
    {
        get
        {
            return _connectionSettings.Connection.State;
        }
    }

    public ConcurrentQueue<BaseCommand> Queue
    {
        get
        {
            // Returns the live queue, so callers enqueue straight into what the worker sends.
            return _commandQueue;
        }
    }

    public event EventHandler<BaseMessage> MessageEvent
    {
        add
        {
            // Subscribers attach directly to the tunnel's event; this class does not relay the
            // messages.
            _commandInterface.MessageReceived += value;
        }
        remove
        {
            _commandInterface.MessageReceived -= value;
        }
    }

    public event EventHandler<IPInterfaceSearch> IPInterfaceFoundEvent
    {
        add
        {
            _commandInterface.InterfaceFound += value;
        }
        remove
        {
            _commandInterface.InterfaceFound -= value;
        }
    }
    public event EventHandler<IPInterfaceDescription> IPInterfaceDescriptionEvent
    {
        add
        {
            _commandInterface.InterfaceDescriptionReceived += value;
        }
        remove
        {
            _commandInterface.InterfaceDescriptionReceived -= value;
        }
    }

    public DriverResult SendTelegram(Telegram baseMessage)
    {
        DriverResult result;

        if (baseMessage == null)
        {
            string error = "no telegram to send";
            _logger.Error(error);
            return result = new DriverResult(false, error);
        }

        // Only the Disconnected state is rejected here; every other state hands the telegram to
        // the tunnel.
        if (_connectionSettings.Connection.State == ConnectionState.Disconnected)
        {
            string error = "no bus connection to send telegram";
            _logger.Error(error);
            return result = new DriverResult(false, error);
        }

        result = _commandInterface.SendTelegram(baseMessage);
        return result;
    }

    public DriverResult SetPhysicalAddress(IndividualAddress physicalAddress)
    {
        if (physicalAddress == null)
        {
            string error = "no physicalAdress to set";
            _logger.Error(error);
            return new DriverResult(false, error) ;
        }

        // Compared with the tunnel's current address. An equal address is treated as already set
        // and still returns success.
        if (_commandInterface.PhysicalAddress.Equals( physicalAddress))
        {
            _logger.Info("SerialNumber oder MAC Adresse war schon gesetzt, will also keine neue PHA setzen");

            return new DriverResult();
        }
        else
        {
            _logger.Info("IndividualAddressSerialNumberWrite und physicalAddress ist unterschiedlich, also physicalAddress setzen. {0}", physicalAddress);

            _commandInterface.ProcessPhysicalAddress(physicalAddress);
        }

        return new DriverResult();
    }

    internal void StopSession()
    {
        _logger.Info("stop session");
        // Handing the loss to the tunnel lets it run its own connection-loss handling.
        _commandInterface.ProcessConnectionLoss();
    }

    private void OnIPMessageReceivedEventHandler(object sender, IPMessageReceivedEventArgs args)
    {
        // Runs on the connection's receive thread, so it can overlap with the worker thread and
        // with Dispose.
        _logger.Info("Datenreceived Event {0}: {1}", args.RemoteEndPoint, _connectionSettings?.Connection.LocalEndPoint, BitConverter.ToString(args.Data));

        lock (_disposeSyncObject)
        {
            if (_disposed)
            {
                _logger.Info("Client empfängt Telegramme ist aber nicht mehr verbunden");
                return;
            }

            // try to parse the received bytes to a indication
            BaseIndication indication = IndicationParser.TryParse(args.Data);

            if (indication == null)
            {
                _logger.Error("Received packet is not a valid IP indication,{0}", BitConverter.ToString(args.Data));
                return;
            }

            _logger.Info("Received indication {0}", indication);
            // The current state handler sees the indication before the tunnel's general handler
            // does.
            _commandInterface.CurrentState.HandleIndication(indication);
            _commandInterface.HandleIndication(indication);
        }
    }

    private void ProcessCommands()
    {
        _logger.Info("Beginne die Verarbeitung der Kommandozeile");
        // After Dispose clears _processCommands, commands still unsent (such as the disconnect
        // request) go out while Dispose waits for this thread; once it stops waiting and drops
        // _workerThread, the loop ends.
        while (_processCommands || (_workerThread != null && _commandQueue.Any(c => !c.Sent)))
        {
            Thread.Sleep(10);
            HandleSend();
        }
    }

    private void HandleSend()
    {
        if (_commandQueue.IsEmpty)
            return;

        // First() peeks without removing, so the command stays queued while it waits for a reply.
        BaseCommand baseCommand = _commandQueue.First();

        if (!baseCommand.Sent)
        {
            _logger.Debug("Sende folgendes Command {0}", baseCommand);

            // A failed send disconnects the connection, but the command is still marked sent and
            // handled as usual below.
            if (_connectionSettings.Connection.SendData(baseCommand.Destination, baseCommand.CommandData).Success != true)
            {
                _connectionSettings.Connection.Disconnect(ConnectionStateChangedReason.ErrorBitIPStack);

            }

            baseCommand.Sent = true;
            // Milliseconds are derived from ticks, at 10,000 ticks per millisecond, and used for
            // the timeout comparison.
            baseCommand.TimeSent = (DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond);

            // Commands that expect a reply stay at the head until a later pass sees the reply or a
            // timeout.
            if (baseCommand.WaitResponse)
                return;

            // direct dequeue request is for broadcast messages,
            // which do no have a response message!
            _logger.Info("Warte auf antwort");
            // Commands without a reply are removed at once, so the next command can go out on the
            // next pass.
            DequeueHandleCommand(out baseCommand);
            return;
        }

        // no response received, check wait for timeout
        if (baseCommand.WaitResponse)
        {
            // wait if timeout is not reached
            if ((DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond) >=
                (baseCommand.TimeSent + baseCommand.TimeoutMS))
            {
                // Once NumberOfRetries has reached MaxNumberOfRetries, the command is removed
                // instead of being sent again.
                if (baseCommand.NumberOfRetries >= baseCommand.MaxNumberOfRetries)
                {
                    // The out parameter now holds the command that was actually removed.
                    DequeueHandleCommand(out baseCommand);

                    // if failed request is a disconnect request, close the connection directly
                    if (baseCommand is DisconnectRequestCommand)
                    {
                        _logger.Info("Disconnect request failed");
                        _connectionSettings.Connection.Disconnect(ConnectionStateChangedReason.ErrorConnectionClosed);
                    }
                    else
                    {
                        _logger.Warn("Failed to send command, retries exceeded, {0}", baseCommand);
                        CloseConnection(ConnectionStateChangedReason.ErrorConnectionClosed);
                    }

                    return;
                }
                // timeout reached, try resent
                baseCommand.PrepareForResend();
                // The resend result is not checked. Resetting TimeSent restarts the timeout
                // window.
                _connectionSettings.Connection.SendData(baseCommand.Destination, baseCommand.CommandData);
                baseCommand.TimeSent =
                    (DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond);
            }
        }
        // received response from server
        else
        {
            // A sent command whose WaitResponse has been cleared counts as answered and is
            // removed.
            _logger.Info("Command abgearbeitet");
            DequeueHandleCommand(out baseCommand);
        }
    }

    private void DequeueHandleCommand(out BaseCommand baseCommand)
    {
        // TryDequeue fails only on an empty queue. The exception then propagates out of HandleSend
        // on the worker thread.
        bool dequeueOk = _commandQueue.TryDequeue(out baseCommand) == true;

        if (!dequeueOk)
        {
            string error = "failed to remove first command from command queue";

            _logger.Error(error);

            // internal error
            throw new Exception(error);
        }
    }

    public DriverResult EnqueueCommand(BaseCommand baseCommand)
    {
        DriverResult result;


        // null is not allowed
        if (baseCommand == null)
            throw new ArgumentNullException(
                $"{nameof(baseCommand)} is not allowed to be null");

        // baseCommand enqueued
        _logger.Info("Fügt nun die Aktuelle Aktion zur Commandqueue hinzu: {0}", baseCommand.ToString());
        // ConcurrentQueue allows enqueueing from any thread while the worker reads the head.
        _commandQueue.Enqueue(baseCommand);
        result = new DriverResult();


        return result;
    }

    /// <summary>
    /// Disposes this instance and releases all allocated resources 
    /// </summary>
    public void Dispose()
    {
        Dispose(true);                                          
        // No finalizer is declared, so this call has no effect beyond the standard pattern.
        GC.SuppressFinalize(this);
    }


    private void Dispose(bool dispose)
    {
        _logger.Info("Dispose");

        // dont dispose twice!
        if (_disposed)
            return;

        // use sync root to get a current state
        lock (_disposeSyncObject)
        {
            if (dispose)
            {
                // The static event is detached first, so an address change cannot trigger another
                // close during teardown.
                NetworkChange.NetworkAddressChanged -= OnNetworkAddressChanged;
                // Close is started while the worker loop still runs, so any disconnect request it
                // queues can be sent.
                CloseConnection(ConnectionStateChangedReason.DriverDisposed);
                _processCommands = false;

                if (_workerThread != null)
                {
                    // Waits up to 10 seconds while the worker sends unsent commands. Setting the
                    // field to null then lets the loop end.
                    _workerThread.Join(10000);
                    _workerThread = null;
                }
                if (_connectionSettings != null)
                {
                    // After this, received data no longer reaches this instance; any call already
                    // running sees _disposed.
                    _connectionSettings.Connection.DataReceived -= OnIPMessageReceivedEventHandler;
                    _connectionSettings = null;
                }

                if(_commandInterface != null)
                {
                    // The tunnel is disposed last, after the worker has stopped or the wait has
                    // run out.
                    _commandInterface.Dispose();
                    _commandInterface = null;
                }
            }

            // Set inside the lock, so the indication handler either finishes first or sees the
            // flag and returns.
            _disposed = true;
        }

    }
}
