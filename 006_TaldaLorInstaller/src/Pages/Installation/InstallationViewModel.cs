/*
 * Runs the installer's main sequence once navigation reports the installation page, and records
 * each step as a row in an observable list that the view binds to. Each step asks the installation
 * service for the status of one product and adds a row in Searching state. The row is updated in
 * place once the outcome is known. Where a choice is needed, a message dialog is shown whose
 * button callbacks complete a TaskCompletionSource, so the sequence waits for the user without
 * blocking the UI thread. The navigation service's Next, Cancel and current-page settings are
 * switched around long operations and at the end of the run. The three services are resolved once
 * from the default IoC container and shared by all steps.
 */
namespace TaldaLor.Installer.Pages.Installation
{
    using System;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Threading.Tasks;

    using global::Common.Logging;

    using Controls;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Ioc;
    using GalaSoft.MvvmLight.Threading;

    using Installer.Services.Installation;
    using Installer.Services.MessageDialog;
    using Installer.Services.Navigation;

    using ETypeOfApplication = Services.Installation.ETypeOfApplication;

    public class InstallationViewModel : ViewModelBase
    {
        /// <summary>
        /// Every catch block in this class logs its exception here at Warn level and does not
        /// rethrow. A failure therefore shows up only as a Failed row plus this log entry.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("TaldaLor.Installer.Pages.Installation.InstallationViewModel");

        /// <summary>
        /// Rows shown by the view, appended in step order. Nothing in this class removes or clears
        /// them, so each new run appends to the same list.
        /// </summary>
        private ObservableCollection<InstallationItemViewModel> installationDataSource = new ObservableCollection<InstallationItemViewModel>();

        /// <summary>
        /// True only between the start of StartInstallationAction and its finally block.
        /// </summary>
        private bool isInstallationRunning;

        /// <summary>
        /// Once set to true, Cancel is switched off. Nothing in this class sets it back to false.
        /// </summary>
        private bool installationHasFinished;

        /// <summary>
        /// The three services are resolved in the constructor and kept for the view model's
        /// lifetime; every step reads them from these fields.
        /// </summary>
        private IInstallationService installationService;

        private IMessageDialogService messageDialogService;

        private INavigationService navigationService;

        /// <summary>
        /// GetInstance is called here, so all three services must already be registered in
        /// SimpleIoc.Default before this view model is created. Constructing it starts nothing; the
        /// installation begins only through the PageChanged subscription.
        /// </summary>
        public InstallationViewModel()
        {
            installationService = SimpleIoc.Default.GetInstance<IInstallationService>();
            messageDialogService = SimpleIoc.Default.GetInstance<IMessageDialogService>();
            navigationService = SimpleIoc.Default.GetInstance<INavigationService>();
            navigationService.PageChanged += navigationService_PageChanged;
        }

        /// <summary>
        /// Every PageChanged event that names INSTALLATION starts a full run, and other pages are
        /// ignored. Next is locked before the run begins so the user can't move on mid-way;
        /// StartInstallationAction unlocks it again in its finally block.
        /// </summary>
        private void navigationService_PageChanged(object sender, EPageNames e)
        {
            if (e == EPageNames.INSTALLATION)
            {
                navigationService.IsNextAvailable = false;
                StartInstallationAction();
            }
        }

        /// <summary>
        /// Getter only. The collection instance is created once and never replaced, so a binding to
        /// it stays valid while rows are added.
        /// </summary>
        public ObservableCollection<InstallationItemViewModel> InstallationDataSource
        {
            get { return installationDataSource; }
        }

        public bool IsInstallationRunning
        {
            get
            {
                return isInstallationRunning;
            }

            set
            {
                // Notification is raised only on an actual change. For example, setting true twice
                // in a row raises a single event.
                if (isInstallationRunning != value)
                {
                    isInstallationRunning = value;
                    RaisePropertyChanged(() => IsInstallationRunning);
                }
            }
        }

