/*
 * Sets a KNX individual address on a USB cEMI interface through a chain of commands and their
 * indications. Start resets the interface. The reset indication triggers reads of device-object
 * properties 17 and 18, which hold the high and low address bytes; these are combined into
 * SourceAddress and compared with DestAddress. On a mismatch, both bytes are written and then read
 * back. Successful and failed outcomes both end with another reset, whose indication hands over to
 * CEmiDataLinkLayerModeState. Unexpected indications, object types, property ids or exceptions end
 * in IdleState instead.
 */
using TaldaLor.Common.Utils.CommonLogging;
using HidSharp.Reports;
using HidSharp;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Driver.CEmi;
using TaldaLor.Interface.Driver.CEmi.Message;
using TaldaLor.USB.LLD.Commands;
using TaldaLor.USB.LLD.Indications;
using TaldaLor.USB.LLD.Queue.State;
using System;
using System.Collections.Generic;
using TaldaLor.USB.LLD.Queue.State.Enum;

namespace TaldaLor.USB.LLD.Queue.State
{
    /// <summary>
    /// Setting up a physical knx address
    /// </summary>
    internal class CEmiSetPhysicalAddressState : BaseState
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly LogManagerFactory mkLogger = LogManager.GetLogger<CEmiSetPhysicalAddressState>();

		/// <summary>
		/// CEMI state steps
		/// </summary>
		private enum State
        {
            /// <summary>
            /// Initial value, restored after the final reset so a later run starts from the
            /// beginning.
            /// </summary>
            SendResetStatus,
            /// <summary>
            /// Start has enqueued the reset command and waits for its indication.
            /// </summary>
            WaitResetStatusConfirm,
            /// <summary>
            /// Both reads are enqueued; the address is evaluated only when the property 18 reply
            /// arrives.
            /// </summary>
            ReadIndividualAddress,
			/// <summary>
			/// Reads issued after a write; a mismatch at this point means the write did not take
			/// effect.
			/// </summary>
			ReadIndividualAddressConfirm,
            /// <summary>
            /// Both writes are enqueued; progress depends on the property 18 write confirmation.
            /// </summary>
            WriteIndividualAddress,
            WriteIndividualAddressConfirm,
            /// <summary>
            /// The final reset is enqueued, and its indication switches to data link layer mode.
            /// </summary>
            SetPhysicalAddressCompleted
        }

        /// <summary>
        /// Current state
        /// </summary>
        private State mState = State.SendResetStatus;

        /// <summary>
        /// Gets or sets the dest address.
        /// </summary>
        internal IndividualAddress DestAddress { get; set; }

        /// <summary>
        /// ReadIndividualAddress confirm
        /// </summary>
        internal byte mConfirmHigh;
        /// <summary>
        /// ReadIndividualAddress confirm
        /// </summary>
        internal byte mConfirmLow;


        /// <summary>
        /// Gets or sets the source address.
        /// </summary>
        internal IndividualAddress SourceAddress { get; private set; }


        /// <summary>
        /// True when a read returned DestAddress, either at once or after the write-back read.
        /// False when the write was rejected or did not change the address. It is set only on paths
        /// that reach SetPhysicalAddressCompleted.
        /// </summary>
        internal bool Programming { get; private set; }


        /// <summary>
        /// Gets the operation mode.
        /// </summary>
        /// <returns>if mode should be modified, return one of BlockingWrite, NonBlockingWrite, or ReceiveIndications; otherwise return Default</returns>
        internal override OperationMode GetOperationMode()
        {
            return OperationMode.BlockingWrite;
        }
        
        /// <summary>
        /// Starts this state's execution.
        /// </summary>
        internal override void Start()
        {
            // Clears bytes and the address left from an earlier run so they cannot be mixed into
            // this one. mState skips SendResetStatus because the reset is enqueued right here.
            mConfirmHigh = 0;
            mConfirmLow = 0;
            SourceAddress = new IndividualAddress();
            mState = State.WaitResetStatusConfirm;
            // Reset system Status Command
            EnqueueCommand(new ResetSystemStateCommand(ProtocolCommon.UsbEmi.CEmi));
        }
        
