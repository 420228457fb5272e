/*
 * Highlight for one scatter count. Its text shows the bet times MultiplyAmount whenever
 * Room4600CustomScatterPresenter raises OnBetAmountUpdatedEvent. Present turns on the highlight
 * and the Background2 Anim state only when the given scatter count equals NumberOfScatter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom4600
{
    public class Room4600ScatterHighlightHelper : MonoBehaviour
    {
        public int MultiplyAmount = 10;
        public int NumberOfScatter;
        [SerializeField] private GameObject m_HighLightGameObject;
        [SerializeField] private Animator m_HighlightAnimator;
        [SerializeField] private Text m_TextComponent;
        [SerializeField] private Animator Background2Reference;

        void Awake()
        {
            if (m_HighlightAnimator == null)
            {
                m_HighlightAnimator = GetComponentInChildren<Animator>();
            }

            if (m_TextComponent == null)
            {
                m_TextComponent = GetComponentInChildren<Text>();
            }

            Room4600CustomScatterPresenter.OnBetAmountUpdatedEvent += UpdateBetAmount;
        }

        /// <summary>
        /// A bet of 50 with MultiplyAmount 10 shows 500; nothing changes when the text component is
        /// missing.
        /// </summary>
        public void UpdateBetAmount(long Amount)
        {
            if (m_TextComponent == null || m_TextComponent.text == null) { return; }

            long TempAmount = Amount * MultiplyAmount;

            m_TextComponent.text = TempAmount.ToString();
        }

        public void Present(int _NumberOfScatter)
        {
            if (NumberOfScatter == _NumberOfScatter)
            {
                m_HighLightGameObject.SetActive(true);
                m_HighlightAnimator.Play(0);
                Background2Reference.Play("Anim");
            }
            else
            {
                // Any other count returns the background to Idle and hides the highlight.
                Background2Reference.Play("Idle");
                m_HighLightGameObject.SetActive(false);
            }
        }
    }
}
