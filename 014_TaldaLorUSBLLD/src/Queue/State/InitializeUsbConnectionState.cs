/*
 * Starts USB initialization by asking the interface which EMI types it supports. The response
 * picks one, queues SetActiveEMITypeCommand for it and hands over to the matching EMI1 or cEMI
 * initialization state. Bus connection status changes are forwarded as cable-state events and
 * L_Data frames are logged, and neither leaves the state. Any other indication, an unsupported EMI
 * or an exception ends in InitializeUsbConnectionFailedState.
 */
using System;
using TaldaLor.USB.LLD.Commands;
using TaldaLor.USB.LLD.Indications;
using TaldaLor.USB.LLD.ProtocolCommon;
using TaldaLor.USB.LLD.Queue.State.Enum;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.USB.LLD.Queue.State
{
    internal class InitializeUsbConnectionState : BaseState
    {
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<InitializeUsbConnectionState>();

        /// <summary>
        /// Holds its default value until the supported-EMI response has been handled.
        /// </summary>
        internal UsbEmi ActiveUsbEmi { get; private set; }

        internal override OperationMode GetOperationMode()
        {
            return OperationMode.EmiInitialize;
        }

        internal override void Start()
        {
            EnqueueCommand(new GetSupportedEMITypeCommand());
        }

        internal override void HandleIndication(BaseIndication indication)
        {
            try
            {
                switch (indication)
                {
                    case BusConnectionStatusIndication busConnectionStatusIndication:
                        // The cable state is reported while initialization keeps waiting for the
                        // EMI response.
                        DoKnxCableStateChangedEvent(busConnectionStatusIndication.KnxCableState);
                        break;
                    case LDataIndication _:
                        Logger.Info("Unhandled other KNX to USB Indication when being in the InitializeUsbConnectionState: {0}", indication);
                        break;
                    case GetSupportedEMITypeIndication getSupportedEmIindication:
                    {
                        FinalizeCommand(typeof (GetSupportedEMITypeCommand));
                            // Preference order is cEMI (reported as EMI3), then EMI1, then EMI2.
                            // For example, a device listing EMI1 and EMI3 gets CEmi, and one
                            // listing only EMI2 gets Emi2.
                            ActiveUsbEmi = getSupportedEmIindication.ContainsEmi3 ? UsbEmi.CEmi : getSupportedEmIindication.ContainsEmi1 ? UsbEmi.Emi1 : UsbEmi.Emi2;
                            // This is queued for whichever EMI was chosen, including Emi2, before
                            // the switch decides the next state.
                            EnqueueCommand(new SetActiveEMITypeCommand(ActiveUsbEmi));
                            switch (ActiveUsbEmi)
                            {
                                case UsbEmi.Emi1:
                                    DoStateExecutionFinishedEvent(new Emi1InitializeUsbConnectionState());
                                    break;
                                case UsbEmi.CEmi:
                                    DoStateExecutionFinishedEvent(new CEmiInitializeUsbConnectionState());
                                    break;
                                // Only EMI1 and cEMI have follow-up states, so Emi2 ends here as a
                                // failure.
                                default:
                                    Logger.Warn("Unsupported EMI mode: {0}", ActiveUsbEmi);
                                    DoStateExecutionFinishedEvent(new InitializeUsbConnectionFailedState());
                                    break;
                            }
                            break;
                    }
                    // Unlike L_Data and bus status, any other indication type aborts
                    // initialization.
                    default:
                        Logger.Warn("Unhandled KNX to USB Indication when being in the InitializeUsbConnectionState: {0}", indication);
                        DoStateExecutionFinishedEvent(new InitializeUsbConnectionFailedState());
                        break;
                }
            }
            catch (Exception e)
            {
                // An exception, for example one raised while handling the EMI response, also ends
                // in the failed state rather than IdleState.
                Logger.Error("Error while processing indication: {0}", e, indication);
                DoStateExecutionFinishedEvent(new InitializeUsbConnectionFailedState());
            }
        }
    }
}
