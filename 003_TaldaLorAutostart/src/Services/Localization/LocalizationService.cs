namespace TaldaLor.Autostart.Services.Localization
{
    using WPFLocalizeExtension.Engine;

    /// <summary>
    /// The two-letter language of the culture App sets on the localize dictionary at start.
    /// </summary>
    public class LocalizationService
    {
        public string CurrentLanguageCode
        {
            get { return LocalizeDictionary.Instance.Culture.TwoLetterISOLanguageName; }
        }
    }
}
