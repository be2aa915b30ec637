/*
 * Byte codes 0x20 and 0x21 for a tunnelling request and its acknowledgement.
 */
#pragma warning disable CA1069

internal enum LevelKind : byte
{
  TunnellingRequest = 0x20,
  TunnellingAck = 0x21
}

#pragma warning restore CA1069
