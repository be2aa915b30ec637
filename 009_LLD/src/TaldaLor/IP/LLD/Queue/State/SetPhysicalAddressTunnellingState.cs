/*
 * Sets the interface's individual address by editing the list of additional individual addresses
 * held in PropDefinitionType. Execute reads the element count at index 0. The count reply triggers
 * a read of that many elements from index 1. The list reply either decides the outcome or, once
 * only, writes back the list with the entry equal to _handler._readAddress replaced by
 * _handler._physicalAddress. The write confirmation restarts the reads from the count, so the
 * written list is checked by the same list-reply logic before a response is reported and the
 * handler moves to DisconnectDeviceManagementState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    internal class SetPhysicalAddressTunnellingState : SetPhysicalAddressState
    {
        private static readonly LogManagerFactory _logger = LogManager.GetLogger<SetPhysicalAddressTunnellingState>();

        internal override void Execute(IndicationHandler h)
        {
            // Reads one element at start index 0, which returns the element count rather than an
            // address.
            var rawData = new CEmiPropertyReadRequest(
                CEmiObjectType.InterfaceObject,
                    1,
                    (byte)InterfacePropertyId.PropDefinitionType,
                    1,
                    0
                ).Encode();

            base.Execute(h);

            // Reset per run so the list is written at most once.
            _addressWritten = false;

            _handler._commands.EnqueueCommand(new DeviceConfigurationRequestCommand(_handler._connectionId, _handler._sequenceCounter++, rawData, _handler._control._data.LocalEndPoint, _handler._control._response));
        }

        protected override void HandleDeviceConfigurationRequestIndication(DeviceConfigurationRequestIndication indication)
        {
            // Same channel and receive-sequence checks as the routing state; a dropped indication
            // leaves the receive counter unchanged.
            if (indication._connectionId != _handler._connectionId)
            {
                _logger.Warn("Channel ID {connectionId} is unknown", indication._connectionId);
                return;
            }

            if (indication._sequenceCounter != _handler._recvSequenceCounter)
            {
                _logger.Warn("expected sequence number {expectedNumber}, but received one has {receivedNumber}", _handler._recvSequenceCounter, indication._sequenceCounter);
                return;
            }

            _handler._recvSequenceCounter++;

            switch ((CEmiMessageCode)CEmiTelegramHandler.GetMessageCode(indication._cEmiData))
            {
                // No guard here: read confirmations of other properties pass neither check below
                // and end at break.
                case CEmiMessageCode.PropertyReadConfirmation:
                {
                    // The start index tells the count reply (0) from the list reply (above 0).
                    var startIndex = CEmiTelegramHandler.GetStartIndex(indication._cEmiData);

                    if (CEmiTelegramHandler.GetInterfaceObjectProperty(indication._cEmiData) == (byte)InterfacePropertyId.PropDefinitionType && startIndex == 0)
                    {
                        // A count of 3 leads to a read of elements 1 to 3.
                        var count = CEmiTelegramHandler.GetAdditionalIndividualAddressCount(indication._cEmiData);

                        var rawData = new CEmiPropertyReadRequest(
                            CEmiObjectType.InterfaceObject,
                            1,
                            (byte)InterfacePropertyId.PropDefinitionType,
                            count,
                            0x1
                        ).Encode();

                        _handler._commands.EnqueueCommand(new DeviceConfigurationRequestCommand(_handler._connectionId, _handler._sequenceCounter++, rawData, _handler._control._data.LocalEndPoint, _handler._control._response));
                    }
                    else if (CEmiTelegramHandler.GetInterfaceObjectProperty(indication._cEmiData) == (byte)InterfacePropertyId.PropDefinitionType && startIndex > 0)
                    {
                        var individualAddresses = CEmiTelegramHandler.GetAdditionalIndividualAddresses(indication._cEmiData);
                        // With the target present the outcome is decided: success if the old
                        // address is gone, failure if both appear.
                        if (individualAddresses.Contains(_handler._physicalAddress))
                        {
                            if (!individualAddresses.Contains(_handler._readAddress))
                            {
                                _logger.Info("set address");
                                _handler._readAddress = _handler._physicalAddress;
                                _handler.DoMessageEvent(new SetPhysicalAddressResponseMessage(true, _handler._physicalAddress));
                            }
                            else
                            {
                                // This includes _readAddress equal to _physicalAddress, since the
                                // list then contains both.
                                _logger.Warn("Can't set existing address");
                                _handler.DoMessageEvent(new SetPhysicalAddressResponseMessage(false, _handler._physicalAddress));
                            }
                            _handler.ChangeState(new DisconnectDeviceManagementState());
                        }
                        else if (!individualAddresses.Contains(_handler._readAddress))
                        {
                            _logger.Warn("Can't navigate back with old address!");
                            _handler.DoMessageEvent(new SetPhysicalAddressResponseMessage(false, _handler._physicalAddress));
                            _handler.ChangeState(new DisconnectDeviceManagementState());
                        }
                        else if (_addressWritten)
                        {
                            // Reached only on a reread after the write, with the old address still
                            // listed and the target absent.
                            ReportAddressNotTakenOver();
                        }
                        else
                        {
                            // Example: with _readAddress A, target B and list [A, C], the list is
                            // written as [B, C]; the reread then finds B and not A and reports
                            // success.
                            _addressWritten = true;

                            var addresses = new List<IndividualAddress>();
                            // Every entry equal to _readAddress is replaced; order and length are
                            // kept.
                            foreach (var address in individualAddresses)
                            {
                                addresses.Add(address.Equals(_handler._readAddress) ? _handler._physicalAddress : address);
                            }

                            // The whole list is written back from index 1 with its original
                            // element count.
                            var rawData = new CEmiPropertyWriteRequest(
                                CEmiObjectType.InterfaceObject,
                                1,
                                (byte)InterfacePropertyId.PropDefinitionType,
                                addresses.Count,
                                1,
                                CEmiTelegramHandler.EncodeAddresses(addresses)
                            ).Encode();

                            _handler._commands.EnqueueCommand(new DeviceConfigurationRequestCommand(_handler._connectionId, _handler._sequenceCounter++, rawData, _handler._control._data.LocalEndPoint, _handler._control._response));
                        }
                    }
                    break;
                }
                // Write confirmations of other properties go to default and are ignored.
                case CEmiMessageCode.PropertyWriteConfirmation when CEmiTelegramHandler.GetInterfaceObjectProperty(indication._cEmiData) == (byte)InterfacePropertyId.PropDefinitionType:
                {
                    // Restarts at the count read so the written list is checked by the list
                    // branch.
                    var rawData = new CEmiPropertyReadRequest(
                        CEmiObjectType.InterfaceObject,
                        1,
                        (byte)InterfacePropertyId.PropDefinitionType,
                        1,
                        0
                    ).Encode();

                    _handler._commands.EnqueueCommand(new DeviceConfigurationRequestCommand(_handler._connectionId, _handler._sequenceCounter++, rawData, _handler._control._data.LocalEndPoint, _handler._control._response));
                    break;
                }

                default:
                    break;
            }
        }
    }
}
