using System.Linq;
using TaldaLor.Interface.Driver;
using TaldaLor.USB.LLD.ProtocolCommon;

namespace TaldaLor.USB.LLD.Commands;

/// <summary>
/// Sends a telegram: for EMI1/EMI2 L_Data.req (0x11) followed by the frame, for cEMI the cEMI
/// L_Data.req; answered by an LDataConfirmIndication.
/// </summary>
internal class LDataCommand : BaseCommand
{
    public LDataCommand(Telegram telegram, UsbEmi emi)
        : base(UsbProtocol.Emi, (byte)emi, CodeFor(emi, 0x1A, 0x22), emi == UsbEmi.CEmi
            ? telegram.EncodeToCEmi()
            : new byte[] { 0x11 }.Concat(TelegramHandler.EncodeTelegram(telegram, false)).ToArray())
    {
        this.Telegram = telegram;
    }

    public Telegram Telegram { get; }

    /// <summary>
    /// Set from the confirm before the command is finalized.
    /// </summary>
    public bool TelegramSendSuccessful { get; set; }
}
