using System;
using System.Windows;

namespace TaldaLor.Autostart.Converters
{
    /**
     * Convert Boolean to Hidden or Visible. 
    */
    internal sealed class BoolToHidden : BooleanConverter<Visibility>
    {
        /// <summary>
        /// Hidden keeps the layout space, unlike Collapsed.
        /// </summary>
        public BoolToHidden()
            : base(Visibility.Hidden, Visibility.Visible)
        { }
    }
}
