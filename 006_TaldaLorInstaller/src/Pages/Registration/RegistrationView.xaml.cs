namespace TaldaLor.Installer.Pages.Registration
{
    public partial class RegistrationView
    {
        public RegistrationView()
        {
            // InitializeComponent loads the XAML and must run before elements are used.
            this.InitializeComponent();
        }
    }
}
