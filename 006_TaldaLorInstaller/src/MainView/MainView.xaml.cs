/*
 * Code-behind for the installer's main window; it only loads its XAML components.
 */
namespace TaldaLor.Installer.MainView
{
    public partial class MainView
    {
        #region Ctor

        public MainView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
