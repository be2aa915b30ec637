/*
 * Deletes files in a folder whose last write is more than 30 days ago. CleanUpLogs gets a lazily
 * filtered sequence of the folder's top-level files, then deletes each file that still exists. A
 * folder that does not exist gives an empty list, so nothing is deleted.
 */
using TaldaLor.Common.Utils.CommonLogging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TaldaLor.Common.Services.LogsService
{
    public static class LogHelper
    {
        private const Int32 numberOfLogDays = 30;

        public static void CleanUpLogs(String logsFolder)
        {
            IEnumerable<FileInfo> logfiles = GetLogfilesMinimum30DaysOld(logsFolder);

            DeleteFilesOlderThan(logfiles);
        }

        private static IEnumerable<FileInfo> GetLogfilesMinimum30DaysOld(String path)
        {
            var logsDownloadedDirectory = new DirectoryInfo(path);

            if (logsDownloadedDirectory.Exists == false)
            {
                return new List<FileInfo>();
            }

            // GetFiles with no pattern returns every file directly in the folder, not files in
            // subfolders.
            FileInfo[] allLogFiles = logsDownloadedDirectory.GetFiles();

            IEnumerable<FileInfo> result = allLogFiles.Where(file =>
            {
                var fileAge = DateTime.UtcNow - file.LastWriteTimeUtc;

                // Convert.ToInt32 rounds the age to the nearest whole day before comparing, so
                // 30.6 days becomes 31 and the file is deleted, while 30.4 days becomes 30 and the
                // file is kept.
                var fileAgeGreater30Days = Convert.ToInt32(fileAge.TotalDays) > Convert.ToInt32(numberOfLogDays);

                return fileAgeGreater30Days;
            });

            return result;
        }

        private static void DeleteFilesOlderThan(IEnumerable<FileInfo> filesToDelete)
        {
            foreach (var file in filesToDelete)
            {
                DeleteFileWhenExisting(file);
            }
        }

        private static void DeleteFileWhenExisting(FileInfo file)
        {
            var fileExists = file.Exists;

            if (fileExists == true)
            {
                file.Delete();
            }
        }
    }
}
