/*
 * Lets the window be moved by dragging parts of its template. Once the template is applied, the
 * elements named moveRectangle and draggableBorder get PreviewMouseDown handlers. These call
 * DragMove while the left button is pressed.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Threading;

namespace TaldaLor.Installer.Controls
{
    public class DraggableWindow : Window
    {
        public override void OnApplyTemplate()
        {
            // Both template parts are optional; a missing or non-FrameworkElement part gives null,
            // and no handler is attached.
            var moveRectangle = GetTemplateChild("moveRectangle") as FrameworkElement;
            if (moveRectangle != null)
            {
                moveRectangle.PreviewMouseDown += movingRectangle_PreviewMouseDown;
            }
            var draggableBorder = GetTemplateChild("draggableBorder") as FrameworkElement;
            if (draggableBorder != null)
            {
                draggableBorder.PreviewMouseDown += draggableBorder_PreviewMouseDown;
            }

            // The base call runs after the handlers are hooked up.
            base.OnApplyTemplate();
        }

        protected void movingRectangle_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is called only while the left button is down.
                DragMove();
            }
        }

        private void draggableBorder_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var border = sender as System.Windows.Controls.Border;
                var pos = e.GetPosition(border);
                // Dragging starts only in the top border band. With Top thickness 30, a press at Y
                // 0 to 30 drags the window, while a press at Y 40 does not.
                if (pos.Y >= 0 && pos.Y <= border.BorderThickness.Top)
                {
                        DragMove(); 
                }
            }
        }
    }
}
