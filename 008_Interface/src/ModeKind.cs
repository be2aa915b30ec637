/// <summary>
/// Byte-backed with two values, 0x10 and 0x11.
/// </summary>
internal enum ModeKind : byte
{
  ModeSixteen = 0x10,
  ModeSeventeen = 0x11
}
