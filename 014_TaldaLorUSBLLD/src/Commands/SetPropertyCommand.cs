using TaldaLor.USB.LLD.ProtocolCommon;

namespace TaldaLor.USB.LLD.Commands;

/// <summary>
/// Writes a value (EMI1 PC_SetValue.req or cEMI property write, encoded by the caller). Only a
/// confirmed write (cEMI) waits for its SetPropertyIndication.
/// </summary>
internal class SetPropertyCommand : BaseCommand
{
    private readonly bool confirmed;

    public SetPropertyCommand(UsbEmi emi, byte[] request, bool confirmed)
        : base(UsbProtocol.Emi, (byte)emi, CodeFor(emi, 0x20, 0x21), request)
    {
        this.confirmed = confirmed;
    }

    public override bool AwaitsReply => confirmed;
}
