using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Messages;
using TaldaLor.IP.Interface;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.CommonType;
using TaldaLor.IP.Interface.Connection;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.ProtocolData.HPAI;
using TaldaLor.IP.Interface.Util;
using TaldaLor.IP.LLD.Queue;

namespace TaldaLor.IP.LLD
{
    /// <seealso cref="TaldaLor.IP.LLD.IIPLowLevelDriver" />
    public class IPLowLevelDriver : IIPLowLevelDriver
    {
        #region Fields and Properties
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<IPLowLevelDriver>();
        internal ConnectionSettings ConnectionConfig;
        internal ICommandQueue CommandQueue;
        private bool _disposed;

        #endregion

        #region Initialize

        /// <summary>
        /// Initializes a new instance of the <see cref="IPLowLevelDriver"/> class.
        /// </summary>
        public IPLowLevelDriver()
            : this(Assembly.GetEntryAssembly())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IPLowLevelDriver" /> class.
        /// </summary>
        /// <param name="entryAssembly">The entry assembly.</param>
        public IPLowLevelDriver(Assembly entryAssembly)
        {
            ConnectionConfig = null;
            CommandQueue = null;
            _disposed = false;
        }

        /// <summary>
        /// Initializes this instance for further use.
        /// </summary>
        /// <returns>
        ///   <see cref="DriverResult" />
        /// </returns>
        public DriverResult Initialize()
        {
            // A default DriverResult is returned, and this overload never reports failure.
            var driverResult = new DriverResult();
            // A new connection and queue are created on every call; calling again replaces them
            // without disposing the previous ones, and subscribers added through MessageEvent stay
            // on the old objects.
            ConnectionConfig = new ConnectionSettings(new IPConnection());
            Logger.Info($"connection init");
            Logger.Info($"queue init");
            CommandQueue = new IpCommandQueue(ConnectionConfig);

            return driverResult;
        }

        /// <summary>
        /// Initializes this instance for further use with the specified <paramref name="queue" />.
        /// </summary>
        /// <param name="connectionSettings">The connectionSettings</param>
        /// <param name="queue"></param>
        /// <returns>
        ///   <see cref="DriverResult" />
        /// </returns>
        /// <exception cref="ArgumentNullException">connectionSettings or queue is null</exception>
        public DriverResult Initialize(ConnectionSettings connectionSettings, ICommandQueue queue)
        {
            var driverResult = new DriverResult();
            if (connectionSettings == null || queue == null)
            {
                // Both arguments are required because MessageEvent, State and the connection
                // methods dereference them without checks.
                throw new ArgumentNullException();
            }

            ConnectionConfig = connectionSettings;
            CommandQueue = queue;
            return driverResult;
        }

