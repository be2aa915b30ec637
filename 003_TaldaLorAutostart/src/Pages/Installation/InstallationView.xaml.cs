/*
 * Code-behind for the installation page, which only loads its XAML-defined content.
 */
namespace TaldaLor.Autostart.Pages.Installation {
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for InstallationView.xaml
    /// </summary>
    public partial class InstallationView : UserControl {
        #region Constructors

        public InstallationView() {
            this.InitializeComponent();
        }

        #endregion
    }
}
