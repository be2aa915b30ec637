/*
 * Holds a two-letter language code as a lowercase string, converts it to and from a three-byte
 * telegram, and looks the code up to get a language name. SetValue lowercases each code before
 * handing it to the base class, so codes set directly and codes received through HandleTelegram
 * both match the lowercase keys built by GetLanguageNames. GetData writes a zero byte followed by
 * the two characters, and HandleTelegram reads that same layout back. HandleTelegram first checks
 * the length and the first byte, and on rejection it logs a warning and returns false. FullName
 * depends on both the stored value and that table.
 */
using TaldaLor.API.Model.Templates;
using System.Collections.Generic;
using TaldaLor.Common.Utils.CommonLogging;

namespace TaldaLor.API.Model.DatapointTypes
{

    /// <summary>
    /// Represents a KNX datapoint type "language code (Alpha-2 ASCII)" (DPT 16.001) used to define the language setting.
    /// </summary>
    /// <remarks>
    /// This type encodes the language using a 2-character ISO 639-1 language code in ASCII.
    /// </remarks>
    /// <remarks>
    /// DPT ID: 16.001<br/>
    /// Description: Language Code ISO 639-1<br/>
    /// Encoding: 2 characters, ASCII coded ISO 8859.1 (Latin-1)
    /// </remarks>
    public class DPTLanguageCodeAlpha2ASCII : SimpleDPT<string>
    {
        private const int DataLength = 16;

        /// <summary>
        /// One logger is shared by all instances. It receives the warnings HandleTelegram writes
        /// when it rejects a payload.
        /// </summary>
        private static readonly LogManagerFactory logger = LogManager.GetLogger<DPTLanguageCodeAlpha2ASCII>();

        /// <summary>
        /// Initializes a new instance of the <see cref="DPTLanguageCodeAlpha2ASCII"/> class.
        /// </summary>
        public DPTLanguageCodeAlpha2ASCII()
        {
            ID = "16.001";
            Name = "language code (Alpha-2 ASCII)";
            DataLengthInBits = 16;
            // The value starts empty, so FullName yields an empty name. GetData cannot run until a
            // code of at least two characters has been set.
            Value = string.Empty;
        }

        /// <summary>
        /// Gets the name of the language.
        /// </summary>
        public string FullName
        {
            get
            {
                // The table is built again on every read. Any code missing from it, including the
                // empty string a new instance holds, yields an empty name.
                string name;
                // The lookup is case-sensitive against lowercase keys, and SetValue is what makes
                // stored codes lowercase so they can match.
                return GetLanguageNames().TryGetValue(this.GetValue(), out name) ? name : string.Empty;
            }
        }

        /// <summary>
        /// Sets the ASCII value for language code(Alpha-2).
        /// </summary>
        /// <param name="value">Language code (Alpha-2)</param>
        public override bool SetValue(string value)
        {

            // Lowercasing happens before the base class sees the value, so "EN" is stored as "en"
            // if the base accepts it, and FullName then returns "English". A null value throws at
            // ToLower before the base check runs. The base result is returned unchanged.
            if (base.SetValue(value.ToLower()))
                return true;

            return false;
        }

        /// <summary>
        /// Gets the ASCII hex data bytes for language code (Alpha-2).
        /// </summary>
        /// <returns>The ASCII hex encoded data of language code (Alpha-2)</returns>
        public override byte[] GetData()
        {
            // Byte 0 is always 0, and bytes 1 and 2 hold the first two characters, so "de" becomes
            // {0x00, 0x64, 0x65}. Characters past the second are dropped. A value shorter than two
            // characters makes the string indexer throw, and Convert.ToByte throws
            // OverflowException for a character above 255.
            byte[] data = new byte[3];

            data[0] = 0;
            data[1] = System.Convert.ToByte(this.GetValue()[0]);
            data[2] = System.Convert.ToByte(this.GetValue()[1]);

            return data;
        }

