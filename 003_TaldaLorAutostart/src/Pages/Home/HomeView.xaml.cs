/*
 * Code-behind only: the constructor loads the page's XAML through InitializeComponent.
 */
namespace TaldaLor.Autostart.Pages.Home
{
    public partial class HomeView
    {
        public HomeView()
        {
            this.InitializeComponent();
        }
    }
}
