/*
 * Code-behind for the finish page; it only loads the layout defined in XAML.
 */
namespace TaldaLor.Installer.Pages.Finish
{
    using System.Windows.Controls;

    public partial class FinishView : UserControl
    {
        public FinishView()
        {
            this.InitializeComponent();
        }
    }
}
