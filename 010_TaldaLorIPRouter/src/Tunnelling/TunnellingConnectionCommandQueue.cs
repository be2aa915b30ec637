/*
 * Sends one connection's commands one at a time over the router's IP connection, from a background
 * thread that polls every 21 ms. The head of the queue is the command in flight: it is sent once,
 * then removed at once if it needs no response, or kept until HandleIPConnectionIndication marks
 * it answered. It is resent after each timeout, and after MaxNumberOfRetries it is removed and
 * DropTunnellingConnection is raised. bufferLock serialises the worker's step with ack handling
 * and with draining on stop. EnqueueCommand only appends to the concurrent queue and does not take
 * the lock.
 */
using TaldaLor.Interface.Connection;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Interface.Indications;
using TaldaLor.IP.Router.Connection;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;

namespace TaldaLor.IP.Router.Tunnelling
{
    class TunnellingConnectionCommandQueue
    {
        #region Fields...
        static readonly LogManagerFactory log = LogManager.GetLogger<TunnellingConnectionCommandQueue>();

        private RouterIpConnection routerIpConnection;
        private TunnellingConnection tunnellingConnection;
        /// <summary>
        /// Cleared by StopRunner to end the worker loop.
        /// </summary>
        private bool running;
        private Thread runner;
        /// <summary>
        /// Only the head command is ever sent or waiting; later ones stay queued until it is
        /// dequeued.
        /// </summary>
        private ConcurrentQueue<BaseCommand> commandQueue = new ConcurrentQueue<BaseCommand>();
        private object bufferLock = new object();
        #endregion Fields...

        #region Events...
        public event EventHandler<string> DropTunnellingConnection;
        #endregion Events...

        #region Constructor...
        public TunnellingConnectionCommandQueue(TunnellingConnection tunnellingConnection, RouterIpConnection routerIpConnection)
        {
            this.tunnellingConnection = tunnellingConnection;
            this.routerIpConnection = routerIpConnection;
        }
        #endregion Constructor...

        #region Methods...
        /// <summary>
        /// Each call creates a new thread, and TakeConnection calls this once per session.
        /// </summary>
        public void StartRunner()
        {
            this.running = true;
            runner = new Thread(Worker);
            runner.Start();
        }

        /// <summary>
        /// The queue is drained under the lock so the worker finds nothing to send; after running
        /// is cleared, the thread gets up to 10000 ms to leave its loop.
        /// </summary>
        public void StopRunner()
        {
            lock (bufferLock)
            {
                while (commandQueue.Count > 0)
                {
                    BaseCommand command = null;
                    DequeueCommand(out command);
                }
            }
            this.running = false;
            if (runner != null)
            {
                runner.Join(10000);
                runner = null;
            }
        }

        /// <summary>
        /// Commands are only appended here; the worker sends them on a later step.
        /// </summary>
        public void EnqueueCommand(BaseCommand command)
        {
            if (command == null)
                throw new ArgumentNullException("command is null");
            log.Info("enqueue {0} ", command.ToString());
            commandQueue.Enqueue(command);
        }

        public void HandleIPConnectionIndication(BaseIndication indication)
        {
            lock (bufferLock)
            {
                // Only the head command is matched, so an ack is always compared with the command
                // currently in flight.
                var command = commandQueue.FirstOrDefault();
                if (command == null)
                {
                    log.Warn("no current command for indication: {0}", indication);
                    return;
                }
                if (indication is TunnellingAckIndication)
                {
                    var tAck = indication as TunnellingAckIndication;
                    var tReq = command as TunnellingRequestCommand;
                    if (tReq == null)
                    {
                        log.Warn("no current command for indication: {0}", indication);
                        return;
                    }
                    // A matching channel with NoError clears WaitResponse, and the next worker
                    // step dequeues the command; any other ack is ignored, so the timeout and
                    // retry logic keeps running.
                    if (tReq.CommunicationChannelID == tAck.CommunicationChannelID && tAck.Status == TaldaLor.IP.Interface.ProtocolData.ResponseStatus.TunnellingStatus.NoError)
                    {
                        // The ack is stored as the response; its counter is not compared with the
                        // counter that was sent.
                        command.ResponseData = tAck.IndicationData;
                        command.WaitResponse = false;
                    }
                }
                else
                {
                    if (indication is DeviceConfigurationAckIndication)
                    {
                        var dAck = indication as DeviceConfigurationAckIndication;
                        var dConfReq = command as DeviceConfigurationRequestCommand;
                        if (dConfReq == null)
                        {
                            log.Warn("no current command for indication: {0}", indication);
                            return;
                        }
                        // Same rule as for tunnelling acks: only a matching channel with NoError
                        // marks the device configuration request as answered.
                        if (dConfReq.CommunicationChannelID == dAck.CommunicationChannelID && dAck.Status == TaldaLor.IP.Interface.ProtocolData.ResponseStatus.DeviceConfigurationStatus.NoError)
                        {
                            command.ResponseData = dAck.IndicationData;
                            command.WaitResponse = false;
                        }
                    }
                    else
                        log.Warn("no current command for indication: {0}", indication);
                }
            }
        }

