namespace WelleNia.Localization
{
    // The language the baccarat texts show: "En" or "Cn". Setting it refreshes every UILocalization.
    public static class Localization
    {
        public delegate void LanguageChanged();
        public static event LanguageChanged OnLanguageChanged;

        private static string currentLanguage = "En";

        public static string language
        {
            get { return currentLanguage; }
            set
            {
                currentLanguage = value;
                if (OnLanguageChanged != null)
                {
                    OnLanguageChanged();
                }
            }
        }
    }
}
