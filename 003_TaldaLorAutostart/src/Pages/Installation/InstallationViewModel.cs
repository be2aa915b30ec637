/*
 * Runs two bundled setup tools, the installer and the USB integrator, each from its own command.
 * Each run has a busy flag that disables its command through CanExecute. Before a tool starts, the
 * .NET release number is read from the registry. If it is below the threshold, a dialog offers to
 * run the bundled .NET setup first. The blocking process work runs on the thread pool. The busy
 * flag is cleared on the UI thread once the work is done.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Microsoft.Win32;
using TaldaLor.Installer.Services.MessageDialog;
using Controls = TaldaLor.Installer.Controls;
using System.Threading;
using GalaSoft.MvvmLight.Threading;
using TaldaLor.Autostart.Services.Localization;
using Common.Logging;

namespace TaldaLor.Autostart.Pages.Installation
{
    public class InstallationViewModel : ViewModelBase
    {
        /// <summary>
        /// Records the exceptions caught when a bundled process cannot be started.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger<InstallationViewModel>();

        private LocalizationService localizationService;
        /// <summary>
        /// Both services are resolved from SimpleIoc.Default in the constructor, so they must be
        /// registered before this view model is created.
        /// </summary>
        private IMessageDialogService dialogService;

        /// <summary>
        /// True while an installer run or its .NET prompt is in progress; StartInstallerCommand can
        /// execute only while this is false.
        /// </summary>
        private bool installInstaller = false;
        private bool installEtsPatch = false;

        public InstallationViewModel()
        {
            localizationService = SimpleIoc.Default.GetInstance<LocalizationService>();
            dialogService = SimpleIoc.Default.GetInstance<IMessageDialogService>();



        }

        public bool InstallInstaller
        {
            get
            {
                return installInstaller;
            }

            // The setter acts only on a real change. It then raises PropertyChanged and
            // RaiseCanExecuteChanged, so bound buttons enable or disable at once.
            set
            {
                if (installInstaller != value)
                {
                    installInstaller = value;
                    RaisePropertyChanged(() => InstallInstaller);
                    StartInstallerCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool InstallEtsPatch
        {
            get
            {
                return installEtsPatch;
            }

            // Same pattern as InstallInstaller, but it re-queries StartEtsIntegratorCommand.
            set
            {
                if (installEtsPatch != value)
                {
                    installEtsPatch = value;
                    RaisePropertyChanged(() => InstallEtsPatch);
                    StartEtsIntegratorCommand.RaiseCanExecuteChanged();
                }
            }
        }

        #region Start Installer

        RelayCommand startInstallerCommand;

        /// <summary>
        /// CanExecute is the negation of InstallInstaller, so the button is disabled while a run is
        /// active.
        /// </summary>
        public RelayCommand StartInstallerCommand
        {
            get
            {
                return startInstallerCommand
                    ?? (startInstallerCommand = new RelayCommand(() => StartInstallerAction(), () => !InstallInstaller));
            }
        }

        /// <summary>
        /// Every bundled tool path is built from the entry assembly's folder rather than the
        /// working directory.
        /// </summary>
        private string GetAppLocation()
        {
            return Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location);
        }

        /// <summary>
        /// The busy flag is set before anything else, so the command is disabled while the dialog
        /// is open or the process runs.
        /// </summary>
        private void StartInstallerAction()
        {
            InstallInstaller = true;
            if (!IsNet45Installed())
            {
                dialogService.ShowMessageDialog("Title", Controls.DialogType.Info, "Net451NotInstalled", "Install", () =>
                {
                    dialogService.HideMessageDialog();
                    // Queued on the thread pool because InstallNet451 and the installer block in
                    // WaitForExit, which would freeze the UI thread.
                    ThreadPool.QueueUserWorkItem((stateInfo) =>
                    {
                        if (InstallNet451())
                        {
                            // If the installer reports failure right after .NET was installed, the
                            // user is told a restart is needed.
                            if (!StartBelriniaInstaller())
                            {
                                dialogService.ShowConfirmationDialog(Controls.DialogType.Info, "PcMustBeRestarted", true);
                            }
                        }
                        else
                        {
                            // The failure dialog is marshalled to the UI thread through
                            // DispatcherHelper.
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                dialogService.ShowConfirmationDialog(Controls.DialogType.Warning, "NetInstallationFailed", true);
                            });
                        }
                        // Runs in both outcomes, so the command is re-enabled and PropertyChanged
                        // is raised on the dispatcher thread.
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            InstallInstaller = false;
                        });
                    }, null);
                }, "Cancel", () =>
                {
                    // Cancel closes the prompt and clears the flag, so the user can start again
                    // later.
                    dialogService.HideMessageDialog();
                    InstallInstaller = false;
                }, true);
            }
            else
            {
                // .NET is already new enough, so the installer starts at once. Its result is
                // ignored and the flag is cleared afterwards in every case.
                ThreadPool.QueueUserWorkItem((stateInfo) =>
                {
                    StartBelriniaInstaller();
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        InstallInstaller = false;
                    });
                });
            }
        }

        /// <summary>
        /// Runs the bundled .NET setup from Resources\NET and waits for it to finish. It returns
        /// true only for exit code 0. Any exception, such as a missing file, is logged as a warning
        /// and returns false.
        /// </summary>
        private bool InstallNet451()
        {
            try
            {
                var pNet = Process.Start(Path.Combine(GetAppLocation(), Path.Combine("Resources", Path.Combine("NET", "NDP451-KB2858728-x86-x64-AllOS-ENU.exe"))));
                pNet.WaitForExit();
                return pNet.ExitCode == 0;
            }
            catch(Exception ex)
            {
                log.Warn(ex);
                return false;
            };
           
        }

        /// <summary>
        /// Starts the TaldaLor installer application.
        /// Returns True when the installation was successful otherwise False
        /// </summary>
        private bool StartBelriniaInstaller()
        {
            try
            {
                var belriniaInstallerDir = Path.Combine(GetAppLocation(), "TaldaLor Installer");
                var path = Path.Combine(belriniaInstallerDir, "TaldaLor.Installer.exe");

                // Passes the current language code to the launched tool as a "language=<code>"
                // argument.
                var args = "language=" + localizationService.CurrentLanguageCode;

                var p = Process.Start(path, args);
                p.WaitForExit();

                // Blocks the calling worker thread until the installer exits; only exit code 0
                // counts as success.
                return p.ExitCode == 0;
            }
            catch(Exception ex)
            {
                // Start failures are logged and reported as false, the same as an unsuccessful
                // run.
                log.Error(ex);
                return false;
            }
        }
        #endregion






        #region Start Ets Integrator
        RelayCommand startEtsIntegratorCommand;

        /// <summary>
        /// CanExecute is the negation of InstallEtsPatch.
        /// </summary>
        public RelayCommand StartEtsIntegratorCommand
        {
            get
            {
                return startEtsIntegratorCommand
                    ?? (startEtsIntegratorCommand = new RelayCommand(() => StartEtsIntegratorAction(), () => !InstallEtsPatch));
            }
        }


        /// <summary>
        /// Same launch, wait and exit-code pattern as StartBelriniaInstaller, but for
        /// USBConnectorIntegratorETS.exe in the "TaldaLor USB Integrator" folder.
        /// </summary>
        private bool StartEtsPatcher()
        {
            try
            {
                var belriniaInstallerDir = Path.Combine(GetAppLocation(), "TaldaLor USB Integrator");
                var path = Path.Combine(belriniaInstallerDir, "USBConnectorIntegratorETS.exe");

                var args = "language=" + localizationService.CurrentLanguageCode;

                var p = Process.Start(path, args);
                p.WaitForExit();

                return p.ExitCode == 0;
                }
            catch (Exception ex)
            {
                log.Error(ex);
                return false;
            }
        }

        /// <summary>
        /// Mirrors StartInstallerAction, with InstallEtsPatch as the busy flag and StartEtsPatcher
        /// as the tool.
        /// </summary>
        private void StartEtsIntegratorAction()
        {
            InstallEtsPatch = true;
            if (!IsNet45Installed())
            {
                dialogService.ShowMessageDialog("Title", Controls.DialogType.Info, "Net451NotInstalled", "Install", () =>
                {
                    dialogService.HideMessageDialog();
                    ThreadPool.QueueUserWorkItem((stateInfo) =>
                    {
                        if (InstallNet451())
                        {
                            if (!StartEtsPatcher())
                            {
                                dialogService.ShowConfirmationDialog(Controls.DialogType.Info, "PcMustBeRestarted", true);
                            }
                        }
                        else
                        {
                            DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                dialogService.ShowConfirmationDialog(Controls.DialogType.Warning, "NetInstallationFailed", true);
                            });
                        }
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            InstallEtsPatch = false;
                        });
                    }, null);
                }, "Cancel", () =>
                {
                    dialogService.HideMessageDialog();
                    InstallEtsPatch = false;
                }, true);
            }
            else
            {
                // The integrator result is ignored here; the flag is cleared on the UI thread when
                // the process ends.
                ThreadPool.QueueUserWorkItem((stateInfo) =>
                {
                    StartEtsPatcher();

                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        InstallEtsPatch = false;
                    });
                });
            }
        }
        #endregion






        /// <summary>
        /// Reads the Release value under HKLM NDP\v4\Full. It returns 0 when there is no v4 subkey
        /// or no Full key. If Release itself is absent, Convert.ToInt32 of null also yields 0.
        /// </summary>
        private int GetNetVersion()
        {
            using (RegistryKey ndpKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP"))
            {
                if (ndpKey.GetSubKeyNames().Any(x => x == "v4"))
                {
                    using (RegistryKey ndpv4FullKey = ndpKey.OpenSubKey(@"v4\Full"))
                    {
                        if (ndpv4FullKey != null)
                        {
                            return Convert.ToInt32(ndpv4FullKey.GetValue("Release"));
                        }
                        else
                        {
                            return 0;
                        }
                    }
                }
                else
                {
                    return 0;
                }
            }
        }

        private bool IsNet45Installed()
        {
            // Compares the release against 378675. A release of 378000 gives false and shows the
            // .NET prompt; 378675 or higher starts the tool directly.
            return GetNetVersion() >= 378675;
        }

    }
}
