/*
 * Declares an internal macOS key generator class that has no members.
 */
namespace TaldaLor.LicenseManager.Hardware
{
    internal class HardwareKeyGeneratorMacOS
    {
    }
}
