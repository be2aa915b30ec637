/*
 * Code-behind only: the constructor loads the page's XAML through InitializeComponent.
 */
namespace TaldaLor.Installer.Pages.Welcome
{
    public partial class WelcomeView
    {
        public WelcomeView()
        {
            this.InitializeComponent();
        }
    }
}
