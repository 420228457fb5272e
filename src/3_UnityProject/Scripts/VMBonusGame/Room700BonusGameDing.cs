/*
 * Plays the assigned ding clip whenever any 2D collider enters this object's trigger.
 */
using UnityEngine;
namespace ValbeTia.SlotMachine.Game
{
    public class Room700BonusGameDing : MonoBehaviour
    {
        [Header("SoundEffect")]
        public AudioClip dingSoundClip;
        private void OnTriggerEnter2D(Collider2D other)
        {
            // The entering collider is not checked.
            SoundManager.PlaySFX(dingSoundClip);
        }
    }
}
