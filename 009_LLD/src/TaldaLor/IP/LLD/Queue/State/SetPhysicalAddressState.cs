/*
 * Base for setting the interface's individual address: it routes incoming indications by type,
 * settles acknowledgements against the first entry of _handler._requestCommands, and gives
 * subclasses a shared write-once flag and failure report. Subclasses start the procedure in
 * Execute and handle request indications.
 */
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Messages;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Indications;

namespace TaldaLor.IP.LLD.Queue.State
{
    internal abstract class SetPhysicalAddressState : BaseState
    {

        private static readonly LogManagerFactory _logger = LogManager.GetLogger<SetPhysicalAddressState>();

        internal override void HandleIndication(BaseIndication indication)
        {
            // Dispatch is by runtime type; any other indication is logged at Info and dropped.
            switch (indication)
            {
                case DeviceConfigurationAckIndication inner:

                    HandleDeviceConfigurationAckIndication(inner);
                    break;

                case DeviceConfigurationRequestIndication inner:

                    HandleDeviceConfigurationRequestIndication(inner);
                    break;

                default:
                    _logger.Info("received unexpected indications {receivedIndication}", indication);
                    break;
            }
        }

        /// <summary>
        /// Implementations check channel and receive sequence themselves before acting on the cEMI
        /// data.
        /// </summary>
        protected abstract void HandleDeviceConfigurationRequestIndication(DeviceConfigurationRequestIndication indication);

        /// <summary>
        /// Set once the address has been written, so a later read that still differs ends the
        /// procedure instead of writing again.
        /// </summary>
        protected bool _addressWritten;

        /// <summary>
        /// The interface kept its old address after the write: failure is reported and the
        /// connection is closed.
        /// </summary>
        protected void ReportAddressNotTakenOver()
        {
            _logger.Warn("individual address was not taken over by the interface");
            // The response carries the requested address, not the one the interface kept.
            _handler.DoMessageEvent(new SetPhysicalAddressResponseMessage(false, _handler._physicalAddress));
            _handler.ChangeState(new DisconnectDeviceManagementState());
        }

        private void HandleDeviceConfigurationAckIndication(DeviceConfigurationAckIndication receivedInd)
        {
            // Only the first entry of _requestCommands is considered; an empty list or a different
            // command type ends here.
            if (_handler._requestCommands.IsEmpty || !(_handler._requestCommands.First() is DeviceConfigurationRequestCommand requestCommand))
            {
                _logger.Warn("no related device configuration request command is found");
                return;
            }

            if (receivedInd._connectionId != _handler._connectionId)
            {
                _logger.Warn("Channel ID {connectionId} is unknown", receivedInd._connectionId);
                return;
            }

            // A mismatch is logged and the command keeps waiting: a first entry numbered 3 and an
            // ack numbered 4 leave it awaiting.
            if (receivedInd._sequenceCounter != requestCommand._sequenceNumber)
            {
                _logger.Warn("expected sequence number {expectedNumber}, but received one has {receivedNumber}", requestCommand._sequenceNumber, receivedInd._sequenceCounter);
            }
            else
            {
                // Status is copied from the ack, and clearing _awaitingAck marks the request as
                // acknowledged.
                requestCommand._status = receivedInd._status;
                requestCommand._awaitingAck = false;
            }
        }
    }
}
