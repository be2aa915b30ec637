/*
 * Opens a tunnelling connection by queuing a connect request with tunnelling request information
 * on entry. A matching connect response is attached to the queued command. On success it stores
 * the channel id, the data endpoint and the individual address from the response, starts the
 * heartbeat, and passes control to the indication handler. A failed status disconnects the
 * underlying connection instead.
 */
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.ProtocolData.CRD;
using TaldaLor.IP.Interface.ProtocolData.CRI;
using TaldaLor.IP.Interface.ProtocolData.HPAI;

internal class TunnelConnectingState : ConnectionStateBase
{
    private static readonly LogManagerFactory Log = LogManager.GetLogger<TunnelConnectingState>();

    internal override void ProcessTransition(KnxIpTunnelConnection context)
    {
        base.ProcessTransition(context);
        Context.Channel.EnqueueCommand(new ConnectRequestCommand(
            new HostProtocolAddressInformation(Context.Settings.Connection.LocalEndPoint),
            new HostProtocolAddressInformation(Context.Settings.Connection.LocalEndPoint),
            Context.Settings.IsListening,
            new TunnellingConnectionRequestInformation(),
            Context.Settings.Connection.LocalEndPoint,
            Context.Settings.RemoteEndPoint));
    }

    internal override void HandleIndication(BaseIndication indication)
    {
        if (indication is ConnectResponseIndication)
            OnConnectResponse((ConnectResponseIndication) indication);
        else Log.Info<BaseIndication>(StringResources.GetString(4339), indication);
    }

    private void OnConnectResponse(ConnectResponseIndication indication)
    {
        // Sequence counters and channel id are cleared first, even when the response turns out not
        // to match the queued request.
        Context.ExpectedSequence = (byte) ConstantTables.GetInt(0);
        Context.ChannelId = (byte) ConstantTables.GetInt(0);
        Context.SendSequence = (byte) ConstantTables.GetInt(0);
        var command = Enumerable.FirstOrDefault(Context.CommandQueue);
        if (!(command is ConnectRequestCommand))
        {
            Log.Warn(StringResources.GetString(4484));
            return;
        }

        command.ResponseData = indication.IndicationData;
        var succeeded = (int) indication.Status == ConstantTables.GetInt(0);
        // Updated before the status branch, so failed responses change the wait flag too.
        command.WaitResponse = ConstantTables.GetInt(0) != 0;
        if (!succeeded)
        {
            Log.Info(StringResources.GetString(4429));
            ((IConnection) Context.Settings.Connection).Disconnect((ConnectionStateChangedReason) ConstantTables.GetInt(10));
            return;
        }

        Context.ChannelId = indication.CommunicationChannelID;
        Context.SetDataEndPoint(indication);
        Context.PhysicalAddress = (indication.ConnectionResponseData as TunnellingConnectionResponseData).IndividualAddress;
        Log.Info<byte>(StringResources.GetString(4593), indication.CommunicationChannelID);
        // The heartbeat starts only after the channel id and data endpoint are set; the
        // device-connecting state stops it on entry.
        Context.StartHeartbeat();
        Context.ChangeState(new IndicationHandler());
    }
}
