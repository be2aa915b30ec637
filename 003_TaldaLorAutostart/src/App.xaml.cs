/*
 * Sets up the application and shows its first window. The constructor hooks a process-wide handler
 * for unhandled exceptions, configures logging from an XML file beside the executable, logs the
 * product version and initializes the MvvmLight dispatcher helper. At startup the localization
 * culture is set before the main view is shown. An unhandled exception is logged, starts the
 * reporter and shuts the application down.
 */
namespace TaldaLor.Autostart {
    using System;
    using System.IO;
    using System.Windows;

    using global::Common.Logging;
    using global::Common.Logging.Configuration;
    using global::Common.Logging.Log4Net;

    using GalaSoft.MvvmLight.Threading;

    using CommonServiceLocator;

    using TaldaLor.Autostart.MainView;
    using TaldaLor.Installer.Utilities;

    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application {
        private static ILog log;

        public App() {
            AppDomain.CurrentDomain.UnhandledException += this.CurrentDomain_UnhandledException;
            // Runs before any logger is requested, so that GetLogger returns a logger from the
            // log4net adapter.
            InitializeLog();

            log = LogManager.GetLogger("TaldaLor.Autostart.App");
            log.InfoFormat("TaldaLor Autostart version {0}", VersionUtil.GetProductionVersion());

            // Initialize captures the dispatcher of the calling thread, which is the UI thread
            // here.
            DispatcherHelper.Initialize();
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
            log.Error("Unhandled exception", e.ExceptionObject as Exception);
            Reporter.Start(EStartType.UNHANDLED_EXCEPTION, "TaldaLor Autostart");

            Current.Shutdown();
        }

        private static void InitializeLog() {
            var prop = new NameValueCollection {
                { "configType", "FILE-WATCH" },
                { "configFile", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log4net.config.xml") }
            };

            LogManager.Adapter = new Log4NetLoggerFactoryAdapter(prop);
        }

        private void Application_Startup(object sender, StartupEventArgs e) {
            // Set before the main view is created so that its localized bindings resolve in the
            // user's culture.
            WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture = System.Globalization.CultureInfo.CurrentCulture;

            var main = new MainView.MainView();
            main.Show();
        }
    }
}
