/*
 * Int-backed codes distinguishing IPv4 over UDP (1) from IPv4 over TCP (2).
 */
#pragma warning disable CA1069

internal enum PriorityKind
{
  IPv4UDP = 1,
  IPv4TCP = 2
}

#pragma warning restore CA1069
