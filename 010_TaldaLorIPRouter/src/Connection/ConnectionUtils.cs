namespace TaldaLor.IP.Router.Connection;

using System;
using TaldaLor.IP.Router.Common.Model;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Messages;
using ConnectionState = TaldaLor.IP.Router.Common.Model.ConnectionState;

internal class ConnectionUtils
{
    public static ConnectionState ConvertMessage(ConnectionStateMessage message) => new ConnectionState()
    {
      State = ConnectionUtils.ConvertState(message.State),
      CableState = ConnectionUtils.ConvertCableState(message.KNXCableState)
    };

    /// <summary>
    /// Connecting maps as it is; every end of a link (disconnected, disconnecting, broken) maps to
    /// Disconnected, so a closed TP link reaches its 9600-baud retry.
    /// </summary>
    private static EConnectionState ConvertState(TaldaLor.Interface.Connection.ConnectionState state)
    {
      switch (state)
      {
        case TaldaLor.Interface.Connection.ConnectionState.Connected:
          return EConnectionState.Connected;
        case TaldaLor.Interface.Connection.ConnectionState.Connecting:
          return EConnectionState.Connecting;
        case TaldaLor.Interface.Connection.ConnectionState.Disconnected:
        case TaldaLor.Interface.Connection.ConnectionState.Disconnecting:
        case TaldaLor.Interface.Connection.ConnectionState.ConnectionBroken:
          return EConnectionState.Disconnected;
        default:
          throw new Exception("Unknown connection state!");
      }
    }

    /// <summary>
    /// A plugged-in cable maps to Connected, a short or an inoperable bus to Disconnected. An
    /// unknown cable state throws.
    /// </summary>
    private static ECableState ConvertCableState(KNXCableState state)
    {
      if (state != KNXCableState.PlugIn)
      {
        if (state == KNXCableState.Short || state == KNXCableState.NotOperational)
          return ECableState.Disconnected;
      }
      else
        return ECableState.Connected;
      throw new Exception("Unknown cable state!");
    }
}
