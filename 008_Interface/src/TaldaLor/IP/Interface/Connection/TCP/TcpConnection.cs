/*
 * Holds the state of one TCP peer: its socket, remote endpoint, a fixed-size byte buffer and a
 * TcpPacketProtocol handler. Each message that handler reports is raised again through this
 * connection's own MessageReceived event, with the connection as sender. This class never reads
 * from the socket or fills the buffer; other code must feed the exposed buffer and handler.
 */
namespace TaldaLor.IP.Interface.Connection.TCP
{
    using System;
    using System.Net;
    using System.Net.Sockets;

    internal class TcpConnection
    {
        #region Internal Fields

        /// <summary>
        /// Size in bytes of the buffer that every connection allocates in its constructor.
        /// </summary>
        internal const int BUFFER_SIZE = 1024;

        #endregion Internal Fields

        #region Public Events

        public event EventHandler<byte[]> MessageReceived;

        #endregion Public Events

        #region Internal Constructors

        internal TcpConnection(IPEndPoint remote, Socket socket)
        {
            this.Socket = socket;
            this.RemoteEP = remote;
            this.Buffer = new byte[BUFFER_SIZE];
            this.ProtocolHandler = new TcpPacketProtocol(0);
            // Subscribing here means handler messages are forwarded for the whole life of the
            // connection, with no setup call needed.
            this.ProtocolHandler.MessageReceived += this.TcpPacketProtocol_MessageReceived;
        }

        #endregion Internal Constructors

        #region Internal Properties

        internal byte[] Buffer { get; set; }

        internal Socket Socket { get; set; }

        internal TcpPacketProtocol ProtocolHandler { get; set; }

        #endregion Internal Properties

        internal IPEndPoint RemoteEP;

        #region Private Methods

        private void TcpPacketProtocol_MessageReceived(object sender, byte[] e)
        {
            this.DoMessageReceived(e);
        }

        private void DoMessageReceived(byte[] data)
        {
            // The delegate is copied to a local first, so a listener that unsubscribes after the
            // null check cannot leave a null delegate to be invoked.
            EventHandler<byte[]> listeners = this.MessageReceived;
            bool flag;
            flag = listeners != null;
            if (flag)
            {
                // Listeners see this connection as sender, not the protocol handler that produced
                // the bytes.
                listeners(this, data);
            }
        }

        #endregion Private Methods
    }
}
