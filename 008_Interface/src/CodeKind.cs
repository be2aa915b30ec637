/// <summary>
/// Byte codes pairing each request (odd value) with its response at the next even value.
/// </summary>
internal enum CodeKind : byte
{
  SearchRequest = 1,
  SearchResponse = 2,
  DescriptionRequest = 3,
  DescriptionResponse = 4,
  ConnectRequest = 5,
  ConnectResponse = 6,
  ConnectionStateRequest = 7,
  ConnectionStateResponse = 8,
  DisconnectRequest = 9,
  DisconnectResponse = 10
}
