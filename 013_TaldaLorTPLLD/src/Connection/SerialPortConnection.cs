/*
 * Wraps an ISerialPort as a connection. Connect applies the port settings, opens the port and
 * starts a background thread that polls it, moves each available byte into the shared Data queue
 * and raises DataReceived. SendData writes under the same lock that guards reading and closing.
 * State is set by OpenPort, ClosePort and read failures, and state changes are reported through
 * ConnectionStateChanged as a message carrying State, KNXCableState and a reason. SendData
 * succeeds only after a successful Connect. Disconnect and Dispose stop the reader by clearing
 * isMonitoring.
 */
namespace TaldaLor.TP.LLD.Connection
{
    using System;
    using System.Collections.Concurrent;
    using System.IO.Ports;
    using System.Threading;

    using TaldaLor.Common.Utils.CommonLogging;
    using TaldaLor.Interface.Connection;
    using TaldaLor.Interface.Driver;
    using TaldaLor.Interface.Messages;

    internal class SerialPortConnection : ISerialConnection
    {
        /// <summary>Longest APDU of a TP standard frame (its length field has four bits).</summary>
        internal const int MAX_APDU_LENGTH_DL = 15;

        #region Fields

        /// <summary>
        /// One logger shared by every instance.
        /// </summary>
        private static readonly LogManagerFactory log = LogManager.GetLogger<SerialPortConnection>();

        private bool disposed = false;

        /// <summary>
        /// Loop flag read by the reader thread; clearing it lets ReadSerialPort and ReadData leave
        /// their loops.
        /// </summary>
        private bool isMonitoring = false;

        /// <summary>
        /// Serializes SendData writes, the reader's draining of the port and ClosePort, so none of
        /// them runs in the middle of another.
        /// </summary>
        private object lockPort;

        /// <summary>
        /// The reader thread created by Connect; Dispose waits briefly for it and then drops the
        /// reference.
        /// </summary>
        private Thread serialPortThread;

        private ISerialPort serialPort;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Configures timeouts and subscribes to port errors, but does not open the port; it starts
        /// Disconnected with the cable assumed plugged in.
        /// </summary>
        public SerialPortConnection(ISerialPort serialPort)
        {
            this.disposed = false;
            this.isMonitoring = false;
            this.lockPort = new object();
            this.serialPortThread = null;
            this.serialPort = null;

            this.serialPort = serialPort;
            this.serialPort.ReadTimeout = DataTables.GetInt(20);
            this.serialPort.WriteTimeout = DataTables.GetInt(20);
            this.serialPort.ErrorReceived += this.serialPort_ErrorReceived;

            this.State = ConnectionState.Disconnected;
            this.KNXCableState = KNXCableState.PlugIn;
            // Created once and never cleared here; consumers dequeue what the reader enqueues.
            this.Data = new ConcurrentQueue<byte>();

            log.Info(ResourceStrings.GetString(39938));
        }

        #endregion Constructors

        #region Properties

        public ConnectionState State { get; internal set; }

        public KNXCableState KNXCableState { get; set; }

        /// <summary>Occurs when [connection state changed].</summary>
        public event EventHandler<BaseMessage> ConnectionStateChanged;

        public ConcurrentQueue<byte> Data { get; private set; }

        /// <summary>Occurs when [data received].</summary>
        public event EventHandler DataReceived;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Fails with a result instead of throwing when ValidateConnection rejects the port; an
        /// exception from Write itself is not caught here.
        /// </summary>
        public DriverResult SendData(byte[] data)
        {
            DriverResult driverResult = null;
            lock (this.lockPort)
            {
                if (!this.ValidateConnection())
                {
                    string message = "Send failed - KNXnet/IP bus is not connected!";
                    log.Error(message);
                    driverResult = new DriverResult(false, message);
                    return driverResult;
                }

                log.Debug("Send data: " + BitConverter.ToString(data));
                this.serialPort.Write(data, 0, data.Length);
                driverResult = new DriverResult();
                return driverResult;
            }
        }

        /// <summary>
        /// Changes only the cable state, not State, and always reports success after raising a
        /// PlugChanged notification.
        /// </summary>
        public DriverResult KnxCableStateChanged(bool isPlugged)
        {
            this.KNXCableState = isPlugged ? KNXCableState.PlugIn : KNXCableState.NotOperational;

            DriverResult driverResult = null;

            this.DoConnectionStateChanged(ConnectionStateChangedReason.PlugChanged);

            driverResult = new DriverResult();
            return driverResult;
        }

