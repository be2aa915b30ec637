/*
 * Holds the state for one IP connection: the connection it owns, the remote endpoint, and
 * listening and discovering flags with internal setters. Disposing logs, then releases and clears
 * the owned connection once; later calls return early.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.Connection;
using System;
using System.Diagnostics;
using System.Net;
namespace TaldaLor.IP.LLD
{
    public class ConnectionSettings : IDisposable
    {
        private static readonly LogManagerFactory Logger;
        private bool disposed;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IIPConnection connection;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IPEndPoint remoteEndPoint;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isListening;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isDiscovering;
        internal IIPConnection Connection
        {
            get
            {
                return connection;
            }
            private set
            {
                connection = value;
            }
        }
        internal IPEndPoint RemoteEndPoint
        {
            get
            {
                return remoteEndPoint;
            }
            set
            {
                remoteEndPoint = value;
            }
        }
        internal bool IsListening
        {
            get
            {
                return isListening;
            }
            set
            {
                isListening = value;
            }
        }
        internal bool IsDiscovering
        {
            get
            {
                return isDiscovering;
            }
            set
            {
                isDiscovering = value;
            }
        }
        internal ConnectionSettings(IIPConnection connection)
        {
            disposed = false;
            // The setter is private, so only this constructor and Dispose assign the connection. A
            // null argument is accepted, and Dispose then skips it.
            Connection = connection;
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void Dispose(bool disposing)
        {
            bool flag = disposed;
            // This message is logged on every call, including repeat calls that stop at the check
            // below.
            Logger.Info("Disposing Asynchronous Local LncTransportProvider");

            if (flag)
            {
                return;
            }

            if (disposing)
            {
                if (Connection != null)
                {
                    ((IDisposable)Connection).Dispose();
                    // Clearing the reference makes later reads return null instead of a disposed
                    // object.
                    Connection = null;
                }
            }

            // The flag is set even when disposing is false, so any later call returns early.
            disposed = true;
        }

        static ConnectionSettings()
        {
            Logger = LogManager.GetLogger<ConnectionSettings>();
        }
    }
}
