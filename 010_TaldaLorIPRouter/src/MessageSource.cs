namespace TaldaLor.IP.Router
{
  /// <summary>
  /// Where a telegram queued for the connected routers came from.
  /// </summary>
  internal enum MessageSource
  {
    TPConnection,
    Tunnelling,
    Routing,
    ConnectedBelriniaIpRouter
  }
}
