/*
 * IsInstalled passes two lookups to CompareVersions: the DisplayVersion of the first matching
 * uninstall entry, and the ProductVersion of the setup file shipped with the installer. Install,
 * repair and uninstall all go through Run, which starts a process on a pool thread, waits for it
 * and treats exit code 0 as success. A successful install or uninstall of the router or monitor
 * updates the flags in Parameters, the one object this service shares with the wizard pages.
 * FindEntry searches the registry again on every call.
 */
namespace TaldaLor.Installer.Services.Installation
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Threading.Tasks;
    using Microsoft.Win32;

    /// <summary>
    /// Finds the applications in the registry's uninstall entries by the display names and
    /// publishers Constants names, and runs the setups shipped beside the installer. Repair and
    /// uninstall go through msiexec with the entry's product code (its key name).
    /// </summary>
    internal class InstallationService : IInstallationService
    {
        /// <summary>
        /// Searched in this order and the first matching entry wins, so an entry in the native view
        /// hides one under WOW6432Node.
        /// </summary>
        private static readonly string[] UninstallKeys =
        {
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
            @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall"
        };

        public InstallationParameters Parameters { get; } = new InstallationParameters();

        public EInstallationStatus IsInstalled(ETypeOfApplication application)
        {
            // For example, installed "1.2.0" with a setup of "1.3.0" gives InstalledOlderVersion.
            return CompareVersions(this.GetInstalledVersion(application), this.GetInstallerApplicationVersion(application));
        }

        /// <summary>
        /// No installed version: not installed. Without a shipped setup (Youvi, ETS) or with a
        /// version that does not parse, a found application counts as the same version.
        /// </summary>
        internal static EInstallationStatus CompareVersions(string installedVersion, string installerVersion)
        {
            // FindEntry returns null only when no uninstall entry matches. An entry without
            // DisplayVersion gives an empty string, which fails to parse below and so counts as
            // the same version.
            if (installedVersion == null)
            {
                return EInstallationStatus.NotInstalled;
            }

            Version installed, installer;
            // Version.TryParse needs two to four numeric parts, so "5" alone fails. A null
            // installerVersion, as for a type with no shipped setup, also fails here.
            if (!Version.TryParse(installedVersion, out installed) || !Version.TryParse(installerVersion, out installer))
            {
                return EInstallationStatus.InstalledSameVersion;
            }

            // Compares numerically part by part, so "2.0.5" is older than "2.0.10". A missing part
            // counts as lower than zero, so "1.2" is older than "1.2.0".
            var comparison = installed.CompareTo(installer);
            return comparison < 0 ? EInstallationStatus.InstalledOlderVersion
                : comparison == 0 ? EInstallationStatus.InstalledSameVersion
                : EInstallationStatus.InstalledNewerVersion;
        }

        public string GetInstalledVersion(ETypeOfApplication application)
        {
            return this.FindEntry(application, "DisplayVersion");
        }

        public string GetInstallerApplicationVersion(ETypeOfApplication application)
        {
            var setup = GetSetupPath(application);
            // Null when the type has no setup path or the file is missing. Otherwise it is the
            // product version from the setup's file resources, which can itself be null.
            return setup != null && File.Exists(setup) ? FileVersionInfo.GetVersionInfo(setup).ProductVersion : null;
        }

        public async Task<bool> InstallApplication(ETypeOfApplication application, string etsProjectPath)
        {
            // Only the USB integrator patch gets an argument: the current UI language as two
            // letters, such as "language=de". The others run with no arguments.
            var arguments = application == ETypeOfApplication.EtsPatch ? "language=" + CultureInfo.CurrentUICulture.TwoLetterISOLanguageName : string.Empty;
            // A non-zero exit returns false before any file copy or flag change.
            if (!await Run(GetSetupPath(application), arguments))
            {
                return false;
            }

            if (application == ETypeOfApplication.BelriniaIpRouter || application == ETypeOfApplication.BelriniaBusMonitor)
            {
                var isRouter = application == ETypeOfApplication.BelriniaIpRouter;
                // Without a chosen project the copy is skipped, but the installed flag below is
                // still set.
                if (!string.IsNullOrEmpty(etsProjectPath))
                {
                    // The application imports this file on its first start; Finish opens it to everyone.
                    var importFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), isRouter ? "BELRINIA.IP.Router" : "BELRINIAMonitor");
                    Directory.CreateDirectory(importFolder);
                    // Overwrite is on, so a copy left by an earlier run is replaced under the same
                    // fixed name.
                    File.Copy(etsProjectPath, Path.Combine(importFolder, "ets-file-to-import.xml"), true);
                }

                if (isRouter)
                {
                    this.Parameters.IsRouterInstalled = true;
                }
                else
                {
                    this.Parameters.IsMonitorInstalled = true;
                }
            }

            return true;
        }

        public Task<bool> RepairApplication(ETypeOfApplication application)
        {
            // msiexec /fa reinstalls all of the product's files, and /passive shows progress
            // without prompts. The product code is the entry's key name.
            return Run("msiexec.exe", "/fa " + this.FindEntry(application, null) + " /passive");
        }

        public async Task<bool> UnistallApplication(ETypeOfApplication application)
        {
            if (!await Run("msiexec.exe", "/x " + this.FindEntry(application, null) + " /passive"))
            {
                return false;
            }

            // Only the router and monitor have flags, so other applications change no state here.
            if (application == ETypeOfApplication.BelriniaIpRouter)
            {
                this.Parameters.IsRouterInstalled = false;
            }
            else if (application == ETypeOfApplication.BelriniaBusMonitor)
            {
                this.Parameters.IsMonitorInstalled = false;
            }

            return true;
        }

        /// <summary>
        /// Starts the executable the uninstall entry names as its icon ("path,index").
        /// </summary>
        public void StartApplication(ETypeOfApplication application)
        {
            // An entry without DisplayIcon gives an empty string, and no entry gives null; both
            // start nothing.
            var icon = this.FindEntry(application, "DisplayIcon");
            if (!string.IsNullOrEmpty(icon))
            {
                // For example, the value "app.exe",0 splits at the comma into a quoted "app.exe",
                // and trimming the quotes leaves app.exe.
                Process.Start(icon.Split(',')[0].Trim('"'));
            }
        }

        private static string GetSetupPath(ETypeOfApplication application)
        {
            // The patch setup sits in a sibling folder one level above the installer's folder; the
            // other setups sit beside the installer.
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            switch (application)
            {
                case ETypeOfApplication.EtsPatch:
                    return Path.Combine(folder, "..", "TaldaLor USB Integrator", "USBConnectorIntegratorETS.exe");
                case ETypeOfApplication.BelriniaIpRouter:
                    return Path.Combine(folder, "TaldaLor IP Router Setup.exe");
                case ETypeOfApplication.BelriniaBusMonitor:
                    return Path.Combine(folder, "TaldaLor Monitor Setup.exe");
                default:
                    // Youvi and Ets have no shipped setup, so their installer version is null and
                    // CompareVersions reports an installed copy as the same version.
                    return null;
            }
        }

        private static bool Matches(ETypeOfApplication application, string displayName, string publisher)
        {
            // The publisher must match exactly and the display name must contain the given text.
            // Both tests are case-sensitive, and a null publisher never matches.
            switch (application)
            {
                case ETypeOfApplication.Youvi:
                    return publisher == Constants.YouviPublisherName
                        && (displayName.Contains(Constants.YouviDisplayNameMatch) || displayName.Contains(Constants.YouviDisplayNameMatch_2_0_5));
                case ETypeOfApplication.Ets:
                    return publisher == Constants.ETSPublisherName && displayName.Contains(Constants.ETSDisplayNameMatch);
                case ETypeOfApplication.EtsPatch:
                    return publisher == Constants.YouviPublisherName && displayName.Contains("USB Integrator");
                case ETypeOfApplication.BelriniaIpRouter:
                    return publisher == Constants.YouviPublisherName && displayName.Contains(Constants.TaldaLorIPRouterDisplayNameMatch);
                default:
                    return publisher == Constants.YouviPublisherName && displayName.Contains(Constants.TaldaLorMonitorDisplayNameMatch);
            }
        }

        /// <summary>
        /// The value named of the first matching uninstall entry (its key name when valueName is
        /// null), or null when none matches.
        /// </summary>
        private string FindEntry(ETypeOfApplication application, string valueName)
        {
            foreach (var uninstallKey in UninstallKeys)
            {
                using (var key = Registry.LocalMachine.OpenSubKey(uninstallKey))
                {
                    if (key == null)
                    {
                        continue;
                    }

                    foreach (var name in key.GetSubKeyNames())
                    {
                        using (var entry = key.OpenSubKey(name))
                        {
                            // OpenSubKey gives null for a subkey it cannot open, and an entry
                            // without a DisplayName string is skipped.
                            var displayName = entry?.GetValue("DisplayName") as string;
                            if (displayName != null && Matches(application, displayName, entry.GetValue("Publisher") as string))
                            {
                                // An empty string, not null, marks an entry found without the
                                // value, so callers can tell it apart from no entry at all.
                                return valueName == null ? name : (entry.GetValue(valueName) as string ?? string.Empty);
                            }
                        }
                    }
                }
            }

            return null;
        }

        private static Task<bool> Run(string fileName, string arguments)
        {
            // Task.Run keeps the blocking wait off the calling thread.
            return Task.Run(() =>
            {
                using (var process = Process.Start(fileName, arguments))
                {
                    process.WaitForExit();
                    // Only exit code 0 counts as success; any other code gives false.
                    return process.ExitCode == 0;
                }
            });
        }
    }
}
