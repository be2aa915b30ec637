/*
 * Code-behind only: the constructor loads the page's XAML through InitializeComponent.
 */
namespace TaldaLor.Autostart.Pages.Documentation
{
    public partial class DocumentationView
    {
        public DocumentationView()
        {
            this.InitializeComponent();
        }
    }
}
