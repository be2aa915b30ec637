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
    /// Only these three states map. Any other value throws, so ConvertMessage fails instead of
    /// guessing a state.
    /// </summary>
    private static EConnectionState ConvertState(TaldaLor.Interface.Connection.ConnectionState state)
    {
      switch (state)
      {
        case TaldaLor.Interface.Connection.ConnectionState.Connected:
          return EConnectionState.Connected;
        case TaldaLor.Interface.Connection.ConnectionState.Disconnected:
          return EConnectionState.Disconnected;
        case TaldaLor.Interface.Connection.ConnectionState.Lost:
          return EConnectionState.Lost;
        default:
          throw new Exception("Unknown connection state!");
      }
    }

    /// <summary>
    /// Only Normal and Short map. Any other cable state throws.
    /// </summary>
    private static ECableState ConvertCableState(KNXCableState state)
    {
      if (state != KNXCableState.Normal)
      {
        if (state == KNXCableState.Short)
          return ECableState.Short;
      }
      else
        return ECableState.Normal;
      throw new Exception("Unknown cable state!");
    }
}
