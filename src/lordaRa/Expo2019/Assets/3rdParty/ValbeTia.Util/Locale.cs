namespace ValbeTia.Utils
{
    /// <summary>The locales a thumbnail is grabbed for, numbered as LocaleCode (LanguageManager.CurrentLocaleId).</summary>
    public static class Locale
    {
        public enum LocaleText
        {
            en_US = LocaleCode.EN,
            zh_CN = LocaleCode.CN
        }
    }
}
