/*
 * Pairs an indication with its remote endpoint, both set by the constructor and freely
 * reassignable afterwards.
 */
using System.Net;
using TaldaLor.IP.Interface.Indications;

namespace TaldaLor.IP.Router.Tunnelling
{
  internal class TunnellingIndication
  {
    #region Properties

    internal IPEndPoint RemoteEndPoint { get; set; }

    internal BaseIndication Indication { get; set; }

    #endregion

    #region Constructor

    internal TunnellingIndication(IPEndPoint remoteEndPoint, BaseIndication indication)
    {
      RemoteEndPoint = remoteEndPoint;
      Indication = indication;
    }

    #endregion
  }
}
