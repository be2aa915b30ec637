// Stand-in for the WPFLocalizeExtension package (not served): only LocalizeDictionary.Instance.Culture,
// which the apps set at start and read for the current language. As in the package (its default
// SetCurrentThreadCulture), setting it also sets the thread's culture and UI culture.
namespace WPFLocalizeExtension.Engine
{
    using System.Globalization;
    using System.Threading;

    public class LocalizeDictionary
    {
        private CultureInfo culture = CultureInfo.CurrentUICulture;

        public static LocalizeDictionary Instance { get; } = new LocalizeDictionary();

        public CultureInfo Culture
        {
            get { return this.culture; }
            set
            {
                this.culture = value;
                Thread.CurrentThread.CurrentCulture = value;
                Thread.CurrentThread.CurrentUICulture = value;
            }
        }
    }
}
