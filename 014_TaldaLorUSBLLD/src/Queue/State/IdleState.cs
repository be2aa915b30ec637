/*
 * Passive state reporting OperationMode.Idle: it logs on entry and logs every indication without
 * queuing commands or triggering any transition of its own.
 */
using TaldaLor.USB.LLD.Indications;
using TaldaLor.USB.LLD.Queue.State.Enum;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.USB.LLD.Queue.State
{
    internal class IdleState : BaseState
    {
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<IdleState>();

        internal override OperationMode GetOperationMode()
        {
            return OperationMode.Idle;
        }

        internal override void Start()
        {
            Logger.Info("Now entering IdleState");
        }

        internal override void HandleIndication(BaseIndication indication)
        {
            // Indications are only logged here; none changes state, so leaving IdleState depends
            // on code outside this class.
            Logger.Info("Unhandled KNX Indication when being in the IdleState: {0}", indication);
        }
    }
}
