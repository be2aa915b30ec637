/*
 * One service answers per-application queries and runs install, repair and uninstall
 * asynchronously, each reporting success as a bool. Parameters carries the wizard's shared
 * choices. IsInstalled returns a status, not a bool.
 */
namespace TaldaLor.Installer.Services.Installation
{
    using System.Threading.Tasks;

    internal interface IInstallationService
    {
        InstallationParameters Parameters { get; }

        EInstallationStatus IsInstalled(ETypeOfApplication application);

        string GetInstalledVersion(ETypeOfApplication application);

        string GetInstallerApplicationVersion(ETypeOfApplication application);

        /// <summary>
        /// etsProjectPath may be null or empty, which skips the project copy.
        /// </summary>
        Task<bool> InstallApplication(ETypeOfApplication application, string etsProjectPath);

        Task<bool> RepairApplication(ETypeOfApplication application);

        Task<bool> UnistallApplication(ETypeOfApplication application);

        void StartApplication(ETypeOfApplication application);
    }

    /// <summary>
    /// The choices of the wizard's pages and what this run installed (which Cancel uninstalls again).
    /// </summary>
    public class InstallationParameters
    {
        /// <summary>
        /// InstallationService sets this after a successful install of the monitor or router and
        /// clears it after a successful uninstall.
        /// </summary>
        public bool IsMonitorInstalled { get; set; }

        public bool IsRouterInstalled { get; set; }

        public string EtsProjectPath { get; set; }

        public bool StartRouterAfterwards { get; set; }

        public bool StartMonitorAfterwards { get; set; }
    }
}
