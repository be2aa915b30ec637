/*
 * Switches the USB interface into EMI1 data link layer mode and then routes incoming indications.
 * Start queues three commands in order: select EMI1, write the data link layer mode byte at the
 * EMI address, and read one byte back from that same address. Cable state changes are passed on,
 * received frames are decoded and published as telegrams when valid, and send confirmations mark
 * the LDataCommand at the head of CommandQueue. The read-back confirm verifies the mode byte.
 * Unexpected indications, an unknown property address, a wrong mode byte or any exception end the
 * state with a new IdleState.
 */
using System;
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Driver.BCU;
using TaldaLor.Interface.Driver.Emi1;
using TaldaLor.Interface.Messages;
using TaldaLor.USB.LLD.Commands;
using TaldaLor.USB.LLD.Indications;
using TaldaLor.USB.LLD.ProtocolCommon;
using TaldaLor.USB.LLD.Queue.State.Enum;

namespace TaldaLor.USB.LLD.Queue.State
{
    internal class Emi1DataLinkLayerModeState : BaseState
    {
        /// <summary>
        ///     The logger
        /// </summary>
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<Emi1DataLinkLayerModeState>();

        /// <inheritdoc />
        internal override OperationMode GetOperationMode()
        {
            return OperationMode.DataLinkLayerMode;
        }

        /// <inheritdoc />
        internal override void Start()
        {
            EnqueueCommand(new SetActiveEMITypeCommand((byte)UsbEmi.Emi1));

            // DataLinkLayer Mode
            var dataLinkLayerModeSetRequest = new Emi1PcSetValueRequest
            {
                Address = BcuMemoryMap.Emi,
                Payload = new[] { (byte)Emi1Type.DataLinkLayer }
            };

            EnqueueCommand(new SetPropertyCommand(UsbEmi.Emi1, dataLinkLayerModeSetRequest.Encode(), false));

            // Read back the EMI state
            var emiStateGetRequest = new Emi1PcGetValueRequest
            {
                Address = BcuMemoryMap.Emi,
                Length = 1
            };

            EnqueueCommand(new GetPropertyCommand(UsbEmi.Emi1, emiStateGetRequest.Encode()));
        }

        /// <inheritdoc />
        internal override void HandleIndication(BaseIndication indication)
        {
            try
            {
                switch (indication)
                {
                    case BusConnectionStatusIndication busConnectionStatusIndication:
                        DoKnxCableStateChangedEvent(busConnectionStatusIndication.KnxCableState);
                        break;

                    case LDataIndication lDataIndication:
                        // Drops the first byte of Data and copies the rest, so a 10-byte Data
                        // yields a 9-byte telegram. An empty Data gives a negative array size,
                        // which throws and is caught below, ending the state.
                        var telegram = new byte[lDataIndication.Data.Length - 1];
                        Array.Copy(lDataIndication.Data, 1, telegram, 0, lDataIndication.Data.Length - 1);

                        var parsedTelegram = TelegramHandler.DecodeTelegram(telegram);

                        // A null or Unknown-type telegram is only logged at debug level; no
                        // message is raised and the state stays active.
                        var telegramOk = TelegramOk(parsedTelegram);

                        //Hier wird das Telegram behandelt
                        if (telegramOk)
                        {
                            DoMessageEvent(new TelegramMessage(parsedTelegram, 0));
                            break;
                        }

                        Logger.Debug($"{nameof(Emi1DataLinkLayerModeState)} Indication Invalid Telegram {parsedTelegram}");
                        break;

                    case LDataConfirmIndication lDataConfirmIndication:
                        // The confirmation is applied to the command at the head of CommandQueue
                        // before that command type is finalized.
                        HandleLDataRequestResponse(lDataConfirmIndication);
                        FinalizeCommand(typeof(LDataCommand));
                        break;

                    case GetPropertyIndication getPropertyIndication:
                        var response =
                            Emi1PcGetValueConfirm.Decode(getPropertyIndication.Data);

                        // Finalized before the address is checked, so the GetPropertyCommand is
                        // finalized even when the address is unexpected and the state then ends.
                        FinalizeCommand(typeof(GetPropertyCommand));

                        // Only the EMI address read back in Start is expected here.
                        if (response.Address == BcuMemoryMap.Emi)
                        {
                            HandleSystemStateResponse(response);
                            break;
                        }

                        Logger.Warn($"{nameof(Emi1DataLinkLayerModeState)} - Received an unexpected GetPropertyIndication: {response.Address}");
                        DoStateExecutionFinishedEvent(new IdleState());
                        break;

                    default:
                        Logger.Warn($"{nameof(Emi1DataLinkLayerModeState)} - Received unexpected Indication: {indication}");
                        DoStateExecutionFinishedEvent(new IdleState());
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"{nameof(Emi1DataLinkLayerModeState)} - Handling of indication failed: {indication} | {ex}");
                DoStateExecutionFinishedEvent(new IdleState());
            }
        }

