namespace TaldaLor.USB.LLD.Commands;

/// <summary>
/// Enum EPacketType
/// </summary>
internal enum EPacketType
{
    /// <summary>
    /// The device sends down a part of a plain KNXnet/IP telegram.
    /// </summary>
    DeviceTelegramPart = 0,
    /// <summary>
    /// The host sends a part of a plain KNXnet/IP telegram.
    /// </summary>
    HostTelegramPart = 1,
    /// <summary>
    /// Returning value of unprocessible command.
    /// </summary>
    UnprocessableCommand = 2,
    /// <summary>
    /// Delivery mode negotiation.
    /// </summary>
    DeliveryModeNegotiation = 4
}
