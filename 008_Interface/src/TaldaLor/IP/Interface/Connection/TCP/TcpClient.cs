/*
 * Wraps an IPv4 TCP socket that connects synchronously and then reads asynchronously into a fixed
 * 2048-byte buffer, handing each received chunk to a FrameAssembler. Whenever the assembler
 * reports a complete frame, DataReceived is raised with the stored server endpoint and that frame.
 * Outgoing payloads pass through FrameAssembler.Concatenate before an asynchronous send. Connect
 * must succeed before Send does anything, and each receive completion starts the next receive, so
 * only one receive is pending and recBuffer is reused by each. connectObjectSyncobject serializes
 * dispose with the receive error paths, and the disposing flags keep errors caused by teardown
 * from being logged as unexpected.
 */
using System;
using System.Net;
using System.Net.Sockets;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.IP.Interface.Connection.TCP
{
    /// <summary>
    /// Class TcpClient.
    /// Implements the <see cref="IDisposable" />
    /// </summary>
    /// <seealso cref="IDisposable" />
    public class TcpClient : IDisposable
    {
        /// <summary>
        /// The logger
        /// </summary>
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<Connection.TCP.TcpClient>();

        /// <summary>
        /// The rec buffer
        /// </summary>
        private byte[] recBuffer;

        /// <summary>
        /// The server
        /// </summary>
        private IPEndPoint server;

        /// <summary>
        /// The client
        /// </summary>
        private Socket client;

        /// <summary>
        /// The tunnel message parser
        /// </summary>
        private FrameAssembler tunnelMessageParser;

        /// <summary>
        /// The disposing flag
        /// </summary>
        private bool disposing;

        /// <summary>
        /// The disposed value
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// The connect object syncobject
        /// </summary>
        private readonly object connectObjectSyncobject;
        

        /// <summary>
        /// Occurs when [data received].
        /// </summary>
        private EventHandler<TcpMessageReceivedEventArgs> dataReceived;

        /// <summary>
        /// Occurs when [data received].
        /// </summary>
        public event EventHandler<TcpMessageReceivedEventArgs> DataReceived
        {
            // Lock-free subscribe: the current delegate is read, combined with the new handler,
            // and published only if the field still holds the value that was read.
            add
            {
                EventHandler<TcpMessageReceivedEventArgs> oldHandler;
                EventHandler<TcpMessageReceivedEventArgs> currentHandler = dataReceived;

                do
                {
                    oldHandler = currentHandler;
                    EventHandler<TcpMessageReceivedEventArgs> newHandler =
                        (EventHandler<TcpMessageReceivedEventArgs>) Delegate.Combine(oldHandler, value);
                    // CompareExchange returns the field's value before the call; if it differs
                    // from oldHandler, another thread changed the list, so the loop retries from
                    // that newer value instead of overwriting it.
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref dataReceived, newHandler,
                        oldHandler);
                } while (currentHandler != oldHandler);
            }
            // Same compare-and-swap pattern as add; when the last handler is removed,
            // Delegate.Remove yields null, which handleTunnelDataConsumed checks for.
            remove
            {
                EventHandler<TcpMessageReceivedEventArgs> oldHandler;
                EventHandler<TcpMessageReceivedEventArgs> currentHandler = dataReceived;

                do
                {
                    oldHandler = currentHandler;

                    EventHandler<TcpMessageReceivedEventArgs> newHandler =
                        (EventHandler<TcpMessageReceivedEventArgs>) Delegate.Remove(oldHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref dataReceived, newHandler,
                        oldHandler);
                } while (currentHandler != oldHandler);
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="TcpClient"/> class.
        /// </summary>
        public TcpClient()
        {
            // Each read is capped at 2048 bytes, so a longer frame arrives across several receives
            // and is rebuilt by the assembler.
            recBuffer = new byte[2048];

            disposing = false;
            disposedValue = false;
            
            connectObjectSyncobject = new object();

            tunnelMessageParser = new FrameAssembler(0);
            // Subscribed before any receive starts, so no completed frame can be produced without
            // a handler attached.
            tunnelMessageParser.FrameReceived += Parser_TunnelDataConsumed;

            // The socket is created only here; once it is closed by the peer, an error or dispose,
            // it is not replaced, so reconnecting needs a new TcpClient.
            client =  new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        }
        
        /// <summary>
        /// Connects the specified remote end point.
        /// </summary>
        /// <param name="remoteEndPoint">The remote end point.</param>
        /// <returns>System.Boolean.</returns>
        public Boolean Connect(System.Net.IPEndPoint remoteEndPoint)
        {
            Boolean result = false;

            try
            {
                // Stored before connecting, so log lines and event arguments name the endpoint
                // even when the connection fails.
                server = remoteEndPoint;

                // Blocks until connected; a refusal or timeout throws SocketException, which turns
                // into a false result below.
                client.Connect(remoteEndPoint);

                // Starts the receive loop; the state object is null because the callback works
                // only with fields.
                client.BeginReceive(this.recBuffer, 0, recBuffer.Length, SocketFlags.None,
                    new AsyncCallback(socketCallback_Receive), null);

                result = true;
            }
            catch (SocketException ex)
            {
                Logger.Info("TCP client could not be connected due to socket error code <{0}>.", ex.ErrorCode);
                result = false;
            }
            catch (Exception ex)
            {
                Logger.Info("TCP client could not connect.");
                // After dispose, failures are expected side effects of the closed or null socket,
                // so only the info line is written.
                if (!disposedValue && !disposing)
                {
                    Logger.Error("Unexpected error occurred.", ex);
                }
                result = false;
            }

            return result;
        }
        
        /// <summary>
        /// Sends the specified message.
        /// </summary>
        /// <param name="sendBuffer">The rec.</param>
        public void Send(byte[] sendBuffer)
        {
            byte[] buffer = null;
            try
            {
                // When not connected, the payload is dropped with an info log and no exception
                // reaches the caller.
                if (client.Connected)
                {
                    // The bytes put on the wire are the output of Concatenate, so the logged
                    // lengths refer to that result, not to sendBuffer.
                    buffer = FrameAssembler.Concatenate(sendBuffer);

                    Logger.Info("Client with endpoint <{0}> sending <{1} byte(s)>.", server, buffer.Length);


                    client.BeginSend(buffer, 0, buffer.Length, SocketFlags.None, new AsyncCallback(socketCallback_Send),null);
                    Logger.Debug("Client with endpoint <{0}> sending <{1} byte(s)> => <{2}>.", server, buffer.Length, BitConverter.ToString(buffer));
                }
                else
                {
                    Logger.Info("Client with endpoint <{0}> is offline and will not send <{1} byte(s)>.", server, sendBuffer.Length);
                }
            }
            catch (Exception ex)
            {
                Logger.Info("Client faced an unexpected send error.");
                if (!disposedValue && !disposing)
                {
                    Logger.Error("Unexpected error occurred.", ex);
                }
            }
        }

        /// <summary>
        /// Socket callback that gets invoked when a send operation is completed.
        /// </summary>
        /// <param name="ar">The asynchronous result.</param>
        private void socketCallback_Send(IAsyncResult ar)
        {
            try
            {
                // EndSend completes the operation started in Send and returns the byte count; a
                // send failure surfaces here, not in Send.
                Int32 length = this.client.EndSend(ar);

                Logger.Info("Client sent <{0} byte(s)>.", length);
            }
            catch (Exception ex)
            {
                if (!disposedValue && !disposing)
                {
                    Logger.Error("Client ran into a unexpected exception.", ex);
                }
            }
        }

        /// <summary>
        /// Socket callback that gets invoked when a receive operation is completed.
        /// </summary>
        /// <param name="ar">The asynchronous result.</param>
        private void socketCallback_Receive(IAsyncResult ar)
        {
            try
            {
                // EndReceive returns 0 when the peer has closed the connection gracefully.
                Int32 length = client.EndReceive(ar);

                if (length > 0)
                {
                    // The data is copied out because recBuffer is overwritten by the next
                    // BeginReceive; for example, 300 bytes received yield a 300-byte array.
                    Byte[] buffer = new Byte[length];

                    Array.Copy(this.recBuffer, buffer, length);
                    
                    // Stream chunks need not line up with frame boundaries; complete frames come
                    // back through Parser_TunnelDataConsumed.
                    tunnelMessageParser.Write(buffer);
                    
                    Logger.Debug("Client with endpoint <{0}> received <{1} byte(s)> => <{2}>.", server, buffer.Length, BitConverter.ToString(buffer));

                    // The next receive is started only after the chunk has been handed to the
                    // assembler, so chunks reach it in arrival order.
                    client.BeginReceive(this.recBuffer, 0, this.recBuffer.Length, SocketFlags.None,
                        new AsyncCallback(socketCallback_Receive), null);
                }
                else
                {
                    // Peer shutdown closes the socket and ends the loop; no event signals the
                    // closure to subscribers.
                    client.Close();
                }
            }
            catch (SocketException ex)
            {
                // Holding the lock while checking the flags keeps this path from closing a socket
                // that dispose is closing and setting to null.
                lock (connectObjectSyncobject)
                {
                    if (!disposedValue && !disposing)
                    {
                        Logger.Info("Client received a <socket error code = '{0}'>.", ex.ErrorCode);
                        
                        client.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                lock (connectObjectSyncobject)
                {
                    if (!disposedValue && !disposing)
                    {
                        client.Close();

                        Logger.Error("Unexpected error occurred.", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Handles the FrameReceived event of the frame assembler.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="buffer">The buffer.</param>
        private void Parser_TunnelDataConsumed(object sender, byte[] buffer)
        {
            Logger.Info("Client with endpoint <{0}> received a frame of <{1} byte(s)>.", server, buffer.Length);

            Logger.Debug("Client with endpoint <{0}> received <{1} byte(s)> =>\t<{2}>.", server, buffer.Length, BitConverter.ToString(buffer) );

            handleTunnelDataConsumed(buffer);
        }

        /// <summary>
        /// Raises the <see cref="DataReceived"/> event.
        /// </summary>
        /// <param name="buffer">The data indication.</param>
        private void handleTunnelDataConsumed(Byte[] buffer)
        {
            // Reading the field once into a local means a concurrent remove that sets it to null
            // cannot cause a null invocation between the check and the call.
            EventHandler<TcpMessageReceivedEventArgs> dataReceived  = this.dataReceived;

            if (dataReceived == null)
            {
                // no deletage to invoke.
                return;
            }
            
            // Handlers get the endpoint passed to Connect, not one read back from the socket.
            dataReceived(this, new TcpMessageReceivedEventArgs(server, buffer));
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        private void dispose(Boolean disposing)
        {
            // Same lock as the receive error paths, so they see the flags and the socket in a
            // consistent state.
            lock (connectObjectSyncobject)
            {
                Logger.Info("Disposing TCP client.");

                // A repeated dispose returns here after logging, so disposing twice does not close
                // anything twice.
                if (disposedValue)
                {
                    return;
                }

                // Set before Close so the receive callback, which fails once the socket closes,
                // recognizes teardown and does not log an error.
                this.disposing = disposing;

                if (disposing)
                {
                    if (client != null)
                    {
                        client.Close();
                        // With client null, later Connect or Send calls throw a null reference
                        // that their general catch handles, writing only info lines because the
                        // flags are set.
                        client = null;
                    }
                }

                disposedValue = true;
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            dispose(true);

            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
