/*
 * Compiled, case-insensitive patterns that find sensitive log values: key/value pairs keyed by id,
 * password, name, token or cookie words, and bare email addresses.
 */
using System.Text.RegularExpressions;

namespace TaldaLor.Common.Utils.CommonLogging
{
	internal static class SensitiveDataRegex
	{
		/// <summary>
		/// The key needs a leading delimiter and an = or colon after it. For "user_id=42", group 2
		/// captures "id=" and group 6 captures "42". The value runs to the next comma, semicolon or
		/// quote.
		/// </summary>
		public static readonly Regex GuidKey = new Regex("(^|\"|\'|;|,|,\\s+|&|=|_)((guid|id|key|code)($|\"|&|\'|)(=|\\s*:\\s*))(?:\"|\'|)(([^,;\'\"]+\\s*)+)(?:\"|\'|)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		public static readonly Regex PasswordKey = new Regex("(^|\"|\'|;|,|,\\s+|&|=|_)((PASSWORD|PASSWD|PWD|CurrentPassword)($|\"|&|\'|)(=|\\s*:\\s*))(?:\"|\'|)(([^,;\'\"]+\\s*)+)(?:\"|\'|)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		public static readonly Regex NameKey = new Regex("(^|\"|\'|;|,|,\\s+|&|=|_)((userid|username|displayName|nickname|fullname|upn|firstname|lastname|lastname|firstlastname|upn|unique_name|sn|given_name|name)($|\"|&|\'|)(=|\\s*:\\s*))(?:\"|\'|)(([^,;\'\"]+\\s*)+)(?:\"|\'|)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		public static readonly Regex EmailSingleString = new Regex("\\b[a-z0-9._%+-]+@[a-z0-9.-]+\\.[a-z]{2,}\\b", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		/// <summary>
		/// Requires a colon, not =, so "access_token": "abc" matches but token=abc does not.
		/// </summary>
		public static readonly Regex TokenProperty = new Regex("((\"|\')?((TOKEN)($|\"|\'|(\\s*))|(ID[_\\s]?)?TOKEN|ACCESS_TOKEN|(SET-)?COOKIE|(((X|x|-)(CSRF-?)Token)))((\"|\')|)(\\s*:\\s*))(?:\'|\"|)()(([^,;\'\"\\s\\/>]+\\s*)+)(?:\'|\"|)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
		public static readonly Regex AdditionalKey = new Regex("<unreadable pattern>", RegexOptions.Compiled | RegexOptions.IgnoreCase);
	}
}
