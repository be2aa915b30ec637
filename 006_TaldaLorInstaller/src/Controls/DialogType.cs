/*
 * Lists the three dialog severity levels: Info, Warning and Error.
 */
namespace TaldaLor.Installer.Controls
{
    public enum DialogType
    {
        Info,
        Warning,
        Error
    }
}
