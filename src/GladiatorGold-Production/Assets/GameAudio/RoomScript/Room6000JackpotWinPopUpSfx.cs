using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class Room6000JackpotWinPopUpSfx : MonoBehaviour
    {
        Room6000AudioManager audioManager;

        // Start is called before the first frame update
        void Start()
        {
            audioManager = FindObjectOfType<Room6000AudioManager>();
        }

        public void PlayPopUp()
        {
            audioManager.PlayJackpotPopUp();
        }
    }
}