        /// <summary>
        /// A null argument throws; an already open port yields a failed result and its settings are
        /// left untouched.
        /// </summary>
        public DriverResult Connect(SerialPortParameters serialPortParameters)
        {
            DriverResult result = null;

            if (serialPortParameters == null)
                throw new ArgumentNullException("serialPortParameters");

            if (this.serialPort.IsOpen)
            {
                var message = "Serial port is already open.";
                result = new DriverResult(false, message);
                log.Warn(message);
                return result;
            }

            this.serialPort.PortName = serialPortParameters.PortName;
            this.serialPort.BaudRate = serialPortParameters.BaudRate;
            this.serialPort.DataBits = serialPortParameters.DataBits;
            this.serialPort.StopBits = serialPortParameters.StopBits;
            this.serialPort.Parity = serialPortParameters.Parity;

            // On failure OpenPort has already set Disconnected and raised DriverError, so the
            // result is returned as is.
            result = this.OpenPort();

            if (result.Success == false)
                return result;

            log.Info("Comport: {0} Baudrate: {1} Databits: {2} Stopbits: {3} Parity: {4}", this.serialPort.PortName, this.serialPort.BaudRate, this.serialPort.DataBits, this.serialPort.StopBits, this.serialPort.Parity);

            // A reader left from an earlier connection is stopped and joined before a new one starts.
            if (this.serialPortThread != null && this.serialPortThread != Thread.CurrentThread)
            {
                // Clearing the flag lets the old loop finish its current pass and sleep before
                // exiting; Join then waits without a time limit. The current-thread check avoids
                // joining itself, which would never return.
                this.isMonitoring = false;
                this.serialPortThread.Join();
            }

            this.serialPortThread = new Thread(this.ReadSerialPort);

            // The flag must be true before Start, or the new loop would exit at once. Subscribers
            // see State Connected before the thread runs.
            this.isMonitoring = true;
            this.DoConnectionStateChanged(ConnectionStateChangedReason.UserRequest);

            this.serialPortThread.Start();

            this.serialPortThread.Name = "serialPort Read Thread";
            return new DriverResult();
        }

        /// <summary>
        /// The flag is cleared whether or not closing worked. A failed close returns without a
        /// further event, since ClosePort already raised DriverError. A port that was already
        /// closed counts as success and still raises the given reason.
        /// </summary>
        public DriverResult Disconnect(ConnectionStateChangedReason reason)
        {
            DriverResult resultSerialPortClose = this.ClosePort();

            log.Info(ResourceStrings.GetString(40660) + reason.ToString());

            var success = resultSerialPortClose.Success;

            this.isMonitoring = false;

            if (success == false)
                return resultSerialPortClose;

            this.DoConnectionStateChanged(reason);

            DriverResult result = new DriverResult();

            return result;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The log line runs on every call; the disposed flag makes later calls do nothing else.
        /// Join(500) waits at most half a second, and the thread reference is dropped even if it is
        /// still running. The port is closed, unhooked and disposed, and then set to null, so
        /// ValidateConnection returns false afterwards.
        /// </summary>
        private void Dispose(bool disposing)
        {
            log.Info("Dispose.");

            if (this.disposed)
                return;

            if (disposing)
            {
                this.isMonitoring = false;

                if (serialPortThread != null)
                {
                    this.serialPortThread.Join(500);
                }

                this.serialPortThread = null;

                var isOpen = serialPort.IsOpen;

                if (isOpen)
                    this.ClosePort();

                this.serialPort.ErrorReceived -= this.serialPort_ErrorReceived;

                serialPort.Dispose();
                this.serialPort = null;
            }

            this.disposed = true;
        }

        #region SerialPort functions

        #region Register/Unregister events

        /// <summary>
        /// Closing first sets State to Disconnected, so handlers of the DriverError notification
        /// see that state. The reader thread keeps polling, but ReadData returns early while State
        /// is Disconnected.
        /// </summary>
        private void serialPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            this.ClosePort();
            log.Info<SerialError>("Port error: {0}", e.EventType);
            this.DoConnectionStateChanged(ConnectionStateChangedReason.DriverError);
        }

        #endregion Register/Unregister events

        #region Raise Events

        private void DoDataReceived()
        {
            // Copying the delegate keeps it from becoming null between the check and the call if a
            // handler unsubscribes; the event arguments passed are null.
            var handler = this.DataReceived;

            if (handler == null)
                return;

            handler(this, null);
        }

