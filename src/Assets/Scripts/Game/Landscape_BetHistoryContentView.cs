/*
 * Fills one row of the landscape bet history list from a Baccarat_BetHistoryData and lets the row
 * expand to show per-bet details. Show writes the table label, transaction fields, bet and payout
 * amounts, totals, and the small card sprites from spriteController. The row itself and its view
 * button both toggle between collapsed and expanded heights through ExtendSelected, sharing the
 * extend flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_BetHistoryContentView : MonoBehaviour
    {
        #region Properties
        [SerializeField]
        private GameObject tableText;
        [SerializeField]
        private GameObject tranIdText;
        [SerializeField]
        private GameObject tranDateText;
        [SerializeField]
        private GameObject validBetText;
        [SerializeField]
        private GameObject winLoseText;
        [SerializeField]
        private GameObject balanceText;
        [SerializeField]
        private GameObject bankerBetText;
        [SerializeField]
        private GameObject bankerPayoutText;
        [SerializeField]
        private GameObject playerBetText;
        [SerializeField]
        private GameObject playerPayoutText;
        [SerializeField]
        private GameObject tieBetText;
        [SerializeField]
        private GameObject tiePayoutText;
        [SerializeField]
        private GameObject playerPairBetText;
        [SerializeField]
        private GameObject playerPairPayoutBetText;
        [SerializeField]
        private GameObject bankerPairBetText;
        [SerializeField]
        private GameObject bankerPairPayoutText;
        [SerializeField]
        private GameObject totalBetText;
        [SerializeField]
        private GameObject totalPayoutText;
        [SerializeField]
        private GameObject totalWinLoseText;
        [SerializeField]
        private GameObject extraContent;
        [SerializeField]
        private GameObject[] bankerCards;
        [SerializeField]
        private GameObject[] playerCards;
        [SerializeField]
        private GameObject viewButton;
        [SerializeField]
        private SpriteController spriteController;
        /// <summary>
        /// Starts false, so the first click expands the row.
        /// </summary>
        private bool extend = false;
        #endregion

        #region Function
        private void Awake()
        {
            // The row's own Button and viewButton both call ExtendSelected, so either click flips
            // the same state.
            base.gameObject.GetComponent<Button>().onClick.AddListener(ExtendSelected);
            viewButton.GetComponent<Button>().onClick.AddListener(ExtendSelected);
        }

        public void Show(int count, Baccarat_BetHistoryData historyData)
        {
            int number=0;
            // An empty or null table string shows "N/A". Otherwise int.Parse needs a plain integer
            // and throws FormatException on anything else; for example "7" becomes "TB07".
            if(!string.IsNullOrEmpty(historyData.table))
            {
                number = int.Parse(historyData.table);
                tableText.GetComponent<Text>().text = "TB" + number.ToString("00");
            }
            else
            {
                tableText.GetComponent<Text>().text = "N/A";
            }
            tranIdText.GetComponent<Text>().text = historyData.transId;
            tranDateText.GetComponent<Text>().text = historyData.date;
            // The commas in this custom format turn on thousands grouping with the current
            // culture's separator, so 1234567 shows as "1,234,567", 0 as "0" and -1500 as
            // "-1,500".
            validBetText.GetComponent<Text>().text = historyData.validBet.ToString("####,###,###,#0");
            winLoseText.GetComponent<Text>().text = historyData.winLose.ToString("####,###,###,#0");
            balanceText.GetComponent<Text>().text = historyData.balance.ToString("####,###,###,#0");
            bankerBetText.GetComponent<Text>().text = historyData.bankerBet.ToString("####,###,###,#0");
            bankerPayoutText.GetComponent<Text>().text = historyData.bankerPayout.ToString("####,###,###,#0");
            playerBetText.GetComponent<Text>().text = historyData.playerBet.ToString("####,###,###,#0");
            playerPayoutText.GetComponent<Text>().text = historyData.playerPayout.ToString("####,###,###,#0");
            tieBetText.GetComponent<Text>().text = historyData.tieBet.ToString("####,###,###,#0");
            tiePayoutText.GetComponent<Text>().text = historyData.tiePayout.ToString("####,###,###,#0");
            playerPairBetText.GetComponent<Text>().text = historyData.ppBet.ToString("####,###,###,#0");
            playerPairPayoutBetText.GetComponent<Text>().text = historyData.ppPayout.ToString("####,###,###,#0");
            bankerPairBetText.GetComponent<Text>().text = historyData.bpBet.ToString("####,###,###,#0");
            bankerPairPayoutText.GetComponent<Text>().text = historyData.bpPayout.ToString("####,###,###,#0");
            // The total bet reuses validBet, and the total win/lose below reuses winLose.
            totalBetText.GetComponent<Text>().text = historyData.validBet.ToString("####,###,###,#0");
            // The total payout is the sum of the five payout fields; for example, a banker payout
            // of 200 with the rest at 0 gives 200.
            int totalPayout = historyData.bankerPayout + historyData.playerPayout + historyData.tiePayout + historyData.ppPayout + historyData.bpPayout;
            totalPayoutText.GetComponent<Text>().text = totalPayout.ToString("####,###,###,#0");
            totalWinLoseText.GetComponent<Text>().text = historyData.winLose.ToString("####,###,###,#0");

            // Zero counts as not a loss and is drawn white, like any positive result.
            if(historyData.winLose < 0)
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

            List<string> tempBankerCard = historyData.bankerCards;
            List<string> tempPlayerCard = historyData.playerCards;
            // All three card slots on each side are hidden first, so a hand with fewer cards
            // leaves the remaining slots hidden; both arrays need at least three entries.
            for (int j = 0; j < 3; j++)
            {
                bankerCards[j].SetActive(false);
                playerCards[j].SetActive(false);
            }

            // Each card string fills the slot with the same index, so neither list may be null or
            // hold more cards than its slot array has entries.
            for (int i = 0; i < tempBankerCard.Count; i++)
            {
                bankerCards[i].SetActive(true);
                bankerCards[i].GetComponent<Image>().sprite = spriteController.CheckSmallCardSprite(tempBankerCard[i]);
            }
            for (int i = 0; i < tempPlayerCard.Count; i++)
            {
                playerCards[i].SetActive(true);
                playerCards[i].GetComponent<Image>().sprite = spriteController.CheckSmallCardSprite(tempPlayerCard[i]);
            }
        }



        /// <summary>
        /// Toggles between a collapsed height of 45 and an expanded height of 290 at a fixed width
        /// of 1120, showing extraContent only when expanded.
        /// </summary>
        private void ExtendSelected()
        {
            if(extend == true)
            {
                extend = false;
                extraContent.SetActive(false);
                base.GetComponent<RectTransform>().sizeDelta = new Vector2(1120f, 45f);
            }
            else
            {
                extend = true;
                extraContent.SetActive(true);
                base.GetComponent<RectTransform>().sizeDelta = new Vector2(1120f, 290f);
            }
        }
        #endregion
    }
}
