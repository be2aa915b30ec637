using TaldaLor.IP.Interface.Connection.TCP;
using TaldaLor.IP.Router.Filter;
using System.Net;

namespace TaldaLor.IP.Router.Interconnection
{
    /// <summary>
    /// Class <see cref="ConnectedBelriniaIpRouter"/>
    /// </summary>
    public class ConnectedBelriniaIpRouter
    {
        /// <summary>
        /// Gets the <see cref="IPEndPoint"/>
        /// </summary>
        internal IPEndPoint EndPoint { get; private set; }

        /// <summary>
        /// Gets if the listener is connected
        /// </summary>
        internal bool IsConnected { get; set; }

        /// <summary>
        /// Gets the <see cref="Filter.FilterWorker"/>
        /// </summary>
        internal FilterWorker FilterWorker { get; private set; }

        /// <summary>
        /// Gets or sets the <see cref="TcpClient"/>
        /// </summary>
        internal TcpClient TcpClient { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="filterWorker"></param>
        /// <param name="isConnected"></param>
        internal ConnectedBelriniaIpRouter(IPEndPoint endpoint, FilterWorker filterWorker, bool isConnected = false)
        {
            // Filter and endpoint are fixed for the life of the object; only connection state and
            // client can be swapped.
            this.EndPoint = endpoint;
            this.IsConnected = isConnected;
            this.FilterWorker = filterWorker;
            // A fresh, unconnected client is created here; the owner connects it and sets
            // IsConnected from the result.
            this.TcpClient = new TcpClient();
        }
    }
}
