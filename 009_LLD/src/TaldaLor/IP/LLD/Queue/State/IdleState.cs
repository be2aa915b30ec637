/*
 * Does nothing with indications: each one is logged twice and dropped, with no change of state or
 * queue.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.Indications;

namespace TaldaLor.IP.LLD.Queue.State
{
    internal class IdleState : BaseState
    {
        private static readonly LogManagerFactory Log = LogManager.GetLogger<IdleState>();

        /// <inheritdoc/>
        internal override void HandleIndication(BaseIndication indication)
        {
            Log.Info("Handle Indication={0}", indication);
            Log.Info("Recieved Indication={0} will be ignored", indication);
        }
    }
}
