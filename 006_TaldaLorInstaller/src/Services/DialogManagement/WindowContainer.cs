namespace TaldaLor.Installer.Services.DialogManagement
{
    using System.Windows;

    /// <summary>
    /// A dialog on the DialogManagementService stack and whether it shows while the main window is hidden.
    /// </summary>
    internal class WindowContainer
    {
        public Window Dialog { get; set; }

        public bool IsAlwaysVisible { get; set; }
    }
}
