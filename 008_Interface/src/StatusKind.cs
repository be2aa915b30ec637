/// <summary>
/// Byte codes 1 to 5 naming five kinds of connected-router message.
/// </summary>
internal enum StatusKind : byte
{
  ConnectedRouterTest = 1,
  ConnectedRouterTelegram = 2,
  ConnectedRouterSynchronizeRequest = 3,
  ConnectedRouterStatus = 4,
  ConnectedRouterDelete = 5
}
