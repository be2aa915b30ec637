/*
 * Backs the installer's main window. It provides the window commands (minimize, close, about,
 * support ticket) and the wizard commands (cancel, next, finish), and it mirrors the navigation
 * service's current page, Next and Cancel state as bindable properties. The constructor takes the
 * shared services from SimpleIoc and subscribes to the navigation events, which it turns into
 * PropertyChanged or CanExecuteChanged notifications. Cancel and Finish read the installation
 * service's parameters: Cancel uninstalls the products already installed and jumps to the finish
 * page, while Finish adjusts file permissions, starts the chosen products and shuts the
 * application down.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common.Logging;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Threading;
using TaldaLor.Installer.About;
using TaldaLor.Installer.Controls;
using TaldaLor.Installer.Pages;
using TaldaLor.Installer.Services.DialogManagement;
using TaldaLor.Installer.Services.Installation;
using TaldaLor.Installer.Services.MessageDialog;
using TaldaLor.Installer.Services.Navigation;
using TaldaLor.Installer.Utilities;

namespace TaldaLor.Installer.MainView
{
    public class MainViewModel : ViewModelBase
    {
        private static readonly ILog log = LogManager.GetLogger<MainViewModel>();

        /// <summary>
        /// Resolved once in the constructor from the container, so these are the same instances
        /// other view models receive.
        /// </summary>
        private IMessageDialogService dialogService;
        private IDialogManagementService dialogManagementService;
        private INavigationService navigation;
        private IInstallationService installationService;

        #region Fields

        /// <summary>
        /// Each command is created lazily by its property and then reused, so a binding always sees
        /// one command object per action.
        /// </summary>
        private RelayCommand minimizeCommand;
        private RelayCommand closeCommand;
        private RelayCommand aboutCommand;
        private RelayCommand supportTicketCommand;
        private RelayCommand cancelCommand;
        private RelayCommand nextCommand;
        private RelayCommand finishCommand;
        #endregion Fields

        public MainViewModel()
        {
            // services
            this.dialogService = SimpleIoc.Default.GetInstance<IMessageDialogService>();
            this.dialogManagementService = SimpleIoc.Default.GetInstance<IDialogManagementService>();
            this.installationService = SimpleIoc.Default.GetInstance<IInstallationService>();
            this.navigation = SimpleIoc.Default.GetInstance<INavigationService>();
            // The navigation service owns page and button state. These handlers only forward its
            // changes to the bound UI.
            this.navigation.PageChanged += this.navigation_PageChanged;
            this.navigation.IsNextAvailableChanged += this.navigation_IsNextAvailableChanged;
            this.navigation.IsCancelEnabledChanged += this.navigation_IsCancelEnabledChanged;
        }

        #region Events

        private void navigation_IsCancelEnabledChanged(object sender, bool e)
        {
            // CancelCommand's CanExecute reads navigation.IsCancelEnabled. The button stays in its
            // old enabled state unless the command is told to requery here.
            this.CancelCommand.RaiseCanExecuteChanged();
        }

        private void navigation_PageChanged(object sender, EPageNames newPage)
        {
            // CurrentPage has no backing field and reads navigation.CurrentPage, so the UI learns
            // of a change only through this notification.
            this.RaisePropertyChanged(() => this.CurrentPage);
        }

        private void navigation_IsNextAvailableChanged(object sender, bool isNextAvailable)
        {
            this.RaisePropertyChanged(() => this.IsNextAvailable);
        }

        #endregion Events

        public EPageNames CurrentPage
        {
            get
            {
                return this.navigation.CurrentPage;
            }
        }


        public ICommand MinimizeCommand
        {
            get
            {
                return this.minimizeCommand ?? (this.minimizeCommand = new RelayCommand(
                    () =>
                    {
                        this.MinimizeAction();
                    }));
            }
        }

        private void MinimizeAction()
        {
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }


        public ICommand CloseCommand
        {
            get
            {
                return this.closeCommand ?? (this.closeCommand = new RelayCommand(
                    () =>
                    {
                        this.CloseAction();
                    }));
            }
        }

        private void CloseAction()
        {
            log.Info("Action: Close application.");
            // The dialog is hidden before Shutdown. Any exception is logged and not rethrown, so
            // if shutdown fails the application keeps running.
            Action yesAction = () =>
            {
                try
                {
                    this.dialogService.HideMessageDialog();
                    System.Windows.Application.Current.Shutdown();
                }
                catch (Exception e)
                {
                    log.Error(e.Message, e);
                }
            };

            // The application stays open until the user picks Yes. The No action only hides the
            // dialog.
            this.dialogService.ShowMessageDialog("Title", DialogType.Info, "AreYouSureYouWantToCloseApplication", "Yes", yesAction, "No", () => this.dialogService.HideMessageDialog(), true);

        }

        public ICommand AboutCommand
        {
            get
            {
                return this.aboutCommand ?? (this.aboutCommand = new RelayCommand(
                    () =>
                    {
                        this.AboutAction();
                    }));
            }
        }

        /// <summary>
        /// The view is built on the UI dispatcher and given a fresh AboutViewModel, not the
        /// instance registered in the locator.
        /// </summary>
        private async Task AboutAction()
        {
            await DispatcherHelper.RunAsync(() =>
            {
                var dialog = new AboutView();
                dialog.DataContext = new AboutViewModel();
                this.dialogManagementService.ShowDialog(dialog, false);
            });
        }

        public ICommand SupportTicketCommand
        {
            get
            {
                return this.supportTicketCommand ?? (this.supportTicketCommand = new RelayCommand(
                    () =>
                    {
                        this.SupportTicketAction();
                    }));
            }
        }

        private void SupportTicketAction()
        {
            // IsRunning scans all process names. When a reporter is already running, an error
            // confirmation is shown instead of starting a second one.
            if (!Reporter.IsRunning)
            {

                this.IsReporterOpening = true;
                Reporter.Start(EStartType.USER);
                // IsReporterOpening is cleared after a fixed 4000 ms, not when the reporter window
                // appears. The reset runs on a thread-pool thread.
                Task.Run(async () =>
                {
                    await Task.Delay(4000);
                    this.IsReporterOpening = false;
                });
            }
            else
            {
                this.dialogService.ShowConfirmationDialog(DialogType.Error, "ReporterRunning", true, false);
            }
        }

        private bool isReporterOpening = false;

        public bool IsReporterOpening
        {
            get
            {
                return isReporterOpening;
            }
            set
            {
                // Notifies only on a real change, so repeated sets of the same value raise
                // nothing.
                if (this.isReporterOpening != value)
                {
                    this.isReporterOpening = value;
                    RaisePropertyChanged(() => this.IsReporterOpening);
                }
            }
        }

        public bool IsAlreadyRegister
        {
            get
            {
                // This value is fixed when NavigationService is constructed from the registration
                // file, and this property raises no change notification.
                return this.navigation.IsAlreadyRegistered;
            }
        }


        /// <summary>
        /// Typed as RelayCommand rather than ICommand so that navigation_IsCancelEnabledChanged can
        /// call RaiseCanExecuteChanged on it.
        /// </summary>
        public RelayCommand CancelCommand
        {
            get
            {
                return this.cancelCommand ?? (this.cancelCommand = new RelayCommand(
                    () =>
                    {
                        this.CancelAction();
                    },
                    () => CanCancel()));
            }
        }

        /// <summary>
        /// Uninstalls whatever the parameters mark as installed, the monitor first and then the
        /// router. It then sets CurrentPage directly to FINISH, which bypasses the page order in
        /// Next.
        /// </summary>
        private void CancelAction()
        {
            if (this.installationService.Parameters.IsMonitorInstalled)
            {
                this.installationService.UnistallApplication(ETypeOfApplication.BelriniaBusMonitor);
            }
            if (this.installationService.Parameters.IsRouterInstalled)
            {
                this.installationService.UnistallApplication(ETypeOfApplication.BelriniaIpRouter);
            }
            this.navigation.CurrentPage = EPageNames.FINISH;
        }

        private bool CanCancel()
        {
            return this.navigation.IsCancelEnabled;
        }


        public ICommand NextCommand
        {
            get
            {
                return this.nextCommand ?? (this.nextCommand = new RelayCommand(
                    () =>
                    {
                        this.NextAction();
                    }));
            }
        }

        /// <summary>
        /// The page order and the registration skip are decided entirely by the navigation service.
        /// </summary>
        private void NextAction()
        {
            this.navigation.Next();
        }

        public bool IsNextAvailable
        {
            get
            {
                // Read straight from the navigation service. Its IsNextAvailableChanged event is
                // what triggers the PropertyChanged for this property.
                return this.navigation.IsNextAvailable;
            }
        }

        public ICommand FinishCommand
        {
            get
            {
                return this.finishCommand ?? (this.finishCommand = new RelayCommand(
                    () =>
                    {
                        this.FinishAction();
                    }));
            }
        }

        /// <summary>
        /// Grants full control on each product's ets-file-to-import.xml to the World SID
        /// (Everyone). This happens only when that product was installed and an ETS project path is
        /// set. The method then starts the products the user chose and shuts the installer down.
        /// </summary>
        private void FinishAction()
        {
            var installationParameters = this.installationService.Parameters;

            #region Change permission for import ets file
            // Both permission changes share one try block. If the monitor file is missing or its
            // ACL cannot be changed, the router file is not processed either. The error is only
            // logged, and the start and shutdown steps still run.
            try
            {
                if (installationParameters.IsMonitorInstalled && !string.IsNullOrEmpty(installationParameters.EtsProjectPath))
                {
                    var fileInfo = new System.IO.FileInfo(System.IO.Path.Combine(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "BELRINIAMonitor"), "ets-file-to-import.xml"));
                    var fileSecurity = fileInfo.GetAccessControl();
                    fileSecurity.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null), System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
                    fileInfo.SetAccessControl(fileSecurity);
                }
                if (installationParameters.IsRouterInstalled && !string.IsNullOrEmpty(installationParameters.EtsProjectPath))
                {
                    var fileInfo = new System.IO.FileInfo(System.IO.Path.Combine(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), "BELRINIA.IP.Router"), "ets-file-to-import.xml"));
                    var fileSecurity = fileInfo.GetAccessControl();
                    fileSecurity.AddAccessRule(new System.Security.AccessControl.FileSystemAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null), System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow));
                    fileInfo.SetAccessControl(fileSecurity);
                }
            }
            catch (Exception e)
            {
                log.Error(e);
            }
            #endregion

            // The router starts before the monitor. Each start depends only on its own
            // StartAfterwards flag, not on the installed flags checked above.
            if (installationParameters.StartRouterAfterwards)
            {
                this.installationService.StartApplication(ETypeOfApplication.BelriniaIpRouter);
            }

            if (installationParameters.StartMonitorAfterwards)
            {
                this.installationService.StartApplication(ETypeOfApplication.BelriniaBusMonitor);
            }

            // Shutdown happens regardless of whether the permission changes succeeded.
            System.Windows.Application.Current.Shutdown();
        }
    }
}