        /// <summary>
        /// Handles the Indication.
        /// </summary>
        /// <param name="indication">The indication.</param>
        internal override void HandleIndication(BaseIndication indication)
        {
            // Any exception from decoding or a handler is logged and ends the state in IdleState
            // instead of propagating.
            try
            {
                if (indication is BusConnectionStatusIndication busStatus)
                {
                    // Bus power changed
                    DoKnxCableStateChangedEvent(busStatus.KnxCableState);
                }
                else if (indication is LDataIndication)
                {
                    // Bus frames arriving during address setup are only logged and do not move the
                    // state.
                    mkLogger.Info("LDataIndication: {0}", indication);
                }
                else if (indication is ResetSystemStateIndication)
                {
                    // Each reply first finalizes the pending command of its type, and only then
                    // runs the step logic, which may enqueue further commands.
                    FinalizeCommand(typeof(ResetSystemStateCommand));
                    // ResetSystem executed after conecting device to bus
                    HandleResetSystemStateIndication();
                }
                else if (indication is GetPropertyIndication)
                {
                    FinalizeCommand(typeof(GetPropertyCommand));
                    HandleGetPropertyIndication((GetPropertyIndication)indication);
                }
                else if (indication is SetPropertyIndication)
                {
                    FinalizeCommand(typeof(SetPropertyCommand));

                    HandleSetPropertyindication((SetPropertyIndication)indication);
                }
                else
                {
                    mkLogger.Warn("Unexpected Indication: {0}", indication);
                    DoStateExecutionFinishedEvent(new IdleState());
                }
            }
            catch(Exception ex)
            {
                mkLogger.Error("Unexpected Indication: {0}", ex, indication);
                DoStateExecutionFinishedEvent(new IdleState());
            }
        }


        /// <summary>
        /// Handles the ResetSystemStateIndication.
        /// </summary>
        private void HandleResetSystemStateIndication()
        {
            switch (mState)
            {
                case State.WaitResetStatusConfirm:
                    {
                        // Reads DeviceObject instance 1, one element from start index 1: property
                        // 17 gives the high byte, 18 the low byte. The order matters because only
                        // the property 18 reply completes the address.
                        EnqueueCommand(new GetPropertyCommand(ProtocolCommon.UsbEmi.CEmi, new CEmiPropertyReadRequest(CEmiObjectType.DeviceObject, 1, 17, 1, 1).Encode()));
                        EnqueueCommand(new GetPropertyCommand(ProtocolCommon.UsbEmi.CEmi, new CEmiPropertyReadRequest(CEmiObjectType.DeviceObject, 1, 18, 1, 1).Encode()));

                        // Wait for indications
                        mState = State.ReadIndividualAddress;
                        break;
                    }
                // The reset enqueued after completion has returned, so control passes to data link
                // layer mode.
                case State.SetPhysicalAddressCompleted:
                    {
                        DoStateExecutionFinishedEvent(new CEmiDataLinkLayerModeState());
                        mState = State.SendResetStatus;
                        break;
                    }
                default:
                    {
                        // A reset indication in any other step is only logged; mState is left
                        // unchanged.
                        mkLogger.Warn("Unexpected mState in HandleResetSystemStateIndication {0}", mState);
                        break;
                    }
            }
        }

        /// <summary>
        /// Handles the get property indication.
        /// </summary>
        /// <param name="getPropConfirm">The get property confirmation.</param>
        private void HandleGetPropertyIndication(GetPropertyIndication getPropConfirm)
        {
            // Only DeviceObject replies are accepted; any other object type aborts to IdleState.
            var getPropertyConfirm = CEmiPropertyReadConfirm.Decode(getPropConfirm.Data);

            if (getPropertyConfirm.ObjectType == CEmiObjectType.DeviceObject)
            {
                HandleGetPropertyIndicationDeviceObject(getPropertyConfirm);
            }
            else
            {
                mkLogger.Warn("CEMI ReadIndividualAddress got unexpected propertyConfirm.ObjectType {0}", getPropertyConfirm.ObjectType);
                DoStateExecutionFinishedEvent(new IdleState());
            }
        }

        /// <summary>
        /// Handles the GetProperty for DeviceObject.
        /// </summary>
        /// <param name="getPropertyConfirm">The get property confirm.</param>
        private void HandleGetPropertyIndicationDeviceObject(CEmiPropertyReadConfirm getPropertyConfirm)
        {
            if (getPropertyConfirm.PropertyId == 17)
            {
                // Only the first data byte is kept. No step changes here, so the property 18 reply
                // must follow this one.
                mConfirmHigh = getPropertyConfirm.Data[0];
            }
            else if (getPropertyConfirm.PropertyId == 18)
            {
                mConfirmLow = getPropertyConfirm.Data[0];
                // For example, replies 0x11 for property 17 and 0x05 for 18 give Parse({0x11,
                // 0x05}), high byte first.
                SourceAddress = IndividualAddress.Parse(new byte[] { mConfirmHigh, mConfirmLow });

                HandleIndividualAddressReceived();
            }
            else
            {
                mkLogger.Warn("CEMI ReadIndividualAddress got unexpected propertyConfirm.PropertyId {0}", getPropertyConfirm.PropertyId);
                DoStateExecutionFinishedEvent(new IdleState());
            }
        }


