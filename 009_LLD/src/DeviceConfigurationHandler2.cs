/*
 * Drives a tunnelling device configuration exchange that sets the interface's individual address
 * to Context.TargetAddress. Entering the state sends a property read of that address. Each
 * confirmation that passes the channel and sequence checks is compared with the target: a match
 * records the address, reports success and moves to DisconnectingState, while a mismatch sends a
 * write of the target followed by a fresh read. The exchange repeats until a read confirms the
 * target.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver.CEmi;
using TaldaLor.Interface.Driver.CEmi.Message;
using TaldaLor.Interface.Messages;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Indications;

internal class DeviceConfigurationHandler2 : ConfigurationHandlerBase
{
    private static readonly LogManagerFactory _log = LogManager.GetLogger<DeviceConfigurationHandler2>();

    internal override void ProcessTransition(KnxIpTunnelConnection connection)
    {
        base.ProcessTransition(connection);

        byte[] bytes = new CEmiPropertyReadRequest(CEmiObjectType.InterfaceObject, 1, (byte)CEmiProperty.KNX_INDIVIDUAL_ADDRESS, 1, 1).Encode();

        // SendSequence is post-incremented, so this command carries the current value. For
        // example, if it is 5, the command carries 5 and the counter becomes 6.
        Context.Channel.EnqueueCommand(new DeviceConfigurationRequestCommand(Context.ChannelId, Context.SendSequence++, bytes, Context.Settings.Connection.LocalEndPoint, Context.DataEndPoint));
    }

    protected override void OnDeviceConfigurationRequest(DeviceConfigurationRequestIndication deviceConfigurationRequestIndication)
    {
        // A mismatched indication returns before ExpectedSequence is touched, so the next expected
        // number stays unchanged.
        if (deviceConfigurationRequestIndication.CommunicationChannelID != Context.ChannelId)
        {
            _log.Warn<byte>("only supported channel for now {0}", deviceConfigurationRequestIndication.CommunicationChannelID);
            return;
        }

        if (deviceConfigurationRequestIndication.SequenceCounter != Context.ExpectedSequence)
        {
            _log.Warn<byte, byte>("Expected sequence counter {0}, but received {1}", Context.ExpectedSequence, deviceConfigurationRequestIndication.SequenceCounter);
            return;
        }

        // The counter advances before the message code is examined, so an accepted indication
        // consumes its number even when its code or property is not handled below.
        Context.ExpectedSequence++;
        byte[] bytes;

        switch (CEmiTelegramHandler.GetMessageCode(deviceConfigurationRequestIndication.CEmiMessage))
        {
            case CEmiMessageCode.PropertyReadConfirmation:

                switch (CEmiTelegramHandler.GetInterfaceObjectProperty(deviceConfigurationRequestIndication.CEmiMessage))
                {
                    case CEmiProperty.KNX_INDIVIDUAL_ADDRESS:
                        var physicalAddress = CEmiTelegramHandler.GetIndividualAddress(deviceConfigurationRequestIndication.CEmiMessage);
                        if (physicalAddress.Equals(Context.TargetAddress))
                        {
                            Context.PhysicalAddress = Context.TargetAddress;
                            Context.OnMessageReceived(new SetPhysicalAddressResponseMessage(true, Context.TargetAddress));
                            _log.Info("physical address successfully changed");
                            Context.ChangeState(new DisconnectingState());
                            return;
                        }

                        // The write is queued before the read-back, so the read reports the value
                        // after the write. The two commands take consecutive send numbers, such as
                        // 6 and 7. The read-back's confirmation re-enters this case.
                        bytes = new CEmiPropertyWriteRequest(CEmiObjectType.InterfaceObject, 1, (byte)CEmiProperty.KNX_INDIVIDUAL_ADDRESS, 1, 1, Context.TargetAddress.EncodeAddress()).Encode();
                        Context.Channel.EnqueueCommand(new DeviceConfigurationRequestCommand(Context.ChannelId, Context.SendSequence++, bytes, Context.Settings.Connection.LocalEndPoint, Context.DataEndPoint));

                        bytes = new CEmiPropertyReadRequest(CEmiObjectType.InterfaceObject, 1, (byte)CEmiProperty.KNX_INDIVIDUAL_ADDRESS, 1, 1).Encode();
                        Context.Channel.EnqueueCommand(new DeviceConfigurationRequestCommand(Context.ChannelId, Context.SendSequence++, bytes, Context.Settings.Connection.LocalEndPoint, Context.DataEndPoint));
                        break;
                    default:
                        break;
                }

                return;

            default:
                return;
        }
    }
}
