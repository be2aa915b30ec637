/*
 * Owns the HID stream to one KNX USB interface. Connect opens the device and starts a background
 * reader thread, which copies each input report into Data and raises DataReceived so CommandQueue
 * can drain the queue. The stream field is shared with the reader thread. Closing sets the field
 * to null before disposing, so a read failure on a stream that is no longer current ends the
 * thread quietly, while a failure on the current stream raises ConnectionDropped.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using HidSharp;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Messages;

namespace TaldaLor.USB.LLD.Connection;

/// <summary>
/// The HID link to one KNX USB interface: writes output reports and reads input reports on a
/// thread of its own into Data.
/// </summary>
internal class USBConnection : IUSBConnection
{
    private static readonly LogManagerFactory Logger = LogManager.GetLogger<USBConnection>();

    private HidDevice device;
    private HidStream stream;

    public ConcurrentQueue<HidReport> Data { get; } = new ConcurrentQueue<HidReport>();

    public ConnectionState State { get; private set; }

    public KNXCableState KNXCableState { get; private set; }

    public event EventHandler DataReceived;

    public event EventHandler ConnectionDropped;

    public event EventHandler<BaseMessage> ConnectionStateChanged;

    public DriverResult Connect(HidDevice device)
    {
        this.device = device;
        if (!device.TryOpen(out var opened))
            return new DriverResult(false, $"Can't open the HID device {device.DevicePath}.");

        // Reads block until a report arrives, so the reader thread ends only when a read throws.
        opened.ReadTimeout = Timeout.Infinite;
        stream = opened;
        // The thread gets the opened stream as its argument instead of reading the field, so it
        // can tell later whether its stream is still the current one.
        new Thread(Read) { IsBackground = true, Name = "USB LLD reader" }.Start(opened);
        return new DriverResult(true);
    }

    public DriverResult SendData(byte[] data)
    {
        try
        {
            // Throws, and the catch below handles it, both on device errors and when stream is
            // null after a close.
            stream.Write(data);
            return new DriverResult(true);
        }
        catch (Exception ex)
        {
            Logger.Error("Can't write to the HID device.", ex);
            return new DriverResult(ex, ex.Message);
        }
    }

    public DriverResult SilentReconnect()
    {
        CloseStream();
        // Reopens the device from the last Connect, which starts a new reader thread for the new
        // stream.
        return Connect(device);
    }

    public void SetState(ConnectionState state, KNXCableState knxCableState, ConnectionStateChangedReason reason)
    {
        State = state;
        KNXCableState = knxCableState;
        ConnectionStateChanged?.Invoke(this, new ConnectionStateMessage(state, knxCableState, reason));
    }

    public DriverResult Disconnect(ConnectionStateChangedReason reason)
    {
        CloseStream();
        // Skips a second Disconnected event when the connection is already disconnected.
        if (State != ConnectionState.Disconnected)
            SetState(ConnectionState.Disconnected, KNXCableState, reason);
        return new DriverResult(true);
    }

    private void CloseStream()
    {
        var closing = stream;
        // The field is cleared before disposing, so the reader sees its stream is no longer
        // current and exits without reporting a drop.
        stream = null;
        closing?.Dispose();
    }

    private void Read(object opened)
    {
        var hidStream = (HidStream)opened;
        var buffer = new byte[device.GetMaxInputReportLength()];
        while (true)
        {
            int count;
            try
            {
                count = hidStream.Read(buffer, 0, buffer.Length);
            }
            catch (TimeoutException)
            {
                continue;
            }
            catch (Exception ex)
            {
                // Closing the stream ends this thread; losing the device while open is reported.
                if (stream == hidStream)
                {
                    Logger.Warn("The HID device was lost.", ex);
                    ConnectionDropped?.Invoke(this, EventArgs.Empty);
                }
                return;
            }
            // Copies only the bytes that were read, because the buffer is reused for the next
            // report.
            Data.Enqueue(new HidReport(buffer.Take(count).ToArray()));
            DataReceived?.Invoke(this, EventArgs.Empty);
        }
    }

    public void Dispose() => Disconnect(ConnectionStateChangedReason.DriverDisposed);
}
