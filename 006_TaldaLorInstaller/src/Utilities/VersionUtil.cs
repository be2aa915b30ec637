/*
 * Returns the entry assembly's product version with its last two characters removed.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace TaldaLor.Installer.Utilities
{
    public static class VersionUtil
    {
        public static string GetProductionVersion()
        {
            var version = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion;
            return string.Concat(version.Reverse()
                .Skip(2)
                .Reverse());
        }
    }
}
