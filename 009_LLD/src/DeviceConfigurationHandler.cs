/*
 * Reads the device's individual address over an already open tunnel. On entry it queues a device
 * configuration request carrying an encoded cEMI property read of property 0x0C on the device
 * object. It uses the current channel id and the next send sequence number. The device's
 * acknowledgement is matched to the pending request by channel id and sequence counter, which
 * releases that command. The device then sends the reply as a separate configuration request. That
 * reply is checked against the channel id and the expected sequence, and if it is a property read
 * confirmation for property 0x0C, it gives the address. The address is stored, published, and the
 * state moves to DisconnectingState.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver.CEmi;
using TaldaLor.Interface.Driver.CEmi.Message;
using TaldaLor.Interface.Messages;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Indications;
using System.Linq;

internal class DeviceConfigurationHandler : ConnectionStateBase
{
    private static readonly LogManagerFactory Log = LogManager.GetLogger<DeviceConfigurationHandler>();

    #region Overrides

    internal override void ProcessTransition(KnxIpTunnelConnection aConnection)
    {
        base.ProcessTransition(aConnection);

        // Read individual physical address
        var data = new CEmiPropertyReadRequest(CEmiObjectType.DeviceObject, 0x01, 0x0C, 1, 1).Encode();
        // The post-increment sends the current value and then advances the counter. For example,
        // with SendSequence at 0 the request carries 0 and the context is left at 1.
        Context.Channel.EnqueueCommand(
            new DeviceConfigurationRequestCommand(
                Context.ChannelId,
                Context.SendSequence++,
                data,
                Context.Settings.Connection.LocalEndPoint,
                Context.DataEndPoint
            )
        );
    }

    /// <summary>
    /// Acks and incoming configuration requests are handled separately; any other indication is
    /// only logged.
    /// </summary>
    internal override void HandleIndication(BaseIndication aIndication)
    {
        if (aIndication is DeviceConfigurationAckIndication)
        {
            processDeviceConfigurationAckIndication((DeviceConfigurationAckIndication)aIndication);
        }
        else if (aIndication is DeviceConfigurationRequestIndication)
        {
            processDeviceConfigurationRequestIndication((DeviceConfigurationRequestIndication)aIndication);
        }
        else
        {
            Log.Info("Received and ignored {telegram}", aIndication);
        }
    }

    #endregion

    #region Process IPTunneling messages

    private void processDeviceConfigurationAckIndication(DeviceConfigurationAckIndication aDeviceConfigurationAckIndication)
    {
        // The queue is checked for emptiness first, because First() throws on an empty sequence.
        var ret = !Context.CommandQueue.IsEmpty && Context.CommandQueue.First() is DeviceConfigurationRequestCommand;
        if (!ret)
        {
            Log.Warn("No device configuration request command waiting, ignoring incoming request...");
            return;
        }

        var command = Context.CommandQueue.First() as DeviceConfigurationRequestCommand;

        // An ack for any other channel is ignored, and the command keeps waiting.
        ret = aDeviceConfigurationAckIndication.CommunicationChannelID == Context.ChannelId;
        if (!ret)
        {
            Log.Warn("Unknown communication channel id {communication_channel_id} received!", aDeviceConfigurationAckIndication.CommunicationChannelID);
            return;
        }

        // The ack must echo the sequence counter of the pending command; otherwise it is dropped.
        ret = command.SequenceCounter == aDeviceConfigurationAckIndication.SequenceCounter;
        if (!ret)
        {
            Log.Warn("Confirmation with unknown sequence counter {sequence_counter} received!, expecting {expected_sequence_counter}!", command.SequenceCounter, aDeviceConfigurationAckIndication.SequenceCounter);
            return;
        }

        // The command is released only once all three checks have passed.
        command.ResponseData = aDeviceConfigurationAckIndication.IndicationData;
        command.WaitResponse = false;
    }

    private void processDeviceConfigurationRequestIndication(DeviceConfigurationRequestIndication aDeviceConfigurationRequestIndication)
    {
        var ret = aDeviceConfigurationRequestIndication.CommunicationChannelID == Context.ChannelId;
        if (!ret)
        {
            Log.Warn("Unknown communication channel id {communication_channel_id} received!", aDeviceConfigurationRequestIndication.CommunicationChannelID);
            return;
        }

        // The sequence must match exactly, so repeated or out-of-order frames are dropped without
        // moving the counter.
        ret = aDeviceConfigurationRequestIndication.SequenceCounter == Context.ExpectedSequence;
        if (!ret)
        {
            Log.Warn("Indication with unknown sequence counter {sequence_counter} received!, expecting {expected_sequence_counter}!", Context.ExpectedSequence, aDeviceConfigurationRequestIndication.SequenceCounter);
            return;
        }

        // The counter advances as soon as the channel and the sequence match, before the message
        // code is checked. For example, with 0 expected, a frame numbered 0 carrying another
        // message code leaves the counter at 1 and does nothing else.
        Context.ExpectedSequence++;
        ret = CEmiTelegramHandler.GetMessageCode(aDeviceConfigurationRequestIndication.CEmiMessage) == CEmiMessageCode.PropertyReadConfirmation;
        if (!ret)
        {
            return;
        }

        // Only a confirmation for property 12 carries the address; other property replies are
        // skipped.
        ret = (int)CEmiTelegramHandler.GetInterfaceObjectProperty(aDeviceConfigurationRequestIndication.CEmiMessage) == 0x0C; // Physical address
        if (!ret)
        {
            return;
        }

        Context.PhysicalAddress = CEmiTelegramHandler.GetIndividualAddress(aDeviceConfigurationRequestIndication.CEmiMessage);

        Context.OnMessageReceived(new PhysicalAddressFromDeviceMessage(Context.PhysicalAddress));
        // Leaving for DisconnectingState happens only after the address has been published.
        Context.ChangeState(new DisconnectingState());
    }

    #endregion

}