        private void Worker()
        {
            log.Info("TunnellingConnectionCommandQueue run");
            while (running)
            {
                // Each pass handles at most one queue step, so N commands that need no response
                // take about N × 21 ms to go out.
                Thread.Sleep(21);
                UpdateCommandQueue();
            }
        }

        /// <summary>
        /// The head is in one of three states: not yet sent (send it), sent and waiting (check the
        /// timeout), or sent and answered (dequeue it).
        /// </summary>
        private void UpdateCommandQueue()
        {
            lock (bufferLock)
            {
                if (commandQueue.IsEmpty)
                    return;
                var command = commandQueue.First();
                if (!command.Sent)
                {
                    log.Info("send command {0}", command);
                    // If the send fails, the whole IP connection is disconnected, but the command
                    // is still marked as sent and stays at the head.
                    if (!this.routerIpConnection.IPConnection.SendData(command.Destination, command.CommandData).Success)
                    {
                        this.routerIpConnection.IPConnection.Disconnect(ConnectionStateChangedReason.TunnellingInternalError);
                    }
                    command.Sent = true;
                    //Save the time sent
                    command.TimeSent = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;

                    // A command that expects no response is removed right after sending, so the
                    // next step moves on to the following command.
                    if (!command.WaitResponse)
                    {
                        log.Info("dequeue command and start runner");
                        this.DequeueCommand(out command);
                    }
                    return;
                }

                if (command.WaitResponse)
                {
                    var now = DateTime.UtcNow;
                    // Times are compared in milliseconds; for example, with TimeSent 1000 and
                    // TimeoutMS 1000, the check fires on the first step at or after 2000.
                    if ((now.Ticks / TimeSpan.TicksPerMillisecond - (command.TimeSent + command.TimeoutMS)) >= 0)
                    {
                        // The command is removed before the drop event is raised; on this thread
                        // the event leads to TunnellingConnection.DropConnection.
                        if (command.NumberOfRetries >= command.MaxNumberOfRetries)
                        {
                            this.DequeueCommand(out command);
                            DoDropTunnellingConnection(String.Format("remove connection: command not fullfilled: {0}", BitConverter.ToString(command.CommandData)));
                            return;
                        }
                        log.Info("command not fullfilled: {0} retry...", BitConverter.ToString(command.CommandData));
                        command.PrepareForResend();
                        // The result of the resend is not checked, and TimeSent is restarted so
                        // that the next timeout counts from this send.
                        this.routerIpConnection.IPConnection.SendData(command.Destination, command.CommandData);
                        command.TimeSent = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond;
                    }
                    return;
                }
                log.Info("start runner");
                this.DequeueCommand(out command);
            }
        }

        /// <summary>
        /// Throws when the queue is empty; callers reach this only after they have seen a head
        /// command or a Count above zero.
        /// </summary>
        private void DequeueCommand(out BaseCommand command)
        {
            if (!this.commandQueue.TryDequeue(out command))
            {
                log.Error("no command found to dequeue");
                throw new Exception("no command found to dequeue");
            }
        }

        private void DoDropTunnellingConnection(string message)
        {
            // The handler is copied first, so an unsubscribe between the null check and the call
            // cannot cause a null invocation.
            var handler = DropTunnellingConnection;
            if (handler != null)
            {
                handler.Invoke(this, message);
            }
        }
        #endregion Methods...
    }
}
