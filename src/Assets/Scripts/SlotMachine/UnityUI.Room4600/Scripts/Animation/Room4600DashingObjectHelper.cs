/*
 * Plays a one-shot dash animation for the custom scatter presenter. It tells the presenter when
 * the animation is done, then deactivates itself. References not set in the inspector are looked
 * up in children or in the scene during Awake.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom4600
{
    public class Room4600DashingObjectHelper : MonoBehaviour
    {
        [SerializeField] private Image m_DashingFadingBackground;
        [SerializeField] private Animator m_DashingAnimator;

        [SerializeField] private Room4600CustomScatterPresenter m_Presenter;

        void Awake()
        {
            if (m_DashingAnimator == null)
            {
                m_DashingAnimator = GetComponentInChildren<Animator>();
            }

            if (m_DashingFadingBackground == null)
            {
                m_DashingFadingBackground = GetComponentInChildren<Image>();
            }

            if (m_Presenter == null)
            {
                m_Presenter = FindObjectOfType<Room4600CustomScatterPresenter>();
            }
        }

        public void Present()
        {
            gameObject.SetActive(true);
            // Play(0) starts the state with hash 0 on the base layer.
            m_DashingAnimator.Play(0);

            // The completion delay is the length of the current clip on layer 0 plus 1.5 seconds.
            // This reads clip index 0, so the layer must have a clip playing.
            Invoke("FinishPresenting", m_DashingAnimator.GetCurrentAnimatorClipInfo(0)[0].clip.length + 1.5f);
        }

        public void FinishPresenting()
        {
            m_Presenter.NotifyComplete();
            gameObject.SetActive(false);
        }
    }
}
