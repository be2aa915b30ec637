using System;
using System.Net;

namespace TaldaLor.IP.Interface.Connection.TCP
{
    /// <summary>
    /// Provides the EventArgs for a received TCP message.
    /// </summary>
    public class TcpMessageReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// The <see cref="IPEndPoint"/> relevant for this event
        /// </summary>
        public EndPoint RemoteEndPoint { get; private set; }

        /// <summary>
        /// The data sent with the event.
        /// </summary>
        public Byte[] Data { get; private set; }

        /// <summary>
        /// Creates a new TcpMessageReceivedEventArgs entity.
        /// </summary>
        /// <param name="remoteEndPoint">The relevant <see cref="IPEndPoint"/></param>
        /// <param name="data">The <see cref="Byte"/> message.</param>
        public TcpMessageReceivedEventArgs(EndPoint remoteEndPoint, Byte[] data)
        {
            // The setters are private, so only this constructor sets the values. The array is
            // stored by reference, so later changes by the caller show through Data.
            this.RemoteEndPoint = remoteEndPoint;
            this.Data = data;
        }
    }
}
