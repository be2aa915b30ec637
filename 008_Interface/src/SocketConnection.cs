using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

/// <summary>
/// Holds the socket, the receive buffer and the frame assembler for one remote end point.
/// </summary>
internal class SocketConnection
{
    internal const Int32 BufferSize = 1024;
    private Byte[] _buffer;

    internal Byte[] Buffer
    {
        get
        {
            return _buffer;
        }
        set
        {
            _buffer = value;
        }
    }

    /// <summary>
    /// The remote we connected to.
    /// </summary>
    internal IPEndPoint RemoteEndPoint;

    /// <summary>
    /// The established socket
    /// </summary>
    private Socket _socket;

    internal Socket ClientSocket
    {
        get
        {
            return _socket;
        }
        set
        {
            _socket = value;
        }
    }

    /// <summary>
    /// A <see cref="FrameAssembler"/> to be able to deal with the TCP stream.
    /// </summary>
    private FrameAssembler _packetSplitter;

    internal FrameAssembler Frames
    {
        get
        {
            return _packetSplitter;
        }
        set
        {
            _packetSplitter = value;
        }
    }

    internal SocketConnection(IPEndPoint remoteServer, Socket socket)
    {
        this._buffer = new Byte[1024];
        // A size of zero means frames of any announced length are accepted.
        this._packetSplitter = new FrameAssembler(0);
        // Every complete frame is passed on as DataReceived, with this connection as sender rather
        // than the assembler.
        this._packetSplitter.FrameReceived += this.OnFrameReceived;
        this.RemoteEndPoint = remoteServer;
        this._socket = socket;
    }

    /// <summary>
    /// Just relay the info to the event.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="data"></param>
    void OnFrameReceived(Object sender, Byte[] data)
    {
        this.RaiseDataReceived(data);
    }

    /// <summary>
    /// The internal event implementation.
    /// </summary>
    private EventHandler<Byte[]> _onMessageReceived;

    /// <summary>
    /// A message was received from the remote.
    /// </summary>
    public event EventHandler<Byte[]> DataReceived
    {
        add
        {
            // Retries until no other thread swapped the delegate between the read and the
            // exchange, so no concurrent subscription is lost.
            EventHandler<Byte[]> _connectionsChanged, _tmpConnectionsChanged;
            _connectionsChanged = this._onMessageReceived;
            do
            {
                _tmpConnectionsChanged = _connectionsChanged;
                _connectionsChanged = System.Threading.Interlocked.CompareExchange(ref this._onMessageReceived,
                    (EventHandler<Byte[]>)Delegate.Combine(_tmpConnectionsChanged, value), _connectionsChanged);
            } while (_connectionsChanged != _tmpConnectionsChanged);
        }
        remove
        {
            EventHandler<Byte[]> _connectionsChanged, _tmpConnectionsChanged;
            _connectionsChanged = this._onMessageReceived;
            do
            {
                _tmpConnectionsChanged = _connectionsChanged;
                _connectionsChanged = System.Threading.Interlocked.CompareExchange(ref this._onMessageReceived,
                    (EventHandler<Byte[]>)Delegate.Remove(_tmpConnectionsChanged, value), _connectionsChanged);
            } while (_connectionsChanged != _tmpConnectionsChanged);
        }
    }

    /// <summary>
    /// Raises event DataReceived if someone subscribed.
    /// </summary>
    /// <param name="data"></param>
    private void RaiseDataReceived(Byte[] data)
    {
        // The local copy keeps a concurrent unsubscribe from nulling the field between the check
        // and the call.
        EventHandler<Byte[]> _connectionsChanged = this._onMessageReceived;
        if (_connectionsChanged != null)
        {
            _connectionsChanged(this, data);
        }
    }
}
