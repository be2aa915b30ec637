/*
 * The path lives only in the shared installation parameters, not in this view model, so other
 * pages and the service see the same value.
 */
namespace TaldaLor.Installer.Pages.EtsImport
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;
    using GalaSoft.MvvmLight.Ioc;
    using Microsoft.Win32;
    using TaldaLor.Installer.Services.Installation;

    /// <summary>
    /// The chosen ETS project file goes to the installation parameters as EtsProjectPath.
    /// </summary>
    public class EtsImportViewModel : ViewModelBase
    {
        /// <summary>
        /// Resolved when the view model is created, so the installation service must be registered
        /// in SimpleIoc before then.
        /// </summary>
        private readonly IInstallationService installationService = SimpleIoc.Default.GetInstance<IInstallationService>();

        private RelayCommand browseCommand;

        public string EtsProjectPath
        {
            get { return this.installationService.Parameters.EtsProjectPath; }
            set
            {
                this.installationService.Parameters.EtsProjectPath = value;
                this.RaisePropertyChanged(() => this.EtsProjectPath);
            }
        }

        public RelayCommand BrowseCommand
        {
            get
            {
                return this.browseCommand ?? (this.browseCommand = new RelayCommand(() =>
                {
                    var dialog = new OpenFileDialog();
                    // ShowDialog returns a nullable bool and only true means a file was picked, so
                    // a cancelled dialog keeps the previous path.
                    if (dialog.ShowDialog() == true)
                    {
                        this.EtsProjectPath = dialog.FileName;
                    }
                }));
            }
        }
    }
}
