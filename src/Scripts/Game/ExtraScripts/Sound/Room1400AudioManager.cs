/*
 * Adds a mega big win clip, which plays on the inherited big-win source, and a high-pay sound on
 * its own source; each call replaces the source's clip and restarts it.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{

    public class Room1400AudioManager : WinBgmGameAudioManager
    {
        [Header("Audio Source")]
        public AudioSource ashighpay1;

        public AudioClip megaBigWin;
        public AudioClip highpay1;
        
        public void MegaBigWinSfx()
        {
            asBigWin.clip = megaBigWin;
            asBigWin.Play();
        }
        
        public void HighPay1Sfx()
        {
            ashighpay1.clip = highpay1;
            ashighpay1.Play();
        }
    }
}
