/*
 * Its indication handler only logs each incoming indication twice, using two resource strings. It
 * queues nothing and never changes state.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.Indications;

internal class IndicationLogHandler : ConnectionStateBase
{
    private static readonly LogManagerFactory Log = LogManager.GetLogger<IndicationLogHandler>();

    #region Overrides

    internal override void HandleIndication(BaseIndication aIndication)
    {
        Log.Info(StringResources.GetString(5686), aIndication);
        Log.Info(StringResources.GetString(5727), aIndication);
    }

    #endregion
}
