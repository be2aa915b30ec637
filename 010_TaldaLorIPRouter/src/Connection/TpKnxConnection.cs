/*
 * Couples the router to a twisted-pair low-level driver: opening initializes the driver, applies
 * the configured serial parameters with a chosen baud rate, subscribes to its messages and sets
 * the individual address. An open at 19200 baud starts a one-shot timer, and while that window is
 * open a Disconnected report from the driver is swallowed and the port is reopened once at 9600
 * baud. Driver connection-state messages become KnxConnectionStateChanged events, and other driver
 * messages are passed on through MessageEvent. Sending fills an all-zero source address with the
 * router's own address and counts each telegram handed to the driver.
 */
namespace TaldaLor.IP.Router.Connection
{
    using System;
    using System.Threading;

    using TaldaLor.Common.Utils.CommonLogging;
    using TaldaLor.Interface.Driver;
    using TaldaLor.Interface.Messages;
    using TaldaLor.IP.Router.Common.Model;
    using TaldaLor.TP.LLD;
    using TaldaLor.TP.LLD.Connection;

    // Coupler to wrap the different protocol and connection implementations
    internal class TpKnxConnection : IKnxConnection, IDisposable
    {
        /// <summary>
        /// First baud rate tried; only an open at this rate arms the fallback window.
        /// </summary>
        private const int DEFAULT_BAUD_RATE = 19200;
        /// <summary>
        /// Rate for the single fallback reopen after a Disconnected report during the window.
        /// </summary>
        private const int RETRY_BAUD_RATE = 9600;

        private static readonly LogManagerFactory log = LogManager.GetLogger<TpKnxConnection>();

        /// <summary>
        /// Serializes replacing retryPeriodTimer so two starts cannot leave two live timers.
        /// </summary>
        private readonly object retryPeriodTimerLock = new object();

        private Timer retryPeriodTimer;
        /// <summary>
        /// Set by a 19200 open and cleared when the timer fires or when a Disconnected report
        /// triggers the fallback.
        /// </summary>
        private bool isConnecting;

        private TPLowLevelDriver tpDriver;
        private bool disposed = false;

        internal TpKnxConnection()
        {
            this.tpDriver = new TPLowLevelDriver();

            this.State = new ConnectionState();
        }

        public event EventHandler<BaseMessage> MessageEvent;

        public event EventHandler<ConnectionState> KnxConnectionStateChanged;

        public ConnectionState State { get; private set; }

        public uint NumberOfMessagesSent { get; private set; }

        public ushort NumberOfLostMessages { get; private set; }

        public IndividualAddress PhysicalAddress { get; private set; }

        public ushort MaxApduLength
        {
            get { return (ushort)SerialPortConnection.MAX_APDU_LENGTH_DL; }
        }

        public DriverResult OpenConnection()
        {
            return this.OpenConnection(DEFAULT_BAUD_RATE);
        }

        /// <summary>
        /// Also used for the 9600 fallback, so every step here must tolerate running again on the
        /// same driver.
        /// </summary>
        private DriverResult OpenConnection(int baudRate)
        {
            SerialPortParameters portParameters = default(SerialPortParameters);

            this.tpDriver.Initialize();

            portParameters = IPRouterHelper.GetSerialPortParameters();
            log.Info("trying to connect to bus on serial port {0} with baud rate {1} seconds...", IPRouterHelper.GetSerialPortParameters());
            // The requested rate overrides whatever rate the configured parameters carry.
            portParameters.BaudRate = baudRate;

            // Removing before adding keeps exactly one subscription when the fallback reopens the
            // connection.
            this.tpDriver.MessageEvent -= this.tpDriver_MessageEvent;
            this.tpDriver.MessageEvent += this.tpDriver_MessageEvent;

            var result = this.tpDriver.OpenConnection(portParameters);

            // Starts from the configured address; a PhysicalAddressFromDeviceMessage can replace
            // it later.
            this.PhysicalAddress = IPRouterHelper.IPRouterSettings.IndividualAddress;
            this.tpDriver.SetPhysicalAddress(IPRouterHelper.IPRouterSettings.IndividualAddress);

            // A 9600 open does not re-arm the window, so 19200, Disconnected, 9600, Disconnected
            // ends with the second Disconnected being reported.
            if (baudRate == DEFAULT_BAUD_RATE)
            {
                this.isConnecting = true;

                this.StartReconnectTimer();
            }

            return result;
        }

