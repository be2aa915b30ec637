/*
 * Abstract state whose subclasses supply the operation mode, the work done in Start and the
 * handling of indications. The base class logs and starts the state in Execute, holds a
 * thread-safe command queue, and raises three events through null-checked helpers. Callers
 * subscribe to the events, call Execute, and enqueue commands. FinalizeCommand flags the command
 * at the head of the queue only when its runtime type matches.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Messages;
using TaldaLor.USB.LLD.Commands;
using TaldaLor.USB.LLD.Indications;
using TaldaLor.USB.LLD.Queue.State.Enum;

namespace TaldaLor.USB.LLD.Queue.State
{
    internal abstract class BaseState
    {
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<BaseState>();

        /// <summary>
        /// Commands are kept in FIFO order, and only the head command is inspected by
        /// FinalizeCommand.
        /// </summary>
        internal ConcurrentQueue<BaseCommand> CommandQueue = new ConcurrentQueue<BaseCommand>();

        internal event EventHandler<BaseState> StateExecutionFinishedEvent;

        internal event EventHandler<BaseMessage> MessageEvent;

        internal event EventHandler<KNXCableState> KnxCableStateChangedEvent;

        internal abstract OperationMode GetOperationMode();

        internal void Execute()
        {
            Logger.Info<string>("Execute {0}", GetType().Name);
            Start();
        }

        internal abstract void Start();

        internal abstract void HandleIndication(BaseIndication indication);

        internal void DoStateExecutionFinishedEvent(BaseState sender)
        {
            // Reading the handler into a local before the null check means an unsubscribe on
            // another thread between the check and the call cannot null it.
            EventHandler<BaseState> stateExecutionFinishedEvent = StateExecutionFinishedEvent;
            bool flag = stateExecutionFinishedEvent != null;
            if (!flag)
            {
                return;
            }

            // This instance is the event sender, and the sender parameter travels as the event
            // argument.
            stateExecutionFinishedEvent(this, sender);
        }

        internal void DoMessageEvent(BaseMessage p)
        {
            EventHandler<BaseMessage> messageEvent = MessageEvent;
            bool flag = messageEvent != null;
            if (!flag)
            {
                return;
            }

            messageEvent(this, p);
        }

        internal void DoKnxCableStateChangedEvent(KNXCableState knxCableState)
        {
            EventHandler<KNXCableState> knxCableStateChangedEvent = KnxCableStateChangedEvent;
            bool flag = knxCableStateChangedEvent != null;
            if (!flag)
            {
                return;
            }

            knxCableStateChangedEvent(this, knxCableState);
        }

        internal void EnqueueCommand(BaseCommand baseCommand)
        {
            bool flag = baseCommand == null;
            if (flag)
            {
                throw new ArgumentNullException("baseCommand");
            }

            Logger.Debug<string>("EnqueueCommand {0}", baseCommand.ToString());
            this.CommandQueue.Enqueue(baseCommand);
        }

        internal void FinalizeCommand(Type commandType)
        {
            // First throws InvalidOperationException on an empty queue. The type comparison is
            // exact, so a subclass of commandType does not match. The command stays queued and is
            // only flagged.
            bool flag = this.CommandQueue.First().GetType() == commandType;
            if (flag)
            {
                this.CommandQueue.First().Finalized = true;
            }
        }
    }
}
