/*
 * Puts the device into data link layer mode and then exchanges telegrams. Start queues a write of
 * a single zero byte to property CommModePropertyId of the cEMI server and marks the mode as
 * ModeChanging. A successful write confirmation queues a ResetSystemStateCommand, and its
 * confirmation switches the reported mode to DataLinkLayer one second later on a background task.
 * L_Data indications become TelegramMessage events, send confirmations with ConfirmFlag 1 raise
 * TelegramFailedMessage, and cable state changes are forwarded. An unknown indication type, a
 * rejected property confirmation or any exception ends the state with an IdleState.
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
using System.Threading.Tasks;
using LogManager = TaldaLor.Common.Utils.CommonLogging.LogManager;
using TaldaLor.USB.LLD.Queue.State.Enum;

namespace TaldaLor.USB.LLD.Queue.State
{
    internal class CEmiDataLinkLayerModeState : BaseState
    {
        private const byte CommModePropertyId = 52;

        private static readonly LogManagerFactory logger = LogManager.GetLogger<CEmiDataLinkLayerModeState>();

        /// <summary>
        /// Reported by GetOperationMode: Unknown before Start, ModeChanging after it, and
        /// DataLinkLayer once the delay after the reset has elapsed.
        /// </summary>
        private OperationMode operationMode = OperationMode.Unknown;

        internal override OperationMode GetOperationMode()
        {
            return operationMode;
        }

        internal override void Start()
        {
            // The payload is a one-byte array left at zero, which is the value this state writes
            // to the communication mode property.
            EnqueueCommand(new SetPropertyCommand(UsbEmi.CEmi, new CEmiPropertyWriteRequest(CEmiObjectType.CEmiServer, 1, CommModePropertyId, 1, 1, new byte[1]).Encode(), true));
            operationMode = OperationMode.ModeChanging;
        }

        internal override void HandleIndication(BaseIndication indication)
        {
            try
            {
                if (indication is BusConnectionStatusIndication)
                {
                    DoKnxCableStateChangedEvent(((BusConnectionStatusIndication)indication).KnxCableState);
                    return;
                }

                if (indication is LDataIndication)
                {
                    // Decoded telegrams go through TelegramOk; a null telegram or one with command
                    // type zero is logged and dropped without ending the state.
                    Telegram telegram = CEmiTelegramHandler.LDataServiceToTelegram(LDataService.Decode(((LDataIndication)indication).Data));
                    if (TelegramOk(telegram))
                    {
                        logger.Debug<Telegram>("Telegram received: {0}", telegram);
                        DoMessageEvent(new TelegramMessage(telegram, 0UL));
                    }
                    return;
                }

                if (indication is LDataConfirmIndication)
                {
                    // A ConfirmFlag of 1 counts as a failed send. The failed telegram is read from
                    // the command at the head of CommandQueue, and this read happens before
                    // FinalizeCommand runs for the LDataCommand type.
                    if ((int)((LDataConfirmIndication)indication).ConfirmFlag == 1)
                    {
                        logger.Warn("Sending the telegram failed");
                        DoMessageEvent(new TelegramFailedMessage((CommandQueue.First() as LDataCommand).Telegram));
                    }
                    FinalizeCommand(typeof(LDataCommand));
                    return;
                }

                if (indication is SetPropertyIndication)
                {
                    FinalizeCommand(typeof(SetPropertyCommand));
                    HandleSetPropertyindication((SetPropertyIndication)indication);
                    return;
                }

                if (indication is ResetSystemStateIndication)
                {
                    FinalizeCommand(typeof(ResetSystemStateCommand));
                    // The mode change runs on a separate task so HandleIndication returns at once;
                    // for about one second after the reset confirmation, GetOperationMode still
                    // reports ModeChanging.
                    Task.Run(() =>
                    {
                        Task.Delay(1000).Wait();
                        operationMode = OperationMode.DataLinkLayer;
                    });
                    return;
                }

                logger.Warn<BaseIndication>("Unexpected indication in data link layer mode: {0}", indication);
                DoStateExecutionFinishedEvent(new IdleState());
            }
            catch (Exception ex)
            {
                logger.Error<BaseIndication>("Failed to handle indication {0}", ex, indication);
                DoStateExecutionFinishedEvent(new IdleState());
            }
        }

        private bool TelegramOk(Telegram telegram)
        {
            if (telegram == null)
            {
                logger.Warn("Received telegram could not be decoded");
                return false;
            }

            // A command type of 0 counts as unknown, so such telegrams are not forwarded.
            if (telegram.TelegramCommandType == 0)
            {
                logger.Warn<Telegram>("Received telegram has an unknown command type: {0}", telegram);
                return false;
            }

            return true;
        }

        private void HandleSetPropertyindication(SetPropertyIndication indication)
        {
            CEmiPropertyWriteConfirm confirm = CEmiPropertyWriteConfirm.Decode(indication.Data);

            if (confirm.ObjectType != CEmiObjectType.CEmiServer)
            {
                logger.Warn<CEmiObjectType>("Unexpected object type in property write confirmation: {0}", confirm.ObjectType);
                DoStateExecutionFinishedEvent(new IdleState());
                return;
            }

            if (confirm.PropertyId != CommModePropertyId)
            {
                logger.Warn<CEmiObjectType>("Unexpected property in property write confirmation for object type {0}", confirm.ObjectType);
                DoStateExecutionFinishedEvent(new IdleState());
                return;
            }

            // Only a confirmation that passes all three checks leads to the
            // ResetSystemStateCommand below, so after any failure operationMode stays ModeChanging
            // while the state is replaced.
            if (confirm.ErrorCode != CEmiErrorCode.NoError)
            {
                logger.Warn<CEmiErrorCode>("Setting the communication mode failed: {0}", confirm.ErrorCode);
                DoStateExecutionFinishedEvent(new IdleState());
                return;
            }

            logger.Info("Data link layer mode set, resetting device");
            EnqueueCommand(new ResetSystemStateCommand(UsbEmi.CEmi));
        }
    }
}
