/*
 * Checks that LogHelper.CleanUpLogs deletes files in a directory by their last write time.
 */
using System;
using System.IO;
using TaldaLor.Common.Services.LogsService;
using Xunit;

namespace TaldaLor.Common.Tests
{
    public class LogHelperTests
    {
        [Fact]
        public void CleanUpDeletesFilesOlderThan30DaysAndKeepsTheRest()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                string old = Path.Combine(dir, "old.log"), recent = Path.Combine(dir, "recent.log");
                File.WriteAllText(old, "x");
                File.WriteAllText(recent, "x");
                // The write times are set explicitly: 40 days back falls past the 30-day limit
                // named in the test, and 5 days back falls within it.
                File.SetLastWriteTimeUtc(old, DateTime.UtcNow.AddDays(-40));
                File.SetLastWriteTimeUtc(recent, DateTime.UtcNow.AddDays(-5));

                LogHelper.CleanUpLogs(dir);

                Assert.False(File.Exists(old));
                Assert.True(File.Exists(recent));
            }
            finally
            {
                // The recursive delete in finally removes the temporary directory even when an
                // assertion fails.
                Directory.Delete(dir, true);
            }
        }
    }
}