        public bool InstallationHasFinished
        {
            get
            {
                return installationHasFinished;
            }

            set
            {
                // Only the false-to-true transition does anything beyond storing the value: it
                // turns Cancel off, so the user can't cancel once the run has ended.
                if (installationHasFinished != value)
                {
                    installationHasFinished = value;
                    if (installationHasFinished)
                    {
                        navigationService.IsCancelEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Order is Belrinia-OS check, engineering-tool patch, IP router, bus monitor. Only the Belrinia-OS
        /// step can stop the sequence. The results of the other three are discarded, so a failed or
        /// skipped step still lets the next one run.
        /// </summary>
        private async Task StartInstallationAction()
        {
            // Marks the run as active and locks Next. The finally block reverses both, whichever
            // way the run ends.
            this.IsInstallationRunning = true;
            this.navigationService.IsNextAvailable = false;
            try
            {
                await Task.Delay(500);

                // Belrinia-OS
                if (!await ProcessBelriniaOsInstallation())
                {
                    // A false Belrinia-OS result jumps straight to the finish page. The finally
                    // block still runs on this return, so Next is unlocked and Cancel turned off,
                    // but the closing InstallationHasFinished row is not added.
                    this.navigationService.CurrentPage = EPageNames.FINISH;
                    return;
                }

                // Ets-Patch
                await this.ProcessEtsPatchInstallation();

                // Belrinia-IP-Router
                await ProcessBelriniaIpRouterInstallation();

                // Belrinia-Bus-Monitor
                await ProcessBelriniaBusMonitorInstallation();
            }
            finally
            {
                // Runs on normal completion, on the early return and when an exception escapes a
                // step. Setting InstallationHasFinished here is what turns Cancel off for good.
                this.IsInstallationRunning = false;
                this.navigationService.IsNextAvailable = true;
                this.InstallationHasFinished = true;
            }

            // Reached only when all four steps ran without an exception escaping, and after the
            // flags above have been reset.
            var finish = new InstallationItemViewModel(EInstallationSymbols.Succeeded, "InstallationHasFinished", "", "");
            InstallationDataSource.Add(finish);
        }

        /// <summary>
        /// Returns true when Belrinia-OS is absent; otherwise it returns the outcome of the
        /// uninstall prompt. A status outside the listed cases, or an exception from the service,
        /// yields false, which makes StartInstallationAction end the run at the finish page.
        /// </summary>
        private async Task<bool> ProcessBelriniaOsInstallation()
        {
            // The row is added in Searching state first and updated once the status is known, so
            // it is visible while IsInstalled runs.
            var isInstalledItem = new InstallationItemViewModel(EInstallationSymbols.Searching, "CheckingIfBelriniaOsIsInstalled", "Searching", "");
            InstallationDataSource.Add(isInstalledItem);
            try
            {
                // The check is made for ETypeOfApplication.Youvi. All three installed statuses are
                // handled alike, so even a newer installed version leads to the uninstall prompt.
                switch (installationService.IsInstalled(ETypeOfApplication.Youvi))
                {
                    case EInstallationStatus.NotInstalled:
                        isInstalledItem.ImageType = EInstallationSymbols.Succeeded;
                        isInstalledItem.StatusKey = "NotFound";
                        return true;

                    case EInstallationStatus.InstalledOlderVersion:
                    case EInstallationStatus.InstalledSameVersion:
                    case EInstallationStatus.InstalledNewerVersion:
                        isInstalledItem.ImageType = EInstallationSymbols.Succeeded;
                        // The version is read only in the found branch, so the row shows which
                        // installation was detected.
                        isInstalledItem.Version = installationService.GetInstalledVersion(ETypeOfApplication.Youvi);
                        isInstalledItem.StatusKey = "Found";
                        // Awaiting the dialog task holds the whole sequence until one of the
                        // dialog's buttons has run.
                        return await UserActionOnBelriniaOs();
                }

                return false;
            }
            catch (Exception ex)
            {
                // Exceptions from IsInstalled or GetInstalledVersion, or thrown while the dialog
                // is being set up, end here. The row is switched to Failed, and the false result
                // stops the run.
                log.Warn(ex);
                isInstalledItem.StatusKey = "Failed";
                isInstalledItem.ImageType = EInstallationSymbols.Failed;
                return false;
            }
        }

        /// <summary>
        /// Shows the uninstall prompt and returns a task that completes only when one of the two
        /// buttons runs. Uninstall completes it after the service call finishes; Cancel completes
        /// it with false. Returning tcs.Task instead of awaiting inside lets the caller wait for
        /// the user's choice while the UI stays responsive.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Will be disposed by UACShield.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Will be disposed by UACShield.")]
        private Task<bool> UserActionOnBelriniaOs()
        {
            // Completed from the button callbacks. TrySetResult is used, so any later completion
            // attempt is ignored instead of throwing.
            var tcs = new TaskCompletionSource<bool>();
            messageDialogService.ShowMessageDialog(
                "Title",
                DialogType.Info,
                "BelriniaAlvaDetected",
                "Uninstall",
                async () =>
                    {
                        // The dialog is hidden before the long uninstall starts, and Cancel stays
                        // locked until the call has returned or thrown.
                        messageDialogService.HideMessageDialog();
                        navigationService.IsCancelEnabled = false;
                        var uninstallingBelriniaOs = new InstallationItemViewModel(
                            EInstallationSymbols.Running,
                            "UninstallBelriniaOs",
                            "Uninstalling",
                            "");
                        
                        this.installationDataSource.Add(uninstallingBelriniaOs);

                        try
                        {
                            // Captured before uninstalling, so the row can still show the version
                            // that was removed.
                            var version = installationService.GetInstalledVersion(ETypeOfApplication.Youvi);
                            if (await installationService.UnistallApplication(ETypeOfApplication.Youvi))
                            {
                                uninstallingBelriniaOs.ImageType = EInstallationSymbols.Succeeded;
                                uninstallingBelriniaOs.Version = version;
                                uninstallingBelriniaOs.StatusKey = "Uninstalled";
                                tcs.TrySetResult(true);
                            }
                            else
                            {
                                uninstallingBelriniaOs.ImageType = EInstallationSymbols.Failed;
                                uninstallingBelriniaOs.StatusKey = "Failed";
                                tcs.TrySetResult(true);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Warn(ex);
                            uninstallingBelriniaOs.StatusKey = "Failed";
                            uninstallingBelriniaOs.ImageType = EInstallationSymbols.Failed;
                            tcs.TrySetResult(false);
                        }
                        // Reached after success, a reported failure and a caught exception alike,
                        // because the catch does not rethrow.
                        navigationService.IsCancelEnabled = true;
                    },
                "Cancel",
                () =>
                    {
                        // Cancel completes the task with false. This makes StartInstallationAction
                        // skip the remaining steps and go to the finish page. The row added here
                        // still carries the success symbol.
                        messageDialogService.HideMessageDialog();
                        var uninstallingBelriniaOs = new InstallationItemViewModel(
                            EInstallationSymbols.Succeeded,
                            "UninstallBelriniaOs",
                            "Canceled",
                            "");
                        installationDataSource.Add(uninstallingBelriniaOs);
                        tcs.TrySetResult(false);
                    },
                true,
                false,
                null);
            // Returned before any button is pressed; the task stays pending until a callback calls
            // TrySetResult.
            return tcs.Task;
        }

        /// <summary>
        /// Checks for the engineering tool itself (ETypeOfApplication.Ets), not for the patch. The
        /// patch is dealt with in RunEtsIntegration only when the tool is found, and absence of the
        /// tool counts as success.
        /// </summary>
        private async Task<bool> ProcessEtsPatchInstallation()
        {
            var isInstalledItem = new InstallationItemViewModel(EInstallationSymbols.Searching, "CheckingIfEtsIsIinstalled", "Searching", "");
            InstallationDataSource.Add(isInstalledItem);
            try
            {
                // Same fall-through rule as the Belrinia-OS check: an unmatched status yields false.
                switch (installationService.IsInstalled(ETypeOfApplication.Ets))
                {
                    case EInstallationStatus.NotInstalled:
                        isInstalledItem.ImageType = EInstallationSymbols.Succeeded;
                        isInstalledItem.StatusKey = "NotFound";
                        return true;

                    case EInstallationStatus.InstalledOlderVersion:
                    case EInstallationStatus.InstalledSameVersion:
                    case EInstallationStatus.InstalledNewerVersion:
                        isInstalledItem.ImageType = EInstallationSymbols.Succeeded;
                        isInstalledItem.StatusKey = "Found";
                        // Hands over to the patch logic, which first checks whether the patch is
                        // already present.
                        return await RunEtsIntegration();
                }

                return false;
            }
            catch (Exception ex)
            {
                log.Warn(ex);
                isInstalledItem.StatusKey = "Failed";
                isInstalledItem.ImageType = EInstallationSymbols.Failed;
                return false;
            }
        }

        /// <summary>
        /// Installs the engineering-tool patch unless it is already present. If an ETS5 or ETS5C
        /// process is running, a dialog lets the user close the tool or skip. Otherwise the install
        /// starts at once on the dispatcher. The task completes with true when the patch was
        /// already present or installed, and with false on failure, skip or exception.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Will be disposed by UACShield.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Will be disposed by UACShield.")]
        private Task<bool> RunEtsIntegration()
        {
            var tcs = new TaskCompletionSource<bool>();
            // Any status other than NotInstalled counts as already present, including an older
            // patch version. The task is returned already completed, so no dialog is shown and no
            // install row is added.
            if (installationService.IsInstalled(ETypeOfApplication.EtsPatch) != EInstallationStatus.NotInstalled)
            {
                InstallationDataSource.Add(new InstallationItemViewModel(EInstallationSymbols.Succeeded, "EtsPatchAlreadyInstalled", "Skipped", ""));
                tcs.TrySetResult(true);
                return tcs.Task;
            }

            // One row tracks the patch on both the dialog path and the direct path. It stays in
            // Searching state until the install result arrives.
            var installingEtsPatch = new InstallationItemViewModel(EInstallationSymbols.Searching, "InstallingEtsPatch", "Searching", "");
            InstallationDataSource.Add(installingEtsPatch);
            // Checked once here. The Install button checks again, because the user may close the
            // tool while the dialog is open.
            if (IsEtsRunning())
            {
                messageDialogService.ShowMessageDialog(
                    "Title",
                    DialogType.Info,
                    "CloseEtsOrSkip", 
                    "Install",
                    async () =>
                    {
                        try
                        {
                            // If the tool is still running, the handler does nothing: the dialog
                            // stays open and the task stays pending, so the user can close the
                            // tool and press Install again.
                            if (!IsEtsRunning())
                            {
                                // The dialog is hidden only after the recheck passes, just before
                                // the install begins.
                                messageDialogService.HideMessageDialog();
                                var result = await InstallEtsPatch();
                                if (result)
                                {
                                    installingEtsPatch.ImageType = EInstallationSymbols.Succeeded;
                                    installingEtsPatch.StatusKey = "Succeeded";
                                }
                                else
                                {
                                    installingEtsPatch.ImageType = EInstallationSymbols.Failed;
                                    installingEtsPatch.StatusKey = "Failed";
                                }

                                // Completes with the install result itself: true on success, false
                                // on a reported failure.
                                tcs.TrySetResult(result);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Warn(ex);
                            installingEtsPatch.ImageType = EInstallationSymbols.Failed;
                            installingEtsPatch.StatusKey = "Failed";
                            tcs.TrySetResult(false);
                        }
                    },
                    "Skip",
                    () =>
                    {
                        // Skip gives the row a success symbol with status Skipped, but completes
                        // the task with false.
                        messageDialogService.HideMessageDialog();
                        installingEtsPatch.ImageType = EInstallationSymbols.Succeeded;
                        installingEtsPatch.StatusKey = "Skipped";
                        tcs.TrySetResult(false);
                    },
                    true,
                    false,
                    null);
            }
            else
            {
                // With no tool running, the install starts without a prompt.
                // DispatcherHelper.RunAsync queues the lambda on the UI dispatcher, so the row
                // updates happen there, and this method returns the pending task right away.
                DispatcherHelper.RunAsync(async () =>
                    {
                        try
                        {
                            var result = await InstallEtsPatch();
                            if (result)
                            {
                                installingEtsPatch.ImageType = EInstallationSymbols.Succeeded;
                                installingEtsPatch.StatusKey = "Succeeded";
                            }
                            else
                            {
                                installingEtsPatch.ImageType = EInstallationSymbols.Failed;
                                installingEtsPatch.StatusKey = "Failed";
                            }
                            tcs.TrySetResult(result);
                        }
                        catch (Exception ex)
                        {
                            log.Warn(ex);
                            installingEtsPatch.ImageType = EInstallationSymbols.Failed;
                            installingEtsPatch.StatusKey = "Failed";
                            tcs.TrySetResult(false);
                        }
                    });
            }

            // Both paths return the same task, which is completed by the dialog callbacks or by
            // the dispatcher lambda.
            return tcs.Task;
        }

        /// <summary>
        /// Counts local processes named ETS5 or ETS5C. For example, no ETS5 and one ETS5C gives 0 +
        /// 1 = 1, so the tool counts as running.
        /// </summary>
        private bool IsEtsRunning()
        {
            var etsProcess = System.Diagnostics.Process.GetProcessesByName("ETS5");
            var etsCProcess = System.Diagnostics.Process.GetProcessesByName("ETS5C");
            return (etsProcess.Length + etsCProcess.Length) > 0;
        }

        /// <summary>
        /// Task.Run starts the service call on a thread-pool thread rather than the caller's
        /// thread, and unwraps its returned task into the Task&lt;bool&gt; given back here. The
        /// service is copied into a local first, so the lambda uses the instance read at call time.
        /// An empty string goes as the second argument, whereas the router and monitor installs may
        /// pass a project path.
        /// </summary>
        private Task<bool> InstallEtsPatch()
        {
            var service = this.installationService;
            return Task.Run(() => service.InstallApplication(ETypeOfApplication.EtsPatch, String.Empty));
        }

        /// <summary>
        /// Maps the router status to a choice. Absent leads to the install prompt. An older version
        /// leads to the upgrade dialog. The same or a newer version leads to the repair dialog. A
        /// status outside these cases, or an exception, falls through to the final return false.
        /// </summary>
        private async Task<bool> ProcessBelriniaIpRouterInstallation()
        {
            var isInstalledItem = new InstallationItemViewModel(EInstallationSymbols.Searching, "CheckingIfBelriniaIpRouterIsIinstalled", "Searching", "");
            InstallationDataSource.Add(isInstalledItem);
            try
            {
                switch (installationService.IsInstalled(ETypeOfApplication.BelriniaIpRouter))
                {
                    case EInstallationStatus.NotInstalled:
                        isInstalledItem.ImageType = EInstallationSymbols.Succeeded;
                        isInstalledItem.StatusKey = "NotFound";
                        return await InstallBelriniaIpRouterOnCleanMachine();
                    case EInstallationStatus.InstalledOlderVersion:
                        isInstalledItem.ImageType = EInstallationSymbols.Succeeded;
                        isInstalledItem.Version = installationService.GetInstalledVersion(ETypeOfApplication.BelriniaIpRouter);
                        isInstalledItem.StatusKey = "FoundWithVersion";
                        // repair false selects the upgrade wording and makes the first button call
                        // InstallApplication instead of RepairApplication.
                        return await this.MaintanenceBelriniaIpRouter(false);
                    case EInstallationStatus.InstalledSameVersion:
                    case EInstallationStatus.InstalledNewerVersion:
                        isInstalledItem.ImageType = EInstallationSymbols.Succeeded;
                        isInstalledItem.Version = installationService.GetInstalledVersion(ETypeOfApplication.BelriniaIpRouter);
                        isInstalledItem.StatusKey = "FoundWithVersion";
                        return await this.MaintanenceBelriniaIpRouter(true);
                }
            }
            catch (Exception ex)
            {
                log.Warn(ex);
                isInstalledItem.StatusKey = "Failed";
                isInstalledItem.ImageType = EInstallationSymbols.Failed;
            }
            return false;
        }

        /// <summary>
        /// True only for a non-null path that points to an existing file. For example, if the file
        /// at that path has been deleted, the result is false and the install receives an empty
        /// string instead.
        /// </summary>
        private bool ShouldImportEtsFile()
        {
            return this.installationService.Parameters.EtsProjectPath != null && File.Exists(this.installationService.Parameters.EtsProjectPath);
        }

        /// <summary>
        /// Asks whether to install the router when none is present. Install awaits the service with
        /// the optional project path and completes with true only on reported success; Skip adds a
        /// Skipped row and completes with false. The installer's version is handed to the dialog in
        /// the last argument.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Objects are disposed by UACShield")]
        private Task<bool> InstallBelriniaIpRouterOnCleanMachine()
        {
            var tcs = new TaskCompletionSource<bool>();
            messageDialogService.ShowMessageDialog(
                "Title",
                DialogType.Info,
                "DoYouWantToInstallIpRouter",
                "Install",
                async () =>
                    {
                        // The dialog is hidden first, and Cancel stays locked while the install
                        // runs; it is unlocked after the try/catch.
                        messageDialogService.HideMessageDialog();
                        navigationService.IsCancelEnabled = false;
                        var installingItem = new InstallationItemViewModel(
                            EInstallationSymbols.Running,
                            "InstallingBelriniaIpRouter",
                            "Installing",
                            "");
                        this.installationDataSource.Add(installingItem);

                        try
                        {
                            // The project path is evaluated when Install is pressed, not when the
                            // dialog opens, so a file that appears or disappears in between is
                            // taken into account.
                            var etsProject = this.ShouldImportEtsFile() ? this.installationService.Parameters.EtsProjectPath : string.Empty;
                            if (await installationService.InstallApplication(ETypeOfApplication.BelriniaIpRouter, etsProject))
                            {
                                installingItem.StatusKey = "Installed";
                                installingItem.Version = installationService.GetInstallerApplicationVersion(
                                    ETypeOfApplication.BelriniaIpRouter);
                                installingItem.ImageType = EInstallationSymbols.Succeeded;
                                tcs.TrySetResult(true);
                            }
                            else
                            {
                                installingItem.StatusKey = "Failed";
                                installingItem.ImageType = EInstallationSymbols.Failed;
                                tcs.TrySetResult(false);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Warn(ex);
                            installingItem.StatusKey = "Failed";
                            installingItem.ImageType = EInstallationSymbols.Failed;
                            tcs.TrySetResult(false);
                        }
                        navigationService.IsCancelEnabled = true;
                    },
                "Skip",
                () =>
                    {
                        // The skipped row reuses the InstallingBelriniaIpRouter key, with status
                        // Skipped and a success symbol.
                        messageDialogService.HideMessageDialog();
                        var skippedItem = new InstallationItemViewModel(
                            EInstallationSymbols.Succeeded,
                            "InstallingBelriniaIpRouter",
                            "Skipped",
                            "");
                        this.installationDataSource.Add(skippedItem);
                        tcs.TrySetResult(false);
                    },
                true,
                false,
                new[] { this.installationService.GetInstallerApplicationVersion(ETypeOfApplication.BelriniaIpRouter) });
            return tcs.Task;
        }

        /// <summary>
        /// Offers three choices for an existing router. The repair flag picks both the message key
        /// and the first button: true means Repair through RepairApplication; false means Upgrade
        /// through InstallApplication with the optional project path. Skip completes with true, and
        /// Uninstall completes with the uninstall result. The dialog receives the installed version
        /// and the installer version, in that order.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Spielt keine Rolle.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Spielt keine Rolle.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Kein Ursprung.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Kein Ursprung.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Spielt keine Rolle.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Kein Ursprung.")]
        private Task<bool> MaintanenceBelriniaIpRouter(bool repair)
        {
            var tcs = new TaskCompletionSource<bool>();
            messageDialogService.ShowMessageDialog(
                "Title",
                DialogType.Info,
                repair ?  "IpRouterAlreadyInstalled" : "IpRouterUpgradeDialog",
                repair ? "Repair" : "Upgrade",
                async () =>
                    {
                        messageDialogService.HideMessageDialog();
                        navigationService.IsCancelEnabled = false;
                        // One variable serves both branches; each branch assigns it before adding
                        // it to the list.
                        InstallationItemViewModel repairingItem;
                        if (repair)
                        {
                            repairingItem = new InstallationItemViewModel(EInstallationSymbols.Running, "RepairingBelriniaIpRouter", "Repairing", "");
                            this.installationDataSource.Add(repairingItem);
                            try
                            {
                                if (await installationService.RepairApplication(ETypeOfApplication.BelriniaIpRouter))
                                {
                                    repairingItem.StatusKey = "Repaired";
                                    repairingItem.ImageType = EInstallationSymbols.Succeeded;
                                    tcs.TrySetResult(true);
                                }
                                else
                                {
                                    repairingItem.StatusKey = "Failed";
                                    repairingItem.ImageType = EInstallationSymbols.Failed;
                                    tcs.TrySetResult(false);
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Warn(ex);
                                repairingItem.StatusKey = "Failed";
                                repairingItem.ImageType = EInstallationSymbols.Failed;
                                tcs.TrySetResult(false);
                            }
                        }
                        else
                        {
                            repairingItem = new InstallationItemViewModel(
                                EInstallationSymbols.Running,
                                "UpgradeBelriniaIpRouter",
                                "Upgrading",
                                "");
                            this.installationDataSource.Add(repairingItem);
                            try
                            {
                                // Upgrading uses the same InstallApplication call as a clean
                                // install, with the project path only when the file exists at that
                                // moment.
                                var etsProject = this.ShouldImportEtsFile() ? this.installationService.Parameters.EtsProjectPath : string.Empty;
                                if (await installationService.InstallApplication(ETypeOfApplication.BelriniaIpRouter, etsProject))
                                {
                                    repairingItem.StatusKey = "Upgraded";
                                    repairingItem.Version = installationService.GetInstallerApplicationVersion(ETypeOfApplication.BelriniaIpRouter);
                                    repairingItem.ImageType = EInstallationSymbols.Succeeded;
                                    tcs.TrySetResult(true);
                                }
                                else
                                {
                                    repairingItem.StatusKey = "Failed";
                                    repairingItem.ImageType = EInstallationSymbols.Failed;
                                    tcs.TrySetResult(false);
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Warn(ex);
                                repairingItem.StatusKey = "Failed";
                                repairingItem.ImageType = EInstallationSymbols.Failed;
                                tcs.TrySetResult(false);
                            }
                        }

                        // Reached after either branch, because neither catch rethrows.
                        navigationService.IsCancelEnabled = true;
                    },
                "Skip",
                () =>
                    {
                        // Unlike the Skip in the clean-install prompt, this one completes with
                        // true and marks the row Succeeded.
                        messageDialogService.HideMessageDialog();
                        var skippedItem = new InstallationItemViewModel(
                            EInstallationSymbols.Succeeded,
                            "SkippedBelriniaIpRouter",
                            "Succeeded",
                            "");
                        this.installationDataSource.Add(skippedItem);
                        tcs.TrySetResult(true);
                    },
                "Uninstall",
                async () =>
                    {
                        // Third button, present only in the maintenance dialogs. It removes the
                        // router instead of installing or repairing it.
                        this.messageDialogService.HideMessageDialog();
                        navigationService.IsCancelEnabled = false;
                        var uninstallingItem = new InstallationItemViewModel(
                            EInstallationSymbols.Running,
                            "UninstallingBelriniaIpRouter",
                            "Uninstalling",
                            "");
                        this.installationDataSource.Add(uninstallingItem);
                        // Read before the uninstall call, so the row can show the version that was
                        // removed.
                        var installedVersion = this.installationService.GetInstalledVersion(ETypeOfApplication.BelriniaIpRouter);
                        try
                        {
                            if (await this.installationService.UnistallApplication(ETypeOfApplication.BelriniaIpRouter))
                            {
                                uninstallingItem.ImageType = EInstallationSymbols.Succeeded;
                                uninstallingItem.Version = installedVersion;
                                uninstallingItem.StatusKey = "Uninstalled";
                                tcs.TrySetResult(true);
                            }
                            else
                            {
                                uninstallingItem.ImageType = EInstallationSymbols.Failed;
                                uninstallingItem.StatusKey = "Failed";
                                tcs.TrySetResult(false);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Warn(ex);
                            uninstallingItem.StatusKey = "Failed";
                            uninstallingItem.ImageType = EInstallationSymbols.Failed;
                            tcs.TrySetResult(false);
                        }
                        navigationService.IsCancelEnabled = true;
                    },
                true,
                false,
                new[]
                    {
                        this.installationService.GetInstalledVersion(ETypeOfApplication.BelriniaIpRouter),
                        this.installationService.GetInstallerApplicationVersion(
                            ETypeOfApplication.BelriniaIpRouter)
                    });
            return tcs.Task;
        }

        /// <summary>
        /// Same status mapping as the router step, applied to
        /// ETypeOfApplication.BelriniaBusMonitor. As the last step, it runs only after the router
        /// step's task has completed.
        /// </summary>
        private async Task<bool> ProcessBelriniaBusMonitorInstallation()
        {
            var isInstalledItem = new InstallationItemViewModel(EInstallationSymbols.Searching, "CheckingIfBelriniaBusMonitorIsInstalled", "Searching", "");
            InstallationDataSource.Add(isInstalledItem);
            try
            {
                switch (installationService.IsInstalled(ETypeOfApplication.BelriniaBusMonitor))
                {
                    case EInstallationStatus.NotInstalled:
                        isInstalledItem.ImageType = EInstallationSymbols.Succeeded;
                        isInstalledItem.StatusKey = "NotFound";
                        return await InstallBelriniaBusMonitorOnCleanMachine();
                    case EInstallationStatus.InstalledOlderVersion:
                        isInstalledItem.ImageType = EInstallationSymbols.Succeeded;
                        isInstalledItem.Version = installationService.GetInstalledVersion(ETypeOfApplication.BelriniaBusMonitor);
                        isInstalledItem.StatusKey = "FoundWithVersion";
                        // false selects the upgrade path in MaintanenceBelriniaBusMonitor; the two
                        // cases below pass true for the repair path.
                        return await this.MaintanenceBelriniaBusMonitor(false);
                    case EInstallationStatus.InstalledSameVersion:
                    case EInstallationStatus.InstalledNewerVersion:
                        isInstalledItem.ImageType = EInstallationSymbols.Succeeded;
                        isInstalledItem.Version = installationService.GetInstalledVersion(ETypeOfApplication.BelriniaBusMonitor);
                        isInstalledItem.StatusKey = "FoundWithVersion";
                        return await this.MaintanenceBelriniaBusMonitor(true);
                }
            }
            catch (Exception ex)
            {
                log.Warn(ex);
                isInstalledItem.StatusKey = "Failed";
                isInstalledItem.ImageType = EInstallationSymbols.Failed;
            }
            return false;
        }

        /// <summary>
        /// Bus-monitor counterpart of InstallBelriniaIpRouterOnCleanMachine. Install yields true only on
        /// reported success; Skip yields false.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Will be disposed by UACShield.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Will be disposed by UACShield.")]
        private Task<bool> InstallBelriniaBusMonitorOnCleanMachine()
        {
            // Returned pending and completed by whichever button runs, as in the other prompts.
            var tcs = new TaskCompletionSource<bool>();
            messageDialogService.ShowMessageDialog(
                "Title",
                DialogType.Info,
                "DoYouWantToInstallBusMonitor",
                "Install",
                async () =>
                    {
                        this.messageDialogService.HideMessageDialog();
                        this.navigationService.IsCancelEnabled = false;
                        var installingItem = new InstallationItemViewModel(
                            EInstallationSymbols.Running,
                            "InstallingBelriniaBusMonitor",
                            "Installing",
                            "");
                        this.installationDataSource.Add(installingItem);

                        try
                        {
                            // The same optional project path as the router install, evaluated when
                            // Install is pressed.
                            var etsProject = this.ShouldImportEtsFile() ? this.installationService.Parameters.EtsProjectPath : string.Empty;
                            if (await this.installationService.InstallApplication(ETypeOfApplication.BelriniaBusMonitor, etsProject))
                            {
                                installingItem.StatusKey = "Installed";
                                installingItem.Version = installationService.GetInstallerApplicationVersion(
                                    ETypeOfApplication.BelriniaBusMonitor);
                                installingItem.ImageType = EInstallationSymbols.Succeeded;
                                tcs.TrySetResult(true);
                            }
                            else
                            {
                                installingItem.StatusKey = "Failed";
                                installingItem.ImageType = EInstallationSymbols.Failed;
                                tcs.TrySetResult(false);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Warn(ex);
                            installingItem.StatusKey = "Failed";
                            installingItem.ImageType = EInstallationSymbols.Failed;
                            tcs.TrySetResult(false);
                        }
                        this.navigationService.IsCancelEnabled = true;
                    },
                "Skip",
                () =>
                    {
                        messageDialogService.HideMessageDialog();
                        // The skipped row keeps the InstallingBelriniaBusMonitor key, with status
                        // Skipped.
                        var skippedItem = new InstallationItemViewModel(
                            EInstallationSymbols.Succeeded,
                            "InstallingBelriniaBusMonitor",
                            "Skipped",
                            "");
                        this.installationDataSource.Add(skippedItem);
                        tcs.TrySetResult(false);
                    }, 
                true,
                false,
                new[] { this.installationService.GetInstallerApplicationVersion(ETypeOfApplication.BelriniaBusMonitor) });
            return tcs.Task;
        }

        /// <summary>
        /// Bus-monitor counterpart of MaintanenceBelriniaIpRouter. Repair or upgrade depending on the
        /// found version, Skip counts as success, and Uninstall is offered as a third button.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Spielt keine Rolle.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Spielt keine Rolle.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Kein Ursprung.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Kein Ursprung.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Spielt keine Rolle.")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Kein Ursprung.")]
        private Task<bool> MaintanenceBelriniaBusMonitor(bool repair)
        {
            var tcs = new TaskCompletionSource<bool>();
            messageDialogService.ShowMessageDialog(
                "Title",
                DialogType.Info,
                repair ? "BusMonitorAlreadyInstalled" : "BusMonitorUpgradeDialog",
                repair ? "Repair" : "Upgrade",
                async () =>
                {
                    this.messageDialogService.HideMessageDialog();
                    this.navigationService.IsCancelEnabled = false;
                    InstallationItemViewModel repairingItem;
                    // true runs RepairApplication without a project path; false runs
                    // InstallApplication with the optional path.
                    if (repair)
                    {
                        repairingItem = new InstallationItemViewModel(
                            EInstallationSymbols.Running,
                            "RepairingBelriniaBusMonitor",
                            "Repairing",
                            "");
                        this.installationDataSource.Add(repairingItem);
                        try
                        {
                            if (await this.installationService.RepairApplication(ETypeOfApplication.BelriniaBusMonitor))
                            {
                                repairingItem.StatusKey = "Repaired";
                                repairingItem.ImageType = EInstallationSymbols.Succeeded;
                                tcs.TrySetResult(true);
                            }
                            else
                            {
                                repairingItem.StatusKey = "Failed";
                                repairingItem.ImageType = EInstallationSymbols.Failed;
                                tcs.TrySetResult(false);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Warn(ex);
                            repairingItem.StatusKey = "Failed";
                            repairingItem.ImageType = EInstallationSymbols.Failed;
                            tcs.TrySetResult(false);
                        }
                    }
                    else
                    {
                        repairingItem = new InstallationItemViewModel(
                            EInstallationSymbols.Running,
                            "UpgradingBelriniaBusMonitor",
                            "Upgrading",
                            "");
                        this.installationDataSource.Add(repairingItem);
                        try
                        {
                            var etsProject = this.ShouldImportEtsFile() ? this.installationService.Parameters.EtsProjectPath : string.Empty;
                            if (await this.installationService.InstallApplication(ETypeOfApplication.BelriniaBusMonitor, etsProject))
                            {
                                repairingItem.StatusKey = "Upgraded";
                                repairingItem.Version = installationService.GetInstallerApplicationVersion(ETypeOfApplication.BelriniaBusMonitor);
                                repairingItem.ImageType = EInstallationSymbols.Succeeded;
                                tcs.TrySetResult(true);
                            }
                            else
                            {
                                repairingItem.StatusKey = "Failed";
                                repairingItem.ImageType = EInstallationSymbols.Failed;
                                tcs.TrySetResult(false);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Warn(ex);
                            repairingItem.StatusKey = "Failed";
                            repairingItem.ImageType = EInstallationSymbols.Failed;
                            tcs.TrySetResult(false);
                        }
                    }

                    this.navigationService.IsCancelEnabled = true;
                },
                "Skip",
                () =>
                {
                    messageDialogService.HideMessageDialog();
                    var skippedItem = new InstallationItemViewModel(
                        EInstallationSymbols.Succeeded,
                        "SkippedBelriniaBusMonitor",
                        "Succeeded",
                        "");
                    this.installationDataSource.Add(skippedItem);
                    // Skip completes with true here, as it does in the router maintenance dialog.
                    tcs.TrySetResult(true);
                },
                "Uninstall",
                async () =>
                {
                    this.messageDialogService.HideMessageDialog();
                    this.navigationService.IsCancelEnabled = false;
                    var uninstallingItem = new InstallationItemViewModel(
                        EInstallationSymbols.Running,
                        "UninstallingBelriniaBusMonitor",
                        "Uninstalling",
                        "");
                    this.installationDataSource.Add(uninstallingItem);
                    try
                    {
                        // Captured inside the try, just before uninstalling, so a failure while
                        // reading it ends as a Failed row.
                        var installedVersion = this.installationService.GetInstalledVersion(ETypeOfApplication.BelriniaBusMonitor);
                        if (await this.installationService.UnistallApplication(ETypeOfApplication.BelriniaBusMonitor))
                        {
                            uninstallingItem.ImageType = EInstallationSymbols.Succeeded;
                            uninstallingItem.Version = installedVersion;
                            uninstallingItem.StatusKey = "Uninstalled";
                            tcs.TrySetResult(true);
                        }
                        else
                        {
                            uninstallingItem.ImageType = EInstallationSymbols.Failed;
                            uninstallingItem.StatusKey = "Failed";
                            tcs.TrySetResult(false);
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Warn(ex);
                        uninstallingItem.StatusKey = "Failed";
                        uninstallingItem.ImageType = EInstallationSymbols.Failed;
                        tcs.TrySetResult(false);
                    }
                    this.navigationService.IsCancelEnabled = true;
                },
                true,
                false,
                new[]
                    {
                        this.installationService.GetInstalledVersion(ETypeOfApplication.BelriniaBusMonitor),
                        this.installationService.GetInstallerApplicationVersion(
                            ETypeOfApplication.BelriniaBusMonitor)
                    });
            // Stays pending until Repair or Upgrade, Skip or Uninstall completes it.
            return tcs.Task;
        }
    }
}
