/*
 * Text longer than maxLength keeps its first maxLength characters plus "...", so "Jonathan" at 5
 * becomes "Jonat...".
 */
namespace ValbeTia.SlotMachine
{
    /// <summary>Shortens a name to fit its label.</summary>
    public static class TrimStringManager
    {
        public static string TrimString(string text, int maxLength)
        {
            // Null, empty or fitting text is returned as it is.
            if (string.IsNullOrEmpty(text) || text.Length <= maxLength)
                return text;
            return text.Substring(0, maxLength) + "...";
        }
    }
}
