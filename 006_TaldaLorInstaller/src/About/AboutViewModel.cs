/*
 * Backs the About dialog. Version is read anew on each get. CloseCommand is built once on first
 * access, and it looks up the dialog service only when run, then hides the dialog.
 */
namespace TaldaLor.Installer.About
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.CommandWpf;
    using GalaSoft.MvvmLight.Ioc;
    using TaldaLor.Installer.Services.DialogManagement;
    using TaldaLor.Installer.Utilities;

    public class AboutViewModel : ViewModelBase
    {
        private RelayCommand closeCommand;

        public string Version
        {
            get { return VersionUtil.GetProductionVersion(); }
        }

        public RelayCommand CloseCommand
        {
            get
            {
                return this.closeCommand ?? (this.closeCommand = new RelayCommand(
                    () => SimpleIoc.Default.GetInstance<IDialogManagementService>().HideDialog()));
            }
        }
    }
}
