/*
 * Declares a disposable serial connection: open it with port parameters, send bytes, and read
 * received bytes from a shared queue.
 */
using System;
using System.Collections.Concurrent;
using TaldaLor.Interface.Driver;

namespace TaldaLor.TP.LLD.Connection
{
interface ISerialConnection : TaldaLor.Interface.Connection.IConnection, IDisposable
{
DriverResult Connect(SerialPortParameters p0);
DriverResult SendData(byte[] p0);
DriverResult KnxCableStateChanged(bool p0);
ConcurrentQueue<byte> Data { get; }
event EventHandler DataReceived;
}
}
