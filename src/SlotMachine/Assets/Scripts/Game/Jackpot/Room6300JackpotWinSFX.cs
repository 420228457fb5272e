/*
 * Plays the jackpot-win sword sound effects through the scene's Room6300AudioManager, which is
 * looked up once in Awake, and starts or stops a background shake by switching the shake object's
 * Animator between the "Play" and "Idle" states.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Sound; 

namespace ValbeTia.SlotMachine.Game
{
    public class Room6300JackpotWinSFX : MonoBehaviour
    {
        private Room6300AudioManager room6300AudioManager;
        public GameObject backgroundshake;

        void Awake()
        {
            // If no Room6300AudioManager exists in the scene at Awake, this stays null.
            room6300AudioManager = GameObject.FindObjectOfType<Room6300AudioManager>();
        }

        public void playSword1Sfx()
        {
           
                // The jackpot_Win_Sword array needs at least two clips, because the second sword
                // method reads index 1.
                room6300AudioManager.PlaySfx(room6300AudioManager.jackpot_Win_Sword[0]);
            
        }

        public void playSword2Sfx()
        {
           
                room6300AudioManager.PlaySfx(room6300AudioManager.jackpot_Win_Sword[1]);
            
        }

        public void PlayShakeEffect() {
            if (backgroundshake != null) {
                // The null check covers only the object, so an Animator must also be attached to
                // it.
                backgroundshake.GetComponent<Animator>().Play("Play");
            }
        }

        public void StopShakeEffect() {
            if (backgroundshake != null) {
                backgroundshake.GetComponent<Animator>().Play("Idle");
            }
        }
    }
}
