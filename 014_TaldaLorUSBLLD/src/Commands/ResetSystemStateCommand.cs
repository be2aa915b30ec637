using TaldaLor.USB.LLD.ProtocolCommon;

namespace TaldaLor.USB.LLD.Commands;

/// <summary>
/// Resets the interface (body 0xF1, M_Reset.req); answered by a ResetSystemStateIndication.
/// </summary>
internal class ResetSystemStateCommand : BaseCommand
{
    public ResetSystemStateCommand(UsbEmi emi)
        : base(UsbProtocol.Emi, (byte)emi, 0, new byte[] { 0xF1 })
    {
    }
}
