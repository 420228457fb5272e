/*
 * Forwards a jackpot pop-up sound request to the Room5500AudioManager found in the scene at Awake,
 * doing nothing if none was found.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room5500JackpotWinPopUpSfx : MonoBehaviour
    {
        Room5500AudioManager audioManager;

        private void Awake()
        {
            audioManager = FindObjectOfType<Room5500AudioManager>();
        }

        public void PlayPopUp()
        {
            if (audioManager != null)
            {
                audioManager.PlayJackpotPopUp();
            }
        }
    }
}
