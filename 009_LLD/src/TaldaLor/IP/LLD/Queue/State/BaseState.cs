/*
 * Base for the queue's connection states: Execute binds a state to its indication handler, and
 * HandleIndication then receives each indication while the state is active.
 */
using System.Diagnostics;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.Indications;

namespace TaldaLor.IP.LLD.Queue.State;

internal abstract class BaseState
{
    static readonly LogManagerFactory __log = LogManager.GetLogger<BaseState>();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IndicationHandler? _handler;

    internal abstract void HandleIndication(BaseIndication indication);

    protected IndicationHandler? Handler
    {
        get { return this._handler; }
        private set { this._handler = value; }
    }

    /// <summary>
    /// Derived states call this first, because they dereference Handler right afterwards with the
    /// null-forgiving operator.
    /// </summary>
    internal virtual void Execute(IndicationHandler? ih)
    {
        Handler = ih;
        __log.Info($"State: {GetType().Name}");
    }
}
