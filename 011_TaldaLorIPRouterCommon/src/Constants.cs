/*
 * Holds the shared names, paths and values used across the router: the config file name, the event
 * source, named-pipe names for the UI and service directions, help file paths, and the install,
 * data and backup folders. The folder paths are computed once, when the class is first used, from
 * the running user's special folders, so the LocalApplicationData-based paths differ per user.
 */
using System;
using System.IO;

namespace TaldaLor.IP.Router.Common
{
    public static class Constants
    {
        public const string ApplicationConfigFileName = "BelriniaIpRouter.config";

        /// <summary>
        /// Dient zur Registrierung des Service in den Ereignisanzeigen
        /// </summary>
        public const string EventSource = "TaldaLor IP-Router";

        public const int ServiceCheckDelay = 2000;

        public const int ServiceCheckDelayPipe = 2000;

        public const string Helpfile_EN = @"Resources\Help\BelriniaIpRouter_en.chm";

        public const string Helpfile_DE = @"Resources\Help\BelriniaIpRouter_de.chm";

        public const string PipeUiToService = "BELRINIA.IP.Router.UiToService.pipe";

        public const string PipeServiceToUi = "BELRINIA.IP.Router.ServiceToUi.pipe";

        public const string PipeShowApplication = "BELRINIA.IP.Router.ShowApplication.pipe";

        /// <summary>
        /// This is the same folder as AppDataRootX64Path and AppDataRootX64PathCommon, since all
        /// three combine ProgramFiles with the same subfolder name.
        /// </summary>
        public static readonly string FwRulesPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"TaldaLor");

        public static readonly string AppDataRootX86Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), @"TaldaLor");

        public static readonly string AppDataRootX64Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"TaldaLor");

        public static readonly string AppDataRootX64PathCommon = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"TaldaLor");

        /// <summary>
        /// WorkingPath and ConfigPath are built from this field, so it must stay declared above
        /// them: static initializers run in text order, and a null here would make Path.Combine
        /// throw.
        /// </summary>
        public static readonly string CuurentUserLocalAppData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"TaldaLor");

        /// <summary>
        /// Created by ConfigManager (with CuurentUserLocalAppData); holds the backups.
        /// </summary>
        public static readonly string WorkingPath = Path.Combine(CuurentUserLocalAppData, @"Backup");

        public static readonly string ConfigPath = CuurentUserLocalAppData;

        public static readonly string ConfigBackupPath = WorkingPath;

        public static byte[] ipv6_anydadr = new byte[] { 0x1, 0x2 };
    }
}
