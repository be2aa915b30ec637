/// <summary>
/// Byte-backed; values 48 to 50, none starting at zero.
/// </summary>
internal enum ResultKind : byte
{
  ResultZero = 48,
  ResultOne = 49,
  ResultTwo = 50
}
