/*
 * Fills one bet-history row from a Baccarat_BetHistoryData record and lets the row expand to show
 * details. Show writes every text field, sums the per-bet payouts into a total, colours the
 * win/lose values, and fills the card slots with small card sprites from spriteController.
 * ExtendSelected can be reached by clicking the row itself or viewButton, and it toggles
 * extraContent and the row height. Baccarat_LobbyBetHistoryView creates these rows and feeds each
 * one its record.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace CybeTra.Lobby
{
    public class Baccarat_LobbyBetHistoryContentView : MonoBehaviour
    {
        //prefab
        [SerializeField] GameObject tableText;
        [SerializeField] GameObject tranIdText;
        [SerializeField] GameObject tranDateText;
        [SerializeField] GameObject validBetText;
        [SerializeField] GameObject winLoseText;
        [SerializeField] GameObject balanceText;
        [SerializeField] GameObject bankerBetText;
        [SerializeField] GameObject bankerPayoutText;
        [SerializeField] GameObject playerBetText;
        [SerializeField] GameObject playerPayoutText;
        [SerializeField] GameObject tieBetText;
        [SerializeField] GameObject tiePayoutText;
        [SerializeField] GameObject playerPairBetText;
        [SerializeField] GameObject playerPairPayoutBetText;
        [SerializeField] GameObject bankerPairBetText;
        [SerializeField] GameObject bankerPairPayoutText;
        [SerializeField] GameObject totalBetText;
        [SerializeField] GameObject totalPayoutText;
        [SerializeField] GameObject totalWinLoseText;

        [SerializeField] GameObject extraContent;
        [SerializeField] GameObject[] bankerCards;
        [SerializeField] GameObject[] playerCards;

        [SerializeField] GameObject viewButton;
        [SerializeField] SpriteController spriteController;

        /// <summary>
        /// Tracks whether the row is expanded. It starts false, so the first click expands the row,
        /// and ExtendSelected flips it on each click.
        /// </summary>
        bool extend = false;


        private void Awake()
        {
            // Both the whole row and viewButton call ExtendSelected, so clicking either one
            // toggles the same expanded state. Both objects need a Button component.
            gameObject.GetComponent<Button>().onClick.AddListener(ExtendSelected);
            viewButton.GetComponent<Button>().onClick.AddListener(ExtendSelected);
        }

        public void Show(int count, Baccarat_BetHistoryData historyData)
        {
            // When a table id is present it must be a numeric string, because int.Parse throws
            // otherwise. The number is zero-padded to two digits, so "7" becomes "TB07" and "12"
            // becomes "TB12". A null or empty id shows N/A.
            if (!string.IsNullOrEmpty(historyData.table))
            {
                int tableNumber = int.Parse(historyData.table);
                tableText.GetComponent<Text>().text = "TB" + tableNumber.ToString("00");
            }
            else
            {
                tableText.GetComponent<Text>().text = "N/A";
            }
            tranIdText.GetComponent<Text>().text = historyData.transId;
            tranDateText.GetComponent<Text>().text = historyData.date;
            // Every amount uses the same custom numeric format with digit-group separators, so all
            // columns read alike.
            validBetText.GetComponent<Text>().text = historyData.validBet.ToString($"####,###,###,#0.#0");
            winLoseText.GetComponent<Text>().text = historyData.winLose.ToString($"####,###,###,#0.#0");
            balanceText.GetComponent<Text>().text = historyData.balance.ToString($"####,###,###,#0.#0");
            bankerBetText.GetComponent<Text>().text = historyData.bankerBet.ToString($"####,###,###,#0.#0");
            bankerPayoutText.GetComponent<Text>().text = historyData.bankerPayout.ToString($"####,###,###,#0.#0");
            playerBetText.GetComponent<Text>().text = historyData.playerBet.ToString($"####,###,###,#0.#0");
            playerPayoutText.GetComponent<Text>().text = historyData.playerPayout.ToString($"####,###,###,#0.#0");
            tieBetText.GetComponent<Text>().text = historyData.tieBet.ToString($"####,###,###,#0.#0");
            tiePayoutText.GetComponent<Text>().text = historyData.tiePayout.ToString($"####,###,###,#0.#0");
            playerPairBetText.GetComponent<Text>().text = historyData.ppBet.ToString($"####,###,###,#0.#0");
            playerPairPayoutBetText.GetComponent<Text>().text = historyData.ppPayout.ToString($"####,###,###,#0.#0");
            bankerPairBetText.GetComponent<Text>().text = historyData.bpBet.ToString($"####,###,###,#0.#0");
            bankerPairPayoutText.GetComponent<Text>().text = historyData.bpPayout.ToString($"####,###,###,#0.#0");

            //Calculate Total
            totalBetText.GetComponent<Text>().text = historyData.validBet.ToString($"####,###,###,#0.#0");
            // Total payout is the sum of the five per-bet payouts. For example, bankerPayout 200
            // plus ppPayout 110, with the rest 0, gives 310. Total bet reuses validBet and total
            // win/lose reuses winLose; neither is summed from the parts.
            int total = historyData.bankerPayout + historyData.playerPayout + historyData.tiePayout + historyData.ppPayout + historyData.bpPayout;
            totalPayoutText.GetComponent<Text>().text = total.ToString($"####,###,###,#0.#0");
            totalWinLoseText.GetComponent<Text>().text = historyData.winLose.ToString($"####,###,###,#0.#0");

            // A negative result is shown in red, and zero or positive in white. The colour is set
            // in both branches, so a row that is filled again never keeps an earlier colour.
            if (historyData.winLose < 0)
            {
                winLoseText.GetComponent<Text>().color = Color.red;
            }
            else
            {
                winLoseText.GetComponent<Text>().color = Color.white;
            }

            if (historyData.winLose < 0)
            {
                totalWinLoseText.GetComponent<Text>().color = Color.red;
            }
            else
            {
                totalWinLoseText.GetComponent<Text>().color = Color.white;
            }


            List<string> banker = historyData.bankerCards;
            List<string> player = historyData.playerCards;

            // Every card slot is hidden first, so a hand with fewer cards than the last one shown
            // leaves no old cards visible. Both slot arrays must hold at least three entries.
            for (int i = 0; i < 3; i++)
            {
                bankerCards[i].SetActive(false);
                playerCards[i].SetActive(false);
            }

            // Only as many slots as the hand has cards are shown again, filled in order. The card
            // list must not hold more entries than the slot array.
            for (int i = 0; i < banker.Count; i++)
            {
                bankerCards[i].SetActive(true);
                bankerCards[i].GetComponent<Image>().sprite = spriteController.CheckSmallCardSprite(banker[i]);
            }

            for (int i = 0; i < player.Count; i++)
            {
                playerCards[i].SetActive(true);
                playerCards[i].GetComponent<Image>().sprite = spriteController.CheckSmallCardSprite(player[i]);
            }

        }

        /// <summary>
        /// Switches between collapsed and expanded. The width stays 1120 while the height moves
        /// between 45 and 290, and extraContent is visible only when expanded.
        /// </summary>
        void ExtendSelected()
        {
            if (extend)
            {
                extend = false;
                extraContent.SetActive(false);
                GetComponent<RectTransform>().sizeDelta = new Vector2(1120, 45);
            }
            else
            {
                extend = true;
                extraContent.SetActive(true);
                GetComponent<RectTransform>().sizeDelta = new Vector2(1120, 290);
            }

        }

    }
}
