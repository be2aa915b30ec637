using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface.CommonType;
using TaldaLor.IP.Interface.Commands;
using TaldaLor.IP.Router.Connection;
using TaldaLor.IP.Router.Filter;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;

namespace TaldaLor.IP.Router.Routing
{
    /// <summary>
    /// class RoutingMessageSender
    /// </summary>
    internal class RoutingMessageSender : IDisposable
    {
        /// <summary>
        /// declaration and initialization of <see cref="CommonLogging"/>
        /// </summary>
        private static readonly LogManagerFactory log = LogManager.GetLogger<RoutingMessageSender>();

        /// <summary>
        /// the <see cref="RouterIpConnection"/>
        /// </summary>
        private RouterIpConnection routerIpConnection;

        /// <summary>
        /// the <see cref="FilterWorker"/>
        /// </summary>
        private FilterWorker filterWorker;

        /// <summary>
        /// the <see cref="BaseCommand"/> buffer
        /// </summary>
        private ConcurrentQueue<RoutingIndicationCommand> bufferQueue = new ConcurrentQueue<RoutingIndicationCommand>();

        /// <summary>
        /// the new busy threshold
        /// </summary>
        private const int NEW_BUSY_TRASHOLD_MS = 10;

        /// <summary>
        /// the random number
        /// </summary>
        private readonly static Random rnd = new Random();

        /// <summary>
        /// the <see cref="lastBusyMessageReceived"/>
        /// </summary>
        private DateTime lastBusyMessageReceived = DateTime.MinValue;

        /// <summary>
        /// the <see cref="waitTimeEnd"/>
        /// </summary>
        private DateTime waitTimeEnd = DateTime.MinValue;

        /// <summary>
        /// the <see cref="busyCounter"/>
        /// </summary>
        private int busyCounter;

        /// <summary>
        /// the <see cref="busyEndTime"/>
        /// </summary>
        private DateTime busyEndTime = DateTime.MinValue;

        /// <summary>
        /// the <see cref="slowDurationEndTime"/>
        /// </summary>
        private DateTime slowDurationEndTime = DateTime.MinValue;

        /// <summary>
        /// the <see cref="slowDurationLastMessageSent"/>
        /// </summary>
        private DateTime slowDurationLastMessageSent = DateTime.MinValue;

        /// <summary>
        /// the busywait offset
        /// </summary>
        private const int BUSY_WAIT_OFFSET_MS = 50;

        /// <summary>
        /// the slow duration offset
        /// </summary>
        private const int SLOW_DURATION_OFFSET_MS = 100;

        /// <summary>
        /// the decrement busy interval - 5ms (see standard 3.5.2)
        /// </summary>
        private const int DECREMENT_BUSY_INTERVAL_MS = 5;

        /// <summary>
        /// the slow duration send message interval - 5ms (see standard 3.5.2)
        /// </summary>
        private const int SLOW_DURATION_SEND_MESSAGE_INTERVAL_MS = 5;

        /// <summary>
        /// indicates if the <see cref="runner"/> is running
        /// </summary>
        private volatile bool running = false;

        /// <summary>
        /// the runner thread
        /// </summary>
        private Thread runner;

        /// <summary>
        /// disposed
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// disposing
        /// </summary>
        private bool disposing = false;

        /// <summary>
        /// thread lock object
        /// </summary>
        private object threadLock = new object();

        /// <summary>
        /// the class constructor 
        /// </summary>
        /// <param name="routerIpConnection"></param>
        /// <param name="filterWorker"></param>
        internal RoutingMessageSender(RouterIpConnection routerIpConnection, FilterWorker filterWorker)
        {
            // The connection and filter are taken as given and used on every send; a null for
            // either fails only at the first send.
            this.routerIpConnection = routerIpConnection;
            this.filterWorker = filterWorker;
        }

