/*
 * Names the applications the installer handles, and how an installed copy's version compares with
 * the shipped setup.
 */
namespace TaldaLor.Installer.Services.Installation
{
    public enum ETypeOfApplication
    {
        Youvi,
        Ets,
        EtsPatch,
        BelriniaIpRouter,
        BelriniaBusMonitor
    }

    public enum EInstallationStatus
    {
        NotInstalled,
        InstalledOlderVersion,
        InstalledSameVersion,
        InstalledNewerVersion
    }
}
