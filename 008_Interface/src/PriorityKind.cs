#pragma warning disable CA1069

/// <summary>
/// Int-backed, unlike its byte-backed siblings; values 1 and 2.
/// </summary>
internal enum PriorityKind
{
  PriorityOne = 1,
  PriorityTwo = 2
}

#pragma warning restore CA1069
