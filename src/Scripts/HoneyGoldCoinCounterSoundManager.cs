/*
 * Plays slot audio only while the latest spin result has a win ratio below 1. OnRetrieveSponResult
 * stores that ratio, and PlayAudio checks it before passing the clip name on.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Audio;

namespace BriveMex.SlotMachine.UnityUI.Audio
{
    public class HoneyGoldCoinCounterSoundManager : MonoBehaviour
    {
        public SlotMachineAudioController AudioController;

        /// <summary>
        /// Starts at -1, so sounds play before any result arrives.
        /// </summary>
        public float CurrentWinRatio = -1;

        private void Awake()
        {
            if (AudioController == null)
                AudioController = FindObjectOfType<SlotMachineAudioController>();
        }

        /// <summary>
        /// Stores the win ratio of the retrieved spin result.
        /// </summary>
        public void OnRetrieveSponResult(object[] SlotDataControllerRef)
        {
            // The first element must be a SlotDataController, or the cast throws.
            CurrentWinRatio = ((SlotDataController)SlotDataControllerRef[0]).WinRatio;
        }

        public void PlayAudio(string AudioToPlay)
        {
            // With a ratio of 1.5 the sound is skipped; with 0.5 it plays.
            if (CurrentWinRatio >= 1f)
                return;
            AudioController.PlayAudio(AudioToPlay);

        }
    }
}
