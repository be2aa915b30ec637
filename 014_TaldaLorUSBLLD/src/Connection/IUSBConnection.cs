using System;
using System.Collections.Concurrent;
using HidSharp;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Driver;

namespace TaldaLor.USB.LLD.Connection;

/// <summary>
/// Interface IUSBConnection
/// </summary>
internal interface IUSBConnection : IConnection, IDisposable
{
    /// <summary>
    /// Gets the data.
    /// </summary>
    ConcurrentQueue<HidReport> Data
    {
        // The queue can be drained from any thread while reports are still being added.
        get;
    }

    /// <summary>
    /// Occurs when data is received
    /// </summary>
    event EventHandler DataReceived;
    
    /// <summary>
    /// Connects to the specified dev path.
    /// </summary>
    /// <param name="device">The dev path.</param>
    /// <returns><see cref="DriverResult"/>.</returns>
    DriverResult Connect(HidDevice device);

    /// <summary>
    /// Sends the data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns>true if successful</returns>
    DriverResult SendData(byte[] data);

    /// <summary>
    /// Restart connection.
    /// </summary>
    DriverResult SilentReconnect();

    /// <summary>
    /// Sets the connection and cable state and raises ConnectionStateChanged.
    /// </summary>
    void SetState(ConnectionState state, KNXCableState knxCableState, ConnectionStateChangedReason reason);

    /// <summary>
    /// Try to reconnect if connection is lost.
    /// </summary>
    event EventHandler ConnectionDropped;
}
