/*
 * Scene helper that finds the room 5800 audio manager on Awake and forwards PlayPopUp to its
 * jackpot pop-up sound.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room5800JackpotWinPopUpSfx : MonoBehaviour
    {
        Room5800AudioManager audioManager;

        void Awake()
        {
            audioManager = FindObjectOfType<Room5800AudioManager>();
        }

        public void PlayPopUp()
        {
            audioManager.PlayJackpotPopUp();
        }
    }
}