        /// <summary>
        /// Handles the ASCII hex data bytes for language code (Alpha-2).
        /// </summary>
        public override bool HandleTelegram(byte[] payload)
        {
            bool res;
            // A payload is accepted only when its length equals GetDataLength(). Any other length
            // is logged with both numbers and rejected, leaving the stored value unchanged. A null
            // payload throws at Length.
            if (payload.Length == GetDataLength())
            {
                // Only the leading byte is range-checked. When it is above 127 the method logs a
                // warning and returns false before anything is stored, so the previous value
                // stays.
                if (payload[0] > 127)
                {
                    logger.Warn("[TaldaLor]: [DPTLanguageCodeAlpha2ASCII] Value exceeding permitted ASCII range: {0}. Fallback to 0.", payload[0], 0);
                    return false;
                }

                // Bytes 1 and 2 become the two characters. Going through this class's SetValue
                // rather than the base lowercases them as well, so {0x00, 0x46, 0x52} becomes "FR"
                // and then "fr". Convert.ToChar on a byte never throws, so any value in these two
                // bytes reaches SetValue.
                res = this.SetValue(new string(new[] { System.Convert.ToChar(payload[1]), System.Convert.ToChar(payload[2]) }));
            }
            else
            {
                logger.Warn("[TaldaLor]: [DPTLanguageCodeAlpha2ASCII] Invalid payload length {0}. Expected {1}.", payload.Length, GetDataLength());
                return false;
            }
            // The result is whatever SetValue reported, so a code the base rejects also yields
            // false here, but without a log entry.
            return res;
        }