        /// <summary>
        /// Gets a collection of found IP Interfaces
        /// </summary>
        /// <param name="searchRequestTimeoutMs">Timeout in ms</param>
        /// <param name="networkAdapterAddress">used if more than 1 network adapter is available</param>
        /// <returns>
        /// Collection of found IPInterfaces
        /// </returns>
        public async Task<IEnumerable<IPInterfaceSearch>> GetIPInterfaces(int searchRequestTimeoutMs,
            IPAddress networkAdapterAddress = null)
        {
            // With no LAN or loopback address and no adapter given there is nothing to bind to, so
            // an empty sequence is returned instead of throwing.
            if (IPHelper.FindLanAddressOrLoopback() == null && networkAdapterAddress == null)
            {
                Logger.Info("There are no available LAN interfaces which match the user's request.");
                return new List<IPInterfaceSearch>().AsEnumerable();
            }
            var result = new List<IPInterfaceSearch>();

            // Disposing the connection at the end of the using block stops further responses, so
            // any reply arriving after the timeout is dropped.
            using (var connection = new IPConnection())
            {
                var localIp = networkAdapterAddress != null ? networkAdapterAddress : IPHelper.FindLanAddressOrLoopback();
                var connEnd = new IPEndPoint(localIp, Constants.DEFAULT_LISTENING_PORT_NUMBER);
                var multicastEndPoint = new IPEndPoint(Constants.DEFAULT_MULTICAST_ADDRESS,
                    Constants.DEFAULT_MULTICAST_PORT_NUMBER);

                // When the local endpoint cannot be bound, for example because the port is already
                // in use, an empty result is returned without sending.
                if (!connection.Initialize(connEnd)) return result;

                var sr = new SearchRequestCommand(
                    new HostProtocolAddressInformation(connection.LocalEndPoint),
                    false, connection.LocalEndPoint,
                    multicastEndPoint);

                // The handler runs on the connection's receive path while this method awaits, so
                // result may be appended to concurrently with nothing else reading it; it is only
                // returned after the connection is disposed.
                EventHandler<IPMessageReceivedEventArgs> handler = (sender, objectReceivedEventArgs) =>
                {
                    var ind = IndicationParser.TryParse(objectReceivedEventArgs.Data);
                    var searchResponse = ind as SearchResponseIndication;
                    if (searchResponse != null)
                        result.Add(IndicationHelper.GetIPInterface(searchResponse));
                };

                connection.DataReceived += handler;
                connection.SendData(sr.Destination, sr.CommandData);

                // Discovery has no completion signal: every response arriving within the full
                // timeout is collected, so this call always takes at least searchRequestTimeoutMs.
                // A zero timeout returns almost at once and will usually find nothing.
                await Task.Delay(searchRequestTimeoutMs);
            }

            return result;
        }

        /// <summary>
        /// Gets a single found IP Interfaces
        /// </summary>
        /// <param name="destinationAddress">the destination address</param>
        /// <param name="isNat">if set to <c>true</c> [is nat].</param>
        /// <param name="descriptionRequestTimeoutMs">The description request timeout ms.</param>
        /// <param name="networkAdapterAddress">used if more than 1 network adapter is available</param>
        /// <returns>
        /// Found IPInterfacesDescription, when not found null
        /// </returns>
        public async Task<IPInterfaceDescription> GetIPInterfaceDescription(IPEndPoint destinationAddress, bool isNat,
            int descriptionRequestTimeoutMs, IPAddress networkAdapterAddress = null)
        {
            if (IPHelper.FindLanAddressOrLoopback() == null && networkAdapterAddress == null)
            {
                Logger.Info("There are no available LAN interfaces which match the user's request.");
                return null;
            }

            IPInterfaceDescription result = null;

            using (var connection = new IPConnection())
            {
                var localIp = networkAdapterAddress != null ? networkAdapterAddress : IPHelper.FindLanAddressOrLoopback();
                var connEnd = new IPEndPoint(localIp, Constants.DEFAULT_LISTENING_PORT_NUMBER);

                if (!connection.Initialize(connEnd))
                    return result;

                var sr = new DescriptionRequestCommand(new HostProtocolAddressInformation(connection.LocalEndPoint),
                    isNat, connection.LocalEndPoint,
                    destinationAddress);
                var tcs = new TaskCompletionSource<IPInterfaceDescription>();
                EventHandler<IPMessageReceivedEventArgs> handler = (sender, objectReceivedEventArgs) =>
                {
                    var ind = IndicationParser.TryParse(objectReceivedEventArgs.Data);
                    var descriptionResponse = ind as DescriptionResponseIndication;
                    if (descriptionResponse != null)
                    {
                        result = IndicationHelper.GetIPInterfaceDescription(descriptionResponse);
                        // TrySetResult tolerates a second description response; later responses
                        // still overwrite result until the connection is disposed.
                        tcs.TrySetResult(result);
                    }
                };

                connection.DataReceived += handler;
                connection.SendData(sr.Destination, sr.CommandData);

                // Whichever finishes first ends the wait; on timeout result stays null, so callers
                // get null both for no reply and for a failed local bind.
                var tasks = new[] {Task.Delay(descriptionRequestTimeoutMs), tcs.Task};

                await Task.WhenAny(tasks);
            }

            return result;
        }

