using System;

namespace TaldaLor.IP.Interface.Commands.Interconnection;

/// <summary>
/// A message of the TCP link between connected routers.
/// </summary>
public abstract class ConnectedRouterCommand : BaseCommand
{
    private protected ConnectedRouterCommand(StatusKind code, byte[] body) : base(null, null)
    {
        // Same six-byte header the interconnection indications check: header length, version,
        // router service family, message code, then the big-endian total length.
        var totalLength = 6 + body.Length;
        CommandData = new byte[totalLength];
        CommandData[0] = Constants.ServiceFamilyId;
        CommandData[1] = Constants.TunnelLayerCode;
        CommandData[2] = (byte)ProtocolData.ServiceFamily.ServiceType.BelriniaIpRouter;
        CommandData[3] = (byte)code;
        CommandData[4] = (byte)((totalLength >> 8) & 0xFF);
        CommandData[5] = (byte)(totalLength & 0xFF);
        Array.Copy(body, 0, CommandData, 6, body.Length);
    }

    public byte[] GetBytes() => CommandData;

    public override string ToString() => GetType().Name;
}

/// <summary>
/// Router test message: the header alone, answered by the peer with the same message.
/// </summary>
public class ConnectedRouterTestCommand : ConnectedRouterCommand
{
    public ConnectedRouterTestCommand() : base(StatusKind.ConnectedRouterTest, Array.Empty<byte>())
    {
    }
}

/// <summary>
/// Answer to a router synchronize request: the header alone.
/// </summary>
public class ConnectedRouterSynchronizeResponseCommand : ConnectedRouterCommand
{
    public ConnectedRouterSynchronizeResponseCommand() : base(StatusKind.ConnectedRouterStatus, Array.Empty<byte>())
    {
    }
}

/// <summary>
/// Router telegram message: the header followed by the encoded telegram.
/// </summary>
public class ConnectedRouterTelegramCommand : ConnectedRouterCommand
{
    public ConnectedRouterTelegramCommand(TaldaLor.Interface.Driver.Telegram telegram)
        : base(StatusKind.ConnectedRouterTelegram, TaldaLor.Interface.Driver.TelegramHandler.EncodeTelegram(telegram, false))
    {
    }
}
