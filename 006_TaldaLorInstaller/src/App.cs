/*
 * Bootstraps the installer: the constructor hooks unhandled exceptions to logging, Reporter and
 * shutdown, configures log4net, logs the version and initializes the MvvmLight dispatcher helper.
 * On startup, an optional language argument sets the UI culture before the main window opens.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using Common.Logging;
using Common.Logging.Configuration;
using Common.Logging.Log4Net;
using GalaSoft.MvvmLight.Threading;
using TaldaLor.Installer.Utilities;
using WPFLocalizeExtension.Engine;

namespace TaldaLor.Installer
{
    public partial class App
    {
        private static ILog log;

        public App()
        {
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            InitializeLog();
            // Fetched only after InitializeLog sets the adapter, so this logger comes from the
            // log4net factory.
            log = LogManager.GetLogger(typeof(App));
            log.InfoFormat("TaldaLor Installer version {0}", VersionUtil.GetProductionVersion());
            DispatcherHelper.Initialize();
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            log.Error("Unhandled exception", e.ExceptionObject as Exception);
            Reporter.Start(EStartType.UNHANDLED_EXCEPTION, "TaldaLor Installer");
            Current.Shutdown();
        }

        private static void InitializeLog()
        {
            // FILE-WATCH makes log4net load log4net.config.xml from the application base directory
            // and reload it when the file changes.
            NameValueCollection properties = new NameValueCollection
            {
                { "configType", "FILE-WATCH" },
                { "configFile", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.config.xml") }
            };
            LogManager.Adapter = new Log4NetLoggerFactoryAdapter(properties);
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            string lang = GetValueFromArgs(e.Args, "language");
            // A missing or empty language argument keeps the system culture; an unknown culture
            // name makes GetCultureInfo throw.
            LocalizeDictionary.Instance.Culture = string.IsNullOrEmpty(lang)
                ? CultureInfo.CurrentCulture
                : CultureInfo.GetCultureInfo(lang);
            MainView.MainView window = new MainView.MainView();
            window.Show();
        }

        private static string GetValueFromArgs(string[] args, string key)
        {
            // Takes the first argument containing the key and strips "key="; for example
            // "language=fr-FR" gives "fr-FR", and no match gives null.
            return args.Where(x => x.Contains(key)).Select(x => x.Replace(key + "=", string.Empty)).FirstOrDefault();
        }
    }
}
