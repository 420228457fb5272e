namespace ValbeTia.Utils
{
    /// <summary>A view that shows localized strings; LanguageManager calls it on each language change.</summary>
    public interface ILanguageManager
    {
        void ChangeLanguage(LanguageData data);
    }
}
