/*
 * Holds a wild animation clip and lets bonus exit stop the shared background music.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room2800AudioManager : GameAudioManager
    {
        public AudioClip wildAnimSfx;

        public void ExitBonus()
        {
            baseAudio.asBGM.Stop();
        }
    }
}
