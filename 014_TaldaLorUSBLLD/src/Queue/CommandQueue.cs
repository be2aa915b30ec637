/*
 * Drives one USB interface through a chain of protocol states, one state at a time. Each state
 * holds a queue of commands. Pump sends the head command once and discards it when it is finalized
 * or needs no reply, so at most one sent command waits for an answer. Reports from the connection
 * are parsed against that head command and handed to the state, which may finalize commands or
 * name a next state through StateExecutionFinishedEvent. Everything runs under sync, and each
 * change pulses it so callers in WaitFor recheck their condition before a fixed deadline.
 */
using System;
using System.Linq;
using System.Threading;
using HidSharp;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.Connection;
using TaldaLor.Interface.Driver;
using TaldaLor.Interface.Messages;
using TaldaLor.USB.LLD.Commands;
using TaldaLor.USB.LLD.Connection;
using TaldaLor.USB.LLD.Indications;
using TaldaLor.USB.LLD.ProtocolCommon;
using TaldaLor.USB.LLD.Queue.State;
using TaldaLor.USB.LLD.Queue.State.Enum;

namespace TaldaLor.USB.LLD.Queue
{
    /// <summary>
    /// Runs the states of Queue/State over one USB connection: sends the head command of the current
    /// state, parses the received reports into indications for it, follows its hand-overs and turns
    /// its results into messages. Everything runs under one lock; waiting callers are pulsed.
    /// </summary>
    internal class CommandQueue : IDisposable
    {
        private static readonly LogManagerFactory Logger = LogManager.GetLogger<CommandQueue>();

        /// <summary>
        /// Milliseconds WaitFor allows for any single wait, both for the start-up chain and for
        /// each telegram's confirm.
        /// </summary>
        private const int Timeout = 5000;

        private readonly IUSBConnection connection;
        private readonly object sync = new object();
        /// <summary>
        /// The current state. It is null before Initialize and after Close or Dispose, and it is
        /// replaced only while sync is held.
        /// </summary>
        private BaseState state;

        internal CommandQueue(IUSBConnection connection)
        {
            this.connection = connection;
            connection.DataReceived += OnDataReceived;
            connection.ConnectionDropped += OnConnectionDropped;
        }

        internal event EventHandler<BaseMessage> MessageEvent;

        internal UsbEmi ActiveEmi { get; private set; }

        internal IndividualAddress PhysicalAddress { get; private set; } = new IndividualAddress();

        /// <summary>
        /// Ready requires a data link layer mode and an empty command queue. A send made while
        /// another telegram is still queued therefore fails at once instead of waiting.
        /// </summary>
        private bool Ready
        {
            get
            {
                var mode = state?.GetOperationMode();
                return (mode == OperationMode.DataLinkLayerMode || mode == OperationMode.DataLinkLayer) && state.CommandQueue.IsEmpty;
            }
        }

        internal DriverResult OpenConnection(HidDevice device)
        {
            var result = connection.Connect(device);
            // Initialize runs only on an open HID link; a failed connect returns its own result.
            return result.Success ? Initialize() : result;
        }

        /// <summary>
        /// Runs the start-up chain (EMI query, reset, EMI set-up) and waits until the interface is in
        /// data link layer mode or the chain failed.
        /// </summary>
        internal DriverResult Initialize()
        {
            ChangeState(new InitializeUsbConnectionState());
            // The wait also ends when the chain reaches Idle, but ready counts only when Ready
            // holds. Timing out or ending in Idle both mean failure.
            bool ready = WaitFor(() => Ready || state?.GetOperationMode() == OperationMode.Idle) && Ready;
            DoMessageEvent(new OpenConnectionInitializationFinishedMessage(ready));
            if (!ready)
            {
                // A failed start closes the link with ConnectionTimeout, even when the chain
                // reached Idle before the deadline.
                Close(ConnectionStateChangedReason.ConnectionTimeout);
                return new DriverResult(false, "The USB interface could not be initialized.");
            }
            // The link is marked Connected here rather than in USBConnection.Connect, so it counts
            // as up only once the interface is initialized.
            connection.SetState(ConnectionState.Connected, connection.KNXCableState, ConnectionStateChangedReason.UserRequest);
            return new DriverResult(true);
        }

