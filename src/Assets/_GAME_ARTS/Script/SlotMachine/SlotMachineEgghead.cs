/*
 * Gives the shared core the numbers of the Room300-304 machine: 25 lines, the line bets, the
 * required objects and the jackpot name. As its ICustomEffect, it moves a climax frame from reel
 * to reel.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine
{
    /// <summary>The machine of Room300 to Room304: 3 rows of 5 reels, 25 lines; the room tells its own features.</summary>
    public class SlotMachineEgghead : SlotMachineCore, ICustomEffect
    {
        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;

        #region ICustomEffect
        public GameObject[] customReelClimax
        {
            get { return reelClimaxFrame; }
        }

        /// <summary>
        /// Hands the frame on from the previous reel to this one. For reelIndex 3, frame 2 is
        /// hidden and frame 3 shown. Index 0 and indexes past the array do nothing, so this method
        /// never lights the first reel's frame.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            if (reelClimaxFrame != null && reelIndex > 0 && reelIndex < reelClimaxFrame.Length)
            {
                reelClimaxFrame[reelIndex - 1].SetActive(false);
                reelClimaxFrame[reelIndex].SetActive(true);
            }
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                for (int i = 0; i < reelClimaxFrame.Length; i++)
                    reelClimaxFrame[i].SetActive(false);
            }
        }

        public virtual AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];
        }
        #endregion

        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] { "FreeSpinMode", "PlayModeContent", "SettingContent", "JackpotManager", "TopJackpotManager", "TopBar" };
        }

        public override int[] LineBetValues()
        {
            // A valid personalizeBetLimit overrides the default line bets below.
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
            // The lines are built from the core's grid size and the 25 lines above.
            return SlotLineDefinitions.Lines(Rows(), Cols(), TotalLines());
        }

        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(OneSGameServer.GameServer.Egghead);
        }
    }
}
