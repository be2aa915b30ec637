/*
 * Wraps one IPConnection bound to the router settings' local address on the default listening port
 * and joined to the router's multicast addresses, and re-raises its DataReceived events to this
 * object's subscribers with the original sender. The constructor builds the connection at once,
 * RestartIpConnection rebuilds it with a new routing-busy flag, and Dispose drops it once.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface;
using TaldaLor.IP.Interface.Connection;
using TaldaLor.IP.Interface.Util;
using System;
using System.Linq;

namespace TaldaLor.IP.Router.Connection
{
	internal class RouterIpConnection : IDisposable
	{
		private static readonly LogManagerFactory log = LogManager.GetLogger<RouterIpConnection>();

        private TaldaLor.IP.Interface.Connection.IPConnection ipConnection;
        /// <summary>
        /// Guards Dispose so the connection is dropped only on the first call.
        /// </summary>
        private bool disposed;

        public event EventHandler<IPMessageReceivedEventArgs> DataReceived;

        public TaldaLor.IP.Interface.Connection.IPConnection IPConnection
        {
            get
            {
                return this.ipConnection;
            }
        }

        /// <summary>
        /// Holds the flag given to the most recent CreateIpConnection call.
        /// </summary>
        public bool UseRoutingBusyFlag { get; private set; }

        /// <summary>
        /// True while the socket is bound.
        /// </summary>
        public bool IsConnected => this.ipConnection?.LocalEndPoint != null;

        public RouterIpConnection(bool useRoutingbusyFlag)
        {
            this.CreateIpConnection(useRoutingbusyFlag);
        }

        internal void RestartIpConnection(bool useRoutingBusyFlag)
        {
            // When the configured address is not among the machine's current LAN addresses, the
            // existing connection and UseRoutingBusyFlag stay unchanged.
            if (IPHelper.FindLanAddresses().Contains(IPRouterHelper.IPRouterSettings.IpAddress))
            {
                this.DropIpConnection();
                this.CreateIpConnection(useRoutingBusyFlag);
            }
        }

        private void ipConnection_DataReceived(object sender, IPMessageReceivedEventArgs e)
        {
            this.DoDataReceived(sender, e);
        }

        private void DoDataReceived(object sender, IPMessageReceivedEventArgs e)
        {
            // Copying the delegate to a local means a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            EventHandler<IPMessageReceivedEventArgs> handler = this.DataReceived;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        private void CreateIpConnection(bool useRoutingBusyFlag)
        {
            this.UseRoutingBusyFlag = useRoutingBusyFlag;

            this.ipConnection = new TaldaLor.IP.Interface.Connection.IPConnection();
            // DropIpConnection detaches this same method, so events from a dropped connection no
            // longer reach subscribers.
            this.ipConnection.DataReceived += new EventHandler<TaldaLor.IP.Interface.Connection.IPMessageReceivedEventArgs>(ipConnection_DataReceived);

            System.Net.IPAddress localInterfaceIp = IPRouterHelper.IPRouterSettings.IpAddress;

            // IP connection initialize
            this.ipConnection.Initialize(
                new System.Net.IPEndPoint(localInterfaceIp, Constants.DEFAULT_LISTENING_PORT_NUMBER),
                IPRouterHelper.GetMulticastAddresses());
        }

        private void DropIpConnection()
        {
            if (this.ipConnection != null)
            {
                this.ipConnection.DataReceived -= new EventHandler<TaldaLor.IP.Interface.Connection.IPMessageReceivedEventArgs>(ipConnection_DataReceived);
                this.ipConnection.Dispose();
                // Clearing the field makes IsConnected report false and makes a later drop do
                // nothing.
                this.ipConnection = null;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // This logs on every call, including calls after the object is already disposed.
            log.Info("Dispose Router IP connection");

            if (this.disposed)
                return;

            if (disposing)
            {
                // Dispose managed resources.
                this.DropIpConnection();
            }

            // Note disposing has been done.
            this.disposed = true;
        }
	}
}
