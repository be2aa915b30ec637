namespace TaldaLor.Installer.Pages.Installation
{
    public partial class InstallationView
    {
        public InstallationView()
        {
            // InitializeComponent loads the XAML and must run before elements are used.
            this.InitializeComponent();
        }
    }
}
