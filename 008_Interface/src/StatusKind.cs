/// <summary>
/// Byte-backed; values run contiguously from 1 to 5.
/// </summary>
internal enum StatusKind : byte
{
  StatusOne = 1,
  StatusTwo = 2,
  StatusThree = 3,
  StatusFour = 4,
  StatusFive = 5
}
