using System.Collections;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The retrigger effect of a room's free spins: shows its animation object for the animation's time
    /// while the extra free spins are added, and hides it when they go on.
    /// </summary>
    public class SM_PukeAnimationManager : MonoBehaviour
    {
        public GameObject pukeAnimation;
        public float animationTime = 2f;

        public IEnumerator PlayPukeAnimation()
        {
            if (pukeAnimation != null)
                pukeAnimation.SetActive(true);
            yield return new WaitForSeconds(animationTime);
        }

        public void StopPukeAnimation()
        {
            if (pukeAnimation != null)
                pukeAnimation.SetActive(false);
        }
    }
}
