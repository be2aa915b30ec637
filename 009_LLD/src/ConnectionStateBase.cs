/*
 * Abstract state for a tunnel connection: each state stores the connection as its context on
 * transition, logs its own type name, then handles incoming indications.
 */
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.Indications;

internal abstract class ConnectionStateBase
{
    private static readonly LogManagerFactory Log = LogManager.GetLogger<ConnectionStateBase>();

    internal abstract void HandleIndication(BaseIndication indication);
    protected KnxIpTunnelConnection Context { get; private set; }

    internal virtual void ProcessTransition(KnxIpTunnelConnection context)
    {
        Log.Info<string>(StringResources.GetString(4294), GetType().Name);
        Context = context;
    }
}
