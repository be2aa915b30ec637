/*
 * Turns size strings such as "8 Bit" or "2 Bytes" into bit widths and looks up translated text for
 * a key and attribute. The two static helpers share only the regex built once for size parsing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using TaldaLor.ETS.Project.Import.ETS.Model;

namespace TaldaLor.ETS.Project.Import
{
    internal static class ImportUtil
    {
        #region Fields

        private const string DataParserPattern =
            @"((?<value>\d+) (?<type>(Bit)|(Byte)|(Bytes)))";

        private static Regex _dataParser = new Regex(DataParserPattern);

        #endregion

        #region Methods

        /// <summary>
        /// Returns a width in bits by scanning for the first "digits, space, unit" run anywhere in
        /// the string. For example, "2 Bytes" gives 16 and "4 Bit" gives 4, while a string with no
        /// match gives 1.
        /// </summary>
        internal static int ParseDataType(string str)
        {
            var match = _dataParser.Match(str);
            var hasError = false;
            int typeWidth = 0;
            string typeString = null;
            string tempType = null;

            if (match.Success)
            {
                tempType = match.Groups["type"].Value;
                typeString = match.Groups["type"].Value;
                // The value group is digits only, but int.Parse throws OverflowException when the
                // number is outside the int range.
                typeWidth = int.Parse(match.Groups["value"].Value);
            }
            else
            {
                hasError = true;
            }

            if (!hasError)
            {
                if (typeString == "Bit") return typeWidth;
                if (typeString == "Byte" || typeString == "Bytes") return typeWidth * 8;
                return typeWidth;
            }

            return 1;
        }

        #endregion

        /// <summary>
        /// Returns null when the key is missing or no translation has the attribute name; otherwise
        /// returns the first matching text, trimmed.
        /// </summary>
        internal static string GetTranslationText(Dictionary<string, TranslationElement> dictionary, string keyItem, string attributeName)
        {
            dictionary.TryGetValue(keyItem, out TranslationElement item);
            if (item == null)
                return null;

            var translation = item.TranslationList.FirstOrDefault(s => s.AttributeName == attributeName);
            return translation != null ? translation.Text.Trim() : null;
        }
    }
}
