namespace TaldaLor.Installer.Pages
{
    /// <summary>
    /// The wizard's pages in the order NavigationService.Next goes through them.
    /// </summary>
    public enum EPageNames
    {
        WELCOME,
        REGISTRATION,
        ETS_IMPORT,
        INSTALLATION,
        FINISH
    }
}
