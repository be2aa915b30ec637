/*
 * Ties Next to the licence checkbox both ways, so unchecking it closes Next again.
 */
namespace TaldaLor.Installer.Pages.Welcome
{
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Ioc;
    using TaldaLor.Installer.Services.Navigation;

    /// <summary>
    /// Next opens once the licence is accepted.
    /// </summary>
    public class WelcomeViewModel : ViewModelBase
    {
        private readonly INavigationService navigation = SimpleIoc.Default.GetInstance<INavigationService>();

        private bool isLicenceAccepted;

        public bool IsLicenceAccepted
        {
            get { return this.isLicenceAccepted; }
            set
            {
                // Set returns true only on a real change, so Next is rewritten only when the
                // checkbox toggles.
                if (this.Set(ref this.isLicenceAccepted, value))
                {
                    this.navigation.IsNextAvailable = value;
                }
            }
        }
    }
}
