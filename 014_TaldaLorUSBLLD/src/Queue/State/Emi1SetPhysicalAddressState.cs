/*
 * Checks and, if needed, sets the KNX individual address stored in an EMI1 BCU, then resets it.
 * Start queues a two-byte read of the individual-address location, and the caller must set
 * CurrentIndividualAddressOnBcu first because the answer is compared with it. A match records the
 * address and queues a reset. A first mismatch writes the requested address and reads it again,
 * and a second mismatch records the read value and also resets. The reset confirmation moves on to
 * Emi1DataLinkLayerModeState, while any other response, unknown indication or exception falls back
 * to IdleState.
 */
using System;
using TaldaLor.USB.LLD.Commands;
using TaldaLor.USB.LLD.Indications;
using TaldaLor.USB.LLD.ProtocolCommon;
using TaldaLor.USB.LLD.Queue.State.Enum;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Driver.BCU;
using TaldaLor.Interface.Driver.Emi1;

namespace TaldaLor.USB.LLD.Queue.State
{
    internal class Emi1SetPhysicalAddressState : BaseState
    {
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<Emi1SetPhysicalAddressState>();

        /// <summary>
        /// Requested address: the read-back is compared with it, and it is the payload written
        /// after a first mismatch.
        /// </summary>
        internal IndividualAddress CurrentIndividualAddressOnBcu { get; set; }

        /// <summary>
        /// Address actually found on the BCU when handling finished; it may differ from the
        /// requested one after a failed write.
        /// </summary>
        internal IndividualAddress NewIndividualAddressOnBcu { get; private set; }

        /// <summary>
        /// True when a read-back equals the requested address, either at once or after the write;
        /// false when the second read still differs.
        /// </summary>
        internal bool CEmiSupported { get; private set; }
        /// <summary>
        /// Allows exactly one write-and-reread attempt, so a BCU that keeps returning another
        /// address ends the state instead of looping.
        /// </summary>
        private bool _emiTypeConfirmReceived;

        public Emi1SetPhysicalAddressState()
        {
            _emiTypeConfirmReceived = false;
        }

        internal override OperationMode GetOperationMode()
        {
            return OperationMode.EmiInitialize;
        }

        internal override void Start()
        {
            // Outputs are reset on each Start so values from an earlier run do not remain visible.
            NewIndividualAddressOnBcu = new IndividualAddress();
            CEmiSupported = false;
            EnqueueCommand(new GetPropertyCommand(UsbEmi.Emi1, new Emi1PcGetValueRequest {Address = BcuMemoryMap.IndividualAddress, Length = 2}.Encode()));
        }

        internal override void HandleIndication(BaseIndication indication)
        {
            try
            {
                if (indication is LDataIndication)
                {
                    Logger.Info("Unhandled KNX Indication when being in the Emi1SetPhysicalAddressState: {0}", indication);
                }
                else if (indication is GetPropertyIndication dataIndication)
                {
                    // The pending read is finalized before decoding, so it is already closed even
                    // if Decode throws and the catch moves to IdleState.
                    FinalizeCommand(typeof (GetPropertyCommand));
                    var emi1PcGetValueConfirm = Emi1PcGetValueConfirm.Decode(dataIndication.Data);

                    switch (emi1PcGetValueConfirm.Address)
                    {
                        // Both the first read and the reread after a write answer at this location
                        // and arrive here.
                        case BcuMemoryMap.IndividualAddress:
                            HandleIndividualAddressResponse(emi1PcGetValueConfirm);
                            break;
                        default:
                            Logger.Warn("Another response 0x{0:X4} received while waiting for BCU Memory Map IndividualAddress.", emi1PcGetValueConfirm.Address);
                            DoStateExecutionFinishedEvent(new IdleState());
                            break;
                    }
                }
                else if (indication is ResetSystemStateIndication)
                {
                    FinalizeCommand(typeof (ResetSystemStateCommand));
                    DoStateExecutionFinishedEvent(new Emi1DataLinkLayerModeState());
                }
                else
                {
                    Logger.Warn("Unexpected indication in DataLinkLayerMode: {0}", indication);
                    DoStateExecutionFinishedEvent(new IdleState());
                }
            }
            catch (Exception e)
            {
                Logger.Error("Error while processing indication: {0}", e, indication);
                DoStateExecutionFinishedEvent(new IdleState());
            }
        }

        private void HandleIndividualAddressResponse(Emi1PcGetValueConfirm indication)
        {
            // Built from the two data bytes requested with Length = 2.
            var realIndividualAddress = IndividualAddress.Parse(indication.Data);

            // Equal addresses mean the BCU already holds the request, so no write is needed and it
            // goes straight to the reset.
            if (realIndividualAddress.Equals(CurrentIndividualAddressOnBcu))
            {
                NewIndividualAddressOnBcu = realIndividualAddress;
                CEmiSupported = true;
                EnqueueCommand(new ResetSystemStateCommand(UsbEmi.Emi1));
            }
            else
            {
                if (_emiTypeConfirmReceived == false)
                {
                    Logger.Info("The address {0} read from BCU doesn't match our request for address {1} - assuming that the BCU is programmed with a different address - sending correct one", realIndividualAddress, CurrentIndividualAddressOnBcu);
                    // The write is queued before the read, so the second GetProperty response
                    // reflects the written value and re-enters this method.
                    EnqueueCommand(new SetPropertyCommand(UsbEmi.Emi1, new Emi1PcSetValueRequest {Address = BcuMemoryMap.IndividualAddress, Payload = CurrentIndividualAddressOnBcu.EncodeAddress()}.Encode(), false));
                    EnqueueCommand(new GetPropertyCommand(UsbEmi.Emi1, new Emi1PcGetValueRequest {Address = BcuMemoryMap.IndividualAddress, Length = 2}.Encode()));
                    _emiTypeConfirmReceived = true;
                }
                else
                {
                    // Second mismatch: the address that is really stored is recorded for callers
                    // and the reset still proceeds.
                    Logger.Warn("The address {0} read from BCU indicates that the address was not changed correctly - requested address {1}", realIndividualAddress, CurrentIndividualAddressOnBcu);
                    NewIndividualAddressOnBcu = realIndividualAddress;
                    CEmiSupported = false;
                    EnqueueCommand(new ResetSystemStateCommand(UsbEmi.Emi1));
                }
            }
        }
    }
}
