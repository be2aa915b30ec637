/*
 * Both options read and write the installation service's shared parameters directly, so this view
 * model holds no state of its own and raises no change events.
 */
namespace TaldaLor.Installer.Pages.Finish
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Ioc;
    using TaldaLor.Installer.Services.Installation;

    /// <summary>
    /// Which applications Finish starts.
    /// </summary>
    public class FinishViewModel : ViewModelBase
    {
        /// <summary>
        /// Taken once at creation; the service's get-only Parameters property returns the same
        /// instance each time.
        /// </summary>
        private readonly InstallationParameters parameters = SimpleIoc.Default.GetInstance<IInstallationService>().Parameters;

        public bool StartRouterAfterwards
        {
            get { return this.parameters.StartRouterAfterwards; }
            set { this.parameters.StartRouterAfterwards = value; }
        }

        public bool StartMonitorAfterwards
        {
            get { return this.parameters.StartMonitorAfterwards; }
            set { this.parameters.StartMonitorAfterwards = value; }
        }
    }
}
