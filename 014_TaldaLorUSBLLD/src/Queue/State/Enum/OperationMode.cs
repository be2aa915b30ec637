namespace TaldaLor.USB.LLD.Queue.State.Enum;

/// <summary>
/// What a state of the USB driver is doing, as the driver reads it from GetOperationMode.
/// </summary>
internal enum OperationMode
{
    Undefined = 0,
    Unknown,
    Idle,
    EmiInitialize,
    Both,
    BlockingWrite,
    ModeChanging,
    DataLinkLayerMode,
    DataLinkLayer,
    Busmonitor
}