        /// <summary>
        /// Builds a fresh dictionary on each call, keyed by lowercase two-letter code. A caller can
        /// therefore change the returned dictionary without affecting later calls. Dictionary.Add
        /// throws ArgumentException on a repeated key, so listing a code twice would make every
        /// call throw, and with it every FullName read.
        /// </summary>
        internal static Dictionary<string, string> GetLanguageNames()
        {
            Dictionary<string, string> list;

            list = new Dictionary<string, string>();
            list.Add("aa", "Afar");
            list.Add("ab", "Abkhazian");
            list.Add("ae", "Avestan");
            list.Add("af", "Afrikaans");
            list.Add("ak", "Akan");
            list.Add("am", "Amharic");
            list.Add("an", "Aragonese");
            list.Add("ar", "Arabic");
            list.Add("as", "Assamese");
            list.Add("av", "Avaric");
            list.Add("ay", "Aymara");
            list.Add("az", "Azerbaijani");
            list.Add("ba", "Bashkir");
            list.Add("be", "Belarusian");
            list.Add("bg", "Bulgarian");
            list.Add("bh", "Bihari");
            list.Add("bi", "Bislama");
            list.Add("bm", "Bambara");
            list.Add("bn", "Bengali");
            list.Add("bo", "Tibetan");
            list.Add("br", "Breton");
            list.Add("bs", "Bosnian");
            list.Add("ca", "Catalan");
            list.Add("ce", "Chechen");
            list.Add("ch", "Chamorro");
            list.Add("co", "Corsican");
            list.Add("cr", "Cree");
            list.Add("cs", "Czech");
            list.Add("cu", "Old Church Slavonic");
            list.Add("cv", "Chuvash");
            list.Add("cy", "Welsh");
            list.Add("da", "Danish");
            list.Add("de", "German");
            list.Add("dv", "Divehi");
            list.Add("dz", "Dzongkha");
            list.Add("ee", "Ewe");
            list.Add("el", "Greek");
            list.Add("en", "English");
            list.Add("eo", "Esperanto");
            list.Add("es", "Spanish");
            list.Add("et", "Estonian");
            list.Add("eu", "Basque");
            list.Add("fa", "Persian");
            list.Add("ff", "Fula");
            list.Add("fi", "Finnish");
            list.Add("fj", "Fijian");
            list.Add("fo", "Faroese");
            list.Add("fr", "French");
            list.Add("fy", "Frisian");
            list.Add("ga", "Irish");
            list.Add("gd", "Scottish Gaelic");
            list.Add("gl", "Galician");
            list.Add("gn", "Guarani");
            list.Add("gu", "Gujarati");
            list.Add("gv", "Manx");
            list.Add("ha", "Hausa");
            list.Add("he", "Hebrew");
            list.Add("hi", "Hindi");
            list.Add("ho", "Hiri Motu");
            list.Add("hr", "Croatian");
            list.Add("ht", "Haitian");
            list.Add("hu", "Hungarian");
            list.Add("hy", "Armenian");
            list.Add("hz", "Herero");
            list.Add("ia", "Interlingua");
            list.Add("id", "Indonesian");
            list.Add("ie", "Interlingue");
            list.Add("ig", "Igbo");
            list.Add("ii", "Sichuan Yi");
            list.Add("ik", "Inupiaq");
            list.Add("io", "Ido");
            list.Add("is", "Icelandic");
            list.Add("it", "Italian");
            list.Add("iu", "Inuktitut");
            list.Add("ja", "Japanese");
            list.Add("jv", "Javanese");
            list.Add("ka", "Georgian");
            list.Add("kg", "Kongo");
            list.Add("ki", "Kikuyu");
            list.Add("kj", "Kwanyama");
            list.Add("kk", "Kazakh");
            list.Add("kl", "Kalaallisut");
            list.Add("km", "Khmer");
            list.Add("kn", "Kannada");
            list.Add("ko", "Korean");
            list.Add("kr", "Kanuri");
            list.Add("ks", "Kashmiri");
            list.Add("ku", "Kurdish");
            list.Add("kv", "Komi");
            list.Add("kw", "Cornish");
            list.Add("ky", "Kyrgyz");
            list.Add("la", "Latin");
            list.Add("lb", "Luxembourgish");
            list.Add("lg", "Ganda");
            list.Add("li", "Limburgish");
            list.Add("ln", "Lingala");
            list.Add("lo", "Lao");
            list.Add("lt", "Lithuanian");
            list.Add("lu", "Luba-Katanga");
            list.Add("lv", "Latvian");
            list.Add("mg", "Malagasy");
            list.Add("mh", "Marshallese");
            list.Add("mi", "Maori");
            list.Add("mk", "Macedonian");
            list.Add("ml", "Malayalam");
            list.Add("mn", "Mongolian");
            list.Add("mr", "Marathi");
            list.Add("ms", "Malay");
            list.Add("mt", "Maltese");
            list.Add("my", "Burmese");
            list.Add("na", "Nauru");
            list.Add("nb", "Norwegian Bokmal");
            list.Add("nd", "North Ndebele");
            list.Add("ne", "Nepali");
            list.Add("ng", "Ndonga");
            list.Add("nl", "Dutch");
            list.Add("nn", "Norwegian Nynorsk");
            list.Add("no", "Norwegian");
            list.Add("nr", "South Ndebele");
            list.Add("nv", "Navajo");
            list.Add("ny", "Chichewa");
            list.Add("oc", "Occitan");
            list.Add("oj", "Ojibwa");
            list.Add("om", "Oromo");
            list.Add("or", "Oriya");
            list.Add("os", "Ossetian");
            list.Add("pa", "Punjabi");
            list.Add("pl", "Polish");
            list.Add("ps", "Pashto");
            list.Add("pt", "Portuguese");
            list.Add("qu", "Quechua");
            list.Add("rm", "Raeto-Romance");
            list.Add("rn", "Kirundi");
            list.Add("ro", "Romanian");
            list.Add("ru", "Russian");
            list.Add("rw", "Kinyarwanda");
            list.Add("sa", "Sanskrit");
            list.Add("sc", "Sardinian");
            list.Add("sd", "Sindhi");
            list.Add("se", "Northern Sami");
            list.Add("sg", "Sango");
            list.Add("si", "Sinhala");
            list.Add("sk", "Slovak");
            list.Add("sl", "Slovenian");
            list.Add("sm", "Samoan");
            list.Add("sn", "Shona");
            list.Add("so", "Somali");
            list.Add("sq", "Albanian");
            list.Add("sr", "Serbian");
            list.Add("ss", "Swati");
            list.Add("st", "Southern Sotho");
            list.Add("su", "Sundanese");
            list.Add("sv", "Swedish");
            list.Add("sw", "Swahili");
            list.Add("ta", "Tamil");
            list.Add("te", "Telugu");
            list.Add("tg", "Tajik");
            list.Add("th", "Thai");
            list.Add("ti", "Tigrinya");
            list.Add("tk", "Turkmen");
            list.Add("tl", "Tagalog");
            list.Add("tn", "Tswana");
            list.Add("to", "Tongan");
            list.Add("tr", "Turkish");
            list.Add("ts", "Tsonga");
            list.Add("tt", "Tatar");
            list.Add("tw", "Twi");
            list.Add("ty", "Tahitian");
            list.Add("ug", "Uighur");
            list.Add("uk", "Ukrainian");
            list.Add("ur", "Urdu");
            list.Add("uz", "Uzbek");
            list.Add("ve", "Venda");
            list.Add("vi", "Vietnamese");
            list.Add("vo", "Volapuk");
            list.Add("wa", "Walloon");
            list.Add("wo", "Wolof");
            list.Add("xh", "Xhosa");
            list.Add("yi", "Yiddish");
            list.Add("yo", "Yoruba");
            list.Add("za", "Zhuang");
            list.Add("zh", "Chinese");
            list.Add("zu", "Zulu");

            // Codes missing from this table are not found by TryGetValue, including uppercase
            // codes that bypassed SetValue and codes of other lengths. FullName turns that miss
            // into an empty string rather than an error.
            return list;
        }
    }

}
