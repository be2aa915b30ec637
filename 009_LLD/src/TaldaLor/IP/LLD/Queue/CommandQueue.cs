using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Messages;
using TaldaLor.IP.Interface.CommonType;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Connection;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.Util;
using TaldaLor.IP.LLD.Queue.State;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;

namespace TaldaLor.IP.LLD.Queue
{
    /// <summary>
    ///  Represents a command queue for sending and receiving commands and messages through an IP network.
    /// </summary>
    internal class CommandQueue : ICommandQueue, IDisposable
    {
        private static readonly LogManagerFactory _log = LogManager.GetLogger<CommandQueue>();

        private ConnectionSettings _connectionSettings;
        private ConcurrentQueue<BaseCommand> _commandQueue;
        private IndicationHandler _indicationHandler;

        private readonly object _dispose;
        private bool _disposed;

        private bool _workerThreadRunning;
        private Thread _workerThread;

        /// <summary>
        ///  Initializes a new instance of the CommandQueue class. This constructor takes a ConnectionSettings object as a parameter.
        /// </summary>
        /// <param name="cs">Is a ConnectionSettings object that is used to set up the IP connection.</param>
        public CommandQueue(ConnectionSettings cs)
        {
            _commandQueue = new ConcurrentQueue<BaseCommand>();
            _dispose = new object();
            _disposed = false;

            _workerThreadRunning = false;
            _workerThread = null;

            //Add network change
            NetworkChange.NetworkAddressChanged += NetworkChange_NetworkAddressChanged;

            // The indication handler shares this queue, so commands it enqueues are sent by this
            // class's worker thread.
            _indicationHandler = new IndicationHandler(cs, _commandQueue, this);

            _connectionSettings = cs;

            // DataReceived is attached before the worker starts. Frames that arrive before Dispose
            // are passed to the indication handler under the _dispose lock.
            _connectionSettings.Connection.DataReceived += connection_DataReceived;

            _workerThread = new Thread(Worker);
            _workerThreadRunning = true;

            _workerThread.Start();
        }

        /// <summary>
        ///  Handles the NetworkAddressChanged event of the NetworkChange class from the System.Net.NetworkInformation namespace. 
        ///  The NetworkChange class provides methods for monitoring and reacting to network changes. 
        /// </summary>
        /// <param name="sender">Is the object that raised the event.</param>
        /// <param name="e">Is an EventArgs object that contains the event data.</param>
        private void NetworkChange_NetworkAddressChanged(object sender, EventArgs e)
        {
            // Only a connected link is checked. Address changes while opening or disconnected are
            // ignored.
            if (_connectionSettings.Connection.State == ConnectionState.CONNECTED)
            {
                // If the local endpoint address is no longer on any LAN adapter, the tunnel cannot
                // be reached any more, so it is closed.
                if (IPHelper.FindLanAddresses().Contains(_connectionSettings.Connection.LocalEndPoint.Address) == false)
                {
                    _log.Info("Network adapter has been changed. Close IP connection!");
                    CloseConnection(ConnectionStateChangedReason.NETWORK_ADAPTER_CHANGED);
                    return;
                }
            }
        }

        /// <summary>
        ///  Starts opening the connection by handing the connection settings to the indication handler
        ///  and switching it to the open connection state.
        /// </summary>
        /// <returns>Returns a DriverResult object.</returns>
        public DriverResult OpenConnection()
        {
            var driverResult = new DriverResult();
            _indicationHandler.ConnectionSettings = _connectionSettings;
            _indicationHandler.ChangeState(new OpenConnectionState());

            return driverResult;
        }

        /// <summary>
        ///  Closes the connection. If the connection is disconnected, the socket is disconnected and a failed
        ///  DriverResult is returned. For a VPN device the socket is disconnected directly, 
        ///  otherwise the indication handler is switched to the disconnect state.
        /// </summary>
        /// <param name="reason">Represents the reason for closing the connection.</param>
        /// <returns>Returns a DriverResult indicating the success or failure of the operation.</returns>
        public DriverResult CloseConnection(ConnectionStateChangedReason reason)
        {
            if (_connectionSettings.Connection.State == ConnectionState.DISCONNECTED)
            {
                var error = "Open connection before remove control tunnel";
                _log.Info(error);
                var result = new DriverResult(false, error);

                // The connection is disconnected even when already disconnected, so its state is
                // reset and a failed result is still returned.
                _connectionSettings.Connection.Disconnect(ConnectionStateChangedReason.SOCKET_EXCEPTION);
                return result;
            }

            else
            {
                // For a VPN device the disconnect-state path is skipped and the socket is dropped
                // directly.
                if (_connectionSettings.DeviceIsVPN == true)
                {
                    _connectionSettings.Connection.Disconnect(ConnectionStateChangedReason.SOCKET_EXCEPTION);
                    return new DriverResult();
                }
 
                _indicationHandler.ChangeState(new DisconnectState());

                return new DriverResult();
            }
        }

