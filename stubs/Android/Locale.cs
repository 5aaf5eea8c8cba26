// Stand-in for the Android (Java) side of the app, not rebuilt: java.util.Locale, the device's default locale
// (Chinese, China at start).
using UnityEngine;

namespace java.util
{
    [JavaClass("java.util.Locale")]
    public class Locale
    {
        private static Locale defaultLocale;

        private readonly string language;
        private readonly string country;

        static Locale() { Reset(); }

        public Locale(string language, string country)
        {
            this.language = language.ToLowerInvariant();
            this.country = country.ToUpperInvariant();
        }

        // Stand-in only: back to the default at start.
        public static void Reset() { defaultLocale = new Locale("zh", "CN"); }

        public static Locale getDefault() { return defaultLocale; }

        public static void setDefault(Locale locale) { defaultLocale = locale; }

        public string getLanguage() { return language; }

        public string getCountry() { return country; }
    }
}
