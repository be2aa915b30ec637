/*
 * Answers discovery search requests that arrive on the default multicast address by sending a
 * search response straight to the endpoint named inside the request. The constructor subscribes to
 * the connection's DataReceived event, and Dispose unsubscribes and clears the connection. Both
 * the callback and Dispose run under the same lock, so a datagram handled while the object is
 * being disposed either finishes first or sees the disposed flag and stops. The response bundles
 * the local endpoint, device details taken from the shared router settings, and a fixed list of
 * supported service families.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Connection;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.ProtocolData.DIB;
using TaldaLor.IP.Interface.ProtocolData.ServiceFamily;
using TaldaLor.IP.Interface.Util;
using TaldaLor.IP.Router.Common;
using TaldaLor.IP.Router.Connection;
using System;
using System.Net;

namespace TaldaLor.IP.Router
{
    internal class DiscoveryRequestHandler : IDisposable
    {
        #region Fields

        private static readonly LogManagerFactory log = LogManager.GetLogger<DiscoveryRequestHandler>();
        RouterIpConnection routerIpConnection;
        private object bufferLock = new object();
        private bool disposed = false;

        #endregion //Fields

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        internal DiscoveryRequestHandler(RouterIpConnection connection)
        {
            this.routerIpConnection = connection;
            this.routerIpConnection.DataReceived += new EventHandler<IPMessageReceivedEventArgs>(routerIpConnection_DataReceived);
        }

        #endregion //Constructor

        #region Methods

        /// <summary>
        /// Data received callback.
        /// </summary>
        private void routerIpConnection_DataReceived(object sender, IPMessageReceivedEventArgs e)
        {
            // Only datagrams sent to the multicast group are considered; everything else is
            // ignored before any parsing.
            if (!e.PacketInformation.Address.Equals(Interface.Constants.DEFAULT_MULTICAST_ADDRESS))
                return;

            // The lock pairs with the one in Dispose, so the disposed check and the use of the
            // connection cannot interleave with the connection being set to null.
            lock (this.bufferLock)
            {
                // After Dispose the connection field is null, so continuing past this point would
                // fail at the send.
                if (this.disposed)
                {
                    log.Info("Connection closed. Do nothing...");
                    return;
                }

                // A null result means the data did not parse as an indication, and the datagram is
                // dropped without a reply.
                var indication = IndicationParser.TryParse(e.Data);

                if (indication != null)
                {
                    log.Debug("indication received: {0}", indication);
                    if (indication is SearchRequestIndication)
                    {
                        IPEndPoint res = null;
                        BaseCommand command = null;
                        SearchRequestIndication search = indication as SearchRequestIndication;

                        // The reply goes to the discovery endpoint carried in the request, not to
                        // the sender address of the datagram.
                        res = new IPEndPoint(search.DiscoveryEndpoint.IPAddress, search.DiscoveryEndpoint.PortNumber);
                        log.Info("TODO: reply with ProtocolCode.IPv4TCP: {0}", BitConverter.ToString(e.Data));

                        command = this.GetSearchResponseCommand(res);
                        log.Debug("indication response created: {0}, {1}", command.Destination, BitConverter.ToString(command.CommandData));

                        // The send goes through the underlying IP connection to the destination
                        // that was passed in as res at construction.
                        this.routerIpConnection.IPConnection.SendData(command.Destination, command.CommandData);
                    }
                }
            }
        }

        /// <summary>
        /// Get the basic knx search response command.
        /// </summary>
        private SearchResponseCommand GetSearchResponseCommand(IPEndPoint res)
        {
            // The local endpoint of the IP connection is advertised, so the searching client
            // learns where to reach this router.
            var HPAI = new Interface.ProtocolData.HPAI.HostProtocolAddressInformation(routerIpConnection.IPConnection.LocalEndPoint);

            var DeviceInfo = new DeviceInfo();
            DeviceInfo.KNXMedium = IPRouterConstants.KNX_MEDIUM;
            DeviceInfo.DeviceStatus = IPRouterConstants.DEVICE_STATUS;
            DeviceInfo.IndividualAddress = IPRouterHelper.IPRouterSettings.IndividualAddress;
            // A freshly constructed identifier is used instead of any value from the settings.
            DeviceInfo.ProjectInstallationIdentifier = new ProjectInstallationIdentifier();
            DeviceInfo.FriendlyName = IPRouterHelper.IPRouterSettings.FriendlyName;
            DeviceInfo.RoutingMulticastAddress = IPRouterHelper.IPRouterSettings.RoutingMulticastAddress;
            DeviceInfo.MACAddress = IPHelper.GetMACAddress();
            DeviceInfo.SerialNumber = IPRouterHelper.IPRouterSettings.DeviceSerial;

            var SSF = new SupportedServiceFamilies();
            // Four families are advertised, each with version 1.
            SSF.ServiceFamilies.Add(new ServiceFamilyItem(ServiceType.Core, 1));
            SSF.ServiceFamilies.Add(new ServiceFamilyItem(ServiceType.Tunnelling, 1));
            SSF.ServiceFamilies.Add(new ServiceFamilyItem(ServiceType.Routing, 1));
            SSF.ServiceFamilies.Add(new ServiceFamilyItem(ServiceType.DeviceManagement, 1));

            return new SearchResponseCommand(HPAI, DeviceInfo, SSF, false, routerIpConnection.IPConnection.LocalEndPoint, res);
        }

        #endregion //Methods

        #region IDisposable Members

        /// <summary>
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        private void Dispose(bool disposing)
        {
            log.Info("Dispose");
            // A repeated Dispose call returns here, so unsubscribing and clearing happen at most
            // once, although the log line above is still written each time.
            if (this.disposed)
                return;

            lock (this.bufferLock)
            {
                if (disposing)
                {
                    if (this.routerIpConnection != null)
                    {
                        // Removing with a new delegate instance still detaches the handler,
                        // because delegates compare equal by target and method.
                        this.routerIpConnection.DataReceived -= new EventHandler<IPMessageReceivedEventArgs>(routerIpConnection_DataReceived);
                        this.routerIpConnection = null;
                    }
                }
                this.disposed = true;
            }
        }

        #endregion //IDisposable Members
    }
}