        private void DoConnectionStateChanged(ConnectionStateChangedReason reason)
        {
            var handler = this.ConnectionStateChanged;

            if (handler == null)
                return;

            // The message captures State and KNXCableState at the moment it is raised; with no
            // subscribers no message is built.
            var message = new ConnectionStateMessage(this.State, this.KNXCableState, reason);
            handler(this, message);
        }

        #endregion Raise Events

        #region private Methods

        private bool ValidateConnection()
        {
            // Sending and reading need all three: a port object, an open port and State Connected.
            if (serialPort == null)
                return false;

            if (serialPort.IsOpen == false)
                return false;

            return (this.State == ConnectionState.Connected);
        }

        /// <summary>Opens the port.</summary>
        private DriverResult OpenPort()
        {
            DriverResult result = null;

            // An already open port counts as success and marks the connection Connected.
            if (serialPort.IsOpen)
            {
                string message = string.Format("COM port {0} is already open.", this.serialPort.PortName);
                log.Info(message);
                this.State = ConnectionState.Connected;
                result = new DriverResult(true, message);
                return result;
            }

            try
            {
                serialPort.Open();
                this.State = ConnectionState.Connected;
                result = new DriverResult();
            }
            catch (Exception ex)
            {
                log.Info(ex.Message);
                // Failure is reported here through DriverError, so callers only need to pass the
                // result on.
                this.State = ConnectionState.Disconnected;

                string message = "Connection failed!";
                this.DoConnectionStateChanged(ConnectionStateChangedReason.DriverError);
                result = new DriverResult(ex, message);
                log.Info(message);
            }

            return result;
        }

        /// <summary>Closes the port.</summary>
        private DriverResult ClosePort()
        {
            DriverResult result = null;

            lock (this.lockPort)
            {
                // A port that is already closed is a success that still forces State to
                // Disconnected.
                if (serialPort.IsOpen == false)
                {
                    string message = "Port already closed.";
                    this.State = ConnectionState.Disconnected;
                    result = new DriverResult(true, message);
                    log.Info(message);
                    return result;
                }

                try
                {
                    serialPort.Close();
                    this.State = ConnectionState.Disconnected;
                    result = new DriverResult();
                }
                catch (Exception ex)
                {
                    var message = "Disconnection failed!";
                    log.Error(message, ex);
                    // Even a failed close leaves State Disconnected before DriverError is raised.
                    this.State = ConnectionState.Disconnected;
                    this.DoConnectionStateChanged(ConnectionStateChangedReason.DriverError);
                    result = new DriverResult(ex, message);
                }
            }

            return result;
        }

        /// <summary>Reads the port.</summary>
        private void ReadSerialPort()
        {
            // Runs on the reader thread, calling ReadData and then sleeping 5 ms for as long as
            // monitoring is on.
            log.Info("Start serial port monitoring");
            while (isMonitoring)
            {
                this.ReadData();

                Thread.Sleep(5);
            }
        }

        /// <summary>
        /// The inner loop makes at most one pass, since every path returns. It skips when the
        /// connection is invalid or nothing is waiting, and otherwise drains the port under the
        /// lock until BytesToRead is zero. For example, 3 waiting bytes give three ReadByte calls,
        /// three Enqueue calls and one DataReceived.
        /// </summary>
        private void ReadData()
        {
            try
            {
                while (this.isMonitoring)
                {
                    if (this.ValidateConnection() == false)
                        return;

                    if (serialPort.IsOpen == false)
                        return;

                    if (serialPort.BytesToRead == 0)
                        return;

                    lock (lockPort)
                    {
                        while (this.serialPort.BytesToRead > 0)
                        {
                            var readByte = (byte)this.serialPort.ReadByte();
                            this.Data.Enqueue(readByte);
                        }
                    }

                    // Logs the whole queue, including bytes that consumers have not yet dequeued,
                    // not just this batch.
                    log.Info("Data received: {0}", BitConverter.ToString(this.Data.ToArray()));

                    DoDataReceived();

                    return;
                }
            }
            catch (Exception ex)
            {
                // DriverError is raised before State is set to Disconnected, so that message
                // carries the earlier State. After this, later passes return at ValidateConnection
                // until monitoring stops.
                log.Error("Read Data failed!", ex);
                this.DoConnectionStateChanged(ConnectionStateChangedReason.DriverError);
                this.State = ConnectionState.Disconnected;
            }
        }

        #endregion private Methods

        #endregion SerialPort functions

        #endregion Methods
    }
}
