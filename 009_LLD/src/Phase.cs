/// <summary>
/// Step of the device-management session the tunnel connection is in; DeviceConnectingState picks its
/// handler by it.
/// </summary>
enum Phase
{
    None,
    Reconnecting,
    AddressAssignment,
    Final
}
