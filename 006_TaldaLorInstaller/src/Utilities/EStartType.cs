/*
 * Two start kinds: after an unhandled exception, or by the user.
 */
namespace TaldaLor.Installer.Utilities {
	internal enum EStartType {
		UNHANDLED_EXCEPTION,
		USER
	}
}
