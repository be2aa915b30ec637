/*
 * Serializes driver requests to a serial KNX interface through a FIFO whose head is the command
 * currently in flight, and turns the bytes coming back into responses and broadcast messages.
 * Public request methods check the operation mode and enqueue a command. A background thread polls
 * every 10 ms, sends the head once, then waits until the receive handler marks it answered or a
 * timeout expires, and only then removes it. The receive handler runs on the connection's
 * DataReceived event under _lock, parses indications and telegrams from the connection's byte
 * queue, and records answers on the head command through its Buffer, IsEnabled and IsExtended
 * properties. Results and unsolicited traffic reach subscribers through MessageEvent.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;

using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Messages;
using TaldaLor.TP.LLD.Commands;
using TaldaLor.TP.LLD.Connection;
using TaldaLor.TP.LLD.Indications;

namespace TaldaLor.TP.LLD
{
    internal partial class CommandQueue : IDisposable
    {
        private static readonly LogManagerFactory logger = LogManager.GetLogger<CommandQueue>();

        #region private variables
        /// <summary>
        /// telegram data to be sent as well as state and product id requests
        /// </summary>
        private ISerialConnection _connection;

        /// <summary>
        /// simple, fast fifo
        /// </summary>
        private ConcurrentQueue<BaseCommand> _commandQueue = new ConcurrentQueue<BaseCommand>();

        /// <summary>
        /// Busmonitor mode blocks most requests and makes the receive handler forward raw bytes
        /// instead of parsing them. ActivateBusmonitorMode sets it and RequestReset sets it back to
        /// Normal, without any locking.
        /// </summary>
        private OperationMode _operationMode = OperationMode.Normal;

        /// <summary>
        /// Serializes the receive handler with Dispose, so no bytes are processed after the
        /// connection has been released. The worker thread and the request methods do not take it.
        /// </summary>
        private object _lock = new object();
        private bool _isDisposed = false;
        /// <summary>
        /// Loop condition for the worker thread; Dispose clears it so that Worker can exit.
        /// </summary>
        private bool _isEnabled = false;
        private Thread _workerThread = null;
        /// <summary>
        /// Backing delegate for MessageEvent. The add and remove accessors replace it atomically,
        /// and DoMessageEvent reads it once per raise.
        /// </summary>
        private EventHandler<BaseMessage> _messageListeners;
        #endregion

        /// <summary>
        /// Subscribes to incoming data and starts the polling worker at once, so the queue is live
        /// before any connection is opened. The thread is a foreground thread and keeps running
        /// until Dispose clears _isEnabled.
        /// </summary>
        public CommandQueue(ISerialConnection connection)
        {
            _connection = connection;
            _connection.DataReceived += connection_DataReceived;

            _isEnabled = true;
            _workerThread = new Thread(Worker);
            _workerThread.Start();
        }

        #region properties
        internal ConnectionState CurrentState => _connection.State;

        internal OperationMode CurrentMode => _operationMode;

        /// <summary>
        /// Exposes the live queue, not a copy; its head is the command being executed.
        /// </summary>
        internal ConcurrentQueue<BaseCommand> PendingCommands => _commandQueue;
        #endregion

        #region public methods
        /// <summary>
        /// The connect result is both returned and announced to subscribers as an
        /// OpenConnectionInitializationFinishedMessage, whether or not it succeeded.
        /// </summary>
        public DriverResult OpenConnection(SerialPortParameters parameters)
        {
            var serialConnectionResult = _connection.Connect(parameters);

            DoMessageEvent(new OpenConnectionInitializationFinishedMessage(serialConnectionResult.Success));

            return serialConnectionResult;
        }

        public DriverResult CloseConnection()
        {
            // Queued commands are not removed here. Once the state reads Disconnected, the worker
            // discards them one per poll.
            return _connection.Disconnect(ConnectionStateChangedReason.UserRequest);
        }

        public DriverResult SendTelegram(Telegram telegram)
        {
            if (telegram == null)
            {
                string missingTelegram = "Missing telegram";
                logger.Error(missingTelegram);
                return new DriverResult(false, missingTelegram);
            }

            // Rejects the telegram up front when the connection is closed or the cable is reported
            // not operational; any other state passes this check.
            if (_connection.State == ConnectionState.Disconnected || _connection.KNXCableState == KNXCableState.NotOperational)
            {
                string notConnectedString = "Connection is closed or KNX cable is not operational.";
                logger.Error(notConnectedString);
                return new DriverResult(false, notConnectedString);
            }

            if (_operationMode == OperationMode.Busmonitor)
            {
                string noNormalModeString = "Action requires normal mode.";
                logger.Error(noNormalModeString);
                return new DriverResult(false, noNormalModeString);
            }

            logger.Debug("Sending telegram: {0}", telegram.ToString());

            // Success here only means the command was queued. A missing confirmation is reported
            // later, as a TelegramFailedMessage when the worker removes the answered head command.
            return EnqueueCommand(new TelegramCommand(telegram, true));
        }

        public DriverResult RequestReset()
        {
            // The mode is set back to Normal before queuing. A reset is therefore accepted even in
            // Busmonitor mode, and it is the only request in this class that leaves that mode.
            _operationMode = OperationMode.Normal;
            return EnqueueCommand(new ResetCommand());
        }

        public DriverResult RequestState()
        {
            if (_operationMode == OperationMode.Busmonitor)
            {
                string wrongOperationA = "Busmonitor-Mode is active. Other modes are locked. Please activate Normal-Mode.";
                logger.Error(wrongOperationA);
                return new DriverResult(false, wrongOperationA);
            }

            return EnqueueCommand(new StateCommand());
        }

        public DriverResult ActivateBusmonitorMode()
        {
            if (_operationMode == OperationMode.Busmonitor)
            {
                string onlyNormalModeString = "Only possible in Normal-Mode.";
                logger.Error(onlyNormalModeString);

                return new DriverResult(false, onlyNormalModeString);
            }

            // The mode flips when the command is queued, not when it is sent. From this moment the
            // receive handler forwards all incoming bytes as BusmonMessage, and every mode-checked
            // request is refused.
            _operationMode = OperationMode.Busmonitor;
            return EnqueueCommand(new ActivateBusmonCommand());
        }

        public DriverResult SetAckInformation(bool registerServices, bool deviceObject, bool propertyValueRead)
        {
            if (_operationMode == OperationMode.Busmonitor)
            {
                string noNormalModeString = "Action requires normal mode.";
                logger.Error(noNormalModeString);
                return new DriverResult(false, noNormalModeString);
            }

            return EnqueueCommand(new AckInformationCommand(registerServices, deviceObject, propertyValueRead));
        }

        public DriverResult RequestProductID()
        {
            if (_operationMode == OperationMode.Busmonitor)
            {
                string noNormalModeString = "Action requires normal mode.";
                logger.Error(noNormalModeString);
                return new DriverResult(false, noNormalModeString);
            }

            return EnqueueCommand(new ProductIDCommand());
        }

        public DriverResult ActivateBusyMode()
        {
            if (_operationMode == OperationMode.Busmonitor)
            {
                string noNormalModeString = "Action requires normal mode.";
                logger.Error(noNormalModeString);
                return new DriverResult(false, noNormalModeString);
            }

            return EnqueueCommand(new ActivateBusyModeCommand());
        }

        public DriverResult ResetBusyMode()
        {
            if (_operationMode == OperationMode.Busmonitor)
            {
                string noNormalModeString = "Action requires normal mode.";
                logger.Error(noNormalModeString);
                return new DriverResult(false, noNormalModeString);
            }

            return EnqueueCommand(new ResetBusyModeCommand());
        }

        public DriverResult SetMaximumRetryCount(int repetitionsLDataFrameRepetition, int repetitionsNCDPRESETAwait)
        {
            if (_operationMode == OperationMode.Busmonitor)
            {
                string noNormalModeString = "Action requires normal mode.";
                logger.Error(noNormalModeString);
                return new DriverResult(false, noNormalModeString);
            }

            // Values greater than 7 are rejected; any other value, for example 7, is passed to
            // MxRstCntCommand unchanged.
            if (repetitionsLDataFrameRepetition > 7)
            {
                string errorString = "The parameter at ActivateMaximumRetryCount must be <= 3";
                logger.Error(errorString);
                return new DriverResult(false, errorString);
            }

            if (repetitionsNCDPRESETAwait > 7)
            {
                string errorString = "The parameter at Activate MaximumRetryCount must be <= 3";
                logger.Error(errorString);
                return new DriverResult(false, errorString);
            }

            return EnqueueCommand(new MxRstCntCommand(repetitionsLDataFrameRepetition, repetitionsNCDPRESETAwait));
        }

        public DriverResult ActivateCRC()
        {
            if (_operationMode == OperationMode.Busmonitor)
            {
                string noNormalModeString = "Action requires normal mode.";
                logger.Error(noNormalModeString);
                return new DriverResult(false, noNormalModeString);
            }

            return EnqueueCommand(new ActivateCRCCommand());
        }

        public DriverResult SetPhysicalAddress(IndividualAddress address)
        {
            if (address == null)
            {
                string missingTargetAddress = "Missing target address";
                logger.Error(missingTargetAddress);
                return new DriverResult(false, missingTargetAddress);
            }

            if (_operationMode == OperationMode.Busmonitor)
            {
                string noNormalModeString = "Action requires normal mode.";
                logger.Error(noNormalModeString);
                return new DriverResult(false, noNormalModeString);
            }

            // The result only reports queuing; SetPhysicalAddressResponseMessage follows once
            // the command has been sent.
            return EnqueueCommand(new SetAddressCommand(address));
        }
        #endregion

        #region internal methods
        /// <summary>
        /// Every request ends here. The command is appended behind any pending ones and is sent
        /// only when it becomes the head, so requests run strictly in call order. A null command
        /// throws ArgumentNullException instead of returning a failed result.
        /// </summary>
        internal DriverResult EnqueueCommand(BaseCommand command)
        {
            DriverResult result = new DriverResult();
            if (command == null)
                throw new ArgumentNullException("command");

            logger.Debug("Enqueuing: {0}", command.ToString());

            _commandQueue.Enqueue(command);

            return result;
        }
        #endregion

        #region event handler
        /// <summary>
        /// Consumes the connection's byte queue until it is empty or a partial frame has to wait
        /// for more bytes. Each pass either parses one indication, decodes one telegram, or drops
        /// one unrecognized byte. Indications that answer the head command mark it finished in
        /// place, leaving its removal and any follow-up message to the worker thread.
        /// </summary>
        private void connection_DataReceived(object sender, EventArgs e)
        {
            logger.Debug("Data has been received!");

            byte data = 0;

            lock (_lock)
            {
                // Events that arrive after Dispose are ignored, which also keeps the handler away
                // from the connection that Dispose sets to null.
                if (_isDisposed)
                {
                    logger.Info("Connection_DataReceived called, but the command queue is already disposed.");
                    return;
                }

                while (_connection.Data.Count > 0)
                {
                    if (_operationMode == OperationMode.Busmonitor)
                    {
                        // The snapshot is forwarded whole, then exactly that many bytes are
                        // dequeued, so bytes that arrive meanwhile remain for the next event.
                        byte[] busmonData = _connection.Data.ToArray();
                        DoMessageEvent(new BusmonMessage(busmonData));

                        for (int i = 0; i < busmonData.Length; i++)
                        {
                            if (_connection.Data.IsEmpty)
                            {
                                logger.Error("Busmonitor data has been removed unexpectedly.");
                                break;
                            }

                            _connection.Data.TryDequeue(out byte busmonByte);
                        }

                        return;  // do not further process as other responses may be woven into stream
                    }

                    logger.Info("Data received: {0}", BitConverter.ToString(_connection.Data.ToArray()));

                    // parse if needed
                    if (Indications.IndicationParser.WaitingForMoreBytes(_connection.Data, _commandQueue.FirstOrDefault()))
                    {
                        // A partial indication for the head command stops processing. The bytes
                        // stay queued, and the next DataReceived event retries with the larger
                        // buffer.
                        break;
                    }

                    // The head command, which may be null, lets the parser read replies in
                    // context. A result of any indication type not handled below falls through to
                    // telegram handling.
                    var message = Indications.IndicationParser.TryParse(_commandQueue.FirstOrDefault(), _connection.Data);
                    if (message != null)
                    {
                        logger.Info("Parsed received message as indication: {0}", message.ToString());

                        if (message is ResetIndication)
                        {
                            // A reset reply finishes the head command successfully. Clearing
                            // IsEnabled ends the worker's wait, and setting IsExtended to true
                            // suppresses the failure message.
                            BaseCommand currentRequest = _commandQueue.First();
                            currentRequest.Buffer = message.Payload;
                            currentRequest.IsEnabled = false;
                            currentRequest.IsExtended = true;
                            continue;
                        }
                        else if (message is DataConfirmIndication)
                        {
                            BaseCommand currentRequest = _commandQueue.First();
                            currentRequest.Buffer = message.Payload;
                            // The confirm flag decides the outcome: when it is false, the worker
                            // raises a TelegramFailedMessage as it removes the command.
                            currentRequest.IsExtended = ((DataConfirmIndication)message).Confirmed;
                            currentRequest.IsEnabled = false;
                            continue;
                        }
                        else if (message is ProductIDIndication)
                        {
                            // Besides completing the head command, the product id is published to
                            // subscribers.
                            BaseCommand currentRequest = _commandQueue.First();
                            currentRequest.Buffer = message.Payload;
                            currentRequest.IsEnabled = false;
                            currentRequest.IsExtended = true;

                            ProductIDIndication indication = message as ProductIDIndication;
                            DoMessageEvent(new ProductIDMessage((int)indication.ProductId));
                            continue;
                        }
                        else if (message is StateIndication)
                        {
                            // State indications can also arrive unsolicited, so the head is
                            // completed only when it really is a StateCommand. The device state is
                            // published either way.
                            BaseCommand currentRequest = _commandQueue.FirstOrDefault();
                            if (currentRequest != null && currentRequest is StateCommand)
                            {
                                currentRequest.Buffer = message.Payload;
                                currentRequest.IsEnabled = false;
                                currentRequest.IsExtended = true;
                            }

                            StateIndication ind = message as StateIndication;
                            DoMessageEvent(new DeviceStateMessage(ind.SlaveCollision, ind.ReceiveError, ind.TransmitterError, ind.ProtocolError, ind.TemperatureWarning));
                            continue;
                        }
                    }

                    // Only a first byte contained in Constants.KeyMaterial starts telegram
                    // decoding.
                    if (IsControlByte())
                    {
                        logger.Debug("Data is indeed a control byte.");

                        if (!TelegramHandler.FullTelegramReceived(_connection.Data))
                        {
                            logger.Info("Data received too small for complete telegram or invalid telegram, will be handled at next invocation.");
                            // An incomplete telegram leaves its bytes queued for a later event
                            // instead of discarding them.
                            break;
                        }

                        var telegram = TelegramHandler.DecodeTelegram(_connection.Data);

                        if (telegram != null)
                        {
                            logger.Info("Extracted telegram from {0} to {1} with data {2}", telegram.SourceAddress, BitConverter.ToString(telegram.DestinationAddress),
                                BitConverter.ToString(telegram.Payload));
                            logger.Debug("Added telegram '{0}' to message Queue.", telegram);

                            HandleTelegram(telegram);
                            continue;
                        }

                        // A failed decode falls through and drops the first byte, so the next pass
                        // retries from the byte after it.
                        logger.Error("Could not convert input stream to telegram.");
                    }

                    // Bytes that are neither a handled indication nor a decodable telegram are
                    // dropped one at a time, so the stream is scanned forward until something
                    // parses.
                    _connection.Data.TryDequeue(out data);
                }
            }

            logger.Info("Telegram buffer status: {0} (0 is empty)", (_connection.Data.Count == 0) ? "empty" : BitConverter.ToString(_connection.Data.ToArray()));
        }

        /// <summary>
        /// Checks whether the first pending byte of the received data is a known control byte.
        /// </summary>
        private bool IsControlByte()
        {
            bool result = false;

            // An empty queue yields false, so the caller never reads past the end.
            if (_connection.Data.Count != 0)
            {
                byte firstByte = _connection.Data.First();
                result = Constants.KeyMaterial.Contains(firstByte);
            }

            return result;
        }

        /// <summary>
        /// Decides whether a decoded telegram answers our own pending telegram request or is bus
        /// traffic to forward. Only the first case completes the head command; every other case
        /// raises a TelegramMessage.
        /// </summary>
        private void HandleTelegram(Telegram t)
        {
            // handling telegram receive request

            if (_commandQueue.IsEmpty)
            {
                logger.Info("Received telegram however not telegram request at queue -> telegram request redo by treating request as received.");

                // send and received, continue
                DoMessageEvent(new TelegramMessage(t, 0));
                return;
            }

            var pendingRequest = _commandQueue.First();

            if (!(pendingRequest is TelegramCommand))
            {
                logger.Info("Received telegram although not telegram request at queue -> telegram request redo by treating request as received.");

                // send and received, continue
                DoMessageEvent(new TelegramMessage(t, 0));
                return;
            }

            // IsEnabled true means the head has been sent and still awaits its answer. Once it has
            // been answered, any further telegram is treated as foreign.
            if (pendingRequest.IsEnabled)
            {
                if (ReceivedSentTelegramBeforeAck(pendingRequest.CurrentTelegram, t))
                {
                    logger.Info("Received KNX telegram does not indicate acknowledge by KNX but it contains the data of the sent request therefore being the acknowledge for our request.");
                    // Copying the sent payload into Buffer and setting IsExtended marks the
                    // request as confirmed, so the worker removes it without a failure message.
                    pendingRequest.Buffer = pendingRequest.Payload;
                    pendingRequest.IsExtended = true;
                    pendingRequest.IsEnabled = false;
                }
                else
                {
                    // send and received, continue
                    logger.Info("Received KNX telegram that has not been initiated by us.");
                    DoMessageEvent(new TelegramMessage(t, 0));
                }
            }
            else
            {
                // found a normal telegram
                logger.Info("Received KNX telegram that has not been initiated by us.");
                DoMessageEvent(new TelegramMessage(t, 0));
            }
        }
        #endregion

        /// <summary>
        /// Raises MessageEvent, if (and only if) there are any subscribers.
        /// </summary>
        /// <param name="message">Message to inform subscribers about.</param>
        private void DoMessageEvent(BaseMessage message)
        {
            // Copying the delegate first means a concurrent unsubscribe cannot set the field to
            // null between the check and the call.
            EventHandler<BaseMessage> handler = _messageListeners;

            // Event will be null if there are no subscribers
            if (handler != null)
            {
                // Use the () operator to raise the event.
                handler(this, message);
            }
        }

        #region event handling for lld driver
        /// <summary>
        /// LLD Events
        /// </summary>
        public event EventHandler<BaseMessage> MessageEvent
        {
            // Lock-free subscribe. It builds a combined delegate from a snapshot and installs it
            // only if the field still holds that snapshot, retrying with the newer value whenever
            // another thread changed it first. Delegates are immutable, so a raise already in
            // progress keeps its own list.
            add
            {
                EventHandler<BaseMessage> previousHandler;
                EventHandler<BaseMessage> currentHandlers = _messageListeners;
                do
                {
                    previousHandler = currentHandlers;
                    EventHandler<BaseMessage> nextHandler = (EventHandler<BaseMessage>)Delegate.Combine(previousHandler, value);
                    currentHandlers = Interlocked.CompareExchange(ref _messageListeners, nextHandler, previousHandler);
                }
                while (!ReferenceEquals(previousHandler, currentHandlers));
            }

            // Uses the same compare-and-swap retry as add, with Delegate.Remove. Removing a
            // handler that is not subscribed leaves the list unchanged.
            remove
            {
                EventHandler<BaseMessage> previousHandler;
                EventHandler<BaseMessage> currentHandlers = _messageListeners;
                do
                {
                    previousHandler = currentHandlers;
                    EventHandler<BaseMessage> nextHandler = (EventHandler<BaseMessage>)Delegate.Remove(previousHandler, value);
                    currentHandlers = Interlocked.CompareExchange(ref _messageListeners, nextHandler, previousHandler);
                }
                while (!ReferenceEquals(previousHandler, currentHandlers));
            }
        }
        #endregion

        #region worker thread
        /// <summary>
        /// Polls instead of waiting on a signal, so each command advances at most one step per 10
        /// ms pass. A command that needs no reply is sent and removed in the same pass, while one
        /// that waits is checked again on later passes.
        /// </summary>
        private void Worker()
        {
            logger.Info("Worker thread running.");
            while (_isEnabled)
            {
                Thread.Sleep(10);

                UpdateCommandQueue();
            }
        }

        /// <summary>
        /// Works throug list of commands.
        /// </summary>
        private void UpdateCommandQueue()
        {
            if (_commandQueue.IsEmpty)
            {
                return;
            }

            // While the connection is disconnected, the return inside the loop means only one
            // queued command is discarded per pass. A queue of three is therefore emptied over
            // three passes, about 30 ms.
            if (_connection.State == ConnectionState.Disconnected)
            {
                // remove queued task
                while (_commandQueue.IsEmpty == false)
                {
                    BaseCommand command = null;
                    DequeueCommand(out command);

                    logger.Info("Discarding {0} as connection is closed.", command.ToString());

                    return;    // next round
                }
            }

            // The head stays in the queue while it runs. Only DequeueCommand, called on this
            // thread, removes it.
            BaseCommand currentCommand = _commandQueue.First();

            if (currentCommand.IsPending == false)
            {
                logger.Info("Command {0} now in Execution.", BitConverter.ToString(currentCommand.Payload));

                byte[] request = currentCommand.WrapCommand();

                var sent = _connection.SendData(request);  // send the data and check whether it has been received
                // For address commands, the response message carries the outcome of SendData
                // itself together with the requested address.
                if (currentCommand is SetAddressCommand setAddress)
                    DoMessageEvent(new SetPhysicalAddressResponseMessage(sent.Success, setAddress.address));

                // Marking the command pending keeps it from being sent again on later passes. The
                // timestamp counts milliseconds since DateTime.MinValue and starts the timeout.
                currentCommand.IsPending = true;
                currentCommand.Timestamp = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;   // get rid of nanoseconds

                // A command still flagged IsEnabled after sending expects an answer from the
                // receive handler. Otherwise it is complete once sent and is removed right away.
                if (currentCommand.IsEnabled)
                {
                    // wait for the confirmation
                    return;
                }

                logger.Info("Command down for execution.");

                DequeueCommand(out currentCommand);
            }
            else
            {
                if (currentCommand.IsEnabled)
                {
                    long now = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
                    // Times out once now reaches Timestamp plus Constants.Ticks. For a command
                    // sent at 5000 ms and a limit of L ms, the first pass at or after 5000 + L
                    // drops it.
                    bool timeoutReached = !(now < currentCommand.Timestamp + Constants.Ticks);

                    if (timeoutReached)
                    {
                        logger.Warn("To many retries.");

                        DequeueCommand(out currentCommand);

                        // A timeout is treated as an unresponsive cable and the connection is
                        // dropped. Later passes then discard the rest of the queue.
                        _connection.Disconnect(ConnectionStateChangedReason.KNXCableNotResponding);
                    }
                }
                else
                {
                    // IsExtended false on an answered command means it was not confirmed.
                    // Subscribers get a TelegramFailedMessage built from CurrentTelegram before
                    // the command is removed.
                    if (currentCommand.IsExtended == false)
                    {
                        logger.Warn("Request telegram not yet sent with c-flag.");
                        DoMessageEvent(new TelegramFailedMessage(currentCommand.CurrentTelegram));
                    }

                    // Terminate current task
                    logger.Info("Command execution done.");
                    DequeueCommand(out currentCommand);
                }
            }
        }

        /// <summary>
        /// Throws instead of returning false when nothing can be removed. Callers invoke it only
        /// after seeing a head on this same thread.
        /// </summary>
        private void DequeueCommand(out BaseCommand command)
        {
            if (_commandQueue.TryDequeue(out command) == false)
            {
                logger.Error("Could not dequeue element from concurrent queue.");
                throw new Exception("Could not dequeue element from concurrent queue.");
            }
        }
        #endregion
        #region IDisposable Members
        /// <summary>
        /// Public method required by the <see cref="IDisposable"/> interface. This method works
        /// by calling the <see cref="Dispose(bool)"/> method, and passing in a value of <c>true</c>.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Stops the worker thread and releases the connection.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> if the <see cref="Dispose()"/> method has been called by user code.
        /// </param>
        private void Dispose(bool disposing)
        {
            logger.Info("Disposing command queue.");

            // Don't dispose more than once
            if (_isDisposed)
            {
                return;
            }

            lock (_lock)
            {
                // When disposing is false, only the disposed flag is set; the thread and the
                // subscription are left as they are.
                if (disposing)
                {
                    // Clearing _isEnabled first lets Worker leave its loop. Join waits up to 10
                    // seconds and carries on even if the thread has not ended.
                    _isEnabled = false;
                    _workerThread.Join(10000);
                    _workerThread = null;

                    // Unsubscribing and nulling the connection inside _lock means a running
                    // receive handler finishes first. Handlers still waiting on the lock then see
                    // _isDisposed and return.
                    _connection.DataReceived -= connection_DataReceived;
                    _connection = null;
                }

                _isDisposed = true;
            }
        }
        #endregion
    }
}
