/*
 * Code-behind only: the constructor loads the dialog's XAML through InitializeComponent.
 */
namespace TaldaLor.Installer.About
{
    public partial class AboutView
    {
        public AboutView()
        {
            this.InitializeComponent();
        }
    }
}
