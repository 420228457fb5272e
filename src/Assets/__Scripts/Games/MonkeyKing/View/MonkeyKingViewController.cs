/*
 * Turns the game controller's events into what the player sees: waiting and betting panels,
 * history, statements, the roulette result, the bonus battle and error notices. Awake finds the
 * roulette, bet panel, result, bonus, audio and battle components in the scene and the game
 * controller on the same object, which OnEnable then subscribes to. A Result state starts a chain:
 * UpdateGameResult stops the bonus spin and optionally runs the battle, StopRouletteAndSideBet
 * settles the roulette, and its callback calls ShowResultPanel, which schedules the result
 * display, the bet panel refresh and the next GetGame on LeanTween delays. Notification buttons
 * either close the notice, also clear bets, or leave for the lobby scene.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.Arcade.MonkeyKing
{
    public class MonkeyKingViewController : MonoBehaviour, ILanguageManager
    {
        private MonkeyKingGameController gameController = null;
        private MonkeyKingResultObject resultPanel = null;

        public GameObject monkeyKing;
        public GameObject spinPanel;

        /// <summary>
        /// Public, but Awake replaces any inspector value with the first
        /// MonkeyKingRouletteController found in the scene.
        /// </summary>
        [Header("Waiting Panel")]
        public MonkeyKingRouletteController rouletteController = null;
        private MonkeyKingBonusController bonusController = null;
        private MonkeyKingBetPanelManager betManager = null;
        private MonkeyKingBattleViewManager battleViewManager = null;
        public GameObject waitingPanel;
        /// <summary>
        /// ChangeLanguage shows element 1 for the CN locale and element 0 otherwise, so this array
        /// needs at least two entries.
        /// </summary>
        public GameObject[] waitingTitle;

        [Header("Containers")]
        public GameObject historyPanel;
        public GameObject historyResultContainer;

        [Header("Statement")]
        public GameObject statementDataContainer;
        public GameObject statementDataPrefab;

        [Header("Notification")]
        public GameObject notificationPanel;
        public GameObject notificationTitle, notificationContent;

        /// <summary>
        /// Indexed the same way as waitingTitle: element 1 for CN, element 0 for every other
        /// locale.
        /// </summary>
        public Sprite[] continueSprites;
        public Button continueBtn;
        public GameObject continueBtnObject;

        public Button continueClearBetBtn;
        public GameObject continueClearBetBtnObject;

        public Button exitBtn;
        public GameObject exitBtnObject;
        /// <summary>
        /// Set only by ChangeLanguage; DisplayNotificationPanel reads all its error texts from it.
        /// </summary>
        private LanguageData langData;

        private MonkeyKingAudioManager audioManager;

        /// <summary>
        /// Removes exactly the handlers OnEnable adds, so disabling and re-enabling the component
        /// does not attach them twice.
        /// </summary>
        private void OnDisable()
        {
            gameController.onStateChanged -= OnStateChange;
            gameController.onStatementReady -= UpdateStatement;
            gameController.onTimerTick -= HandleOnTimeTick;
            gameController.onErrorOccur -= DisplayNotificationPanel;
            gameController.onBetSuccess -= HandleBetSuccess;

            if (continueBtn != null)
            {
                continueBtn.onClick.RemoveListener(OnNotificationContinueBtnClick);
            }

            if (continueClearBetBtn != null)
            {
                continueClearBetBtn.onClick.RemoveListener(OnNotificationClearBetClick);
            }

            if (exitBtn != null)
            {
                exitBtn.onClick.RemoveListener(OnNotificationExitBtnClick);
            }
        }

        /// <summary>
        /// Relies on Awake having set gameController; Unity runs Awake before OnEnable on the same
        /// component.
        /// </summary>
        private void OnEnable()
        {
            gameController.onStateChanged += OnStateChange;
            gameController.onStatementReady += UpdateStatement;
            gameController.onTimerTick += HandleOnTimeTick;
            gameController.onErrorOccur += DisplayNotificationPanel;
            gameController.onBetSuccess += HandleBetSuccess;

            if (continueBtn != null)
            {
                continueBtn.onClick.AddListener(OnNotificationContinueBtnClick);
            }

            if (continueClearBetBtn != null)
            {
                continueClearBetBtn.onClick.AddListener(OnNotificationClearBetClick);
            }

            if (exitBtn != null)
            {
                exitBtn.onClick.AddListener(OnNotificationExitBtnClick);
            }
        }

        private void Awake()
        {
            LanguageManager.Register(this);
            rouletteController = FindObjectOfType<MonkeyKingRouletteController>();
            betManager = FindObjectOfType<MonkeyKingBetPanelManager>();
            resultPanel = FindObjectOfType<MonkeyKingResultObject>();
            bonusController = FindObjectOfType<MonkeyKingBonusController>();
            audioManager = FindObjectOfType<MonkeyKingAudioManager>();
            battleViewManager = FindObjectOfType<MonkeyKingBattleViewManager>();
            gameController = GetComponent<MonkeyKingGameController>();
            // Subscribed here rather than in OnEnable, so balance and win updates keep arriving
            // while this component is disabled.
            gameController.onPlayerDataUpdate += UpdatePlayerData;
        }

        // Use this for initialization
        void Start()
        {
            LanguageManager.Register(this);
        }

        /// <summary>
        /// Waiting and Ready update the panels at once, Result starts the UpdateGameResult
        /// coroutine, and any other state is ignored here.
        /// </summary>
        private void OnStateChange(MonkeyKingGameState state, GameData gameData)
        {
            Debug.LogWarning(state);
            switch (state)
            {
                case MonkeyKingGameState.Waiting:
                    DoWaitingState(gameData);
                    break;
                case MonkeyKingGameState.Ready:
                    DoReadyState(gameData);
                    UpdateHistoryResult(gameData.historyList);

                    audioManager.PlayGeneralSfx(audioManager.clip.playerPlaceBetSfx);
                    break;
                case MonkeyKingGameState.Result:
                    StartCoroutine(UpdateGameResult(gameData));
                    break;
                default:
                    break;
            }
        }

        private void DoWaitingState(GameData gameData)
        {
            Debug.Log("Waiting state");

            // With no bet manager or no game data the player info is skipped, but the waiting
            // panel is still shown.
            if (betManager != null && gameData != null)
            {
                betManager.PlayerInfo(gameData.playerName, gameData.balance, gameData.roundId);
            }

            DisplayWaitingPanel(true);
        }

        /// <summary>
        /// Hides the waiting panel, opens betting, fades the history panel in, hides the spin panel
        /// by alpha only, then resets the roulette icons for the new round.
        /// </summary>
        private void DoReadyState(GameData gameData)
        {
            DisplayWaitingPanel(false);
            UpdateMonkeyKingAnimation();
            betManager.EnableBetState(true);
            betManager.DisplayBetPanel(true);
            UpdateMonkeyKingAnimation();

            betManager.PlayerInfo(gameData.playerName, gameData.balance, gameData.roundId);

            //Tween history ui panel
            EnableHistoryPanel(true);
            spinPanel.GetComponent<CanvasGroup>().alpha = 0f;
            Debug.Log("Ready state");

            rouletteController.ResetAllIcon();

        }

        /// <summary>
        /// Picks the waiting title and continue-button sprites by locale and keeps the language
        /// data that error notices read.
        /// </summary>
        public void ChangeLanguage(LanguageData manager)
        {
            if (LanguageManager.Locale == LocaleCode.CN)
            {
                waitingTitle[1].SetActive(true);
                waitingTitle[0].SetActive(false);

                continueBtnObject.GetComponent<Image>().sprite = continueSprites[1];
                continueClearBetBtnObject.GetComponent<Image>().sprite = continueSprites[1];
            }
            else
            {
                waitingTitle[1].SetActive(false);
                waitingTitle[0].SetActive(true);

                continueBtnObject.GetComponent<Image>().sprite = continueSprites[0];
                continueClearBetBtnObject.GetComponent<Image>().sprite = continueSprites[0];
            }

            langData = manager;
        }

        void UpdatePlayerData(GameData gameData)
        {
            betManager.UpdateBalanceWin(gameData.balance, gameData.GetTotalWin);
        }

        /// <summary>
        /// Fills the fixed history slots in child order; with 8 slots and 5 entries only the first
        /// 5 slots change and the last 3 keep their old data.
        /// </summary>
        void UpdateHistoryResult(List<GameData.HistoryData> historyResultData)
        {
            int historyCount = Mathf.Min(historyResultContainer.transform.childCount, historyResultData.Count);
            for (int i = 0; i < historyCount; i++)
            {
                historyResultContainer.transform.GetChild(i).gameObject.GetComponent<MonkeyKingHistoryObject>().SetHistoryData(historyResultData[i].Icon, historyResultData[i].Type, historyResultData[i].BonusType);
            }
        }

        /// <summary>
        /// Rebuilds the statement list: old rows are destroyed, then up to maximumHistory new rows
        /// are made from the start of betHistoryData.
        /// </summary>
        void UpdateStatement(List<GameData.BetHistoryData> betHistoryData)
        {
            Debug.Log("is bet history data available here?: " + betHistoryData.Count);

            // Destroy takes effect at the end of the frame, so the old rows still exist while the
            // new ones are added.
            foreach (Transform child in statementDataContainer.transform)
            {
                Destroy(child.gameObject);
            }

            // The row limit follows screen aspect: 2.05 or wider gives 9 rows, anything narrower
            // gives 10, so a 2.17 screen shows 9 and a 1.78 screen shows 10.
            float ratio = Camera.main.aspect;
            int maximumHistory = 10;

            if (ratio >= 2.16)
            {
                maximumHistory = 9;
            }
            else if (ratio >= 2.05)
            {
                maximumHistory = 9;
            }
            else if (ratio >= 1.95)
            {
                maximumHistory = 10;
            }

            int recentStatementData = Mathf.Min(maximumHistory, betHistoryData.Count);

            for (int i = 0; i < recentStatementData; i++)
            {
                // SetParent keeps world scale by default, so localScale is reset to one after
                // parenting.
                GameObject newHistoryData = Instantiate(statementDataPrefab, statementDataContainer.transform.localPosition, Quaternion.identity);
                newHistoryData.transform.SetParent(statementDataContainer.transform);
                newHistoryData.transform.localScale = Vector3.one;
                // Even indexes pass true and odd ones false, so rows 0, 2 and 4 get true and the
                // rows alternate.
                newHistoryData.GetComponent<MonkeyKingStatementObject>().SetStatementData(betHistoryData[i], (i & 1) == 0);
            }
        }

        private void HandleBetSuccess(double balance)
        {
            betManager.UpdateBalanceOnBetSuccess(balance);
        }
        /// <summary>
        /// Time -1 starts the speed-up animation, fades history out and shows the spin panel; any
        /// time of 0 or more hides the waiting panel; other negative values do nothing.
        /// </summary>
        void HandleOnTimeTick(int time)
        {
            if (time == -1)
            {
                monkeyKing.GetComponent<Animator>().Play("StartSpeedUp");
                EnableHistoryPanel(false);
                spinPanel.GetComponent<CanvasGroup>().alpha = 1f;
            }

            if (time >= 0)
            {
                DisplayWaitingPanel(false);
            }
        }

        public void UpdateMonkeyKingAnimation()
        {
            monkeyKing.GetComponent<Animator>().Play("EndSpeedUp");
        }

        /// <summary>
        /// Returns 0 and does nothing without a bonus; otherwise starts the battle, returns the
        /// battle manager's value and passes StopRouletteAndSideBet as its callback, so the
        /// roulette settles only through the battle manager.
        /// </summary>
        private float CheckToRunBattleScene(GameData gameData)
        {
            if (gameData.resultBonusType == 0)
            {
                return 0f;
            }
            Debug.LogWarning("<color=red>Run Battle scene! </color>");
            return battleViewManager.InitializeBattleCharacter(gameData.resultBonusType, gameData.resultBonusWin, () =>
            {
                StopRouletteAndSideBet(gameData);
            });
        }

        /// <summary>
        /// The result data is set from the first result icon and the bonus spin stops, then after
        /// 1.8 s the result panel becomes visible.
        /// </summary>
        IEnumerator UpdateGameResult(GameData gameData)
        {
            var iconList = gameData.resultIconList;

            if (iconList != null && iconList.Count > 0)
            {
                resultPanel.SetResultData(iconList[0].Icon, gameData.GetPayoutForIcon(iconList[0].Icon), gameData.resultBonusType, gameData.resultBonusWin);
            }

            bonusController.StopBonusSpin(gameData.resultBonusIcon);
            yield return new WaitForSeconds(1.8f);
            resultPanel.GetComponent<CanvasGroup>().alpha = 1;
            // With a bonus the trigger animation plays, the monkey flies out a second later and
            // the battle starts after 2 s more, 3.8 s after the coroutine began; without one the
            // roulette stops right away.
            if (gameData.resultBonusType != 0)
            {
                spinPanel.GetComponent<Animator>().Play("Trigger");
                audioManager.PlayWinSfx(audioManager.clip.battleTriggerSfx);

                LeanTween.delayedCall(gameObject, 1f, () =>
                {
                    monkeyKing.GetComponent<Animator>().Play("FlyOut");
                    audioManager.PlayUISfx(audioManager.clip.flytoBattleSfx);
                });
                yield return new WaitForSeconds(2f);
                CheckToRunBattleScene(gameData);
            }
            else
            {
                StopRouletteAndSideBet(gameData);
            }
        }

        /// <summary>
        /// The side bet result is set before the roulette moves; with a null or empty icon list the
        /// roulette stays put and ShowResultPanel is never reached.
        /// </summary>
        void StopRouletteAndSideBet(GameData gameData)
        {
            var iconList = gameData.resultIconList;
            rouletteController.SetSideBetResult(gameData.resultSideBet);
            if (iconList != null && iconList.Count > 0)
            {
                rouletteController.CalculateFinalPosition(iconList[0].Icon, iconList[0].Position, () =>
                {
                    ShowResultPanel(gameData);
                });
            }
        }

        /// <summary>
        /// Everything after the roulette stops runs on LeanTween timers measured from this call, so
        /// the steps happen by time, not in code order.
        /// </summary>
        private void ShowResultPanel(GameData gameData)
        {

            float displayDelayedTime = 0.2f;
            float displayDelayTime = 1.0f;
            var iconList = gameData.resultIconList;

            audioManager.PlayWinSfx(audioManager.clip.resultWinSfx);

            // A resultBonusWin of 1 delays the result panel from 1 s to 2 s.
            if (gameData.resultBonusWin == 1)
            {
                displayDelayTime = 2.0f;
            }

            LeanTween.delayedCall(gameObject, displayDelayTime, () =>
            {
                resultPanel.GetComponent<CanvasGroup>().alpha = 1.0f;
                resultPanel.ActiveCurrentResult(true);
                resultPanel.HideBonusResult();
                resultPanel.GetComponent<Animator>().Play("ActivateResult");
                audioManager.PlaySideBetSfx(gameData.resultSideBet);

                // iconList[0] exists here because this method is only called from inside the
                // non-empty check in StopRouletteAndSideBet.
                LeanTween.delayedCall(gameObject, 0.5f, () =>
                {
                    audioManager.PlayCharacterSfx(iconList[0].Icon);
                });
            });

            // At 7.5 s the result panel hides and the bet panel returns with its win animations,
            // then player data and balance are refreshed.
            LeanTween.delayedCall(gameObject, 7.5f, () =>
            {
                resultPanel.ActiveCurrentResult(false);
                resultPanel.GetComponent<CanvasGroup>().alpha = 0;
                betManager.DisplayBetPanel(true);
                betManager.ActivateIconBetAnimation(gameData);
                betManager.ActivateSideBetAnimation(gameData, gameData.resultSideBet);

                gameController.DoPlayerDataUpdate(gameData);
                betManager.UpdateBalanceWin(gameData.balance, gameData.GetTotalWin);
            });

            // Without a bonus the next GetGame is sent at 0.2 s, before the result panel even
            // shows; with a bonus it waits 17.5 s, and the state is set to waiting and the battle
            // scene closed first.
            if (gameData.resultBonusType != 0)
            {
                displayDelayedTime = 17.5f;
            }

            LeanTween.delayedCall(gameObject, displayDelayedTime, () =>
            {
                if (gameData.resultBonusType != 0)
                {
                    gameController.DoStateWaiting();
                    battleViewManager.ExitBattleScene();
                }
                gameController.GetGame();
            });
        }

        /// <summary>
        /// Tweens the history panel's CanvasGroup alpha in or out over 0.3 s; interactivity is left
        /// unchanged.
        /// </summary>
        void EnableHistoryPanel(bool isEnable = true)
        {
            if (isEnable)
            {
                LeanTween.value(historyPanel, 0.0f, 1.0f, 0.3f).setOnUpdate((value) =>
                {
                    historyPanel.GetComponent<CanvasGroup>().alpha = value;
                });
            }
            else
            {
                LeanTween.value(historyPanel, 1.0f, 0.0f, 0.3f).setOnUpdate((value) =>
                {
                    historyPanel.GetComponent<CanvasGroup>().alpha = value;
                });
            }

        }

        IEnumerator ActiveWaitPanel(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            DisplayWaitingPanel(true);
        }

        /// <summary>
        /// blocksRaycasts follows visibility so the hidden panel does not intercept input.
        /// </summary>
        void DisplayWaitingPanel(bool isDisplay = true)
        {
            waitingPanel.GetComponent<CanvasGroup>().alpha = isDisplay ? 1 : 0;
            waitingPanel.GetComponent<CanvasGroup>().blocksRaycasts = isDisplay;
        }

        /// <summary>
        /// Opens the notice, or hides it when isDisplay is false while still updating its text,
        /// puts the code in the title and, per code, sets the localized text and one button:
        /// continue, clear bet and continue, or exit.
        /// </summary>
        void DisplayNotificationPanel(int status, bool isDisplay = true)
        {
            // All three buttons are hidden first so only the one chosen below remains visible.
            notificationPanel.SetActive(isDisplay);
            continueClearBetBtnObject.SetActive(false);
            continueBtnObject.SetActive(false);
            exitBtnObject.SetActive(false);
            // Every content text comes from langData, so ChangeLanguage must have run before any
            // error arrives.
            notificationTitle.GetComponent<Text>().text = "Error Code: " + status.ToString();
            switch (status)
            {
                case 200: //Not Enough Balance
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_200;
                    continueBtnObject.SetActive(true);
                    break;
                case 201: //Not Enough Bet
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_201;
                    continueBtnObject.SetActive(true);
                    break;
                case 202: //Bet Cell Full
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_202;
                    continueClearBetBtnObject.SetActive(true);
                    break;
                case 203: //Bet Refund
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_203;
                    continueBtnObject.SetActive(true);
                    break;
                case 204: //Underage
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_204;
                    continueBtnObject.SetActive(true);
                    break;
                case 205: //Mobile Plug Check
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_205;
                    exitBtnObject.SetActive(true);
                    break;
                case 400: //Invalid Request Body
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_400;
                    exitBtnObject.SetActive(true);
                    break;
                case 401: //Player Not Found
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_401;
                    exitBtnObject.SetActive(true);
                    break;
                case 500: //Invalid Status Player
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_500;
                    exitBtnObject.SetActive(true);
                    break;
                case 501: //Invalid Token Player
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_501;
                    exitBtnObject.SetActive(true);
                    break;
                case 502: //Arcade Not Found
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_502;
                    exitBtnObject.SetActive(true);
                    break;
                case 505: //Invalid Game
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_505;
                    exitBtnObject.SetActive(true);
                    break;
                case 506: //Invalid Balance Request
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_506;
                    exitBtnObject.SetActive(true);
                    break;
                case 507: //Balance Not Found
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_507;
                    exitBtnObject.SetActive(true);
                    break;
                case 701: //Player Done Bet
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_701;
                    continueClearBetBtnObject.SetActive(true);
                    break;
                case 703: //Player Time No Sync To Server
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_703;
                    exitBtnObject.SetActive(true);
                    break;
                case 704: //Player Not Found In Round
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_704;
                    exitBtnObject.SetActive(true);
                    break;
                case 705: //Error Transaction Not Updated
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_705;
                    exitBtnObject.SetActive(true);
                    break;
                case 706: //Round Wallet Different
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_706;
                    exitBtnObject.SetActive(true);
                    break;
                case 707: //Round Not Found On Bet Or Statement
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_707;
                    continueBtnObject.SetActive(true);
                    break;
                case 708: //Player Not Found On Wallet
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_708;
                    continueBtnObject.SetActive(true);
                    break;
                case 709: //Player Bet Different Response Bet
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_709;
                    exitBtnObject.SetActive(true);
                    break;
                case 710: //Token Used
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_710;
                    exitBtnObject.SetActive(true);
                    break;
                case 711: //Invalid Round Game Data
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_711;
                    continueBtnObject.SetActive(true);
                    break;
                case 712: //Replayed Time Not Enough
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_712;
                    continueBtnObject.SetActive(true);
                    break;
                case 713: //Can't Get Balance
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_713;
                    continueBtnObject.SetActive(true);
                    break;
                case 714: //403 forbidden
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_714;
                    exitBtnObject.SetActive(true);
                    break;
                case 715: //Wrong data
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_715;
                    continueBtnObject.SetActive(true);
                    break;
                case 716: //bet currency is Different
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_716;
                    continueBtnObject.SetActive(true);
                    break;
                // Any code not listed gets the default text and the exit button.
                default:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_Default;
                    exitBtnObject.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Closes the notice only; game and bet state are untouched.
        /// </summary>
        void OnNotificationContinueBtnClick()
        {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            notificationPanel.SetActive(false);
        }

        /// <summary>
        /// Clears the placed bets before closing, for the codes that show this button.
        /// </summary>
        void OnNotificationClearBetClick()
        {
            betManager.ResetBetPanel();
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            notificationPanel.SetActive(false);
        }

        void OnNotificationExitBtnClick()
        {
            notificationPanel.SetActive(false);
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            // Cancels every pending tween and delayed call, including the result timers, so none
            // fires while the lobby scene loads.
            LeanTween.cancelAll();
            SceneManager.LoadSceneAsync("_newAppLobby");
        }
    }
}