        /// <summary>
        ///     Checks if the telegram is valid
        /// </summary>
        /// <param name="telegram"></param>
        /// <returns></returns>
        private bool TelegramOk(Telegram telegram)
        {
            return telegram != null && telegram.TelegramCommandType != TelegramCommandType.Unknown;
        }

        /// <summary>
        ///     Handles messages triggered by a LDataRequest
        /// </summary>
        /// <param name="dataConfirmIndication">LDataRequest response</param>
        private void HandleLDataRequestResponse(LDataConfirmIndication dataConfirmIndication)
        {
            LDataCommand ldataConfirmCommand;
            switch (dataConfirmIndication.ConfirmFlag)
            {
                case ConfirmFlag.Error:
                    // First() throws on an empty CommandQueue, and the exception reaches the catch
                    // in HandleIndication, which returns to idle. If the head is not an
                    // LDataCommand, only the warning is logged.
                    ldataConfirmCommand = CommandQueue.First() as LDataCommand;
                    var dummy = ldataConfirmCommand == null;
                    Logger.Warn("DataLinkError" + dataConfirmIndication + "-" + dummy);
                    if (ldataConfirmCommand == null)
                    {
                        break;
                    }

                    Logger.Warn("An Error occurred on Connection!{0}",ldataConfirmCommand.Telegram);
                    // The failed telegram is reported to listeners and the command is marked as
                    // not sent successfully.
                    DoMessageEvent(new TelegramFailedMessage(ldataConfirmCommand.Telegram));
                    ldataConfirmCommand.TelegramSendSuccessful = false;
                    
                    break;
                default:
                    //Normal LDataConfirmIndication
                    ldataConfirmCommand = CommandQueue.First() as LDataCommand;

                    // Any flag other than Error ends up here, including NoError. If the head is
                    // not an LDataCommand, an ErrorMessage is raised and nothing is marked.
                    if (ldataConfirmCommand == null)
                    {
                        //Should never happen
                        DoMessageEvent(new ErrorMessage($"{nameof(Emi1DataLinkLayerModeState)} - Telegram Send without respecting the State machine!"));
                        break;
                    }

                    // Only a confirm flag of NoError marks the send as successful.
                    ldataConfirmCommand.TelegramSendSuccessful = dataConfirmIndication.ConfirmFlag == ConfirmFlag.NoError;
                    break;
            }
        }

        /// <summary>
        /// Checks the one-byte read-back queued by Start. Data holding just the data link layer
        /// mode byte only logs readiness and keeps the state active, while an empty array, two
        /// bytes, or another mode value leads to idle.
        /// </summary>
        private void HandleSystemStateResponse(Emi1PcGetValueConfirm response)
        {
            // Only the single mode byte written in Start (data link layer) counts as ready; any other
            // length or value ends the state and returns to idle.
            if (response.Data.Length == 1 && response.Data[0] == (byte)Emi1Type.DataLinkLayer)
            {
                Logger.Info("Mediums ready");
                return;
            }

            Logger.Warn($"{nameof(Emi1DataLinkLayerModeState)} - BCU did get reset - I am handling it. (internal error code 0x07)");

            // Ends this mode and hands control to a fresh IdleState.
            DoStateExecutionFinishedEvent(new IdleState());
        }
    }
}
