/*
 * Plays a bet-step sound whenever the bet increase or decrease button is clicked. The play bar's
 * bet index events keep a cached index, and each click asks the sibling AudioAgent for the clip
 * keyed by that index plus or minus one.
 */
using UnityEngine;
using UnityEngine.UI;

using ValbeTia.SlotMachine.UnityUI.PlayBar;

namespace ValbeTia.SlotMachine.UnityUI.Audio
{
    [RequireComponent(typeof(AudioAgent))]
    public class DynamicBetAmountAudioController : MonoBehaviour
    {
        [SerializeField]
        private NormalPlayBarInterface playBar;

        [SerializeField]
        private Button increaseBetButton;
        [SerializeField]
        private Button decreaseBetButton;

        /// <summary>
        /// Last index reported by the play bar; it stays 0 until the first update arrives.
        /// </summary>
        private int currentBetAmountIndex;

        private AudioAgent agent;

        /// <summary>
        /// Looks up the required AudioAgent on first use and caches it.
        /// </summary>
        private AudioAgent Agent {
            get {
                if (agent == null)
                    agent = GetComponent<AudioAgent>();
                return agent;
            }
        }

        private void Awake()
        {
            playBar.BetAmountHandleComponent.onBetAmountIndexUpdated.AddListener(OnBetAmountIndexUpdated);
            increaseBetButton.onClick.AddListener(FireIncreaseAudio);
            decreaseBetButton.onClick.AddListener(FireDecreaseAudio);
        }

        private void OnBetAmountIndexUpdated(int index)
        {
            currentBetAmountIndex = index;
        }

        private void FireIncreaseAudio()
        {
            FireAudio(currentBetAmountIndex + 1);
        }

        private void FireDecreaseAudio()
        {
            // With a cached index of 3, increase plays key "4" and decrease plays "2"; no bounds
            // are applied, so decreasing from 0 plays "-1".
            FireAudio(currentBetAmountIndex - 1);
        }

        private void FireAudio(int targetIndex)
        {
            Agent.PlayAudio(targetIndex.ToString());
        }
    }
}