        internal DriverResult SendTelegram(Telegram telegram)
        {
            if (!Ready)
                return new DriverResult(false, "The USB interface is not in data link layer mode.");

            // The telegram is encoded for the EMI type chosen during start-up.
            var command = new LDataCommand(telegram, ActiveEmi);
            Enqueue(command);
            // Blocks the caller for up to Timeout; the state sets Finalized and
            // TelegramSendSuccessful when the confirm arrives.
            if (!WaitFor(() => command.Finalized))
            {
                lock (sync)
                {
                    // Unanswered: dropped so that later requests are not held behind it.
                    command.Finalized = true;
                    DoMessageEvent(new TelegramFailedMessage(telegram));
                    // Pump discards the now finalized head command and sends whatever was queued
                    // behind it.
                    Pump();
                }
            }
            // Succeeds only when the confirm reported success. A command that timed out keeps the
            // default of false.
            return new DriverResult(command.TelegramSendSuccessful, command.TelegramSendSuccessful ? null : "The telegram was not confirmed.");
        }

        internal DriverResult SetPhysicalAddress(IndividualAddress address)
        {
            // Chooses the address-setting state by the EMI type found at start-up. The outcome
            // arrives later as a SetPhysicalAddressResponseMessage, not in this result.
            return Start(ActiveEmi == UsbEmi.CEmi
                ? new CEmiSetPhysicalAddressState { DestAddress = address }
                : new Emi1SetPhysicalAddressState { CurrentIndividualAddressOnBcu = address });
        }

        internal DriverResult ActivateBusmonitorMode()
        {
            return Start(ActiveEmi == UsbEmi.CEmi ? new CEmiBusmonitorModeState() : new Emi1BusmonitorModeState());
        }

        internal DriverResult Close(ConnectionStateChangedReason reason)
        {
            lock (sync)
            {
                // Dropping the state unsubscribes its events and pulses sync so waiting callers
                // recheck their condition.
                SetCurrentState(null);
            }
            connection.Disconnect(reason);
            return new DriverResult(true);
        }

        private DriverResult Start(BaseState next)
        {
            // States start only on a connected link, which Initialize establishes.
            if (connection.State != ConnectionState.Connected)
                return new DriverResult(false, "The USB connection is not open.");
            ChangeState(next);
            return new DriverResult(true);
        }

        private void Enqueue(BaseCommand command)
        {
            lock (sync)
            {
                // This needs a current state. SendTelegram reaches this point only when Ready
                // holds, which implies one.
                state.EnqueueCommand(command);
                Pump();
            }
        }

        private bool WaitFor(Func<bool> condition)
        {
            // The deadline is fixed once, so pulses that do not satisfy the condition do not
            // extend the total wait.
            var deadline = DateTime.UtcNow.AddMilliseconds(Timeout);
            lock (sync)
            {
                while (!condition())
                {
                    var left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero)
                        return false;
                    // Monitor.Wait releases sync while waiting, which lets the reader thread
                    // deliver indications and pulse.
                    Monitor.Wait(sync, left);
                }
                return true;
            }
        }

        private void ChangeState(BaseState next)
        {
            lock (sync)
            {
                // The new state is installed and subscribed before Execute runs, so events it
                // raises right away already reach this queue.
                var old = SetCurrentState(next);
                // Requests the old state queued but did not send (such as the EMI type it chose just
                // before handing over) go out first.
                foreach (var command in old?.CommandQueue.Where(c => !c.Sent) ?? Enumerable.Empty<BaseCommand>())
                    next.CommandQueue.Enqueue(command);
                // Execute may queue the state's first commands behind the carried-over ones, and
                // Pump then sends the head.
                next.Execute();
                Pump();
            }
        }

        private BaseState SetCurrentState(BaseState next)
        {
            var old = state;
            // Unsubscribing the old state keeps its late events from reaching this queue.
            if (old != null)
            {
                old.StateExecutionFinishedEvent -= OnStateExecutionFinished;
                old.MessageEvent -= OnStateMessage;
                old.KnxCableStateChangedEvent -= OnKnxCableStateChanged;
            }
            state = next;
            if (next != null)
            {
                next.StateExecutionFinishedEvent += OnStateExecutionFinished;
                next.MessageEvent += OnStateMessage;
                next.KnxCableStateChangedEvent += OnKnxCableStateChanged;
            }
            Monitor.PulseAll(sync);
            return old;
        }