        #endregion

        #region IPLowLevelDriverMembers

        /// <summary>
        /// Occurs when [message event].
        /// </summary>
        public event EventHandler<BaseMessage> MessageEvent
        {
            // Subscribers are attached to both the queue's messages and the connection's state
            // changes, so one handler sees both kinds. Both fields must already be set by
            // Initialize, otherwise this throws a NullReferenceException.
            add
            {
                CommandQueue.MessageEvent += value;
                ((IConnection)ConnectionConfig.Connection).ConnectionStateChanged += value;
            }
            // Removal must mirror the add exactly so a handler is not left attached to one of the
            // two sources.
            remove
            {
                CommandQueue.MessageEvent -= value;
                ((IConnection)ConnectionConfig.Connection).ConnectionStateChanged -= value;
            }
        }

        /// <summary>
        /// Opens the connection.
        /// </summary>
        /// <param name="destinationEndPoint">The destination end point.</param>
        /// <param name="isNat">if set to <c>true</c> connection will be using Nat</param>
        /// <param name="isRouting">if set to <c>true</c> connection will be using Routing</param>
        /// <param name="networkAdapterAddress">used if more than 1 network adapter is available</param>
        /// <returns>
        ///   <see cref="DriverResult" />
        /// </returns>
        public DriverResult OpenConnection(IPEndPoint destinationEndPoint, bool isNat, bool isRouting,
            IPAddress networkAdapterAddress = null)
        {
            var ret = new DriverResult();
            string strReturn;

            if (ConnectionConfig == null || ConnectionConfig.Connection == null)
            {
                Logger.Error("Error in initialization");
                ret = new DriverResult(false, "Error in initialization");
            }
            else if (IPHelper.FindLanAddressOrLoopback() == null || (networkAdapterAddress != null && !IPHelper.FindLanAddresses().Contains(networkAdapterAddress)))
            {
                strReturn = "There are no available LAN interfaces which match the user's request.";
                ret = new DriverResult(false, strReturn);
                Logger.Info(strReturn);
            }
            else
            {
                //determine valid local ip
                var localIp = networkAdapterAddress != null ? networkAdapterAddress : IPHelper.FindLanAddressOrLoopback();
                // Routing listens on the multicast port so it can receive multicast traffic;
                // otherwise the fixed listening port is used, so two drivers on one host with the
                // same mode would contend for the same port.
                int nLocalPort = isRouting
                    ? Constants.DEFAULT_MULTICAST_PORT_NUMBER
                    : Constants.DEFAULT_LISTENING_PORT_NUMBER;
                var connEnd = new IPEndPoint(localIp, nLocalPort);
                var otherIps = new List<IPAddress>();
                // In routing mode the destination address is passed as an extra address to the
                // connection, alongside the local endpoint; tunnelling passes an empty list.
                if (isRouting) otherIps.Add(destinationEndPoint.Address);
                if (!ConnectionConfig.Connection.Initialize(connEnd, otherIps))
                {
                    strReturn = "IP connection could not be initialized! Please see details in the log.";
                    ret = new DriverResult(false, strReturn);
                    Logger.Warn(strReturn);
                }
                else
                {
                    // Settings are stored only after the socket is initialized, and the queue
                    // reads them while opening, so they must be set before
                    // CommandQueue.OpenConnection.
                    ConnectionConfig.RemoteEndPoint = destinationEndPoint;
                    ConnectionConfig.IsListening = isNat;
                    ConnectionConfig.IsDiscovering = isRouting;

                    ret = CommandQueue.OpenConnection();
                }
            }

            return ret;
        }

