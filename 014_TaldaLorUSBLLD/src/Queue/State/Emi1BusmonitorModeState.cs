/*
 * Switches the USB interface into EMI1 bus monitor mode and forwards raw bus frames. Start queues
 * two commands in order: select EMI1 as the active EMI type, then write the bus monitor mode byte
 * to the EMI address of the BCU memory map. HandleIndication turns each bus monitor indication
 * into a BusmonMessage. Any other indication, or any exception while handling one, is logged and
 * ends the state by handing over a new IdleState.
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
    internal class Emi1BusmonitorModeState : BaseState
    {
        /// <summary>
        ///     The logger
        /// </summary>
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<Emi1BusmonitorModeState>();

        /// <inheritdoc />
        internal override OperationMode GetOperationMode()
        {
            return OperationMode.Busmonitor;
        }

        /// <inheritdoc />
        internal override void Start()
        {
            EnqueueCommand(new SetActiveEMITypeCommand((byte)UsbEmi.Emi1));

            //Busmonitor Mode
            var busmonitorModeSetRequest = new Emi1PcSetValueRequest
            {
                Address = BcuMemoryMap.Emi,
                Payload = new[] { (byte)Emi1Type.BusmonitorMode }
            };

            // Only the mode write is queued here, and this state queues no read-back of the EMI
            // address.
            EnqueueCommand(new SetPropertyCommand(UsbEmi.Emi1, busmonitorModeSetRequest.Encode(), false));
        }

        /// <inheritdoc />
        internal override void HandleIndication(BaseIndication indication)
        {
            try
            {
                switch (indication)
                {
                    case BusmonitorIndication busmonitorIndication:
                        //Hier wird der Busmonitor behandelt
                        Logger.Info(
                            $@"RX ({BitConverter.ToString(busmonitorIndication.SequencesInfoPayload.Single())})");

                        // Single() throws unless the payload holds exactly one array, and the
                        // catch below turns that into a return to idle. Take trims that array to
                        // SequencesInfoLength, so a 20-byte array with a length of 11 yields an
                        // 11-byte message.
                        DoMessageEvent(new BusmonMessage(busmonitorIndication.SequencesInfoPayload.Single()
                            .Take((int)busmonitorIndication.SequencesInfoLength).ToArray()));

                        break;
                    default:
                        Logger.Warn($"{nameof(Emi1BusmonitorModeState)} - Received unexpected Indication: {indication}");
                        DoStateExecutionFinishedEvent(new IdleState());
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Error($"{nameof(Emi1BusmonitorModeState)} - Handling of indication failed: {indication} | {ex}");
                DoStateExecutionFinishedEvent(new IdleState());
            }
        }
    }
}
