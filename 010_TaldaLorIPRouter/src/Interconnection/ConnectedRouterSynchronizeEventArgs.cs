/*
 * Event data holding an IP address, a port and a raw settings byte array, all set once by the
 * constructor and read-only afterwards.
 */
namespace TaldaLor.IP.Router.Interconnection;

using System;
using System.Net;

internal class ConnectedRouterSynchronizeEventArgs : EventArgs
{
    internal ConnectedRouterSynchronizeEventArgs(IPAddress address, int port, byte[] settingsData)
    {
        this.Address = address;
        this.Port = port;
        this.SettingsData = settingsData;
    }

    internal IPAddress Address { get; private set; }

    internal int Port { get; private set; }

    internal byte[] SettingsData { get; private set; }
}
