/*
 * Code-behind only: the constructor loads the page's XAML through InitializeComponent.
 */
namespace TaldaLor.Installer.Pages.EtsImport
{
    public partial class EtsImportView
    {
        public EtsImportView()
        {
            this.InitializeComponent();
        }
    }
}
