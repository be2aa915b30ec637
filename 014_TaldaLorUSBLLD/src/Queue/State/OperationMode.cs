namespace TaldaLor.USB.LLD.Queue.State;

/// <summary>
///     Defines the different operational modes of the queue.
/// </summary>
internal enum OperationMode
{
    // no operation, flush all
    None = 0x00,

    // send from driver to host device
    Send = 0x01,

    // receive from host device to driver
    Receive = 0x02,

    // incorrect mode (raw)
    Invalid = 0x03
}
