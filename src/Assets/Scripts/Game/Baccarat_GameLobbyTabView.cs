/*
 * Drives one baccarat table tile in the lobby. InitTable fills the tile from a
 * Baccarat_LobbyTableData when it is created, and UpdateTable refreshes it from later data. Both
 * calls pass the round history to the score board view, which returns streak data used to pick the
 * streak caption. Both also set the shared timer fields that Update then counts down each frame
 * until the tile flips to its dealing state. Clicking the play button runs RequestJoinTable, which
 * uses the table id stored by InitTable and the full flag stored by the last Init or Update call.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using WelleNia.Localization;
using CybeTra.Sound;
using UnityEngine.SceneManagement;

namespace CybeTra.Game
{
    public class Baccarat_GameLobbyTabView : MonoBehaviour
    {
        #region Properties
        [SerializeField]
        private Text tableName;
        [SerializeField]
        private GameObject timerContent;
        [SerializeField]
        private Image timerBar;
        [SerializeField]
        private GameObject dealingSymbol;
        [SerializeField]
        private Text timerText;
        [SerializeField]
        private Slider timerSlider;
        [SerializeField]
        private GameObject turboObj;
        [SerializeField]
        private GameObject playerSymbol;
        [SerializeField]
        private Sprite[] playerSprite;
        [SerializeField]
        private GameObject playerText;
        [SerializeField]
        private GameObject tableStakeText;
        [SerializeField]
        private GameObject streakText;
        [SerializeField]
        private GameObject tableStatusText;
        [SerializeField]
        private GameObject playButton;
        [SerializeField]
        private Baccarat_GameLobbyTabScoreBoardView tabScoreBoardView;
        [SerializeField]
        private Baccarat_GameController gameController;
        /// <summary>
        /// Set by InitTable and UpdateTable only when the player count equals the maximum exactly;
        /// while true, RequestJoinTable does nothing.
        /// </summary>
        private bool fullTable = false;
        /// <summary>
        /// Table number taken in InitTable; UpdateTable does not change it, and GetTableId returns
        /// 0 until InitTable has run.
        /// </summary>
        private int tableId;
        /// <summary>
        /// Seconds left in the betting countdown; Update lowers it by the frame time while count is
        /// true.
        /// </summary>
        private float countDown;
        /// <summary>
        /// Full length of the round, used as the divisor for the timer bar fill, so the bar reads
        /// as the fraction of time remaining.
        /// </summary>
        private float countDownBase;
        /// <summary>
        /// Tells Update whether to keep ticking countDown; it is cleared when the countdown drops
        /// below zero or whenever a dealing state is shown.
        /// </summary>
        private bool count;
        /// <summary>
        /// Mirrors whether _tableType is 1 and is only used to toggle turboObj.
        /// </summary>
        private bool turbo;
        #endregion

        #region Function
        private void Awake()
        {
            // Registered once in Awake, so the play button's GameObject must carry a Button
            // component; each click calls RequestJoinTable.
            playButton.GetComponent<Button>().onClick.AddListener(RequestJoinTable);
        }

        private void Update()
        {
            if(count == true)
            {
                countDown -= Time.deltaTime;
                // The fill is the remaining fraction of the round, for example 12 seconds left of
                // 20 gives 0.6.
                timerBar.fillAmount = countDown / countDownBase;
                timerSlider.value = countDown;
                // The "#0" format rounds to whole seconds, so 12.6 shows as "13".
                timerText.text = countDown.ToString("#0");
                // The check is strictly below zero, so the switch happens on the first frame the
                // time goes negative; the text is then forced to "0" so the last shown value is
                // not negative.
                if (countDown < 0)
                {
                    count = false;
                    timerText.text = "0";
                    // This writes the child Text directly rather than through UILocalization, as
                    // InitTable and UpdateTable do.
                    tableStatusText.GetComponentInChildren<Text>().text = "DEALING...";
                    timerContent.SetActive(false);
                    dealingSymbol.SetActive(true);
                }
            }
        }

        public void InitTable(Baccarat_LobbyTableData tableData, int hotTableId)
        {
            tableId = tableData._tableNumber;
            // Pads to two digits: table 5 shows as "TB05", while table 123 stays "TB123".
            tableName.text = "TB" + tableId.ToString("00");
            playerText.GetComponent<Text>().text = tableData._playerSize.ToString();
            // On creation the second sprite marks the table matching hotTableId; UpdateTable later
            // chooses the sprite by occupancy instead.
            if(tableId == hotTableId)
            {
                playerSymbol.GetComponent<Image>().sprite = playerSprite[1];
            }
            else
            {
                playerSymbol.GetComponent<Image>().sprite = playerSprite[0];
            }
            // Only an exact match counts as full; a count above the maximum leaves the table
            // joinable.
            if (tableData._maxPlayer == tableData._playerSize)
            {
                fullTable = true;
            }
            else
                fullTable = false;
            // The stake range is both limits passed through AmtDisplayCalculation.CheckAmount and
            // joined with a dash.
            tableStakeText.GetComponent<Text>().text = AmtDisplayCalculation.CheckAmount(tableData._minBet) + " - " + AmtDisplayCalculation.CheckAmount(tableData._maxBet);

            //For Streak
            var tempStreakData = tabScoreBoardView.InsertScoreBoard(tableData.historyData);
            // The list returned by InsertScoreBoard has its first element compared against 4, and
            // its second element picks the caption: 0 gives Banker Streak, 1 Player Streak, 3 Ping
            // Pong, and 2 clears it. For example [5, 1] shows "Player Streak!", while [3, 0]
            // clears the caption.
            if (tempStreakData != null && tempStreakData.Count != 0)
            {
                if (tempStreakData[0] >= 4)
                {
                    if (tempStreakData[1] == 0)
                    {
                        streakText.GetComponent<UILocalization>().englishText = "Banker Streak!";
                        streakText.GetComponent<UILocalization>().chineseText = "长庄!";
                    }
                    else if (tempStreakData[1] == 1)
                    {
                        streakText.GetComponent<UILocalization>().englishText = "Player Streak!";
                        streakText.GetComponent<UILocalization>().chineseText = "长闲!";
                    }
                    else if (tempStreakData[1] == 2)
                    {
                        streakText.GetComponent<UILocalization>().englishText = "";
                        streakText.GetComponent<UILocalization>().chineseText = "";
                    }
                    else if (tempStreakData[1] == 3)
                    {
                        streakText.GetComponent<UILocalization>().englishText = "Ping Pong!";
                        streakText.GetComponent<UILocalization>().chineseText = "大路单跳!";
                    }
                }
                else
                {
                    streakText.GetComponent<UILocalization>().englishText = "";
                    streakText.GetComponent<UILocalization>().chineseText = "";
                }

            }
            else if (tempStreakData != null)
            {
                // Reached for an empty list; a null result leaves the previous caption untouched,
                // as does a second element outside 0 to 3.
                streakText.GetComponent<UILocalization>().englishText = "";
                streakText.GetComponent<UILocalization>().chineseText = "";
            }


            // Round id 1 is treated as the betting phase; any other id shows the dealing state
            // with the timer stopped.
            if (tableData._roundId == 1)
            {
                // A _roundTime of -1 is handled like a non-betting round; otherwise the countdown
                // resumes from the remaining _roundTime rather than from the full base.
                if(tableData._roundTime != -1)
                {
                    count = true;
                    countDown = tableData._roundTime;
                    tableStatusText.GetComponentInChildren<UILocalization>().englishText = "PLACING BET...";
                    tableStatusText.GetComponentInChildren<UILocalization>().chineseText = "下注时间...";
                    timerContent.SetActive(true);
                    dealingSymbol.SetActive(false);
                }
                else
                {
                    count = false;
                    countDown = 0f;
                    tableStatusText.GetComponentInChildren<UILocalization>().englishText = "DEALING...";
                    tableStatusText.GetComponentInChildren<UILocalization>().chineseText = "正在发牌...";
                    timerContent.SetActive(false);
                    dealingSymbol.SetActive(true);
                }

                
            }
            else
            {
                count = false;
                countDown = 0f;
                tableStatusText.GetComponentInChildren<UILocalization>().englishText = "DEALING...";
                tableStatusText.GetComponentInChildren<UILocalization>().chineseText = "正在发牌...";
                timerContent.SetActive(false);
                dealingSymbol.SetActive(true);
            }
            // The base is set after the branch, and the bar, slider and text are drawn once here.
            // This keeps the tile correct even when count stays false and Update never repaints
            // it.
            countDownBase = tableData._roundTimeBase;
            timerBar.fillAmount = countDown / countDownBase;
            timerSlider.value = countDown;
            timerText.text = countDown.ToString("#0");

            // A _tableType of 1 shows the turbo marker; every other value hides it.
            if (tableData._tableType == 1)
            {
                turbo = true;
            }
            else
            {
                turbo = false;
            }

            if(turbo == true)
            {
                turboObj.SetActive(true);
            }
            else
            {
                turboObj.SetActive(false);
            }
        }

        public void UpdateTable(Baccarat_LobbyTableData tableData)
        {
            playerText.GetComponent<Text>().text = tableData._playerSize.ToString();
            // This uses integer division: with _maxPlayer 7 the threshold is 3, so 4 or more
            // players switch to the second sprite.
            if(tableData._playerSize > tableData._maxPlayer/2)
            {
                playerSymbol.GetComponent<Image>().sprite = playerSprite[1];
            }
            else
            {
                playerSymbol.GetComponent<Image>().sprite = playerSprite[0];
            }
            if (tableData._maxPlayer == tableData._playerSize)
            {
                fullTable = true;
            }
            else
                fullTable = false;
            tableStakeText.GetComponent<Text>().text = AmtDisplayCalculation.CheckAmount(tableData._minBet) + " - " + AmtDisplayCalculation.CheckAmount(tableData._maxBet);

            //For Streak
            var tempStreakData = tabScoreBoardView.InsertScoreBoard(tableData.historyData);
            if (tempStreakData != null && tempStreakData.Count != 0)
            {
                if (tempStreakData[0] >= 4)
                {
                    if (tempStreakData[1] == 0)
                    {
                        streakText.GetComponent<UILocalization>().englishText = "Banker Streak!";
                        streakText.GetComponent<UILocalization>().chineseText = "长庄!";
                    }
                    else if (tempStreakData[1] == 1)
                    {
                        streakText.GetComponent<UILocalization>().englishText = "Player Streak!";
                        streakText.GetComponent<UILocalization>().chineseText = "长闲!";
                    }
                    else if (tempStreakData[1] == 2)
                    {
                        streakText.GetComponent<UILocalization>().englishText = "";
                        streakText.GetComponent<UILocalization>().chineseText = "";
                    }
                    else if (tempStreakData[1] == 3)
                    {
                        streakText.GetComponent<UILocalization>().englishText = "Ping Pong!";
                        streakText.GetComponent<UILocalization>().chineseText = "大路单跳!";
                    }
                }
                else
                {
                    streakText.GetComponent<UILocalization>().englishText = "";
                    streakText.GetComponent<UILocalization>().chineseText = "";
                }

            }
            else if (tempStreakData != null)
            {
                streakText.GetComponent<UILocalization>().englishText = "";
                streakText.GetComponent<UILocalization>().chineseText = "";
            }

            // Unlike InitTable, a betting round here restarts the countdown from the full
            // _roundTimeBase and does not read _roundTime or check for -1.
            if (tableData._roundId == 1)
            {
                count = true;
                countDown = tableData._roundTimeBase;
                tableStatusText.GetComponentInChildren<UILocalization>().englishText = "PLACING BET...";
                tableStatusText.GetComponentInChildren<UILocalization>().chineseText = "下注时间...";
                timerContent.SetActive(true);
                dealingSymbol.SetActive(false);
            }
            else
            {
                count = false;
                countDown = 0f;
                tableStatusText.GetComponentInChildren<UILocalization>().englishText = "DEALING...";
                tableStatusText.GetComponentInChildren<UILocalization>().chineseText = "正在发牌...";
                timerContent.SetActive(false);
                dealingSymbol.SetActive(true);
            }
            // This is the same repaint as in InitTable; a fresh betting round starts with the bar
            // full at 1.
            countDownBase = tableData._roundTimeBase;
            timerBar.fillAmount = countDown / countDownBase;
            timerSlider.value = countDown;
            timerText.text = countDown.ToString("#0");

            if (tableData._tableType == 1)
            {
                turbo = true;
            }
            else
            {
                turbo = false;
            }

            if (turbo == true)
            {
                turboObj.SetActive(true);
            }
            else
            {
                turboObj.SetActive(false);
            }
        }

        /// <summary>
        /// Ignored while the table is full. Otherwise it plays the click sound on the first
        /// Baccarat_SfxController found, asks the controller to join this tableId, then loads the
        /// game scene by name.
        /// </summary>
        public void RequestJoinTable()
        {
            if (fullTable == true)
            {
                return;
            }
            GameObject.FindObjectOfType<Baccarat_SfxController>().PlayBtn();
            gameController.OnRequestJoinTable(tableId);
            // LoadScene in its default single mode replaces the loaded scenes, so the join request
            // is issued before it.
            SceneManager.LoadScene("SM_TB_Baccarat_Game");
        }

        public int GetTableId()
        {
            return tableId;
        }
        #endregion
    }
}
