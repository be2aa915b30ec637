/*
 * Tells a start caused by an unhandled exception apart from one made by the user.
 */
namespace TaldaLor.Autostart.Utils
{
    internal enum EStartType
    {
        UNHANDLED_EXCEPTION,
        USER
    }
}
