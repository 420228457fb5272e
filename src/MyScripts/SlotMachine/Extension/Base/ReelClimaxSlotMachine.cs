using UnityEngine;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// A room root whose reels (ReelManagerV3) hide the room's climax frame over each reel as it stops: the frames
    /// and the climax sounds of ICustomEffect, as the rooms on ReelManagerV3 (SlotRoom2400Leopard ...) hold them.
    /// </summary>
    public abstract class ReelClimaxSlotMachine : SlotMachineCore, ICustomEffect
    {
        public GameObject[] reelClimaxFrame;

        public GameObject[] customReelClimax { get => reelClimaxFrame; }

        public void PlayCustomReelClimax(int reelIndex)
        {
            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[reelIndex - 1].SetActive(false);
                reelClimaxFrame[reelIndex].SetActive(true);
            }
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                for (var i = 0; i < reelClimaxFrame.Length; i++)
                    reelClimaxFrame[i].SetActive(false);
            }
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];
        }
    }
}
