using TaldaLor.USB.LLD.ProtocolCommon;

namespace TaldaLor.USB.LLD.Commands;

/// <summary>
/// Selects the EMI type the interface speaks from now on; the interface does not answer it.
/// </summary>
internal class SetActiveEMITypeCommand : BaseCommand
{
    public SetActiveEMITypeCommand(UsbEmi emi)
        : this((byte)emi)
    {
    }

    public SetActiveEMITypeCommand(byte emi)
        : base(UsbProtocol.Device, (byte)UsbDeviceFeatureService.SetValue, 0x1E, new[] { emi })
    {
    }

    public override bool AwaitsReply => false;
}
