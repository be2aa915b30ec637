/*
 * Holds the installer's fixed strings and the shared file and folder paths under the machine-wide
 * application data folder. NavigationService reads RegistrationData to decide whether registration
 * was already done, and Reporter passes AppLogsFolder and CommonAppDataFolder to the reporter
 * tool.
 */
using System.IO;

namespace TaldaLor.Installer
{
    public static class Constants
    {
        public const string ApplicationName = "TaldaLor Installer";
        public const string Licence_en = "TaldaLor.Installer.license_en.rtf";
        public const string Licence_de = "TaldaLor.Installer.license_de.rtf";
        public const string TaldaLorIPRouterDisplayNameMatch = "Router";
        public const string TaldaLorMonitorDisplayNameMatch = "Monitor";
        public const string YouviDisplayNameMatch_2_0_5 = "YOUVI OS";
        public const string YouviDisplayNameMatch = "YOUVI v";
        public const string YouviPublisherName = "TaldaLor";
        public const string ETSPublisherName = "KNX Association cvba";
        public const string ETSDisplayNameMatch = "ETS";

        /// <summary>
        /// These paths are computed once, when the type is first used. Each one combines
        /// CommonApplicationData with its own relative part; none of them is built from
        /// CommonAppDataFolder.
        /// </summary>
        public static readonly string CommonAppDataFolder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "TaldaLor Installer");
        /// <summary>
        /// The backslash inside the second segment ties these paths to Windows separators.
        /// Path.Combine keeps "TaldaLor Installer\\logs" as a single segment.
        /// </summary>
        public static readonly string AppLogsFolder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "TaldaLor Installer\\logs");
        public static readonly string RegistrationData = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "TaldaLor Installer\\registrationData.json");
        public static readonly string KNXFalconFolder = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "KNX\\Falcon");
    }
}
