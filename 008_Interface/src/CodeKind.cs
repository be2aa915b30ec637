/// <summary>
/// Byte-backed; every member fits in one byte, from 1 to 10.
/// </summary>
internal enum CodeKind : byte
{
  CodeOne = 1,
  CodeTwo = 2,
  CodeThree = 3,
  CodeFour = 4,
  CodeFive = 5,
  CodeSix = 6,
  CodeSeven = 7,
  CodeEight = 8,
  CodeNine = 9,
  CodeTen = 10
}
