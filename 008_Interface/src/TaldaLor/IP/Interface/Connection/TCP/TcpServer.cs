/*
 * Hosts a TCP listener that accepts clients asynchronously. Each accepted socket is wrapped in a
 * SocketConnection and kept in a shared list, and the accept and receive callbacks re-arm
 * themselves so each loop keeps running. Received bytes are copied out of the connection's buffer
 * into its Frames, and WorkerDataReceived turns the connection's DataReceived event into this
 * server's DataReceived, tagged with the client's endpoint. Send finds a listed client by endpoint
 * and sends asynchronously. The client list is guarded by locking on itself, while _lock
 * serializes the error handlers with Dispose so that failures during shutdown are neither logged
 * nor followed by a new accept.
 */
using TaldaLor.Common.Utils.CommonLogging;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace TaldaLor.IP.Interface.Connection.TCP
{
    /// <summary>
    /// Tcp server classic
    /// </summary>
    public class TcpServer : IDisposable
    {
        /// <summary>
        /// Log manager instance
        /// </summary>
        static readonly LogManagerFactory Log = LogManager.GetLogger<TcpServer>();

        /// <summary>
        /// Maximum number of connection back log
        /// </summary>
        const int MaximumConnectionsBacklog = 10;

        /// <summary>
        /// TCP listener socket
        /// </summary>
        private Socket tcpListener;

        /// <summary>
        /// List of worker who handle the connection to client
        /// </summary>
        private readonly List<SocketConnection> _tcpClients = new List<SocketConnection>();

        /// <summary>
        /// Disposing flag
        /// </summary>
        private bool _disposing = false;

        /// <summary>
        /// Disposed flag
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// Locker for threading
        /// </summary>
        private object _lock;

        /// <summary>
        /// Data received event raising from client connection
        /// </summary>
        public event EventHandler<TcpMessageReceivedEventArgs> DataReceived;

        /// <summary>
        /// Create a new tcp server
        /// </summary>
        /// <param name="endPoint">IP endpoint to listen</param>
        public TcpServer(IPEndPoint endPoint)
        {
            // _lock must exist before BeginAccept below, because callbacks can run on another
            // thread straight away and lock on it.
            _lock = new object();
            tcpListener = new Socket(endPoint.Address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            // Lets other sockets bind the same address and port, and it has to be set before Bind
            // to take effect.
            tcpListener.ExclusiveAddressUse = false;
            tcpListener.Bind(endPoint);
            tcpListener.Listen(MaximumConnectionsBacklog);
            // Passing the listener as state lets the callback re-arm accept on the same socket,
            // and the constructor returns without waiting for any client.
            tcpListener.BeginAccept(ServerAcceptCallback, tcpListener);
        }

        /// <summary>
        /// Sends <paramref name="data"/>, length-prefixed, to the connected client at
        /// <paramref name="remoteEndPoint"/>; an unknown client is only logged.
        /// </summary>
        public void Send(IPEndPoint remoteEndPoint, byte[] data)
        {
            SocketConnection client;
            lock (_tcpClients)
            {
                // Matches on endpoint equality, both address and port, and the first match wins.
                // Holding the list lock keeps accept or remove callbacks from changing the list
                // mid-search.
                client = _tcpClients.Find(c => c.RemoteEndPoint.Equals(remoteEndPoint));
            }
            // An unknown endpoint throws nothing to the caller, so the only trace of a failed
            // lookup is the warning.
            if (client is null)
            {
                Log.Warn("No connected client {0} to send to", remoteEndPoint);
                return;
            }
            var buffer = FrameAssembler.Concatenate(data);
            // Send returns before the bytes leave, and the outcome is seen only in
            // SendToClientCallback, which receives the client as state.
            client.ClientSocket.BeginSend(buffer, 0, buffer.Length, SocketFlags.None, SendToClientCallback, client);
        }

        /// <summary>
        /// Send to client callback
        /// </summary>
        /// <param name="ar"></param>
        private void SendToClientCallback(IAsyncResult ar)
        {
            try
            {
                var client = (SocketConnection)ar.AsyncState;

                // EndSend rethrows any failure of the asynchronous send, and the catch below
                // reports it only while the server is not shutting down.
                var bytesSend = client.ClientSocket.EndSend(ar);


                Log.Info("{0}", bytesSend);

            }
            catch (Exception ex)
            {
                // Sends still pending when Dispose closes the client sockets fail here, and those
                // errors are silenced.
                if (!_disposed && !_disposing)
                {
                    Log.Error("{0}", ex);
                }
            }
        }

        /// <summary>
        /// Server accept request
        /// </summary>
        /// <param name="ar"></param>
        private void ServerAcceptCallback(IAsyncResult ar)
        {
            //The local Listner who accept
            var listenerSocket = (Socket)ar.AsyncState;
            // Declared outside the try so the catch blocks can close and drop a worker that was
            // created but not fully set up.
            SocketConnection worker = null;

            try
            {
                // Once Dispose closes the listener, EndAccept throws, and the handlers below then
                // see the flags and stop accepting.
                var tcpRemoteClientSocket = listenerSocket.EndAccept(ar);
                worker = new SocketConnection(tcpRemoteClientSocket.RemoteEndPoint as IPEndPoint, tcpRemoteClientSocket);
                worker.DataReceived += WorkerDataReceived;
                // Monitor.Enter with lockTaken behaves like a lock statement, and Exit runs only
                // if the lock was really acquired.
                bool lockTaken = false;

                try
                {
                    Monitor.Enter(_tcpClients, ref lockTaken);
                    _tcpClients.Add(worker);

                }
                finally
                {
                    if (lockTaken)
                        Monitor.Exit(_tcpClients);
                }
                //Start receiving data
                listenerSocket.BeginAccept(ServerAcceptCallback, listenerSocket);
                // Receiving starts only after the worker is in the list, so Send can already find
                // any client that may answer.
                worker.ClientSocket.BeginReceive(worker.Buffer, 0, worker.Buffer.Length, SocketFlags.None, ReceiveCallback, worker);

            }
            catch (SocketException sex)
            {
                //Lock for disopose
                lock (_lock)
                {
                    // Holding _lock means Dispose cannot start while this check runs, and once
                    // shutdown has begun nothing is logged or re-armed.
                    if (!_disposed && !_disposing)
                    {
                        Log.Info("Server accept callback stopped accepting due to a socket exception {0}", sex.ErrorCode);

                        // worker is still null when EndAccept itself failed, and in that case only
                        // the accept is restarted.
                        if (!(worker is null) && !(worker.ClientSocket is null))
                        {
                            worker.ClientSocket.Close();

                            lock (_tcpClients)
                            {
                                _tcpClients.Remove(worker);
                            }
                        }

                        // Re-arming here keeps a single failed accept from stopping the server for
                        // good.
                        listenerSocket.BeginAccept(ServerAcceptCallback, listenerSocket); //accept again
                    }
                }
            }
            catch (Exception ex)
            {
                lock (_lock)
                {
                    if (!_disposed && !_disposing)
                    {
                        Log.Error("Server accept callback stopped accepting due to an exception {0}", ex);

                        if (!(worker is null) && !(worker.ClientSocket is null))
                        {
                            worker.ClientSocket.Close();

                            lock (_tcpClients)
                            {
                                _tcpClients.Remove(worker);
                            }
                        }

                        listenerSocket.BeginAccept(ServerAcceptCallback, listenerSocket);//accept again
                    }
                }
            }
        }

        /// <summary>
        /// Receive callback from client
        /// </summary>
        /// <param name="ar"></param>
        private void ReceiveCallback(IAsyncResult ar)
        {
            var worker = (SocketConnection)ar.AsyncState;

            try
            {
                var read = worker.ClientSocket.EndReceive(ar);

                // A read of zero means the peer closed the connection gracefully.
                if (read > 0)
                {
                    // Only the bytes just read are copied, so if read is 6, data holds
                    // Buffer[0..5] and any older bytes further in the buffer are ignored.
                    var data = new byte[read];
                    //Copy only the information receive
                    System.Array.Copy(worker.Buffer, data, read);
                    Log.Debug("{0} Data from {1} as {2}", worker.RemoteEndPoint, data.Length, BitConverter.ToString(data));
                    worker.Frames.Write(data);

                    //Repeat the receiving hook
                    worker.ClientSocket.BeginReceive(worker.Buffer, 0, worker.Buffer.Length, SocketFlags.None, ReceiveCallback, worker);
                    // Returning skips the close-and-remove steps, which apply only to a closed
                    // connection.
                    return;
                }
                //The Client is disconnected graceful, so we should drop the worker.
                worker.ClientSocket.Close();

                // Removing the worker means Send can no longer find this client.
                lock (_tcpClients)
                {
                    _tcpClients.Remove(worker);
                }
            }

            catch (SocketException sex)
            {
                //Lock for disopose
                lock (_lock)
                {
                    // Receives still pending when Dispose closes the sockets end up here, wait for
                    // _lock until Dispose has finished, and are then ignored.
                    if (!_disposed && !_disposing)
                    {
                        Log.Info("Client receive callback stopped receiving due to socket exception {0}", sex.ErrorCode);

                        if (!(worker is null) && !(worker.ClientSocket is null))
                        {
                            worker.ClientSocket.Close();

                            lock (_tcpClients)
                            {
                                _tcpClients.Remove(worker);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                lock (_lock)
                {
                    if (!_disposed && !_disposing)
                    {
                        Log.Error("Client receive callback stopped receiving due to an exception {0}", ex);

                        if (!(worker is null) && !(worker.ClientSocket is null))
                        {
                            worker.ClientSocket.Close();

                            lock (_tcpClients)
                            {
                                _tcpClients.Remove(worker);
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Received the data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WorkerDataReceived(object sender, byte[] e)
        {
            // The sender identifies which client the bytes came from, and its endpoint is passed
            // on so a handler can reply through Send.
            var rem = sender as SocketConnection;
            // Message templates are fetched from the string resources by numeric id.
            Log.Debug(StringResources.GetString(25392), rem.RemoteEndPoint, e.Length, BitConverter.ToString(e));
            Log.Info(StringResources.GetString(24816), rem.RemoteEndPoint, e.Length);
            FireDataReceived(rem.RemoteEndPoint, e);
        }

        /// <summary>
        /// Fire received data event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FireDataReceived(EndPoint sender, byte[] e)
        {
            // Copying the delegate first keeps a handler removed between the null check and the
            // call from leaving it null.
            var shared = DataReceived;

            if (shared is null)
                return;

            // Handlers run on the socket callback thread, not on the thread that created the
            // server.
            shared(this, new TcpMessageReceivedEventArgs(sender, e));
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            // Any second or later call only logs and returns.
            Dispose(true);
        }

        /// <summary>
        /// Dispose the listener and the client sockets
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            // Shares _lock with the callbacks' error handlers, so closing sockets and deciding
            // whether to log or re-arm never interleave.
            lock (_lock)
            {
                if (_disposed)
                {
                    Log.Info(StringResources.GetString(24891));
                    return;
                }

                // The flag is set before anything is closed, so callbacks that fail because of the
                // closes below treat it as shutdown.
                _disposing = disposing;

                if (disposing)
                {
                    if (!(tcpListener is null))
                    {
                        // Closing the listener ends the pending BeginAccept with an exception,
                        // which ServerAcceptCallback handles without re-arming.
                        tcpListener.Close();
                        tcpListener = null;
                    }

                    // Each client socket is closed but left in the list, and pending receives on
                    // it then complete with errors that are suppressed.
                    foreach (SocketConnection worker in _tcpClients)
                    {
                        worker.ClientSocket.Close();
                    }
                }

                // Set even when disposing is false, so later calls do nothing.
                _disposed = true;
            }
        }
    }
}
