using System;
using TaldaLor.USB.LLD.ProtocolCommon;

namespace TaldaLor.USB.LLD.Commands;

/// <summary>
/// Asks the interface which EMI types it offers; answered by a GetSupportedEMITypeIndication.
/// </summary>
internal class GetSupportedEMITypeCommand : BaseCommand
{
    public GetSupportedEMITypeCommand()
        : base(UsbProtocol.Device, (byte)UsbDeviceFeatureService.GetValue, 0x1E, Array.Empty<byte>())
    {
    }
}
