/// <summary>
/// Byte codes for a device configuration request (0x10) and its acknowledgement (0x11).
/// </summary>
internal enum ModeKind : byte
{
  DeviceConfigurationRequest = 0x10,
  DeviceConfigurationAck = 0x11
}