        /// <summary>
        ///  Returns the current state of a connection.
        /// </summary>
        /// <value>Returns the state of the connection.</value>
        public ConnectionState State
        {
            get
            {
                return _connectionSettings.Connection.State;
            }
        }

        /// <summary>
        ///  Is a getter method that returns a ConcurrentQueue of BaseCommand objects.
        /// </summary>
        /// <value>Is an instance of the ConcurrentQueue class, which is a thread-safe implementation of the FIFO queue data structure.</value>
        public ConcurrentQueue<BaseCommand> Queue
        {
            get { return _commandQueue; }
        }

        /// <summary>
        ///  Is an event that is triggered when a message is received. 
        ///  It is forwarded to the event of the IndicationHandler.
        /// </summary>
        public event EventHandler<BaseMessage> MessageEvent
        {
            add { _indicationHandler.MessageEvent += value; }
            remove { _indicationHandler.MessageEvent -= value; }
        }

        /// <summary>
        ///  Is an event that is triggered when an IP interface is found. 
        ///  It is forwarded to the event of the IndicationHandler.
        /// </summary>
        public event EventHandler<IPInterfaceSearch> IPInterfaceFoundEvent
        {
            add { _indicationHandler.IPInterfaceFoundEvent += value; }
            remove { _indicationHandler.IPInterfaceFoundEvent -= value; }
        }

        /// <summary>
        ///  Is an event that is triggered when an IP interface description is received. 
        ///  It is forwarded to the event of the IndicationHandler.
        /// </summary>
        public event EventHandler<IPInterfaceDescription> IPInterfaceDescriptionEvent
        {
            add { _indicationHandler.IPInterfaceDescriptionEvent += value; }
            remove { _indicationHandler.IPInterfaceDescriptionEvent -= value; }
        }

        /// <summary>
        ///  Checks if the provided telegram is null or if the connection is disconnected before attempting to send the telegram. 
        ///  It logs any errors that occur and returns a DriverResult object with the result of the operation.
        /// </summary>
        /// <param name="telegram">Represents a telegram that is to be sent. </param>
        /// <returns>Returns a DriverResult. If the telegram is sent successfully, the result of the operation is returned. If there is an error, an error message is logged and a DriverResult with Success set to false is returned.</returns>
        public DriverResult SendTelegram(Telegram telegram)
        {
            if (telegram == null)
            {
                var error = "Can't send telegram to network because telegram doesn't exsit!";
                _log.Error(error);
                return new DriverResult(false, error);
            }
            if (_connectionSettings.Connection.State == ConnectionState.DISCONNECTED)
            {
                var error = "Can't send telegram to network because connection isn't open yet!";
                _log.Error(error);
                return new DriverResult(false, error);
            }

            var result = _indicationHandler.SendTelegram(telegram);

            return result;
        }

        /// <summary>
        ///  Checks if the given IndividualAddress is null and if the current physical address is already set. 
        ///  Otherwise the physical address is set and a DriverResult object is returned. 
        /// </summary>
        /// <param name="physicalAddress">Is an individual address of the KNX device. </param>
        /// <returns>Returns a DriverResult object indicating the success or failure of the operation. </returns>
        public DriverResult SetPhysicalAddress(IndividualAddress physicalAddress)
        {
            if (physicalAddress == null)
            {
                var error = "phyiscal address is null!";
                _log.Error(error);
                return new DriverResult(false, error);
            }
            // Setting an address equal to the current one is reported as success without any call
            // to the handler.
            if (_indicationHandler.PhysicalAddress.Equals(physicalAddress) == true)
            {
                _log.Info("Set already existing physical address for IPInterface KNX interface");
                return new DriverResult();
            }
            else
            {
                _log.Info("Set physical address to {0} for IPInterface KNX interface", physicalAddress);
                _indicationHandler.SetPhysicalAddress(physicalAddress);

                return new DriverResult();
            }
        }

