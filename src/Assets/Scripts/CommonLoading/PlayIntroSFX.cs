/*
 * Finds the scene's GameAudioManager in Awake and, on request, plays its first environment
 * voice-over as a sound effect.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine {
    public class PlayIntroSFX : MonoBehaviour
    {
        private ValbeTia.SlotMachine.Sound.GameAudioManager audioManager;
        void Awake()
        {
            audioManager = FindObjectOfType<ValbeTia.SlotMachine.Sound.GameAudioManager>();
        }

        public void PlayIntroSfx()
        {
            // Needs Awake to have found a manager and at least one voice-over clip.
            audioManager.PlaySfx(audioManager.clip.environmentVoiceOvers[0], null);
        }
    }
}
