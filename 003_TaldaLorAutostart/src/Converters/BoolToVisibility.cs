using System;
using System.Windows;

namespace TaldaLor.Autostart.Converters
{
    /**
     * Convert Boolean to Visible or Collapsed.
    */
    internal sealed class BoolToVisibility : BooleanConverter<Visibility>
    {
        /// <summary>
        /// True gives Visible; false collapses the element and frees its space.
        /// </summary>
        public BoolToVisibility()
            : base(Visibility.Visible, Visibility.Collapsed)
        { }
    }

    /**
     * Convert Boolean to Visible or Collapsed.
    */
    internal sealed class BoolToVisibilityInverted : BooleanConverter<Visibility>
    {
        /// <summary>
        /// Inverted form: true collapses the element, false shows it.
        /// </summary>
        public BoolToVisibilityInverted()
            : base(Visibility.Collapsed, Visibility.Visible)
        { }
    }
}
