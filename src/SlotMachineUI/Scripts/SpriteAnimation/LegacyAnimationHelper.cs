/*
 * Wraps a legacy Animation component so that clips can be played and stopped by name, and a clip
 * can be swapped in under its own name.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
	public class LegacyAnimationHelper : MonoBehaviour
	{
        [SerializeField]
        private Animation animationComponent;

        public void Play(string key)
        {
            animationComponent.Play(key);
        }

        public void Stop()
        {
            animationComponent.Stop();
        }
        public void SubstitudeClip(AnimationClip clip)
        {
            // Removing the clip first lets the new clip replace an existing one that has the same
            // name.
            animationComponent.RemoveClip(clip.name);
            animationComponent.AddClip(clip, clip.name);
        }
    }
}
