using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

/// <summary>
/// Splits incoming TCP data packets based on a 4 byte length prefix.
/// </summary>
internal class FrameAssembler
{
    /// <summary>
    /// Buffer to handle the incomming packet length header.
    /// </summary>
    private Byte[] _headerBuffer;

    /// <summary>
    /// The buffer to collect the incomming data.
    /// </summary>
    private Byte[] _packetBuffer;

    /// <summary>
    /// The length announced in the header of the current packet.
    /// </summary>
    private Int32 _expectedLength;

    /// <summary>
    /// The write index into the current header or packet buffer.
    /// </summary>
    private Int32 _index;

    /// <summary>
    /// The maximum packet size; zero or less means no limit.
    /// </summary>
    private Int32 _packetSize;

    /// <summary>
    /// Prefixes the specified bytes <paramref name="sequenceBytes"/> with their length.
    /// </summary>
    /// <param name="sequenceBytes">The bytes.</param>
    /// <returns>Byte[].</returns>
    public static Byte[] Concatenate(Byte[] sequenceBytes)
    {
        // BitConverter uses the host's byte order, and the reader in ProcessBytes decodes with the
        // same call, so both ends must share byte order. Example: a 5-byte body gives 9 bytes, the
        // 4 length bytes first.
        Byte[] _length = BitConverter.GetBytes(sequenceBytes.Length);
        Byte[] _concatenation = new Byte[_length.Length + sequenceBytes.Length];

        // Copy the header into the initial output buffer.
        _length.CopyTo(_concatenation, 0);

        // Copy the body into the initial output buffer + header.
        sequenceBytes.CopyTo(_concatenation, _length.Length);

        return _concatenation;
    }

    public FrameAssembler(Int32 bufferSize)
    {
        // Four bytes hold exactly one Int32 length prefix, matching what Concatenate writes.
        this._headerBuffer = new Byte[4];
        // Zero or less disables the size check in ProcessBytes.
        this._packetSize = bufferSize;
    }

    /// <summary>
    /// The internal event implementation.
    /// </summary>
    private EventHandler<Byte[]> _connectionsChanged;

    /// <summary>
    /// A complete packet was received.
    /// </summary>
    public event EventHandler<Byte[]> FrameReceived
    {
        add
        {
            // Retries until no other thread swapped the delegate between the read and the
            // exchange, so no concurrent subscription is lost.
            EventHandler<Byte[]> _connectionsChanged, _tmpConnectionsChanged;
            _connectionsChanged = this._connectionsChanged;
            do
            {
                _tmpConnectionsChanged = _connectionsChanged;
                _connectionsChanged = System.Threading.Interlocked.CompareExchange(ref this._connectionsChanged,
                    (EventHandler<Byte[]>)Delegate.Combine(_tmpConnectionsChanged, value), _connectionsChanged);
            } while (_connectionsChanged != _tmpConnectionsChanged);
        }
        remove
        {
            EventHandler<Byte[]> _connectionsChanged, _tmpConnectionsChanged;
            _connectionsChanged = this._connectionsChanged;
            do
            {
                _tmpConnectionsChanged = _connectionsChanged;
                _connectionsChanged = System.Threading.Interlocked.CompareExchange(ref this._connectionsChanged,
                    (EventHandler<Byte[]>)Delegate.Remove(_tmpConnectionsChanged, value), _connectionsChanged);
            } while (_connectionsChanged != _tmpConnectionsChanged);
        }
    }

    /// <summary>
    /// Processes the buffer content and relays complete packages
    /// </summary>
    /// <param name="buffer"></param>
    public void Write(Byte[] buffer)
    {
        Int32 _localSize;
        Int32 _remaining;

        // Process the incoming data stream.
        for (Int32 _processed = 0; _processed != buffer.Length; _processed += _localSize)
        {
            _remaining = buffer.Length - _processed;

            if (this._packetBuffer != null)
            {
                // Write bytes to the intermediate buffer for the packet.
                _localSize = Math.Min(this._expectedLength - this._index, _remaining);
                this.EnsureCapacity(this._index + _localSize);
                Array.Copy(buffer, _processed, this._packetBuffer, this._index, _localSize);
            }
            else
            {
                // Need to grab the length header first.
                _localSize = Math.Min(this._headerBuffer.Length - this._index, _remaining);
                Array.Copy(buffer, _processed, this._headerBuffer, this._index, _localSize);
            }

            this.ProcessBytes(_localSize);
        }
    }

    void ProcessBytes(Int32 length)
    {
        Boolean _readingHeader = this._packetBuffer == null;
        this._index += length;

        if (_readingHeader)
        {
            // The header can arrive split across several Write calls.
            if (this._index != this._headerBuffer.Length)
                return;

            // Retrieve the package length from the header.
            Int32 _packetLength = BitConverter.ToInt32(this._headerBuffer, 0);

            if (_packetLength < 0)
                throw new ProtocolViolationException();

            if (this._packetSize > 0 && _packetLength > this._packetSize)
                throw new ProtocolViolationException("_packetLength > _packetSize; " + _packetLength.ToString(System.Globalization.CultureInfo.InvariantCulture) + " > " + this._packetSize.ToString(System.Globalization.CultureInfo.InvariantCulture));

            this._expectedLength = _packetLength;
            // A non-null buffer marks the body state. It starts empty and grows as bytes arrive,
            // so a large announced length allocates nothing up front.
            this._packetBuffer = new Byte[0];
            this._index = 0;
            return;
        }

        // Buffer complete.
        if (this._index == this._expectedLength)
        {
            // The array is never reused after this, so handlers may keep it.
            this.RaisePacketAvailable(this._packetBuffer);
            this._packetBuffer = null;
            this._index = 0;
        }
    }

    private void EnsureCapacity(Int32 required)
    {
        if (this._packetBuffer.Length >= required)
            return;

        // Doubling keeps resizes few, and the cap makes the final array exactly the announced
        // length. Example: expected 3000 in 1024-byte writes gives 1024, 2048, then 3000. Int64
        // keeps the doubling from overflowing.
        Int64 _grown = Math.Max((Int64)required, (Int64)this._packetBuffer.Length * 2);
        Array.Resize(ref this._packetBuffer, (Int32)Math.Min((Int64)this._expectedLength, _grown));
    }

    private void RaisePacketAvailable(Byte[] data)
    {
        // The local copy keeps a concurrent unsubscribe from nulling the field between the check
        // and the call.
        EventHandler<Byte[]> _connectionsChanged = this._connectionsChanged;
        if (_connectionsChanged != null)
        {
            _connectionsChanged(this, data);
        }
    }
}
