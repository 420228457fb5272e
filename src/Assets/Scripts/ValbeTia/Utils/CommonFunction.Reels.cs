using ValbeTia.SlotMachine;

namespace ValbeTia.Utils
{
    public static partial class CommonFunction
    {
        /// <summary>
        /// Whether a reel that has just stopped with the symbol on it (counter counts it) plays the symbol's
        /// sound: the reel can hold the symbol, the reels left to stop can still bring the count to
        /// toPlay, and with fromLeftToRightOnly every reel so far held it. reelNumber counts from 0;
        /// no pattern means every reel.
        /// </summary>
        public static bool CheckCanPlaySoundScheme(this int reelNumber, int symbolCounter, int toPlay = 3,
            bool[] pattern = null, bool fromLeftToRightOnly = false)
        {
            if (pattern != null && (reelNumber >= pattern.Length || !pattern[reelNumber]))
            {
                return false;
            }

            if (fromLeftToRightOnly && symbolCounter < reelNumber + 1)
            {
                return false;
            }

            if (pattern == null)
            {
                return true;
            }

            int reelsLeft = 0;
            for (int i = reelNumber + 1; i < pattern.Length; i++)
            {
                if (pattern[i])
                {
                    reelsLeft++;
                }
            }

            return symbolCounter + reelsLeft >= toPlay;
        }

        /// <summary>
        /// Whether the reel still spinning (currentReel, counted from 0) shows the climax: one symbol more would
        /// make minCountRequired, the reel can hold the symbol and, with fromLeftToRightOnly, every reel
        /// before it held it. No pattern means every reel.
        /// </summary>
        public static bool CheckCanDoClimax(int currentReel, int symbolCounter, int minCountRequired = 3,
            bool[] pattern = null, bool fromLeftToRightOnly = false)
        {
            if (symbolCounter < minCountRequired - 1)
            {
                return false;
            }

            if (pattern != null && (currentReel >= pattern.Length || !pattern[currentReel]))
            {
                return false;
            }

            if (fromLeftToRightOnly && symbolCounter < currentReel)
            {
                return false;
            }

            return true;
        }
    }
}
