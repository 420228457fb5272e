/*
 * Forwards requests to play and stop audio to a SlotMachineAudioController. When a mutator is
 * available, each key first passes through an AudioClipKeyMutator. Setup must run before use: it
 * stores the controller and picks the mutator. It prefers a scene mutator whose MutatorKey equals
 * mutatorKey and falls back to the one assigned in the Inspector. Calls made before Setup do
 * nothing.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Audio;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class AudioControllerBridge : MonoBehaviour
    {
        private SlotMachineAudioController audioController;
        [SerializeField]
        private string mutatorKey;
        [SerializeField]
        private AudioClipKeyMutator fallbackMutator;

        private AudioClipKeyMutator mutator;

        public void Setup(SlotMachineAudioController audioController)
        {
            this.audioController = audioController;

            if (mutatorKey != null && mutatorKey != "")
            {
                // Searches the scene's active mutators and takes the first match in the returned
                // array. The fallback is skipped so that a matching scene mutator is preferred
                // over it.
                AudioClipKeyMutator[] allMutators = FindObjectsOfType<AudioClipKeyMutator>();
                for (int i = 0; i < allMutators.Length; i++)
                {
                    if (allMutators[i] != fallbackMutator && allMutators[i].MutatorKey == mutatorKey)
                    {
                        mutator = allMutators[i];
                        break;
                    }
                }
            }

            if (mutator == null)
            {
                mutator = fallbackMutator;
            }

            if (mutator != null)
            {
                // The chosen mutator receives the controller's FormatSplitSeperator before it
                // resolves any keys.
                mutator.Setup(audioController.FormatSplitSeperator);
            }
        }

        public void PlayAudio(string format)
        {
            if (mutator != null)
            {
                format = mutator.ResolveKey(format);
            }
            if (audioController != null)
            {
                audioController.PlayAudio(format);
            }
        }

        public void StopAudio(string key)
        {
            if (mutator != null)
            {
                // Stop passes its key through the same mutator as play, so the rewritten key
                // matches the one used to start the clip.
                key = mutator.ResolveKey(key);
            }
            if (audioController != null)
            {
                audioController.StopAudio(key);
            }
        }
    }
}
