/*
 * Sets the interface's individual address by reading it, writing it once if it differs, and
 * reading it again to confirm. Execute enqueues the first read. Each later step is driven by
 * HandleDeviceConfigurationRequestIndication, which the base class reaches by dispatching on
 * indication type. Every outgoing request takes and advances _handler._sequenceCounter, and every
 * accepted indication advances _handler._recvSequenceCounter. The outcome is reported as a
 * SetPhysicalAddressResponseMessage, after which the handler moves to
 * DisconnectDeviceManagementState.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Driver.CEmi;
using TaldaLor.Interface.Driver.CEmi.Message;
using TaldaLor.Interface.Messages;
using TaldaLor.Interface.Messages.PropertyIds;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Enum;
using TaldaLor.IP.Interface.Indications;

namespace TaldaLor.IP.LLD.Queue.State
{
    internal class SetPhysicalAddressRoutingState : SetPhysicalAddressState
    {
        private static readonly LogManagerFactory _logger = LogManager.GetLogger<SetPhysicalAddressRoutingState>();

        internal override void Execute(IndicationHandler h)
        {
            // cEMI property read of one element at start index 1 of IndividualAddress on interface
            // object instance 1.
            var rawData = new CEmiPropertyReadRequest(
                CEmiObjectType.InterfaceObject,
                    1,
                    (byte)InterfacePropertyId.IndividualAddress,
                    1,
                    1
                ).Encode();

            base.Execute(h);

            // Cleared on each Execute so this run may write the address once, even if the state
            // object ran before.
            _addressWritten = false;

            // Post-increment: the command carries the current number and the handler's counter
            // moves on for the next request.
            _handler._commands.EnqueueCommand(new DeviceConfigurationRequestCommand(_handler._connectionId, _handler._sequenceCounter++, rawData, _handler._control._data.LocalEndPoint, _handler._control._response));
        }

        protected override void HandleDeviceConfigurationRequestIndication(DeviceConfigurationRequestIndication indication)
        {
            // Indications for another channel are dropped without touching the receive counter.
            if (indication._connectionId != _handler._connectionId)
            {
                _logger.Warn("Channel ID {connectionId} is unknown", indication._connectionId);
                return;
            }

            // An out-of-order indication is dropped and the counter is not advanced: expecting 5
            // and receiving 6 leaves 5 expected.
            if (indication._sequenceCounter != _handler._recvSequenceCounter)
            {
                _logger.Warn("expected sequence number {expectedNumber}, but received one has {receivedNumber}", _handler._recvSequenceCounter, indication._sequenceCounter);
                return;
            }

            // Advanced before the message code is read, so an in-sequence indication that ends in
            // the default case still consumes its number.
            _handler._recvSequenceCounter++;

            switch ((CEmiMessageCode)CEmiTelegramHandler.GetMessageCode(indication._cEmiData))
            {
                // The guard sends read confirmations of other properties to default, where they
                // are ignored.
                case CEmiMessageCode.PropertyReadConfirmation when CEmiTelegramHandler.GetInterfaceObjectProperty(indication._cEmiData) == (byte)InterfacePropertyId.IndividualAddress:
                   {
                        var address = CEmiTelegramHandler.GetIndividualAddress(indication._cEmiData);
                        // This one branch handles both the first read and the confirming read. If
                        // the address already equals the target, success is reported without any
                        // write. If a confirming read still differs, failure is reported and the
                        // connection is closed.
                        if (address.Equals(_handler._physicalAddress) == false)
                        {
                            if (_addressWritten)
                            {
                                ReportAddressNotTakenOver();
                                break;
                            }

                            // Set before enqueuing, so a later read that still differs goes to
                            // ReportAddressNotTakenOver instead of writing again.
                            _addressWritten = true;

                            // Writes the target address into the same element that was read.
                            var rawData = new CEmiPropertyWriteRequest(
                                CEmiObjectType.InterfaceObject,
                                1,
                                    (byte)InterfacePropertyId.IndividualAddress,
                                    1,
                                    1,
                                    _handler._physicalAddress.EncodeAddress()
                                ).Encode();

                            // The write and the confirming read are queued back to back with
                            // consecutive numbers: with the counter at 7, the write gets 7, the
                            // read gets 8, and the counter ends at 9.
                            _handler._commands.EnqueueCommand(new DeviceConfigurationRequestCommand(_handler._connectionId, _handler._sequenceCounter++, rawData, _handler._control._data.LocalEndPoint, _handler._control._response));

                            // Its confirmation returns through this same case and meets the check
                            // above.
                            rawData = new CEmiPropertyReadRequest(
                                CEmiObjectType.InterfaceObject,
                                1,
                                (byte)InterfacePropertyId.IndividualAddress,
                                1,
                                1
                            ).Encode();

                            _handler._commands.EnqueueCommand(new DeviceConfigurationRequestCommand(_handler._connectionId, _handler._sequenceCounter++, rawData, _handler._control._data.LocalEndPoint, _handler._control._response));
                        }
                        else
                        {
                            _logger.Info("send disconnect request");
                            _handler._readAddress = _handler._physicalAddress;
                            _handler.DoMessageEvent(new SetPhysicalAddressResponseMessage(true, _handler._physicalAddress));
                            _handler.ChangeState(new DisconnectDeviceManagementState());
                        }
                        break;
                    }

                // Both this case and default end without action. A write confirmation for
                // IndividualAddress falls to default, so the result of the write is judged only
                // from the following read.
                case CEmiMessageCode.PropertyWriteConfirmation when CEmiTelegramHandler.GetInterfaceObjectProperty(indication._cEmiData) == (byte)InterfacePropertyId.PropDefinitionType:
                    return;

                default:
                    break;
            }
        }
    }
}
