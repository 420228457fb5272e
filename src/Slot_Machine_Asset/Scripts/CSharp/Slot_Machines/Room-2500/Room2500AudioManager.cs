/*
 * Adds clip slots for this room and lets bonus exit stop the shared background music source.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room2500AudioManager : GameAudioManager
    {
        public AudioClip wildAnimSfx;
        public AudioClip bonusAnimSfx;
        public AudioClip[] betvalueSfx;

        public void ExitBonus()
        {
            baseAudio.asBGM.Stop();
        }
    }
}