        /// <summary>
        ///  Requests the physical address of the IP interface through the indication handler.
        /// </summary>
        internal void GetPhysicalAddress()
        {
            _log.Info("Request IP interface physical addess");
            _indicationHandler.GetPhysicalAddress();
        }

        /// <summary>
        ///  Is an event handler for the DataReceived event of a connection object. 
        /// </summary>
        /// <param name="sender">Is the object that raised the event. </param>
        /// <param name="e">Is an object that contains the event data.</param>
        private void connection_DataReceived(object sender, IPMessageReceivedEventArgs e)
        {
            _log.Info("Received data from address: {0} to {1} telegram: {2}", e.remoteIpEndPoint, _connectionSettings?.Connection.LocalEndPoint, BitConverter.ToString(e.data));

            // Parsing and state handling run under the same lock as Dispose, so an indication is
            // never handed to a handler that has been disposed and set to null.
            lock (_dispose)
            {
                if (_disposed == true)
                {
                    _log.Info("Don't handle received indication, disposing connection!");
                    return;
                }

                BaseIndication recvKnxNetIpFrame = IndicationParser.TryParse(e.data);

                if (recvKnxNetIpFrame == null)
                {
                    _log.Error("Can't parse indication: {0}", BitConverter.ToString(e.data));
                    return;
                }

                _log.Info("Received indication: {0}", recvKnxNetIpFrame);

                // The current state handles the frame before any request response is sent for it.
                _indicationHandler.CurrentState.HandleIndication(recvKnxNetIpFrame);
                _indicationHandler.SendRequestResponse(recvKnxNetIpFrame);
            }
        }

        /// <summary>
        ///  Is responsible for updating the command queue and sending commands to the connection.
        /// </summary>
        private void Worker()
        {
            _log.Info("Start worker thread");

            // The loop reads the flag without a lock, so after Dispose clears it the worker may
            // run one more pass.
            while (_workerThreadRunning == true)
            {
                UpdateCommandQueue();
                Thread.Sleep(100);
            }

        }
        
        /// <summary>
        ///  Updates the command queue of a network connection. 
        /// </summary>
        private void UpdateCommandQueue()
        {
            if (_commandQueue.IsEmpty == true)
            {
                return;
            }

            // Only the head of the queue is ever handled, so one command waiting for confirmation
            // holds back every command behind it until it is confirmed, resent or dropped. First()
            // reads the head without removing it, which is why the head has to be removed with
            // DequeueCommand later.
            var cmd = _commandQueue.First();

            if (cmd.IsSend == false)
            {
                _log.Debug("Send command {0}!", cmd);

                // A failed send drops the link, but the command is still marked as sent below, so
                // it then follows the same timeout and resend path as a command that went out.
                var sendSuccess = _connectionSettings.Connection.SendData(cmd.CemiFrame, cmd.CemiFrameAsBytes).Success;

                if (sendSuccess == false)
                {
                    _connectionSettings.Connection.Disconnect(ConnectionStateChangedReason.NETWORK_ADAPTER_CHANGED);
                }

                cmd.IsSend = true;
                // Timestamps are kept in milliseconds of UTC ticks, so ConfirmationTimeout is read
                // as milliseconds. For example, a 1000 ms timeout set at 5000 expires once the
                // clock reaches 6000.
                cmd.Timestamp = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;

                if (cmd.Confirmation == true)
                {
                    return;
                }

                _log.Info("Command sent without waiting for response, remove command from queue");
                // Commands that need no confirmation leave the queue right after the first send
                // attempt, even when that attempt failed.
                DequeueCommand(out cmd);

                return;
            }

            // wait for ACK/confirmation
            if (cmd.Confirmation == true)
            {

                // Until the timeout runs out nothing happens here. With the 100 ms worker sleep, a
                // timeout is noticed up to about 100 ms late.
                if ((DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond < cmd.Timestamp + cmd.ConfirmationTimeout))
                {
                    return;
                }
                
                // test frame timeout (timeout retry)
                if (cmd.TestFrameResendRetry < cmd.MaxTestFrameResendRetry)
                {
                    // Each resend restarts the timeout window. The result of the resend is not
                    // checked, so a failing resend only shows up as a further timeout.
                    cmd.PrepareForResend();
                    cmd.Timestamp = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;

                    _connectionSettings.Connection.SendData(cmd.CemiFrame, cmd.CemiFrameAsBytes);
                    
                    return;
                }

                // The command is removed before the link is closed, so the disconnect command that
                // CloseConnection may queue is not blocked behind it.
                DequeueCommand(out cmd);

                //If we don't have done a disconnect and we don't get back response from KNXIpInterface let's close the tunnel 
                if (cmd is DisconnectRequestCommand == true)
                {
                    _log.Info("IP interface still don't sends disconnect response, call connection.disconnect directly!");
                    _connectionSettings.Connection.Disconnect(ConnectionStateChangedReason.KNXNETIP_DISCONNECT_REQUEST);
                }
                else
                {
                    _log.Warn("Command response timeout for: {0}, call connection.disconnect!", cmd);
                    CloseConnection(ConnectionStateChangedReason.KNXNETIP_DISCONNECT_REQUEST);
                }
                return;
            }
            
            //Remove command if we get back response
            _log.Info("Command request response okay, remove command from queue");
            
            // This point is reached only when the command was sent earlier and does not need
            // confirmation any more, which means something has cleared its Confirmation flag since
            // it was sent.
            DequeueCommand(out cmd);
        }

