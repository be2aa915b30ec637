using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Messages;
using TaldaLor.TP.LLD.Connection;

namespace TaldaLor.TP.LLD
{
    /// <summary>
    /// Represents the low level driver for the twisted pair (TP) KNX bus.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public class TPLowLevelDriver : ITPLowLevelDriver
    {
        private static readonly LogManagerFactory logger = LogManager.GetLogger<TPLowLevelDriver>();

        internal ISerialConnection serialConnection;
        internal CommandQueue commandQueue;

        private bool isDisposed;

        /// <summary>
        /// Number of messages waiting to be sent
        /// </summary>
        public int NumberOfMessagesWaitingToBeSent => commandQueue.PendingCommands.Count;

        /// <summary>
        /// Creates an instance of <see cref="TPLowLevelDriver"/>.
        /// </summary>
        public TPLowLevelDriver()
            : this(System.Reflection.Assembly.GetEntryAssembly())
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="TPLowLevelDriver"/>.
        /// </summary>
        public TPLowLevelDriver(Assembly entryAssembly)
        {
            // Every member that uses these fields requires one of the Initialize methods to run
            // first. Until then they are null, and so is NumberOfMessagesWaitingToBeSent's source.
            serialConnection = null;
            commandQueue = null;
            isDisposed = false;
        }

        /// <summary>
        /// Initializes the driver.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public DriverResult Initialize()
        {
            logger.Info(ResourceStrings.GetString(38187));
            // The port is created without settings; OpenConnection supplies them later through
            // SerialPortParameters. The queue must be built last, because it needs the connection.
            var serialPort = new SerialPort();
            logger.Info(ResourceStrings.GetString(38385));
            serialConnection = new SerialPortConnection(serialPort);
            logger.Info(ResourceStrings.GetString(38327));
            commandQueue = new CommandQueue(serialConnection);

            return new DriverResult();
        }

        /// <summary>
        /// This overload takes ready-made collaborators, for example substitutes in tests. Both
        /// must be non-null, and nothing is opened or logged here.
        /// </summary>
        internal DriverResult Initialize(ISerialConnection serialConnection, CommandQueue commandQueue)
        {
            if ((serialConnection == null) || (commandQueue == null))
            {
                throw new ArgumentNullException();
            }

            this.serialConnection = serialConnection;
            this.commandQueue = commandQueue;

            return new DriverResult();
        }

        /// <summary>
        /// Open a connection to the TP knx bus interface.
        /// </summary>
        /// <param name="parameters">Parameters needed to open given serial interface</param>
        public DriverResult OpenConnection(SerialPortParameters parameters)
        {
            return commandQueue.OpenConnection(parameters);
        }

        /// <summary>
        /// Close an opened connection to the TP knx bus interface.
        /// </summary>
        public DriverResult CloseConnection()
        {
            // Only the closed state is rejected here; any other state, including a half-open one,
            // goes to the command queue. Calling this before Initialize throws, since
            // serialConnection is still null.
            if (serialConnection.State == ConnectionState.Disconnected)
            {
                string message = "Connection can't be closed as it is already closed.";
                logger.Info(message);
                return new DriverResult(false, message);
            }
            else
            {
                return commandQueue.CloseConnection();
            }
        }

        /// <summary>
        /// Gets the state of the driver.
        /// </summary>
        public ConnectionState State
        {
            get
            {
                // The state is read from the command queue, not the serial connection. It can
                // therefore differ from the connection state that CloseConnection checks.
                return commandQueue.CurrentState;
            }
        }

        /// <summary>
        /// Represents the event which will raised each time an indication is received on the bus.
        /// </summary>
        public event EventHandler<BaseMessage> MessageEvent
        {
            // One handler is attached to two sources: bus messages from the command queue and
            // state changes from the serial connection. Subscribers must therefore handle both
            // kinds of BaseMessage. Both objects exist only after Initialize and until Dispose;
            // outside that time nothing is attached or removed.
            add
            {
                if (commandQueue != null) commandQueue.MessageEvent += value;
                if (serialConnection != null) serialConnection.ConnectionStateChanged += value;
            }
            remove
            {
                // Removal mirrors add, so a handler added once leaves both sources together.
                if (commandQueue != null) commandQueue.MessageEvent -= value;
                if (serialConnection != null) serialConnection.ConnectionStateChanged -= value;
            }
        }

        /// <summary>
        /// Sends the given telegram.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public DriverResult SendTelegram(Telegram telegram)
        {
            // A null telegram is reported as a failed result instead of an exception, in keeping
            // with the other DriverResult methods.
            if (telegram == null)
            {
                string message = "The given telegram is invalid.";
                logger.Error(message);
                return new DriverResult(false, message);
            }
            return commandQueue.SendTelegram(telegram);
        }

        /// <summary>
        /// Requests a reset, the reset result must then read using <see cref="RequestState"/>.
        /// </summary>
        public DriverResult RequestReset()
        {
            return commandQueue.RequestReset();
        }

        /// <summary>
        /// Requests the status of the TP knx bus interface.
        /// Also used determine the response.
        /// </summary>
        public DriverResult RequestState()
        {
            return commandQueue.RequestState();
        }

        /// <summary>
        /// Enables the busmonitor mode.
        /// </summary>
        public DriverResult ActivateBusmonitorMode()
        {
            return commandQueue.ActivateBusmonitorMode();
        }

        /// <summary>
        /// Sets the ACK information for <see cref="MessageType.L_DATA_Indication"/>
        /// </summary>
        public DriverResult SetAckInformation(bool nack, bool busy, bool addressed)
        {
            return commandQueue.SetAckInformation(nack, busy, addressed);
        }

        /// <summary>
        /// Requests the product id of the TP knx bus interface.
        /// </summary>
        public DriverResult RequestProductID()
        {
            return commandQueue.RequestProductID();
        }

        /// <summary>
        /// Sets the interface in busy state, where only internal frames(EMI) are accepted.
        /// </summary>
        public DriverResult ActivateBusyMode()
        {
            return commandQueue.ActivateBusyMode();
        }

        /// <summary>
        /// Resets the busy state.
        /// </summary>
        public DriverResult ResetBusyMode()
        {
            return commandQueue.ResetBusyMode();
        }

        /// <summary>
        /// Updates the maximum retry count to the interface.
        /// </summary>
        public DriverResult SetMaximumRetryCount(int busyCount, int nackCount)
        {
            return commandQueue.SetMaximumRetryCount(busyCount, nackCount);
        }

        /// <summary>
        /// Activate the CRC calculation for the data responses.
        /// </summary>
        public DriverResult ActivateCRC()
        {
            return commandQueue.ActivateCRC();
        }

        /// <summary>
        /// Sets the physical address to the knx bus interface.
        /// </summary>
        public DriverResult SetPhysicalAddress(IndividualAddress address)
        {
            return commandQueue.SetPhysicalAddress(address);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            logger.Info(ResourceStrings.GetString(37918));

            // A second Dispose call returns here without touching the fields, which are already
            // null by then. The log line above still runs on every call.
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // managed objects
                if (commandQueue != null)
                {
                    // The queue is disposed before the connection it was built on. That way
                    // nothing queued can still write to a port that is already disconnected.
                    commandQueue.Dispose();
                    commandQueue = null;
                }

                if (serialConnection != null)
                {
                    // Disconnect runs before Dispose, so ConnectionStateChanged can still reach
                    // subscribers, with DriverDisposed as the reason.
                    serialConnection.Disconnect((ConnectionStateChangedReason.DriverDisposed));
                    serialConnection.Dispose();
                    serialConnection = null;
                }
            }

            // This is set even when disposing is false. Only the public Dispose calls this method,
            // and no finalizer is declared, so in practice it always runs with true.
            isDisposed = true;
        }
    }
}
