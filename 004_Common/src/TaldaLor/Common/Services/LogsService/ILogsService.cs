/*
 * Starts a repeating job over a logs folder at the given interval; Stop ends it.
 */
using System;
using System.IO;

namespace TaldaLor.Common.Services.LogsService
{
    public interface ILogsService
    {
        void Start(TimeSpan timeBetweenEachRun, DirectoryInfo logsDirectory);

        void Stop();
    }
}
