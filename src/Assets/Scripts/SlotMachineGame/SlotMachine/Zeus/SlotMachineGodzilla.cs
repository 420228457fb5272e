/*
 * Sets up the Room500 machine on top of SlotMachineCore. It takes its 25 lines from the shared
 * line table, offers a bet ladder that a valid personal limit replaces, names its jackpot after
 * its game server, and lights per-reel climax frames and sounds through ICustomEffect. It also
 * keeps the per-spin record of icons whose featured animation has played.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine
{
    /// <summary>The machine of Room500: 3 rows of 5 reels, 25 lines; the room tells its own features.</summary>
    public class SlotMachineGodzilla : SlotMachineCore, ICustomEffect
    {
        /// <summary>
        /// There is one frame per reel, indexed like the reels; PlayCustomReelClimax moves the lit
        /// frame along them.
        /// </summary>
        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;

        /// <summary>The html colour of the icon frames when all the win lines show at once, and of each line's frames.</summary>
        public string colorLinesForAll = "#FFFFFF";
        /// <summary>
        /// There are 25 colours, one for each win line in line order, matching TotalLines.
        /// </summary>
        public string[] lineColor =
        {
            "#FF0000", "#00FF00", "#0000FF", "#FFFF00", "#FF00FF", "#00FFFF", "#FF8000", "#8000FF", "#0080FF",
            "#FF0080", "#80FF00", "#00FF80", "#804000", "#408000", "#004080", "#800040", "#FF8080", "#80FF80",
            "#8080FF", "#FFFF80", "#FF80FF", "#80FFFF", "#C0C0C0", "#808080", "#FFC000"
        };

        /// <summary>The icons whose featured animation has played in this spin; cleared when a spin result comes in.</summary>
        protected readonly Dictionary<int, bool> featuredIconDictionary = new Dictionary<int, bool>();

        /// <summary>
        /// Emptying the record lets each icon's featured animation play again.
        /// </summary>
        public void ClearFeaturedIconDictionary()
        {
            featuredIconDictionary.Clear();
        }

        #region ICustomEffect
        public GameObject[] customReelClimax
        {
            get { return reelClimaxFrame; }
        }

        /// <summary>
        /// Lights the frame at reelIndex and turns off the one before it, so a single frame shows
        /// as the climax moves right: for index 3, frame 2 goes off and frame 3 comes on. An index
        /// of 0, or one past the array, changes nothing.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            if (reelClimaxFrame != null && reelIndex > 0 && reelIndex < reelClimaxFrame.Length)
            {
                reelClimaxFrame[reelIndex - 1].SetActive(false);
                reelClimaxFrame[reelIndex].SetActive(true);
            }
        }

        /// <summary>
        /// Every frame is hidden, whichever one was lit.
        /// </summary>
        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                for (int i = 0; i < reelClimaxFrame.Length; i++)
                    reelClimaxFrame[i].SetActive(false);
            }
        }

        /// <summary>
        /// The index picks one of the audio manager's climax sequence clips; by default it takes
        /// the first.
        /// </summary>
        public virtual AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];
        }
        #endregion

        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] { "SettingContentV2", "JackpotManagerV4", "TopJackpotManagerV3", "TopBarV4" };
        }

        public override int[] LineBetValues()
        {
            // A valid personal bet limit replaces the default ladder of 13 line bets, from 1 to
            // 10000.
            if (personalizeBetLimit.IsValid())
                return personalizeBetLimit.lineBets;
            return new int[] { 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000 };
        }

        public override int TotalLines()
        {
            return 25;
        }

        public override int[][] LineDefinition()
        {
            // The machine asks the shared table for its own rows and reels; with 3 rows and 5
            // reels that is the whole 25-line three-row table.
            return SlotLineDefinitions.Lines(Rows(), Cols(), TotalLines());
        }

        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(OneSGameServer.GameServer.Godzilla);
        }
    }
}
