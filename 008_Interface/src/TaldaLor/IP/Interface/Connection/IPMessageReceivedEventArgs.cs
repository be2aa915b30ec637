using System;
using System.Net;
using System.Net.Sockets;

namespace TaldaLor.IP.Interface.Connection
{
    /// <summary>
    /// Class IPMessageReceivedEventArgs.
    /// Implements the <see cref="System.EventArgs" />
    /// </summary>
    /// <seealso cref="System.EventArgs" />
    public class IPMessageReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the remote end point.
        /// </summary>
        /// <value>The end point.</value>
        public EndPoint RemoteEndPoint { get; private set; }

        /// <summary>
        /// Gets the packet information.
        /// </summary>
        /// <value>The packet information.</value>
        public IPPacketInformation PacketInformation { get; private set; }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        public byte[] Data { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IPMessageReceivedEventArgs"/> class.
        /// </summary>
        /// <param name="remoteEndPoint">The remote end point.</param>
        /// <param name="packetInformation">The packet information.</param>
        /// <param name="data">The data.</param>
        public IPMessageReceivedEventArgs(EndPoint remoteEndPoint, IPPacketInformation packetInformation,
            byte[] data)
        {
            // Values are stored as given with no null check; Data keeps the caller's array
            // reference, so later changes to that array show through this property.
            RemoteEndPoint = remoteEndPoint;
            PacketInformation = packetInformation;
            // The setters are private, so the three values cannot be reassigned after
            // construction, though the contents of Data can still be changed in place.
            Data = data;
        }
    }
}
