/*
 * Runs the log cleanup in the background on a System.Threading.Timer. Start stores the directory
 * and creates the timer, which fires at once and then at each interval, calling
 * LogHelper.CleanUpLogs. Start, Stop, Dispose and every tick share one lock, so Stop waits for a
 * running cleanup to finish before it disposes the timer.
 */
using TaldaLor.Common.Utils.CommonLogging;
using System;
using System.IO;
using System.Threading;

namespace TaldaLor.Common.Services.LogsService
{
    public class LogsService : ILogsService, IDisposable
    {
        private static readonly LogManagerFactory log =
            LogManager.GetLogger<LogsService>();

        /// <summary>
        /// Also keeps overlapping ticks from running at the same time; they run one after another.
        /// </summary>
        private object locker;
        private Timer timer;
        private DirectoryInfo directoryInfo;
        private Boolean disposed;

        public LogsService()
        {
            locker = new object();
            timer = null;
            directoryInfo = null;
            disposed = false;
        }

        public void Start(TimeSpan timeBetweenEachRun, DirectoryInfo logsDirectory)
        {
            TimerCallback callback = null;

            lock (locker)
            {
                // A non-null timer marks the service as running, so a second Start keeps the first
                // directory and interval.
                var serviceStatusInit = timer != null;

                if (serviceStatusInit == true)
                {
                    log.Warn("Service is already started!");
                    return;
                }

                directoryInfo = logsDirectory;

                callback = new TimerCallback(DoWork);

                // A due time of 0 starts the first cleanup at once; a one-hour interval becomes a
                // 3600000 ms period. Intervals longer than Int32.MaxValue milliseconds, about 24.8
                // days, make Convert.ToInt32 throw.
                timer = new Timer(callback, null, 0, Convert.ToInt32(timeBetweenEachRun.TotalMilliseconds));
            }
        }

        private void DoWork(Object state)
        {
            lock (locker)
            {
                try
                {
                    // The directory is checked on every tick, so the timer keeps firing while the
                    // directory is missing, and the directory is cleaned once it exists.
                    var directoryPathEmptyOrNoExist = directoryInfo == null || directoryInfo.Exists == false;

                    if (directoryPathEmptyOrNoExist)
                    {
                        log.Info<DirectoryInfo>("Directory not exists for Log Background-Service! Configured path: '{0}'. Aborting service!", directoryInfo);

                        return;
                    }

                    log.Info<DirectoryInfo>("Log Background-Service does working for path '{0}'.", directoryInfo);
                    
                    LogHelper.CleanUpLogs(directoryInfo.FullName);
                }
                catch (Exception ex)
                {
                    // Catching here keeps an error from escaping the timer callback, so the
                    // following ticks still run.
                    log.Error("Error, when working the LogService!", ex);
                }
            }
        }

        public void Stop()
        {
            log.Info("Stopping Log Background-Service.");

            lock (locker)
            {
                var serviceNotManualActive = timer == null;

                if (serviceNotManualActive == true)
                {
                    return;
                }

                timer.Dispose();

                // Clearing the field lets a later Start create a new timer.
                timer = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            log.Info("Disposing Log Background-Service.");

            lock (locker)
            {
                // The flag makes repeated Dispose calls do nothing; the timer is released only
                // when disposing is true.
                if (disposed == true)
                {
                    return;
                }

                if (disposing == true)
                {
                    if (timer != null)
                    {
                        timer.Dispose();

                        timer = null;
                    }
                }

                disposed = true;
            }
        }
    }
}
