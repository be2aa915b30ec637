/*
 * Code-behind for the main window, a CustomWindow whose only own handler forwards the move
 * rectangle's preview mouse-down to an inherited handler.
 */
namespace TaldaLor.Autostart.MainView {
    using TaldaLor.Installer.Controls;
    using MvvmLight = GalaSoft.MvvmLight.Messaging;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Microsoft.Win32;
    using Properties;

    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : CustomWindow {
        #region Constructors

        public MainView() {
            this.InitializeComponent();
        }

        #endregion
        private void moveRectangle_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
            // The original sender and event arguments are passed on unchanged.
            movingRectangle_PreviewMouseDown(sender, e);
        }
    }
}
