/*
 * Starts on HOME. Because CurrentPage goes through MvvmLight's Set, asking for the page already
 * shown raises no PropertyChanged. The command is built on first access, and the same instance is
 * returned afterwards.
 */
namespace TaldaLor.Autostart.MainView
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using TaldaLor.Autostart.Pages;

    /// <summary>
    /// Holds the page MainView shows; NavigateCommand switches to the page given as its parameter.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        private EPageNames currentPage = EPageNames.HOME;

        private RelayCommand<EPageNames> navigateCommand;

        public EPageNames CurrentPage
        {
            get { return this.currentPage; }
            set { this.Set(ref this.currentPage, value); }
        }

        public RelayCommand<EPageNames> NavigateCommand
        {
            get
            {
                return this.navigateCommand
                    ?? (this.navigateCommand = new RelayCommand<EPageNames>(page => this.CurrentPage = page));
            }
        }
    }
}
