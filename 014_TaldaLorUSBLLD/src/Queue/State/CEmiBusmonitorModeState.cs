/*
 * Switches the device into busmonitor mode by writing BusmonitorCommMode to property
 * CommModePropertyId of the cEMI server object, then passes raw busmonitor frames on as
 * BusmonMessage events. Start queues the property write, and HandleSetPropertyindication checks
 * the SetPropertyIndication that answers it. Cable state changes are forwarded as they arrive. Any
 * other indication type, a rejected confirmation or an exception during handling ends this state
 * by passing an IdleState to DoStateExecutionFinishedEvent.
 */
using TaldaLor.Common;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Driver.CEmi;
using TaldaLor.Interface.Driver.CEmi.Message;
using TaldaLor.Interface.Messages;
using TaldaLor.USB.LLD.Commands;
using TaldaLor.USB.LLD.Indications;
using TaldaLor.USB.LLD.ProtocolCommon;
using System;
using System.Linq;
using LogManager = TaldaLor.Common.Utils.CommonLogging.LogManager;
using TaldaLor.USB.LLD.Queue.State.Enum;

namespace TaldaLor.USB.LLD.Queue.State
{
    internal class CEmiBusmonitorModeState : BaseState
    {
        /// <summary>
        /// Property id written in Start and expected back in the write confirmation; the data link
        /// layer state uses the same id.
        /// </summary>
        private const byte CommModePropertyId = 52;

        /// <summary>
        /// Single value byte written to that property to select busmonitor mode.
        /// </summary>
        private const byte BusmonitorCommMode = 1;

        private static readonly LogManagerFactory logger = LogManager.GetLogger<CEmiBusmonitorModeState>();

        internal override OperationMode GetOperationMode()
        {
            return OperationMode.Busmonitor;
        }

        internal override void Start()
        {
            byte[] data = new byte[1];
            data[0] = BusmonitorCommMode;
            EnqueueCommand(new SetPropertyCommand(UsbEmi.CEmi, new CEmiPropertyWriteRequest(CEmiObjectType.CEmiServer, 1, CommModePropertyId, 1, 1, data).Encode(), true));
        }

        /// <summary>
        /// Checks the indication type in a fixed order, and each handled branch returns at once;
        /// only a type that matches none of them reaches the warning that ends the state.
        /// </summary>
        internal override void HandleIndication(BaseIndication indication)
        {
            try
            {
                if (indication is BusConnectionStatusIndication)
                {
                    DoKnxCableStateChangedEvent(((BusConnectionStatusIndication)indication).KnxCableState);
                    return;
                }

                if (indication is BusmonitorIndication)
                {
                    BusmonitorIndication busmonIndication = (BusmonitorIndication)indication;
                    // Single() throws unless SequencesInfoPayload holds exactly one element, which lands in the
                    // catch below and drops the state back to idle.
                    logger.Info<string>("Busmonitor indication received: {0}", BitConverter.ToString(busmonIndication.SequencesInfoPayload.Single()));
                    // Only the first SequencesInfoLength bytes form the frame; Take stops
                    // early without error if the buffer is shorter.
                    DoMessageEvent(new BusmonMessage(busmonIndication.SequencesInfoPayload.Single().Take(busmonIndication.SequencesInfoLength).ToArray()));
                    return;
                }

                if (indication is SetPropertyIndication)
                {
                    // The pending SetPropertyCommand is finalized before the confirmation is
                    // inspected, so it is finalized even when the checks below reject the
                    // confirmation and leave the state.
                    FinalizeCommand(typeof(SetPropertyCommand));
                    HandleSetPropertyindication((SetPropertyIndication)indication);
                    return;
                }

                logger.Warn<BaseIndication>("Unexpected indication in busmonitor mode: {0}", indication);
                DoStateExecutionFinishedEvent(new IdleState());
            }
            catch (Exception ex)
            {
                // Any exception thrown while handling, including from decoding or Single(), is
                // logged with the indication and ends the state; it is not passed on to the
                // caller.
                logger.Error<BaseIndication>("Failed to handle indication {0}", ex, indication);
                DoStateExecutionFinishedEvent(new IdleState());
            }
        }

        private void HandleSetPropertyindication(SetPropertyIndication indication)
        {
            CEmiPropertyWriteConfirm propertyWriteConfirm = CEmiPropertyWriteConfirm.Decode(indication.Data);

            // The checks run in order: object type, then property id, then error code; a mismatch
            // on object type or property ends the state with an IdleState.
            if (propertyWriteConfirm.ObjectType != CEmiObjectType.CEmiServer)
            {
                logger.Warn<CEmiObjectType>("Unexpected object type in property write confirmation: {0}", propertyWriteConfirm.ObjectType);
                DoStateExecutionFinishedEvent(new IdleState());
                return;
            }

            if (propertyWriteConfirm.PropertyId != CommModePropertyId)
            {
                logger.Warn<CEmiObjectType>("Unexpected property in property write confirmation for object type {0}", propertyWriteConfirm.ObjectType);
                DoStateExecutionFinishedEvent(new IdleState());
                return;
            }

            if (propertyWriteConfirm.ErrorCode != CEmiErrorCode.NoError)
            {
                logger.Warn<CEmiErrorCode>("Setting the communication mode failed: {0}", propertyWriteConfirm.ErrorCode);
                DoStateExecutionFinishedEvent(new IdleState());
            }

            logger.Info("Busmonitor mode set");
        }
    }
}
