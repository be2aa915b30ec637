/*
 * Runs the configuration phase of a tunnel connection, which replaces the connection's physical
 * address with a target address in the interface object's ADDITIONAL_INDIVIDUAL_ADDRESSES list.
 * Entering the state enqueues a property read. Each accepted configuration request indication then
 * leads to the next step: a count reply triggers a read of the entries, an entries reply either
 * ends the exchange or writes the edited list, and a write confirmation starts a new read. Acks
 * are matched against the command at the head of the context's CommandQueue, which they mark as
 * answered. SendSequence and ExpectedSequence on the context number outgoing commands and incoming
 * requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Driver.CEmi;
using TaldaLor.Interface.Driver.CEmi.Message;
using TaldaLor.Interface.Messages;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Interface.Commands;

/// <summary>
/// Routes the two configuration indications: acks go to the shared ack handling, requests go to the
/// derived class, and any other indication is only logged.
/// </summary>
abstract internal class ConfigurationHandlerBase : ConnectionStateBase
{
    private static readonly LogManagerFactory Log = LogManager.GetLogger<ConfigurationHandlerBase>();

    internal override void HandleIndication(TaldaLor.IP.Interface.Indications.BaseIndication indication)
    {
        if (indication is DeviceConfigurationAckIndication)
        {
            HandleDeviceConfigurationAckIndication((DeviceConfigurationAckIndication)indication);
        }
        else if (indication is DeviceConfigurationRequestIndication)
        {
            OnDeviceConfigurationRequest((DeviceConfigurationRequestIndication)indication);
        }
        else
        {
            Log.Info("Unknown Indication: {0}", indication);
        }
    }


    private void HandleDeviceConfigurationAckIndication(DeviceConfigurationAckIndication indication)
    {
        // The ack applies only to the command at the head of the queue; if the queue is empty or
        // its head is another command type, the ack is dropped with a warning.
        if (Context.CommandQueue.IsEmpty || !(typeof(TaldaLor.IP.Interface.Commands.DeviceConfigurationRequestCommand).IsInstanceOfType(Context.CommandQueue.First())))
        {
            Log.Warn($"No matching request command found!");
        }
        else
        {
            DeviceConfigurationRequestCommand responseCommand = Context.CommandQueue.First() as DeviceConfigurationRequestCommand;

            // Both the channel id and the sequence counter must match the pending command; on a
            // mismatch WaitResponse stays true, so the command remains pending.
            if (indication.CommunicationChannelID != Context.ChannelId)
            {
                Log.Warn("Wrong communication channel id: {0}", indication.CommunicationChannelID);
            }
            else if (responseCommand.SequenceCounter != indication.SequenceCounter)
            {
                Log.Warn("Wrong sequencecounter: {0}, {1}", responseCommand.SequenceCounter, indication.SequenceCounter);
            }
            else
            {
                // Storing the data and clearing WaitResponse is what marks the queued command as
                // answered; the queue itself is not changed here.
                responseCommand.ResponseData = indication.IndicationData;
                responseCommand.WaitResponse = false;
            }
        }
    }

    abstract protected void OnDeviceConfigurationRequest(DeviceConfigurationRequestIndication indication);
}


internal class ConfigurationHandler : ConfigurationHandlerBase
{
    private static readonly LogManagerFactory Log = LogManager.GetLogger<ConfigurationHandler>();

    internal override void ProcessTransition(KnxIpTunnelConnection context)
    {
        base.ProcessTransition(context);

        // This first read uses the same arguments as the read sent after a write confirmation, so
        // every pass through the loop starts from the same request.
        byte[] configData = new CEmiPropertyReadRequest(CEmiObjectType.InterfaceObject, 0x01, (byte)CEmiProperty.ADDITIONAL_INDIVIDUAL_ADDRESSES, 0x01, 0x00).Encode();

        // SendSequence is post-incremented, so this command carries the current value and the next
        // command gets the following one, for example 5 and then 6.
        Context.Channel.EnqueueCommand(new DeviceConfigurationRequestCommand(
            Context.ChannelId,
            Context.SendSequence++,
            configData,
            Context.Settings.Connection.LocalEndPoint,
            Context.DataEndPoint));
    }

    protected override void OnDeviceConfigurationRequest(DeviceConfigurationRequestIndication indication)
    {
        // Requests from another channel are ignored without advancing ExpectedSequence.
        if (indication.CommunicationChannelID != Context.ChannelId)
        {
            Log.Warn("Wrong communication channel id: {0}", indication.CommunicationChannelID);
            return;
        }

        // ExpectedSequence advances only for an accepted request. For example, if a request with
        // counter 3 was accepted, a repeated 3 is rejected because 4 is now expected.
        if (indication.SequenceCounter != Context.ExpectedSequence)
        {
            Log.Warn("Wrong sequencecounter: {0}, {1}", Context.ExpectedSequence, indication.SequenceCounter);
            return;
        }
        Context.ExpectedSequence++; // Increase Seq

        byte[] propertyData = null;

        // Any other message code, or a write confirmation for another property, falls through and
        // sends nothing.
        if (CEmiTelegramHandler.GetMessageCode(indication.CEmiMessage) == CEmiMessageCode.PropertyReadConfirmation)
        {
          
            int startIndex = CEmiTelegramHandler.GetStartIndex(indication.CEmiMessage);
            // A start index of 0 is treated as the reply carrying the entry count, and that count
            // sizes the follow-up read; for example, a count of 4 is passed together with 0x01.
            if (CEmiTelegramHandler.GetInterfaceObjectProperty(indication.CEmiMessage) == CEmiProperty.ADDITIONAL_INDIVIDUAL_ADDRESSES && startIndex == 0)
            {
                var additionalIndAddressCount = CEmiTelegramHandler.GetAdditionalIndividualAddressCount(indication.CEmiMessage);
                propertyData = new CEmiPropertyReadRequest(CEmiObjectType.InterfaceObject, 0x01, (byte)CEmiProperty.ADDITIONAL_INDIVIDUAL_ADDRESSES, additionalIndAddressCount, 
                    0x01).Encode();

                Context.Channel.EnqueueCommand(new DeviceConfigurationRequestCommand(
                    Context.ChannelId,
                    Context.SendSequence++,
                    propertyData,
                    Context.Settings.Connection.LocalEndPoint,
                    Context.DataEndPoint));

                return;
            }
            else if (CEmiTelegramHandler.GetInterfaceObjectProperty(indication.CEmiMessage) == CEmiProperty.ADDITIONAL_INDIVIDUAL_ADDRESSES && startIndex > 0)
            {
                var addresses = CEmiTelegramHandler.GetAdditionalIndividualAddresses(indication.CEmiMessage);
                // If the target is already in the list, the exchange ends either way and moves to
                // disconnecting. It reports success when the old physical address is gone and
                // failure when both addresses are present.
                if (addresses.Contains(this.Context.TargetAddress))
                {
                    if (!addresses.Contains(this.Context.PhysicalAddress))
                    {
                        Log.Info("You are already programmed!");

                        // The context adopts the target address, so later states see it as the
                        // physical address.
                        Context.PhysicalAddress = Context.TargetAddress;
                        Context.OnMessageReceived(new SetPhysicalAddressResponseMessage(true, Context.TargetAddress));
                    }
                    else
                    {
                        Log.Warn("Already programmed!");

                        Context.OnMessageReceived(new SetPhysicalAddressResponseMessage(false, Context.TargetAddress));
                    }
                    Context.ChangeState(new DisconnectingState());

                    return;
                }
                else
                {
                    // Without the current physical address in the list there is nothing to
                    // replace, so failure is reported and the connection disconnects.
                    if (!addresses.Contains(this.Context.PhysicalAddress))
                    {
                        Log.Warn("We are not there!");
                        Context.OnMessageReceived(new SetPhysicalAddressResponseMessage(false, Context.TargetAddress));
                        Context.ChangeState(new DisconnectingState());

                        return;
                    }
                    List<IndividualAddress> newAdds = new List<IndividualAddress>();
                    // Each entry equal to the physical address is swapped for the target, keeping
                    // both order and count; for example, [A, P, B] becomes [A, T, B].
                    foreach (var a in addresses)
                    {
                        newAdds.Add(a.Equals(Context.PhysicalAddress) ? Context.TargetAddress : a);
                    }
                    // The write carries the whole edited list, with the count taken from its
                    // length.
                    byte[] data = new CEmiPropertyWriteRequest(CEmiObjectType.InterfaceObject, 0x01, (byte)CEmiProperty.ADDITIONAL_INDIVIDUAL_ADDRESSES, newAdds.Count,
                    0x01, CEmiTelegramHandler.EncodeAddresses(newAdds)).Encode();

                    Context.Channel.EnqueueCommand(new DeviceConfigurationRequestCommand(
                        Context.ChannelId,
                        Context.SendSequence++,
                        data,
                        Context.Settings.Connection.LocalEndPoint,
                        Context.DataEndPoint));
                    return;

                }
            }
        }
        else if (CEmiTelegramHandler.GetMessageCode(indication.CEmiMessage) == CEmiMessageCode.PropertyWriteConfirmation
            && CEmiTelegramHandler.GetInterfaceObjectProperty(indication.CEmiMessage) == CEmiProperty.ADDITIONAL_INDIVIDUAL_ADDRESSES)
        {
            byte[] data = new CEmiPropertyReadRequest(CEmiObjectType.InterfaceObject, 0x01, (byte)CEmiProperty.ADDITIONAL_INDIVIDUAL_ADDRESSES, 0x01, 0x00).Encode();

            Context.Channel.EnqueueCommand(new DeviceConfigurationRequestCommand(
                        Context.ChannelId,
                        Context.SendSequence++,
                        data,
                        Context.Settings.Connection.LocalEndPoint,
                        Context.DataEndPoint));
            return;
        }
    }
}
