using UnityEngine;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The root of Room2200 (Shanghai), machine P023: 3 rows of 5 reels, 25 lines like its family's machines
    /// (P022, P024). Its spin manager plays the trigger light over the reels when a jackpot or free spins come; its
    /// reels (ReelManagerV3) put out the climax frame over each reel as it stops, as in its family's rooms.
    /// </summary>
    public class SlotRoom2200Shanghai : SlotMachineCore, Extra.ICustomEffect
    {
        public GameObject triggleLightEffect;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;

        public GameObject[] customReelClimax { get => reelClimaxFrame; }

        public void PlayCustomReelClimax(int reelIndex)
        {
            if (reelClimaxFrame == null) return;
            reelClimaxFrame[reelIndex - 1].SetActive(false);
            reelClimaxFrame[reelIndex].SetActive(true);
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame == null) return;
            for (int i = 0; i < reelClimaxFrame.Length; i++) reelClimaxFrame[i].SetActive(false);
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];
        }

        /// <summary>Plays the trigger light from its start: the effect object is switched off and on again.</summary>
        public void PlayTriggleLightEffect()
        {
            triggleLightEffect.SetActive(false);
            triggleLightEffect.SetActive(true);
        }

        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] { "SettingContentV2", "JackpotManagerV4", "TopJackpotManagerV3", "TopBarV4" };
        }

        public override int[] LineBetValues()
        {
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
            return SlotLineDefinitions.Lines(Rows(), Cols(), TotalLines());
        }

        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(OneSGameServer.GameServer.P023);
        }
    }
}
