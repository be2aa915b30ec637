/*
 * Passive state entered when USB initialization fails. It reports OperationMode.Idle, logs on
 * entry and only logs indications, queuing no commands and raising no transition.
 */
using TaldaLor.USB.LLD.Indications;
using TaldaLor.USB.LLD.Queue.State.Enum;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.USB.LLD.Queue.State
{
    internal class InitializeUsbConnectionFailedState : BaseState
    {
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<InitializeUsbConnectionFailedState>();

        internal override OperationMode GetOperationMode()
        {
            // This is the same mode IdleState returns, so a failed initialization can be told
            // apart from idle only by the state's type.
            return OperationMode.Idle;
        }

        internal override void Start()
        {
            Logger.Info("Now entering InitializeUsbConnectionFailedState");
        }

        internal override void HandleIndication(BaseIndication indication)
        {
            Logger.Info("Unhandled KNX to USB Indication when being in the InitializeUsbConnectionFailedState: {0}", indication);
        }
    }
}
