using System;
using System.Collections.Generic;
using System.Net;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Driver;

namespace TaldaLor.IP.Interface.Connection
{
  /// <summary>
  /// Connection over IP that sends raw buffers to an explicit end point and raises DataReceived for
  /// incoming messages.
  /// </summary>
  public interface IIPConnection : IConnection, IDisposable
  {
    #region Properties

    /// <summary>
    /// Gets the local end point.
    /// </summary>
    IPEndPoint LocalEndPoint { get; }

    #endregion Properties

    #region Events

    /// <summary>
    /// Nullable event, so raise it only when at least one handler is attached.
    /// </summary>
    event EventHandler<IPMessageReceivedEventArgs>? DataReceived;

    #endregion Events

    #region Methods

    /// <summary>
    /// Sends the data.
    /// </summary>
    /// <param name="sendBuffer">The buffer.</param>
    DriverResult SendData(IPEndPoint destination, byte[] sendBuffer);

    /// <summary>
    /// Reports its outcome as a DriverResult instead of throwing.
    /// </summary>
    DriverResult Connect();

    /// <summary>
    /// Overload that also takes multicast addresses; the other overload takes only the end point.
    /// </summary>
    bool Initialize(IPEndPoint endPoint, List<IPAddress> multicastAddresses);

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    /// <param name="endPoint">End point.</param>
    /// <returns>True if the connection was created successfully; otherwise false.</returns>
    bool Initialize(IPEndPoint endPoint);

    #endregion Methods
  }
}
