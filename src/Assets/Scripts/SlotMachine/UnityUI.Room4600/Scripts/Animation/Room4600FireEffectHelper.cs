/*
 * Shows a fire effect: Present activates the object and plays the ScatterFireFlow animator state,
 * and FinishPresent deactivates it. The Animator falls back to the one on this object.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Audio;
using ValbeTia.SlotMachine;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom4600
{
    public class Room4600FireEffectHelper : MonoBehaviour
    {
        [SerializeField] private Animator MyAnimator;

        void Awake()
        {
            if (MyAnimator == null)
            {
                MyAnimator = GetComponent<Animator>();
            }
        }

        public void Present()
        {
            gameObject.SetActive(true);
            MyAnimator.Play("ScatterFireFlow");
        }

        public void FinishPresent()
        {
            gameObject.SetActive(false);
        }
    }
}
