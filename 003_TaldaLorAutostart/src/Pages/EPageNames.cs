/*
 * Names the three pages: home, documentation and installation.
 */
namespace TaldaLor.Autostart.Pages
{
    public enum EPageNames
    {
        HOME,
        DOCUMENTATION,
        INSTALLATION
    }
}
