using TaldaLor.USB.LLD.ProtocolCommon;

namespace TaldaLor.USB.LLD.Commands;

/// <summary>
/// Reads a value (EMI1 PC_GetValue.req or cEMI property read, encoded by the caller); answered by
/// a GetPropertyIndication with service code 0x20 (EMI1) or 0x21 (EMI2).
/// </summary>
internal class GetPropertyCommand : BaseCommand
{
    public GetPropertyCommand(UsbEmi emi, byte[] request)
        : base(UsbProtocol.Emi, (byte)emi, CodeFor(emi, 0x20, 0x21), request)
    {
    }
}
