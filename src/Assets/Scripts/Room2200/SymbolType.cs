using ValbeTia.SlotMachine;

// In ValbeTia.Utils, which its callers import: in the global namespace it would clash with Room5000SpinManager's
// alias of the same name.
namespace ValbeTia.Utils
{
    /// <summary>
    /// The symbol codes that the jackpot win animations and the colossal reel of rooms 2100 and 2200 read.
    /// </summary>
    public static class SymbolType
    {
        // the jackpot kinds as the flip-three jackpot game passes them
        public const int JPGrand = GameConstants.Jackpot.GRAND;
        public const int JPMajor = GameConstants.Jackpot.MAJOR;
        public const int JPMinor = GameConstants.Jackpot.MINOR;
        public const int JPMini = GameConstants.Jackpot.MINI;

        /// <summary>
        /// The colossal symbols of room 2200 (codes 201 to 204, see Room2200ReelManager); the reel's
        /// symbol list starts with the first of them.
        /// </summary>
        public enum ColossalSymbol
        {
            CSAnimalFamily = 201
        }
    }
}