        /// <summary>
        ///  Is used to send a BaseCommand to a ConcurrentQueue. 
        ///  EnqueueCommand checks that the BaseCommand is not null, logs an information message, 
        ///  and then adds the BaseCommand to the queue. It then returns a DriverResult.
        /// </summary>
        /// <param name="command">Is a parameter of type BaseCommand. It is the command that is getting queued.</param>
        /// <returns>Returns a DriverResult. If the command is successfully enqueued, the DriverResult is returned. Otherwise, an exception is thrown.</returns>
        public DriverResult EnqueueCommand(BaseCommand command)
        {
            // A null command throws here, where other methods return a failed DriverResult
            // instead.
            if (command == null)
                throw new ArgumentNullException("BaseCommand is null!");

            _log.Info("Enqueue command data {0} to queue", command.ToString());

            _commandQueue.Enqueue(command);

            return new DriverResult();
        }

        /// <summary>
        ///  Is a private method that is used to remove a command from a queue. 
        ///  It attempts to remove a command from a queue and if it is unsuccessful,
        ///  it logs an error and throws an exception. If the operation is successful, 
        ///  it returns the command that was removed from the queue.
        /// </summary>
        /// <param name="cmd">Is the command that was dequeued from the queue. </param>
        private void DequeueCommand(out BaseCommand cmd)
        {
            // Only the worker thread dequeues, and it checked earlier that the queue is not empty,
            // so a failure here means the queue was changed elsewhere.
            if (_commandQueue.TryDequeue(out cmd) == false)
            {
                _log.Error("Can't dequeue command request!");
                throw new Exception("Can't dequeue command request!");
            }
        }

        /// <summary>
        ///  Disposes of the object and ensures that all connections 
        ///  and resources are closed and freed up. 
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///  Stops the worker thread, closes the connection and releases the event handlers and the indication handler.
        /// </summary>
        /// <param name="disposing">Is true if managed resources should be released.</param>
        private void Dispose(bool disposing)
        {
            _log.Info("Try to dispose knx queue");

            // This check runs before the lock, so two concurrent calls can both get past it; the
            // second one then finds fields already set to null.
            if (_disposed == true)
            {
                return;
            }

            lock (_dispose)
            {
                if (disposing == true)
                {
                    // The worker is told to stop before the connection is closed, so the
                    // disconnect command queued by CloseConnection may never be sent by it.
                    _workerThreadRunning = false;
                    NetworkChange.NetworkAddressChanged -= NetworkChange_NetworkAddressChanged;

                    CloseConnection(ConnectionStateChangedReason.UNSPECIFIED);

                    //3. stop working thread
                    if (_workerThread != null)
                    {
                        // The join waits at most 10 seconds. This lock is held while waiting, so
                        // incoming data blocks until the join finishes.
                        _workerThread.Join(10000);
                        _workerThread = null;
                    }
                    //6. client remove event
                    if (_connectionSettings != null)
                    {
                        //6a. client remove event
                        _connectionSettings.Connection.DataReceived -= connection_DataReceived;
                        _connectionSettings = null;
                    }

                    if (_indicationHandler != null)
                    {
                        _indicationHandler.Dispose();
                        _indicationHandler = null;
                    }
                }
                // Set even when disposing is false, so later data handlers return early.
                _disposed = true;
            }
        }
    }
}