        /// <summary>
        /// Handles the IndividualAddress received.
        /// </summary>
        private void HandleIndividualAddressReceived()
        {
            // Equality is checked before mState. A match found by the write-back read therefore
            // also completes with Programming true.
            if (SourceAddress.Equals(DestAddress))
            {
                mkLogger.Info("Current Address <{0}> already matches requested Address <{1}>", SourceAddress, DestAddress);
                mState = State.SetPhysicalAddressCompleted;
                Programming = true;
                EnqueueCommand(new ResetSystemStateCommand(ProtocolCommon.UsbEmi.CEmi));
            }
            else
            {
                // The step decides what a mismatch means: a first read leads to a write, a read
                // after a write means failure.
                switch (mState)
                {
                    case State.ReadIndividualAddress:
                        {
                            mkLogger.Info("Addresse requested <{1}> differs from current Address <{0}>. Change now", SourceAddress, DestAddress);
                            
                            // Write Individual Address
                            byte objectInstance = 1;
                            byte propertyId = 17;
                            byte numberOfElements = 1;
                            byte startIndex = 1;
                            byte[] data = new byte[1];
                            // The high byte of the encoded DestAddress goes to property 17 and the
                            // low byte to 18, mirroring the read order.
                            data[0] = DestAddress.EncodeAddress()[0];

                            EnqueueCommand(new SetPropertyCommand(ProtocolCommon.UsbEmi.CEmi, new CEmiPropertyWriteRequest(CEmiObjectType.DeviceObject, objectInstance, propertyId, numberOfElements, startIndex, data).Encode(), true));

                            // The same instance, element count and start index are reused for the
                            // low byte.
                            propertyId = 18;
                            data = new byte[1];
                            data[0] = DestAddress.EncodeAddress()[1];

                            EnqueueCommand(new SetPropertyCommand(ProtocolCommon.UsbEmi.CEmi, new CEmiPropertyWriteRequest(CEmiObjectType.DeviceObject, objectInstance, propertyId, numberOfElements, startIndex, data).Encode(), true));

                            // The next decision is made in HandleSetPropertyindication when the
                            // property 18 write is confirmed.
                            mState = State.WriteIndividualAddress;
                            break;
                        }
                    // The address still differs after writing and reading it back, so the attempt
                    // ends with Programming false but still runs the final reset.
                    case State.ReadIndividualAddressConfirm:
                        {
                            mkLogger.Warn("Current Address <{0}> could not be changed to requested Address <{1}>", SourceAddress, DestAddress);

                            mState = State.SetPhysicalAddressCompleted;
                            Programming = false;
                            EnqueueCommand(new ResetSystemStateCommand(ProtocolCommon.UsbEmi.CEmi));
                            break;
                        }
                    default:
                        {
                            // For example, a property 18 read reply that arrives while writes are
                            // pending lands here and is ignored.
                            mkLogger.Warn("Unexpected mState in HandleIndividualAddressReceived {0}", mState);
                            break;
                        }
                }

            }
        }


        /// <summary>
        /// Only the property 18 write confirmation drives the sequence. A property 17 confirmation
        /// is finalized by HandleIndication and otherwise ignored.
        /// </summary>
        private void HandleSetPropertyindication(SetPropertyIndication setPropertyInd)
        {
            var confirm = CEmiPropertyWriteConfirm.Decode(setPropertyInd.Data);

            if (confirm.ObjectType == CEmiObjectType.DeviceObject)
            {
                if (confirm.PropertyId == 18)
                {
                    // The VoidDataType error code is taken as the cue to verify by reading the
                    // address back. Any other code counts as rejection and ends the run with
                    // Programming false.
                    if (confirm.ErrorCode == CEmiErrorCode.VoidDataType)
                    {
                        // We are not interested in the corrupt response, because we must first be able to read out the assigned IA,
                        // so we continue here with the reading out of the IA
                        EnqueueCommand(new GetPropertyCommand(ProtocolCommon.UsbEmi.CEmi, new CEmiPropertyReadRequest(CEmiObjectType.DeviceObject, 1, 17, 1, 1).Encode()));
                        EnqueueCommand(new GetPropertyCommand(ProtocolCommon.UsbEmi.CEmi, new CEmiPropertyReadRequest(CEmiObjectType.DeviceObject, 1, 18, 1, 1).Encode()));

                        mState = State.ReadIndividualAddressConfirm;
                    }
                    else
                    {
                        mkLogger.Warn("CEMI write to <{0} {1}> was accepted but IA is not valid. IA can only changed in programming mode", SourceAddress, DestAddress, confirm.ErrorCode);

                        mState = State.SetPhysicalAddressCompleted;
                        Programming = false;
                        EnqueueCommand(new ResetSystemStateCommand(ProtocolCommon.UsbEmi.CEmi));
                    }
                }
            }
            else
            {
                // A wrong object type aborts to IdleState directly, without the final reset.
                mkLogger.Warn("CEMI write returned with unexpected ObjectType {0}", confirm.ObjectType);
                DoStateExecutionFinishedEvent(new IdleState());
            }
        }

    }
}