        /// <summary>
        /// Sends the head command once; drops it when it is finalized or needs no reply.
        /// </summary>
        private void Pump()
        {
            // Example: with a queue of [SetActiveEMIType, Reset], the first pass sends
            // SetActiveEMIType and finalizes it, since it awaits no reply. The next pass dequeues
            // it and sends Reset, and the pass after that stops at Reset, which is sent but not
            // finalized.
            while (state != null && state.CommandQueue.TryPeek(out var command))
            {
                if (command.Finalized)
                {
                    state.CommandQueue.TryDequeue(out _);
                    continue;
                }
                if (command.Sent)
                    break;

                Logger.Debug("Send {0}", command);
                command.Sent = true;
                foreach (var report in command.ToReports())
                    connection.SendData(report);
                command.Finalized = !command.AwaitsReply;
            }
            // Pulses even when nothing was sent, for example after a finalized head was dropped,
            // so waiters recheck their condition.
            Monitor.PulseAll(sync);
        }

        private void OnDataReceived(object sender, EventArgs e)
        {
            lock (sync)
            {
                var reports = connection.Data;
                // Handles every complete message in the queue; a message still missing its end
                // packet waits for more reports.
                while (state != null && BaseIndication.EndPacketReceived(reports))
                {
                    // The head command tells the parser which reply to expect, and busmonitor mode
                    // selects busmonitor parsing.
                    var indication = IndicationParser.TryParse(state.CommandQueue.FirstOrDefault(), reports, ActiveEmi, state.GetOperationMode() == OperationMode.Busmonitor);
                    if (indication == null)
                    {
                        // A message no parser accepts is removed so it cannot block the messages
                        // behind it.
                        BaseIndication.RemoveIndicationData(reports);
                        continue;
                    }
                    state.HandleIndication(indication);
                    // The state may have finalized the head command, so Pump moves on to the next
                    // one.
                    Pump();
                }
            }
        }

        private void OnConnectionDropped(object sender, EventArgs e)
        {
            Logger.Warn("USB connection dropped, reconnecting.");
            // Reopens the same device and reruns the whole start-up chain. If either step fails,
            // the link is closed as lost.
            if (!connection.SilentReconnect().Success || !Initialize().Success)
                Close(ConnectionStateChangedReason.ConnectionLost);
        }

        private void OnStateExecutionFinished(object sender, BaseState next)
        {
            // Collects results from the finished state before the hand-over, such as the chosen
            // EMI type or the address the interface reports.
            switch (sender)
            {
                case InitializeUsbConnectionState s:
                    ActiveEmi = s.ActiveUsbEmi;
                    break;
                // The address is taken only when the chain continues into data link layer mode.
                case Emi1InitializeUsbConnectionState s when next is Emi1DataLinkLayerModeState:
                    PhysicalAddress = s.CurrentIndividualAddress;
                    DoMessageEvent(new PhysicalAddressFromDeviceMessage(PhysicalAddress));
                    break;
                case CEmiInitializeUsbConnectionState s when next is CEmiDataLinkLayerModeState:
                    PhysicalAddress = s.IndividualAddress;
                    DoMessageEvent(new PhysicalAddressFromDeviceMessage(PhysicalAddress));
                    break;
                case Emi1SetPhysicalAddressState s:
                    // CEmiSupported is set when the address read back matches the one requested.
                    AddressSet(s.CEmiSupported, s.NewIndividualAddressOnBcu);
                    break;
                case CEmiSetPhysicalAddressState s:
                    AddressSet(s.Programming, s.SourceAddress);
                    break;
            }
            // Hands over to the next state after every finished state, whichever case matched.
            ChangeState(next);
        }

        private void AddressSet(bool success, IndividualAddress address)
        {
            // The stored address changes only on success, but the response carries the address
            // either way.
            if (success)
                PhysicalAddress = address;
            DoMessageEvent(new SetPhysicalAddressResponseMessage(success, address));
        }

        private void OnStateMessage(object sender, BaseMessage message) => DoMessageEvent(message);

        private void OnKnxCableStateChanged(object sender, KNXCableState cableState)
        {
            // Only the cable state changes; the connection state is passed through as it is.
            connection.SetState(connection.State, cableState, ConnectionStateChangedReason.PlugChanged);
        }

        private void DoMessageEvent(BaseMessage message) => MessageEvent?.Invoke(this, message);

        public void Dispose()
        {
            // Unsubscribes before dropping the state, so no later report or drop is handled. The
            // HID link itself is not disconnected here.
            connection.DataReceived -= OnDataReceived;
            connection.ConnectionDropped -= OnConnectionDropped;
            lock (sync)
            {
                SetCurrentState(null);
            }
        }
    }
}