        /// <summary>
        /// send bytes to routing multicast address
        /// </summary>
        /// <param name="baseCommand"></param>
        internal void SendMessageToRoutingMulticastAddress(RoutingIndicationCommand baseCommand)
        {
            // Once Dispose(true) has run, telegrams are logged and dropped instead of sent, so
            // nothing goes out through a connection that has been released.
            if (this.disposing)
            {
                log.Info(nameof(SendMessageToRoutingMulticastAddress) + " message not processed - RoutingMessageSender is disposing or disposed -> data[hex]:{0}", BitConverter.ToString(baseCommand.CommandData));
                return;
            }
            else
            {
                // Telegrams the filter rejects are dropped silently; only those it forwards are
                // sent or queued.
                if (this.filterWorker.ForwardOutboundTelegram(baseCommand.Telegram.DestinationAddressType, baseCommand.Telegram.DestinationAddress))
                {
                    // Sending directly while the queue still holds telegrams would overtake them,
                    // so a non-empty queue forces buffering even after the busy counter has fallen
                    // back to zero. The lock keeps a telegram from being queued between the
                    // worker's last flush and its stop.
                    lock (this.threadLock)
                    {
                        if (this.busyCounter <= 0 && this.bufferQueue.Count <= 0)
                        {
                            log.Debug(nameof(SendMessageToRoutingMulticastAddress) + " send  -> data[hex]:{0}", BitConverter.ToString(baseCommand.CommandData));
                            this.routerIpConnection.IPConnection.SendData(baseCommand.Destination, baseCommand.CommandData);
                        }
                        else
                        {
                            this.bufferQueue.Enqueue(baseCommand);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// handles the busy message
        /// </summary>
        /// <param name="busyWaitTime"></param>
        internal void RoutingBusyReceived(int busyWaitTime)
        {
            TimeSpan diff = default;
            DateTime now = DateTime.UtcNow;
            diff = now.Subtract(this.lastBusyMessageReceived);
            log.Info("New busy received! Busycounter before this message: {busyCounter}");
            // Busy indications arriving within 10 ms of the last accepted one count as one
            // overload event; without this guard several peers reporting the same overload would
            // each raise the counter.
            if (diff.TotalMilliseconds <= NEW_BUSY_TRASHOLD_MS)
            {
                return;
            }
            // Order matters: both end times use the counter before the increment, so the first
            // busy adds no random offset and no slow phase.
            UpdateBusyEndTime(busyWaitTime);
            UpdateSlowDurationEndTime();
            this.busyCounter += 1;
            log.Debug(nameof(this.busyCounter) + ": {busyCounter}", this.busyCounter);
            // The time is taken again instead of reusing now, so the 10 ms window starts after the
            // update work.
            this.lastBusyMessageReceived = DateTime.UtcNow;
            StartBusyThread();
        }

        /// <summary>
        /// updates the busyEndTime
        /// </summary>
        /// <param name="busyWaitTime"></param>
        private void UpdateBusyEndTime(int busyWaitTime)
        {
            DateTime busyWaitTimeEnd = DateTime.UtcNow.AddMilliseconds(busyWaitTime);
            // A shorter wait never cuts an existing one short; waitTimeEnd only moves later.
            if (this.waitTimeEnd <= busyWaitTimeEnd)
            {
                log.Debug("waitTimeEnd is smaller than received busyWaitTimeEnd");
                this.waitTimeEnd = busyWaitTimeEnd;
            }
            else
            {
                log.Debug("waitTimeEnd is bigger than received busyWaitTimeEnd");
            }

            // Random offset in [0, busyCounter * 50) ms, e.g. counter 3 gives up to 150 ms, so
            // routers stopped by the same busy do not all resume at once.
            var rdm = rnd.NextDouble() * busyCounter * BUSY_WAIT_OFFSET_MS;
            this.busyEndTime = this.waitTimeEnd.AddMilliseconds(rdm);
            log.Info("First or new busy received - busyWaitTime[ms]:{newBusyWaitTime} busyCounter:{busyCounter} busyOffset[ms]:{rdm} busyWaitEnd:{end}", busyWaitTime, busyCounter, rdm.ToString("#.###"), this.busyEndTime.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// updates the slow duration end time
        /// </summary>
        private void UpdateSlowDurationEndTime()
        {
            // Slow phase length grows with the counter: counter 2 gives 200 ms after busyEndTime.
            this.slowDurationEndTime = this.busyEndTime.AddMilliseconds(busyCounter * SLOW_DURATION_OFFSET_MS);
            log.Debug(nameof(this.slowDurationEndTime) + ": {time}", this.slowDurationEndTime.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// handle the busy entries
        /// </summary>
        private void BusyWorker()
        {
            log.Debug(nameof(BusyWorker) + " has started");
            while (running)
            {
                // see standard 3.5.2.
                Thread.Sleep(DECREMENT_BUSY_INTERVAL_MS);
                // is it busy
                if (DateTime.UtcNow >= this.busyEndTime)
                {
                    // is in slow duration mode
                    if (DateTime.UtcNow < this.slowDurationEndTime)
                    {
                        if (this.bufferQueue.Count > 0)
                        {
                            // During the slow phase at most one queued telegram leaves per 5 ms
                            // interval.
                            if (DateTime.UtcNow > this.slowDurationLastMessageSent.AddMilliseconds(SLOW_DURATION_SEND_MESSAGE_INTERVAL_MS))
                            {
                                log.Debug("slowDurationEndPhase is greater than programmed interval");
                                SendMessageFromQueue();
                                this.slowDurationLastMessageSent = DateTime.UtcNow;
                            }
                        }
                    }
                    else
                    {
                        // Once the slow phase is over the counter drops by one each tick, and the
                        // phase end is pushed 5 ms later, so further queued telegrams keep waiting
                        // in the next pass.
                        this.busyCounter -= 1;
                        log.Info("Decrement busyCounter to {newBusyCounter}", this.busyCounter);
                        this.slowDurationEndTime = this.slowDurationEndTime.AddMilliseconds(DECREMENT_BUSY_INTERVAL_MS);
                        if (this.busyCounter == 0)
                        {
                            // At zero the whole queue is flushed at once; a new busy arriving
                            // meanwhile raises the counter and ends the flush, and the outer loop
                            // waits that busy out. Senders wait for the lock, so none queues a
                            // telegram after the flush once the thread is stopped.
                            lock (this.threadLock)
                            {
                                while (this.bufferQueue.Count > 0 && this.busyCounter <= 0)
                                {
                                    SendMessageFromQueue();
                                }
                                // Checked again because a busy received during the flush means the
                                // thread must keep running.
                                if (this.busyCounter == 0) StopBusyThread();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// sends a messages from queue
        /// </summary>
        private void SendMessageFromQueue()
        {
            // The empty check keeps the normal empty case from reaching the exception below.
            if (this.bufferQueue.Count == 0)
            {
                log.Warn("unable to send message from queue - queue empty");
                return;
            }

            if (!this.bufferQueue.TryDequeue(out RoutingIndicationCommand d))
            {
                log.Error("unable to get Object from bufferQueue.TryDequeue");
                throw new ConcurrentQueueTryDequeueException();
            }
            log.Debug("SendMessageFromQueue (size:{queueSize}) -> data[hex]:{data}", this.bufferQueue.Count, BitConverter.ToString(d.CommandData));
            this.routerIpConnection.IPConnection.SendData(d.Destination, d.CommandData);
        }

        /// <summary>
        /// starts the runner thread
        /// </summary>
        private void StartBusyThread()
        {
            // The lock keeps two busy calls from starting two worker threads.
            lock (this.threadLock)
            {
                // is there any runner
                if (this.runner == null)
                {
                    log.Debug(nameof(StartBusyThread) + " running");
                    // start the busy thread
                    this.runner = new Thread(BusyWorker);
                    this.running = true;
                    this.runner.Start();
                }
            }
        }

        /// <summary>
        /// stops the busy thread
        /// </summary>
        private void StopBusyThread()
        {
            lock (this.threadLock)
            {
                // stop the running thread
                this.running = false;
                log.Debug(nameof(StopBusyThread) + ": has stopped");
                // Clearing runner lets the next busy start a fresh thread; the old one leaves its
                // loop because running is false.
                this.runner = null;
            }
        }

        #region Destructors and Cleanup.Dispose()

        /// <summary>
        /// the default public Dispose method implements the <see cref="IDisposable"/> interface.
        /// </summary>
        public void Dispose()
        {
            // pass true into the protected method to indicate that deterministic and non-deterministic
            // may be disposed...
            Dispose(true);

            // take this object off the finalization queue and prevent finaliztion code for
            // this object from executing a second time. This is a performance optimization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// the custom Dispose method performs the actual resource cleanup...
        /// </summary>
        /// <param name="disposing"></param>
        private void Dispose(bool disposing)
        {
            log.Info(nameof(RoutingMessageSender) + " disposing");
            if (this.disposed) return;
            // Set before the thread is stopped so new sends are rejected from now on.
            this.disposing = disposing;
            if (disposing) // release both, deterministic and non-deterministic
            {
                // stop runner - is there a runner running
                this.running = false;
                if (this.runner != null)
                {
                    // Waits at most 400 ms for the worker to finish its current tick or flush.
                    this.runner.Join(400);
                    this.runner = null;
                }

                if (this.routerIpConnection != null) this.routerIpConnection = null;

                this.disposed = true;
            }
        }

        #endregion Destructors and Cleanup.Dispose()
    }
}
