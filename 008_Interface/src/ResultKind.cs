/// <summary>
/// Byte codes 48 to 50 for routing indications, lost messages and busy notices.
/// </summary>
internal enum ResultKind : byte
{
  RoutingIndication = 48,
  RoutingLostMessage = 49,
  RoutingBusy = 50
}
