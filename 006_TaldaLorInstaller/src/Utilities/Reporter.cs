using System;
using System.Linq;
using System.Windows;

namespace TaldaLor.Installer.Utilities
{
    using System.Diagnostics;
    using System.Reflection;
    using System.IO;
    using System.Globalization;
    using global::Common.Logging;

    /// <summary>
    /// Provides methods to start extern reporter tool.
    /// </summary>
    class Reporter
    {
        private static readonly ILog log = LogManager.GetLogger<Reporter>();

        /// <summary>
        /// Starts a new process in which the reporter tool will run.
        /// </summary>
        /// <exception cref="System.ComponentModel.Win32Exception">An error occurs when opening the associated file.For example:
        ///  The system cannot find the file specified.
        /// - or -
        /// The PATH environment variable has a string length that exceeds a system-defined limit of 2048 characters.
        /// The resulting environment block has a string length that exceeds this system-defined limit.</exception>
        /// <exception cref="System.InvalidOperationException">UseShellExecute is true and the UserName property is not null.
        /// - or -
        /// UseShellExecute is true and the Password property is not null.
        /// - or -
        /// UseShellExecute is true and the Domain property is not empty or null.- or -The StartInfo object is null.</exception>
        /// <exception cref="System.ObjectDisposedException"></exception>
        /// <exception cref="System.ComponentModel.Win32Exception">LogonUser is a Windows function that allows a process to impersonate another user account, 
        /// provided the process can obtain a handle to the user's logon token. The caller is decorated using the 
        /// SecurityPermissionAttribute with the flag SecurityPermissionFlag.ControlPrincipal.
        /// An error occurred when opening the associated file.</exception>
        public static void Start(EStartType startType = EStartType.USER, string applicationName = "TaldaLor Installer")
        {
            log.Info("Start Reporter tool");
            // The tool must sit in a Reporter folder beside the entry assembly. If it is not
            // there, Process.Start throws Win32Exception, which is not caught here.
            string reporterAssemblyLocation = Path.Combine(
               Path.GetDirectoryName(Assembly.GetEntryAssembly().Location),
               "Reporter",
               "TaldaLor Reporter-Tool.exe");
            // Space-separated key=value pairs with quoted values, e.g. language=de
            // appName="TaldaLor Installer" logsPath="C:\ProgramData\TaldaLor Installer\logs"
            // configPath="C:\ProgramData\TaldaLor Installer" startType="USER".
            string arguments =
                string.Format(
                    "language={0} appName=\"{1}\" logsPath=\"{2}\" configPath=\"{3}\" startType=\"{4}\"",
                    CultureInfo.CurrentCulture.TwoLetterISOLanguageName,
                    applicationName,
                    Constants.AppLogsFolder,
                    Constants.CommonAppDataFolder,
                    startType.ToString());
            Process.Start(reporterAssemblyLocation, arguments);
        }

        /// <summary>
        /// Check if the reporter tool is already running.
        /// </summary>
        /// <returns>True if the reporter tool is running.</returns>
        public static bool IsRunning
        {
            get
            {
                // ProcessName is the executable name without .exe, so this matches the file
                // started in Start. Any process with that name counts, including one started by
                // something else.
                return Process.GetProcesses().Any(p => p.ProcessName == "TaldaLor Reporter-Tool");
            }
        }
    }
}
