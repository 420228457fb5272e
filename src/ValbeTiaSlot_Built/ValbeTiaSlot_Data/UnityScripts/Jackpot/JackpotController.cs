/*
 * Keeps one shared JackpotData object and pushes it to a jackpot panel and a top bar. Setup must
 * run first, because SetMaxBet and ApplyData use the data object without checking it for null.
 * ApplyData stores the per-category values and refreshes both views. Bet changes later refresh
 * only the top bar, and only once type data exists.
 */
using DrataVik.Slot;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Jackpot
{
    public class JackpotController : MonoBehaviour
    {
        [SerializeField]
        private JackpotPanelController panelController;
        [SerializeField]
        private JackPotTopBarController topBarController;

        private JackpotData jackpotData;

        /// <summary>
        /// Overwrites the serialized view references with the arguments, even when they are null.
        /// It returns the same instance the controller keeps, so changes the caller makes to it are
        /// seen here. The panel starts hidden.
        /// </summary>
        public JackpotData Setup(JackpotPanelController panelController, JackPotTopBarController topBarController, long maxAvailableBet, long totalBet)
        {
            this.panelController = panelController;
            this.topBarController = topBarController;
            jackpotData = new JackpotData();
            jackpotData.maxBetAmount = maxAvailableBet;
            jackpotData.currentBetAmount = totalBet;
            if (panelController != null)
            {
                panelController.gameObject.SetActive(false);
            }
            return jackpotData;
        }

        public void SetSlotId(string slotId)
        {
            if (topBarController != null)
            {
                topBarController.SetupIconSprite(slotId);
            }
        }

        public void ApplyIconSprite(Sprite sprite)
        {
            if (topBarController != null)
            {
                topBarController.SetupIconSprite(sprite);
            }
        }

        public void SetMaxBet(long amount)
        {
            jackpotData.maxBetAmount = amount;
        }

        /// <summary>
        /// Expects the panel to be assigned; unlike the top-bar methods, this calls it without a
        /// null check.
        /// </summary>
        public void ApplyData(JackpotData.TypeData[] datas)
        {
            jackpotData.typeDatas = datas;
            panelController.SetJackpotData(jackpotData);
            UpdateTopBarControllerValue();
        }

        /// <summary>
        /// parameters[0] must hold a boxed long, because unboxing a boxed int here throws
        /// InvalidCastException. Before Setup this does nothing. Until ApplyData has set typeDatas,
        /// it only records the bet.
        /// </summary>
        public void BetAmountUpdated(object[] parameters)
        {
            if (jackpotData != null) {
                jackpotData.currentBetAmount = (long)parameters[0];
                if (jackpotData.typeDatas != null)
                {
                    UpdateTopBarControllerValue();
                }
            }
        }

        public void ToggleJackpotPanel()
        {
            panelController.TogglePanel();
        }

        public void AttempHidePanel()
        {
            panelController.AttempHide();
        }

        public void SetTopBarInteractable(bool interactable)
        {
            if (topBarController == null)
                return;
            topBarController.SetIconInteractable(interactable);
        }

        public void SetTopBarActive(bool active)
        {
            if (topBarController == null)
                return;
            topBarController.gameObject.SetActive(active);
        }

        /// <summary>
        /// Passes the whole shared object, so the top bar reads the current bet and the type values
        /// from it.
        /// </summary>
        private void UpdateTopBarControllerValue()
        {
            topBarController.UpdateJackpotData(jackpotData);
        }
    }
}
