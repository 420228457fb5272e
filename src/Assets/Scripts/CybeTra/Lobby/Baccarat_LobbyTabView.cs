/*
 * A lobby tile for one baccarat table. InitTable fills the tile from table data, UpdateTable
 * refreshes it as new data arrives, and Update runs the betting countdown each frame. Both fill
 * methods write the shared fields for full state, countdown and turbo; the countdown runs only
 * while `count` is true. When the countdown drops below zero, the tile switches itself to the
 * dealing state. The play button and RandomRequestJoinTable pass the stored table id to the main
 * view unless the table is full, so InitTable must run first to set tableId.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

using CybeTra.Sound;
using WelleNia.Localization;

namespace CybeTra.Lobby{
    /// <summary>
    /// One lobby tile; its serialized references must be assigned in the Inspector, since nothing
    /// here checks them for null.
    /// </summary>
    public class Baccarat_LobbyTabView : MonoBehaviour {

        [SerializeField]private Text tableName;
        [SerializeField]private GameObject tableBase;
        /// <summary>
        /// Indexed by the tableCount passed to InitTable, as is tableRoadmapSprite, so each needs
        /// more entries than the highest tableCount used.
        /// </summary>
        [SerializeField]private Sprite[] tableSprite;
        [SerializeField]private GameObject tableRoadmapBase;
        [SerializeField]private Sprite[] tableRoadmapSprite;
        [SerializeField]private Image timerBar;
        [SerializeField]private GameObject dealingSymbol;
        [SerializeField]private Text timerText;
        [SerializeField]private Slider timerSlider;
        [SerializeField]private GameObject turboObj;
        [SerializeField]private GameObject playerSymbol;
        /// <summary>
        /// Index 0 is the normal player icon and index 1 the hot-table icon.
        /// </summary>
        [SerializeField]private Sprite[] playerSprite;
        [SerializeField]private GameObject playerText;
        [SerializeField]private GameObject tableStakeText;
        [SerializeField]private GameObject streakText;
        [SerializeField]private GameObject tableStatusText;
        [SerializeField]private GameObject playButton;
        /// <summary>
        /// Draws the history and returns streak data that picks the streak label.
        /// </summary>
        [SerializeField]private Baccarat_LobbyTabScoreBoardView tabScoreBoardView;
        [SerializeField]private Baccarat_LobbyMainView mainView;

        /// <summary>
        /// True only when the player count exactly equals the maximum; while true, both join
        /// methods do nothing.
        /// </summary>
        private bool fullTable;
        private int tableId;
        /// <summary>
        /// Seconds left in the betting phase; countDownBase is the full phase length and is the
        /// divisor for the bar fill.
        /// </summary>
        private float countDown;
        private float countDownBase;
        /// <summary>
        /// Gates the per-frame countdown in Update.
        /// </summary>
        private bool count;
        private bool turbo;

        // Use this for initialization
        void Awake () {
            // Registered once per component, so each click calls RequestJoinTable exactly once.
            playButton.GetComponent<Button>().onClick.AddListener(RequestJoinTable);
        }
        
        void Update(){
            if(count){
                countDown -= Time.deltaTime;
                // Fill is the remaining fraction, e.g. base 20 and 5 seconds left gives 0.25.
                timerBar.fillAmount = countDown/countDownBase;
                timerSlider.value = countDown;
                // The "#0" format rounds to a whole number, e.g. 4.6 shows as "5".
                timerText.text = countDown.ToString("#0");
                // Once below zero the countdown stops for good, the label is forced to "0", and
                // the tile shows the dealing state until new data arrives.
                if(countDown < 0){
                    count = false;
                    timerText.text = "0";
                    // Status text is set through the UILocalization fields, which carry both
                    // languages, rather than by writing the Text directly.
                    tableStatusText.GetComponentInChildren<UILocalization>().englishText = "DEALING...";
                    tableStatusText.GetComponentInChildren<UILocalization>().chineseText = "正在发牌...";
                    timerSlider.gameObject.SetActive(false);
                    timerText.gameObject.SetActive(false);
                    dealingSymbol.SetActive(true);
                }
            }
        }
        /// <summary>
        /// Sets the fields that UpdateTable does not touch: table id, name and the sprites chosen
        /// by tableCount. It then applies the same player, stake, streak, timer and turbo logic.
        /// </summary>
        public void InitTable(Baccarat_LobbyTableData tableData, int hotTableId, int tableCount){
            tableId = tableData._tableNumber;
            // Pads to two digits, e.g. table 7 shows as "TB07" and table 123 as "TB123".
            tableName.text = "TB" + tableId.ToString("00");
            playerText.GetComponent<Text>().text = tableData._playerSize.ToString();
            tableBase.GetComponent<Image>().sprite = tableSprite[tableCount];
            tableRoadmapBase.GetComponent<Image>().sprite = tableRoadmapSprite[tableCount]; 

            //標記熱門桌
            if(tableId == hotTableId){
                playerSymbol.GetComponent<Image>().sprite = playerSprite[1];
            }else{
                playerSymbol.GetComponent<Image>().sprite = playerSprite[0];
            }

            if(tableData._maxPlayer == tableData._playerSize){
                fullTable = true;
            }else{
                fullTable = false;
            }

            //台桌限額
            tableStakeText.GetComponent<Text>().text = AmtDisplayCalculation.CheckAmount(tableData._minBet) + " - " + AmtDisplayCalculation.CheckAmount(tableData._maxBet);

            // 長路
            List<int> streakTypeAndStreakData = tabScoreBoardView.InsertScoreBoard(tableData.historyData);
            if(streakTypeAndStreakData != null){
                if(streakTypeAndStreakData.Count > 0){
                    // A label appears only for streaks of 4 or more; shorter ones clear it.
                    if(streakTypeAndStreakData[0] >= 4){
                        if(streakTypeAndStreakData[1] == 0){
                            streakText.GetComponent<UILocalization>().englishText = "Banker Streak!";
                            streakText.GetComponent<UILocalization>().chineseText = "长庄!";
                        }else if(streakTypeAndStreakData[1] == 1){
                            streakText.GetComponent<UILocalization>().englishText = "Player Streak!";
                            streakText.GetComponent<UILocalization>().chineseText = "长闲!";
                        }else if(streakTypeAndStreakData[1] == 2){
                            streakText.GetComponent<UILocalization>().englishText = "";
                            streakText.GetComponent<UILocalization>().chineseText = "";
                        }else if(streakTypeAndStreakData[1] == 3){
                            streakText.GetComponent<UILocalization>().englishText = "Ping Pong!";
                            streakText.GetComponent<UILocalization>().chineseText = "大路单跳!";
                        }
                    }else{
                        streakText.GetComponent<UILocalization>().englishText = "";
                        streakText.GetComponent<UILocalization>().chineseText = "";
                    }
                }else{
                    streakText.GetComponent<UILocalization>().englishText = "";
                    streakText.GetComponent<UILocalization>().chineseText = "";
                }
            }

            //如果第一局才進來的話判斷是否在下注中
            if(tableData._roundId == 1){
                //下注開始
                if(tableData._roundTime != -1){
                    count = true;
                    countDown = tableData._roundTime;
                    tableStatusText.GetComponentInChildren<UILocalization>().englishText = "PLACING BET...";
                    tableStatusText.GetComponentInChildren<UILocalization>().chineseText = "下注时间...";
                    timerSlider.gameObject.SetActive(true);
                    timerText.gameObject.SetActive(true);
                    dealingSymbol.SetActive(false);
                }
                //Yet to start
                else{
                    count = false;
                    countDown = 0f;
                    tableStatusText.GetComponentInChildren<UILocalization>().englishText = "DEALING...";
                    tableStatusText.GetComponentInChildren<UILocalization>().chineseText = "正在发牌...";
                    timerSlider.gameObject.SetActive(false);
                    timerText.gameObject.SetActive(false);
                    dealingSymbol.SetActive(true);
                }
            }else{
                //尚未開始
                count = false;
                countDown = 0f;
                tableStatusText.GetComponentInChildren<UILocalization>().englishText = "DEALING...";
                tableStatusText.GetComponentInChildren<UILocalization>().chineseText = "正在发牌...";
                timerSlider.gameObject.SetActive(false);
                timerText.gameObject.SetActive(false);
                dealingSymbol.SetActive(true);
            }

            // The base is set after the branch so the bar and slider use the new length. In the
            // dealing state countDown is 0, giving an empty bar and a "0" label.
            countDownBase = tableData._roundTimeBase;
            timerSlider.maxValue = countDownBase;
            timerBar.fillAmount = countDown/countDownBase;
            timerSlider.value = countDown;
            timerText.text = countDown.ToString("#0");

            //極速桌開啟
            turbo = tableData._tableType == 1;
            if(turbo){
                turboObj.SetActive(true);
            }
            else{
                turboObj.SetActive(false);
            }

            
        }
        /// <summary>
        /// Refreshes the tile from new data but keeps the tableId set by InitTable, which the
        /// hot-table check compares against. Unlike InitTable, round 1 always restarts the
        /// countdown from the full base time.
        /// </summary>
        public void UpdateTable(Baccarat_LobbyTableData tableData, int hotTableId){
            playerText.GetComponent<Text>().text = tableData._playerSize.ToString();

            //標記熱門桌
            if(tableId == hotTableId){
                playerSymbol.GetComponent<Image>().sprite = playerSprite[1];
            }else{
                playerSymbol.GetComponent<Image>().sprite = playerSprite[0];
            }

            if(tableData._maxPlayer == tableData._playerSize){
                fullTable = true;
            }else{
                fullTable = false;
            }

            //台桌限額
            tableStakeText.GetComponent<Text>().text = AmtDisplayCalculation.CheckAmount(tableData._minBet) + " - " + AmtDisplayCalculation.CheckAmount(tableData._maxBet);
            
            // 長路
            List<int> streakTypeAndStreakData = tabScoreBoardView.InsertScoreBoard(tableData.historyData);
            if(streakTypeAndStreakData != null){
                if(streakTypeAndStreakData.Count > 0){
                    if(streakTypeAndStreakData[0] >= 4){
                        if(streakTypeAndStreakData[1] == 0){
                            streakText.GetComponent<UILocalization>().englishText = "Banker Streak!";
                            streakText.GetComponent<UILocalization>().chineseText = "长庄!";
                        }else if(streakTypeAndStreakData[1] == 1){
                            streakText.GetComponent<UILocalization>().englishText = "Player Streak!";
                            streakText.GetComponent<UILocalization>().chineseText = "长闲!";
                        }else if(streakTypeAndStreakData[1] == 2){
                            streakText.GetComponent<UILocalization>().englishText = "";
                            streakText.GetComponent<UILocalization>().chineseText = "";
                        }else if(streakTypeAndStreakData[1] == 3){
                            streakText.GetComponent<UILocalization>().englishText = "Ping Pong!";
                            streakText.GetComponent<UILocalization>().chineseText = "大路单跳!";
                        }
                    }else{
                        streakText.GetComponent<UILocalization>().englishText = "";
                        streakText.GetComponent<UILocalization>().chineseText = "";
                    }
                }else{
                    streakText.GetComponent<UILocalization>().englishText = "";
                    streakText.GetComponent<UILocalization>().chineseText = "";
                }
            }

            //下注開始
            if(tableData._roundId == 1){
                count = true;
                // Starting from the base length makes the bar begin full, e.g. base 15 gives fill
                // 1 and label "15".
                countDown = tableData._roundTimeBase;
                tableStatusText.GetComponentInChildren<UILocalization>().englishText = "PLACING BET...";
                tableStatusText.GetComponentInChildren<UILocalization>().chineseText = "下注时间...";
                timerSlider.gameObject.SetActive(true);
                timerText.gameObject.SetActive(true);
                dealingSymbol.SetActive(false);
            }
            //發牌中
            else{
                count = false;
                countDown = 0f;
                tableStatusText.GetComponentInChildren<UILocalization>().englishText = "DEALING...";
                tableStatusText.GetComponentInChildren<UILocalization>().chineseText = "正在发牌...";
                timerSlider.gameObject.SetActive(false);
                timerText.gameObject.SetActive(false);
                dealingSymbol.SetActive(true);
            }

            // As in InitTable, the base is applied after the branch so the ratio and slider range
            // match the new round.
            countDownBase = tableData._roundTimeBase;
            timerSlider.maxValue = countDownBase;
            timerBar.fillAmount = countDown/countDownBase;
            timerSlider.value = countDown;
            timerText.text = countDown.ToString("#0");

            //極速桌開啟
            turbo = tableData._tableType == 1;
            if(turbo){
                turboObj.SetActive(true);
            }
            else{
                turboObj.SetActive(false);
            }
        }
        /// <summary>
        /// A full table ignores the click silently. Otherwise it plays the button sound, looking up
        /// the sound controller on each call, and asks the main view to join this table's id.
        /// </summary>
        public void RequestJoinTable(){
            if(fullTable){
                return;
            }

            FindObjectOfType<Baccarat_SfxController>().PlayBtn();
            mainView.OnRequestJoinTable(tableId);
        }

        /// <summary>
        /// Same as RequestJoinTable but returns whether a join was requested, so a caller picking
        /// tables at random can try another when this one is full.
        /// </summary>
        public bool RandomRequestJoinTable(){
            if(fullTable){
                return false;
            }

            FindObjectOfType<Baccarat_SfxController>().PlayBtn();
            mainView.OnRequestJoinTable(tableId);
            return true;
        }

        public int GetTableId(){
            return tableId;
        }
    }
}