        private void StartReconnectTimer()
        {
            lock (this.retryPeriodTimerLock)
            {
                if (this.retryPeriodTimer != null)
                {
                    this.retryPeriodTimer.Dispose();
                    this.retryPeriodTimer = null;
                }

                // Timer auf die konfigurierte Periode setzen
                this.retryPeriodTimer = new Timer(this.OnReconnectTimer, null, IPRouterHelper.GetSerialPortParameters().ReconnectionPeriode * 1000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// After this, Disconnected reports reach State and subscribers normally.
        /// </summary>
        private void OnReconnectTimer(object state)
        {
            this.isConnecting = false;
        }

        public DriverResult SendMessage(Telegram telegram, bool dontChangeSourceAddress = false)
        {
            log.Info("SendMessage({0}, {1}, {2})", telegram.SourceAddress, BitConverter.ToString(telegram.DestinationAddress), BitConverter.ToString(telegram.Payload));

            // When the driver is not connected, a failed result is returned and nothing is sent or
            // counted.
            if (this.tpDriver.State != TaldaLor.Interface.Connection.ConnectionState.Connected)
            {
                log.Info("SendMessage({0}, {1}, {2})", telegram.SourceAddress, BitConverter.ToString(telegram.DestinationAddress), BitConverter.ToString(telegram.Payload));

                return new DriverResult(false, string.Format("SendMessage({0}, {1}, {2})", telegram.SourceAddress, BitConverter.ToString(telegram.DestinationAddress), BitConverter.ToString(telegram.Payload)));
            }

            // The substitution is skipped when the caller asks to keep the source address, or when
            // any part of the address is nonzero.
            if (!dontChangeSourceAddress)
            {
                if (telegram.SourceAddress.Area == default(byte) && telegram.SourceAddress.Line == default(byte) && telegram.SourceAddress.DeviceAddress == default(byte))
                {
                    telegram.SourceAddress = this.PhysicalAddress;
                }
            }

            DriverResult tresult = this.tpDriver.SendTelegram(telegram);

            // Counted after every hand-off to the driver, whether or not tresult reports success.
            var messagesSent = this.NumberOfMessagesSent;
            this.NumberOfMessagesSent = ++messagesSent;

            return tresult;
        }

        private void tpDriver_MessageEvent(object sender, BaseMessage e)
        {
            log.Info("TpKnxConnection.cs: tpDriver_MessageEvent");

            log.Debug("DataLinkLayerMessage: {0}", e.ToString());

            // State messages end here and never reach MessageEvent subscribers.
            if (e is ConnectionStateMessage)
            {
                this.DoKnxConnectionStateChanged(ConnectionUtils.ConvertMessage((ConnectionStateMessage)e));

                return;
            }
            else if (e is PhysicalAddressFromDeviceMessage)
            {
                // The device-reported address is stored, and the message is still forwarded below.
                this.PhysicalAddress = ((PhysicalAddressFromDeviceMessage)e).Address;
            }

            this.DoMessageEvent(e);
        }

        private void DoMessageEvent(BaseMessage e)
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot make it null.
            EventHandler<BaseMessage> receivedEventHandler = this.MessageEvent;

            if (receivedEventHandler != null)
            {
                receivedEventHandler(this, e);
            }
        }

        private void DoKnxConnectionStateChanged(ConnectionState state)
        {
            // During the window a Disconnected report leaves State unchanged, raises no event and
            // starts the 9600 reopen instead.
            if (this.isConnecting && state.State == EConnectionState.Disconnected)
            {
                this.isConnecting = false;

                this.OpenConnection(RETRY_BAUD_RATE);
                return;
            }

            // Any other state, or any state outside the window, becomes the current State and is
            // raised to subscribers.
            this.State = state;

            EventHandler<ConnectionState> sender = this.KnxConnectionStateChanged;

            if (sender != null)
            {
                sender(this, state);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

#pragma warning disable SA1313
        private void Dispose(bool toDispose)
#pragma warning restore SA1313
        {
            log.Info("TpKnxConnection.cs: Dispose");

            // Repeated Dispose calls return here after logging, without touching the driver again.
            if (this.disposed)
            {
                return;
            }

            // Only the true path releases the driver and marks the object as disposed.
            if (toDispose)
            {
                if (this.tpDriver != null)
                {
                    this.tpDriver.Dispose();
                    this.tpDriver.MessageEvent -= this.tpDriver_MessageEvent;
                    this.tpDriver = null;
                }

                this.disposed = true;
            }
        }
    }
}