        /// <summary>
        /// Closes the connection.
        /// </summary>
        /// <returns>
        ///   <see cref="DriverResult" />
        ///   <br />DriverResult RetCode
        /// ConnectionNotOpened No Connection has been opened, it is therefore not needed to close it.
        /// OK successful closed the TaldaLor connection
        /// <br />string RetMessage
        /// ConnectionNotOpened The connection is not Opened
        /// OK Succesfull  Disconnected from TaldaLor
        /// </returns>
        public DriverResult CloseConnection()
        {
            // Requires Initialize to have run; ConnectionConfig is null before that and after
            // Dispose. Any state other than Disconnected, including a connection still being set
            // up, goes to the queue to close.
            if (((IConnection)ConnectionConfig.Connection).State == ConnectionState.Disconnected)
            {
                var strInformation = "The connection was not opened. It is therefore not needed to close it.";
                Logger.Info(strInformation);
                // Closing an unopened connection reports failure rather than success, so callers
                // can tell that nothing was done.
                return new DriverResult(false, strInformation);
            }

            return CommandQueue.CloseConnection(ConnectionStateChangedReason.UserRequest);
        }

        /// <summary>
        /// Gets the state of the connection.
        /// </summary>
        /// <value>
        /// The current <see cref="ConnectionState"/>.
        /// </value>
        public ConnectionState State
        {
            get
            {
                // State comes from the queue, not the connection, so it reflects the queue's view
                // of the tunnel.
                return CommandQueue.State;
            }
        }

        /// <summary>
        /// Sends the telegram.
        /// </summary>
        /// <param name="telegram">The telegram.</param>
        /// <returns>
        ///   <see cref="DriverResult" />
        ///   <br />DriverResult RetCode
        /// ErrorOccur Returned when Telegram is null
        /// OK successful Send the telegram through TaldaLor
        /// <br />string RetMessage
        /// ErrorOccur No Telegram selected
        /// OK Succesfull  Send Succesfull
        /// </returns>
        public DriverResult SendTelegram(Telegram telegram)
        {
            // A null telegram is rejected here so the queue never receives null.
            if (telegram == null)
            {
                var errorMessage = "No Telegram selected";
                var driverResult = new DriverResult(false, errorMessage);
                Logger.Error(errorMessage);
                return driverResult;
            }

            return CommandQueue.SendTelegram(telegram);
        }

        /// <summary>
        /// Activates the busmonitor mode.
        /// </summary>
        /// <returns>
        ///  <see cref="DriverResult" />
        /// </returns>
        public DriverResult ActivateBusmonitorMode()
        {
            string retMessage;
            DriverResult driverResult;
            // This always reports failure (false) even though the message text reads as success.
            retMessage = "OK. Succesfull  Busmonitormode";
            Logger.Warn(retMessage);
            driverResult = new DriverResult(false, retMessage);

            return driverResult;
        }

        /// <summary>
        /// Sets the physical address.
        /// </summary>
        /// <param name="address">The address.</param>
        /// <returns>
        ///   <see cref="DriverResult" />
        /// </returns>
        public DriverResult SetPhysicalAddress(IndividualAddress address)
        {
            // The address is forwarded unchecked, so the queue's behaviour on null applies.
            return CommandQueue.SetPhysicalAddress(address);
        }

        /// <summary>
        /// Requests the reset.
        /// </summary>
        /// <returns>
        ///   <see cref="DriverResult" />
        /// </returns>
        public DriverResult RequestReset()
        {
            string retMessage;
            DriverResult driverResult;
            // This always reports failure (false) even though the message text reads as success.
            retMessage = "OK. Successful  ResetRequest";
            Logger.Warn(retMessage);
            driverResult = new DriverResult(false, retMessage);

            return driverResult;
        }
        #endregion

        #region IDisposable Support
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        private void Dispose(bool disposing)
        {
            // Repeated Dispose calls are ignored after the first.
            if (_disposed)
            {
                Logger.Info("The driver has already been disposed.");
                return;
            }

            if (disposing)
            {
                // The queue is disposed before the connection settings it was built from.
                if (CommandQueue != null)
                {
                    CommandQueue.Dispose();
                    CommandQueue = null;
                }

                if (ConnectionConfig != null)
                {
                    ConnectionConfig.Dispose();
                    ConnectionConfig = null;
                }
            }
            _disposed = true;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
