/*
 * A window that never stays maximized: when its state changes to Maximized, the StateChanged
 * handler sets it back to Normal.
 */
using System.Windows.Controls;
using System.Windows;
using GalaSoft.MvvmLight.Threading;

namespace TaldaLor.Installer.Controls
{
    public class CustomWindow : DraggableWindow
    {

        public CustomWindow()
            : base()
        {
            StateChanged += (s, eventArgs) =>
            {
                if (WindowState == System.Windows.WindowState.Maximized)
                    WindowState = System.Windows.WindowState.Normal;
            };
        }
    }
}
