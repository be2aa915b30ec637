/*
 * Reads the device's individual address over the current tunnel. On entry it queues a device
 * configuration request that wraps an encoded cEMI property read, and it takes the handler's
 * command sequence number for it. Two kinds of indication follow. An acknowledgement is matched to
 * the request at the head of the command queue by channel id and sequence number, and then marks
 * that request answered. A device configuration request from the device must carry the expected
 * incoming sequence number. When it holds a property read response for the checked property, the
 * address is stored and published, and the handler moves to DisconnectDeviceManagementState.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver.CEmi;
using TaldaLor.Interface.Driver.CEmi.Message;
using TaldaLor.Interface.Messages;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Indications;
using System.Linq;

namespace TaldaLor.IP.LLD.Queue.State
{
    internal class GetPhysicalAddressState : BaseState
    {
        private static readonly LogManagerFactory Log = LogManager.GetLogger<GetPhysicalAddressState>();

        /// <inheritdoc/>
        internal override void Execute(IndicationHandler handler)
        {
            base.Execute(handler);
            var msg = new CEmiPropertyReadRequest(CEmiObjectType.Device, 1, 12, 1, 1).Encode();

            // The post-increment sends the current value and leaves the next one for a later
            // request. The ack handler compares this queued value with the ack's sequence number.
            handler.CommandQueue.EnqueueCommand(new DeviceConfigurationRequestCommand(handler.CurrentCommunicationChannelId, handler.CommandSequenceNumber++, msg, handler.Owner.Connection.LocalEndPoint, handler.Owner.FullDuplex));
        }

        /// <inheritdoc/>
        internal override void HandleIndication(BaseIndication indication)
        {
            //Check if we recieve a DeviceConfigurationAck or Request indication
            if (indication is DeviceConfigurationAckIndication c)
            {
                HandleDeviceConfigurationAckIndication(c);
            }
            else
            {
                if (indication is DeviceConfigurationRequestIndication o)
                {
                    HandleDeviceConfigurationRequestIndication(o);
                }
                else Log.Info("Recieved Indication={0} will be ignored", indication);
            }
        }

        private void HandleDeviceConfigurationAckIndication(DeviceConfigurationAckIndication indication)
        {
            //Check if we got a command in queue
            if (Handler.Commands.IsEmpty || !(Handler.Commands.First() is DeviceConfigurationRequestCommand))
            {
                Log.Warn("No ACK recieved or first command in queue is not a DeviceConfigurationRequestCommand , response will be ignored");
                return;
            }
            var response = Handler.Commands.First() as DeviceConfigurationRequestCommand;
            // An ack for another channel, or with another sequence number, is ignored and the
            // request stays waiting.
            if (indication.CommunicationChannelId != Handler.CurrentCommunicationChannelId)
            {
                Log.Warn("ACK has wrong communication channel id {0} != {1}", indication.CommunicationChannelId);
                return;
            }
            if (response.SequenceNumber != indication.SequenceNumber)
            {
                Log.Warn("ACK has wrong sequence number {0} != {1}", response.SequenceNumber, indication.SequenceNumber);
                return;
            }

            response.ResponseHeader = indication.Header;
            response.WaitingForResponse = false;
        }

        private void HandleDeviceConfigurationRequestIndication(DeviceConfigurationRequestIndication indication)
        {
            if (indication.CommunicationChannelId != Handler.CurrentCommunicationChannelId)
            {
                Log.Warn("Request has wrong communication channel id {0} != {1}", indication.CommunicationChannelId);
                return;
            }

            // Incoming requests are counted by SequenceNumber, separate from the
            // CommandSequenceNumber used for outgoing requests, and only the exact expected value
            // is accepted.
            if (indication.SequenceNumber != Handler.SequenceNumber)
            {
                Log.Warn("Request has wrong sequence number {0} != {1}", Handler.SequenceNumber, indication.SequenceNumber);
                return;
            }

            // The counter advances once both checks pass, even when the message is not the wanted
            // response. For example, with SequenceNumber at 0 a request numbered 0 is accepted and
            // the next expected number becomes 1.
            Handler.SequenceNumber++;

            if (CEmiTelegramHandler.GetMessageCode(indication.EmiMessage) == CEmiMessageCode.PropertyReadResponse)
            {
                if (CEmiTelegramHandler.GetInterfaceObjectProperty(indication.EmiMessage) == 8)
                {
                    Handler.IndividualAddress = CEmiTelegramHandler.GetIndividualAddress(indication.EmiMessage);
                    Handler.DoMessageEvent(new PhysicalAddressFromDeviceMessage(Handler.IndividualAddress));
                    // The address event is raised before the state change, so it goes out before
                    // the disconnect sequence begins.
                    Handler.ChangeState(new DisconnectDeviceManagementState());
                }
            }
        }
    }
}
