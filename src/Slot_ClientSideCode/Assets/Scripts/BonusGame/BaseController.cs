#define TEST
using GSLibrary.Common.Connection;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Fenrivia.Slot
{
    public class BaseController : MonoBehaviour, IConnector
    {
        #region Attributes
        private int multiplier = 1;
        private int betValue = 1;

        [Header("Loading Canvas")]
        [SerializeField]
        private GameObject loadingCanvas;
        private SlotDataManager dataManager;

        [Space(10)]
        public BaseTopPanelMainView topMainView;
        public BaseLineMainView lineMainView;
        public BasePanelMainView panelMainView;
        public BaseReelMainView reelMainView;
        public BasePopUpMainView popUpMainView;
        public BaseFreeSpinMainView freeSpinMainView;
        public BasePreFreeSpinMainView preFreeSpinMainView;
        public BaseBonusMainView bonusMainView;

        protected int lineNumber = 0;
        private double myCredit;
        private int currentBetLine;

        protected double totalWin;
        private int freeSpinNum = 0;
        private int freeSpinMultiplierNum = 0;
        protected int retriggerNum;
        //Free Spin Mode
        protected bool enterFreeSpin = false;
        private double totalFeatureWin;
        private double totalGameWin;
        private double totalBonusWin;

        int freeSpinActionId = -1;

        private string jsonResponse;

        public bool isTwoWayResult = false;
        public bool isOneWayResult = false;

        [Header("Developer Tools")]
        public bool isUsingDeveloperResutl = false;
        public bool isBonusGame = false;
        public string developerResult = "";

        //Special Event
        public bool checkSpecialEvent = false;

        public int eventType;


        int i = 0;

        private bool enableRetrigger;
        #endregion

        #region IConnector

        public void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {

        }

        #endregion

        #region Developer Value
        int _totalClick = 0;
        #endregion

        #region Unity Life Cycle
        protected virtual void Awake()
        {
            dataManager = FindObjectOfType<SlotDataManager>();
            if (topMainView == null)
            {
                topMainView = FindObjectOfType<BaseTopPanelMainView>();
            }
            if (lineMainView == null)
            {
                lineMainView = FindObjectOfType<BaseLineMainView>();
            }
            if (panelMainView == null)
            {
                panelMainView = FindObjectOfType<BasePanelMainView>();
            }
            if (reelMainView == null)
            {
                reelMainView = FindObjectOfType<BaseReelMainView>();
            }
            if (freeSpinMainView == null)
            {
                freeSpinMainView = FindObjectOfType<BaseFreeSpinMainView>();
            }

            lineNumber = LineDefinition().Length;

            DisplayLoading(true);
        }

        private void OnDisable()
        {
            if (dataManager != null)
            {
                dataManager.CleanUp();
            }
        }
        #endregion

        #region Generate In Game Components
        /// <summary>
        /// Display Or Hide Loading UI
        /// </summary>
        /// <param name="isShown"></param>
        private void DisplayLoading(bool isShown)
        {
            loadingCanvas.SetActive(isShown);
        }
        #endregion

        #region Request Spin Result From Server

        private void OnRequestFreeSpinResult()
        {
            if (dataManager != null)
                dataManager.OnRequestFreeSpinResult(lineNumber, BetDefinition()[currentBetLine], betValue);
        }

        private void OnRequestFreeInfo()
        {
            if (dataManager != null)
                dataManager.OnRequestFreeInfo();
        }
        #endregion

        #region General Spin Request Function

        public void UpdateFastSpinValue(float value)
        {
            reelMainView.UpdateReelStopTime(value);
        }

        public int GetBetValue()
        {
            return betValue;
        }

        public void SetBetValue(int i)
        {
            betValue = i;
        }


        /// <summary>
        /// Update the total lines to bet
        /// </summary>
        /// <param name="isIncrease"></param>    
        public int UpdateLine(bool isIncrease)
        {
            return 0;
        }
        /// <summary>
        /// Update with a maximum lines to bet
        /// </summary
        public int UpdateMaxLine()
        {
            lineNumber = lineMainView.UpdateMaxBet();
            return lineNumber;
        }

        public virtual int BetAmount()
        {
            return BetDefinition()[currentBetLine];
        }
        /// <summary>
        /// Request My Responses From The Slot Manager
        /// </summary>    
        public virtual void RequestSpinData()
        {
            if (!enterFreeSpin)
            {
                BaseSoundMainView.instance.PlayReelEffect();
            }
            if (!enterFreeSpin)
            {
                BaseSoundMainView.instance.CheckIsPlaySpinBgm();
            }
            BaseSoundMainView.instance.PlaySymbolEffect(null, false);
            panelMainView.WinPanelUpdateValue(0, 0);
            if (dataManager == null)
            {
                dataManager = FindObjectOfType<SlotDataManager>();
            }
            //Request To Server
            if (dataManager != null)
            {
                topMainView.SetTopBarInteraction(false);
                dataManager.OnRequestSpinResult(lineNumber, BetAmount(), betValue);
            }
            else
            {

#if TEST
                string testSwitchingEvent = "{\"actionId\":\"9\",\"eventData\":[[2,0,1,-1,24,0.01,0,0,1],[[[\"s2\",\"s2\",\"s2\",\"s3\",\"s1\"],[\"s5\",\"s5\",\"s5\",\"s1\",\"w1\"],[\"s1\",\"s2\",\"s2\",\"s5\",\"s10\"]],[0,0,0,0,0]],[],[[1,\"s5\",3,100],[2,\"s2\",3,100]],\"id\":\"2\"}";

                string jsonResult_2 = "{\"actionId\":\"9\",\"eventData\":[[1,0,1,-1,24,0.01,0,0,1],[[[\"s2\",\"s2\",\"s2\",\"w1\",\"s6\"],[\"s1\",\"s1\",\"s5\",\"s5\",\"w1\"],[\"s3\",\"s3\",\"s3\",\"s2\",\"s10\"]],[0,0,0,0,0]],[],[[1,\"s5\",3,100],[2,\"s2\",3,100],[3,\"s3\",3,100]],\"id\":\"2\"}";
                string jsonResult_3 = "{\"actionId\":\"9\",\"eventData\":[[1,0,1,-1,24,0.01,0,0,1],[[[\"s3\",\"s4\",\"s4\",\"w1\",\"s6\"],[\"s1\",\"s3\",\"s1\",\"s5\",\"s5\"],[\"s10\",\"s5\",\"s2\",\"s2\",\"s10\"]],[0,0,0,0,0]],[],[],\"id\":\"2\"}";

                Debug.Log("Request Spin!!!");
                if (isTwoWayResult == false)
                    jsonResult_2 = "{\"actionId\":\"9\",\"eventData\":[[1,0,1,-1,24,0.01,0,0,1],[[[\"s2\",\"s2\",\"s2\",\"w1\",\"s6\"],[\"s5\",\"w1\",\"s5\",\"s1\",\"w1\"],[\"w1\",\"s1\",\"s1\",\"s5\",\"s10\"]],[0,0,0,0,0]],[],[[1,\"s5\",3,100],[2,\"s2\",3,100],[3,\"s1\",3,100]],\"id\":\"2\"}";

                //Single Win
                if (isOneWayResult == true)
                {
                    jsonResult_3 = jsonResult_2 = "{\"actionId\":\"9\",\"eventData\":[[1,0,1,-1,24,0.01,0,0,1],[[[\"s2\",\"s2\",\"s2\"],[\"s5\",\"s1\",\"s5\"],[\"s2\",\"s1\",\"s1\"]],[1,0,2]],[],[[1,\"s5\",3,100]],\"id\":\"2\"}";
                }

                string result = "";

                if (i == 0)
                {
                    result = jsonResult_2;
                    i++;
                }
                else
                {
                    i = 0;
                    result = jsonResult_3;
                }


                if (_totalClick == 3 && isTwoWayResult == false)
                {
                    result = testSwitchingEvent;
                }
                _totalClick++;

                if (isUsingDeveloperResutl == true)
                {
                    result = developerResult;
                }

                OnReceiveResponse(result);
#endif
            }
        }

        #endregion

        #region Result Display Session
        /// <summary>
        /// Handle The Spin From Server
        /// </summary>
        /// <param name="jsonResponse"></param>    
        public void OnReceiveResponse(string jsonResponse)
        {
            string jsonResult = jsonResponse;
            totalWin = 0;

            JSONNode N = JSON.Parse(jsonResult);


            Dictionary<int, List<string>> winningIconList = new Dictionary<int, List<string>>();

            if (N["eventData"][0][0] == 2)
            {
                checkSpecialEvent = true;
                eventType = 0;
            }
            else if (N["eventData"][0][0] == 3)
            {
                checkSpecialEvent = true;
                eventType = 1;
            }
            else
            {
                checkSpecialEvent = false;
            }


            //Event Type
            var eventTypeArray = N["eventData"][0].AsArray;
            //Slot Symbol Result
            JSONArray resultIconResult = N["eventData"][1][0].AsArray;

            //position
            JSONArray resultPosition = N["eventData"][1][1].AsArray;

            // Result Line
            JSONArray resultLine = N["eventData"][3].AsArray;

            List<int> resultLineList = new List<int>();
            List<string> resultWinList = new List<string>();
            List<int> resultWayList = new List<int>();
            List<double> resultCreditList = new List<double>();


            if (resultLine.Count != 0)
            {

                foreach (KeyValuePair<string, JSONNode> K in resultLine)
                {
                    JSONNode n = K;
                    resultCreditList.Add(n[3].AsInt);
                    resultWayList.Add(n[2].AsInt);
                    resultWinList.Add(n[1]);
                    resultLineList.Add(n[0].AsInt);
                    totalWin += n[3].AsInt;
                }
            }

            if (enterFreeSpin)
            {
                freeSpinNum -= 1;
                if (freeSpinNum != 0)
                {
                    totalFeatureWin += totalWin;
                }
            }

            reelMainView.UpdateWinningList(resultLineList, resultCreditList, resultWayList, resultWinList);


            int index = 0;
            //Slot Symbol Result
            foreach (KeyValuePair<string, JSONNode> kvp in resultIconResult)
            {
                JSONNode node = kvp;
                List<string> pos = new List<string>();
                //Make Sure The Array To Loop
                foreach (KeyValuePair<string, JSONNode> V in node.AsArray)
                {
                    JSONNode vNew = V;
                    pos.Add(vNew);
                }
                winningIconList[index] = pos;
                index++;
            }


            index = 0;
            //Slot Symbol Result
            foreach (KeyValuePair<string, JSONNode> kvp in resultPosition)
            {
                JSONNode node = kvp;

                reelMainView.reelComponent[index].position = node.AsInt;
                index++;
            }

            index = 0;
            //Set Reel Result
            for (int y = winningIconList.Count - 1; y >= 0; y--)
            {
                for (int x = 0; x < winningIconList[y].Count; x++)
                {
                    reelMainView.reelComponent[x].resultSymbolIcon[index] = winningIconList[y][x].ToString();
                }
                index++;
            }

            panelMainView.SetWinLine(resultLine.Count);

            BeforeReelStop();
        }



        /// <summary>
        /// Reply to changing game function
        /// </summary>
        /// <param name="jsonResult"></param>    
        public void OnReceiveChangeMode(JSONNode jsonResult)
        {
            if (jsonResult[0].AsInt == 1)//FreeSpin
            {
                if (jsonResult[1] != null)
                {
                    freeSpinNum = jsonResult[1][0].AsInt;
                    freeSpinMultiplierNum = jsonResult[1][1].AsInt;
                    popUpMainView.UpdateEnterFreeSpinNumber(freeSpinNum, freeSpinMultiplierNum);

                    if (preFreeSpinMainView != null)
                    {
                        preFreeSpinMainView.UpdateValue(freeSpinNum, freeSpinMultiplierNum);
                    }


                    checkSpecialEvent = true;
                    eventType = 0;
                }
                else
                {
                    checkSpecialEvent = false;
                    eventType = 0;
                }


            }
            else if (jsonResult[0].AsInt == 2)//Retrigger Spin
            {
                checkSpecialEvent = true;
                eventType = 0;//Retrigger Free Spin

            }
            else if (jsonResult[0].AsInt == 3)//Respin
            {

            }
            else if (jsonResult[0].AsInt == 4)//Bonus
            {
                JSONArray bonusArr = jsonResult[1].AsArray;
                bonusMainView.UpdateTotalClick(bonusArr[0].AsInt);

                checkSpecialEvent = true;
                eventType = 4;
            }
        }

        /// <summary>
        /// Function That Gets Call When Game InitGame Start
        /// </summary>
        public virtual void OnReceiveStartGameData(SlotSpinStartData slotData)
        {
            DisplayLoading(false);
            panelMainView.IsEnableStartPlay(true);
            topMainView.UpdatePlayerDetail(slotData.playerData.playerName, slotData.playerData.playerCredit);
            //Only Restore The Game At The End Of The Game
            if (slotData.roundId == -1)
            {
                return;
            }

            //Restore Special
            eventType = slotData.eventType;
            checkSpecialEvent = slotData.isSpecialEvent;
            retriggerNum = slotData.retriggerNum;

            freeSpinActionId = slotData.gameAction;
            //Restore Free Information
            if (freeSpinActionId > -1)
            {
                int i = 0;
                foreach (KeyValuePair<string, JSONNode> kvp in slotData.restoreDataFSArr)
                {
                    JSONNode node = kvp;
                    i++;
                    if (node[0].AsInt == 0)//Multiplier
                    {
                        preFreeSpinMainView.RestoreSectionFreeSpinMultiplier(i, node[1].AsInt);
                    }
                    else if (node[0].AsInt == 1)//Number
                    {
                        preFreeSpinMainView.RestoreSectionFreeSpinNum(i, node[1].AsInt);
                    }

                }
            }


            freeSpinNum = slotData.freeSpinNum;
            //Restore Bet
            for (int i = 0; i < BetDefinition().Length; i++)
            {
                if (slotData.betValue == BetDefinition()[i])
                {
                    currentBetLine = i;
                }
            }

            panelMainView.SetBet(currentBetLine);

            //Restore Free Spin Information
            if (freeSpinNum > 0 && slotData.roundId != -1)
            {
                freeSpinMultiplierNum = slotData.freeSpinMultiplier;
                panelMainView.UpdateTotalFreeSpinWin(slotData.curTotalWin, 0f);
                totalFeatureWin = slotData.curTotalWin;
                totalGameWin = slotData.preWinAmount;

                popUpMainView.UpdateEnterFreeSpinNumber(freeSpinNum, freeSpinMultiplierNum);
                popUpMainView.RestoreFreeSpin();
                panelMainView.EnableAllButton(false);
            }

            //Restore Bonus
            if (eventType == 4)
            {
                List<int> selectedBonusList = new List<int>();

                //Bonus Selected
                foreach (KeyValuePair<string, JSONNode> kvp in slotData.restoreDataBonusArr)
                {
                    JSONNode node = kvp;
                    selectedBonusList.Add(node.AsInt);
                }

                //Update Bonus Total Section
                bonusMainView.UpdateTotalClick(slotData.restoreDataBonusRemaining + selectedBonusList.Count);
                bonusMainView.RestoreBonusNumber(selectedBonusList);
            }


            int index = 0;
            //Reel 5 = 0;
            //Reel 0 = 4;
            for (int y = slotData.symbolsList.Count - 1; y >= 0; y--)
            {
                for (int x = 0; x < slotData.symbolsList[y].Count; x++)
                {
                    reelMainView.reelComponent[x].resultSymbolIcon[index] = slotData.symbolsList[y][x].ToString();
                }
                index++;
            }

            //Do Position
            for (int i = 0; i < slotData.reelPosList.Count; i++)
            {
                reelMainView.reelComponent[i].position = slotData.reelPosList[i];
            }

            reelMainView.OnSetAllReelResult();
            reelMainView.OnSetAllReelPosition();

            if (checkSpecialEvent)
            {
                AfterAllWinLine();

                panelMainView.EnableAllButton(false);
            }
        }

        public void OnReceivePlayerUpdate(double _credit, int type)
        {
            myCredit = _credit;

            if (type == 0)
            {
                topMainView.UpdatePlayerDetail(null, _credit);
            }
        }

        public void OnReceiveSystemConnected(string _name, double _credit)
        {
            myCredit = _credit;
        }

        #endregion

        #region Slot Game Logic
        /// <summary>
        /// Function That Update All Information On The Game Object
        /// </summary>
        /// <param name="slotData"></param>
        public void OnReceiveResponse(SlotSpinData slotData)
        {
            eventType = slotData.eventType;
            checkSpecialEvent = slotData.isSpecialEvent;
            totalWin = slotData.totalWin;
            totalFeatureWin = slotData.curTotalWin - slotData.preWinAmount;
            totalGameWin = slotData.totalGameWin;

            if (enterFreeSpin)
            {
                freeSpinNum -= 1;
                if (freeSpinNum <= 0)
                {
                    freeSpinNum = 0;
                }

                if (slotData.freeSpinNum > freeSpinNum)
                {
                    enableRetrigger = true;
                }

                freeSpinNum = slotData.freeSpinNum;
                retriggerNum = slotData.retriggerNum;

                if (enableRetrigger == false && freeSpinMainView != null)
                {
                    enableRetrigger = freeSpinMainView.CheckRetriggerNum();
                }
            }

            reelMainView.UpdateWinningList(
                slotData.tempWinLineList,
                slotData.tempSymbolWinNumList,
                slotData.tempSymbolWinCountList,
                slotData.tempSymbolWinList,
                slotData.tempSymbolWaysList);



            //Result Positon
            for (int i = 0; i < slotData.reelPosList.Count; i++)
            {
                reelMainView.reelComponent[i].position = slotData.reelPosList[i];
            }


            int index = 0;
            //Reel 5 = 0;
            //Reel 0 = 4;
            for (int y = slotData.symbolsList.Count - 1; y >= 0; y--)
            {
                for (int x = 0; x < slotData.symbolsList[y].Count; x++)
                {
                    reelMainView.reelComponent[x].resultSymbolIcon[index] = slotData.symbolsList[y][x].ToString();
                }
                index++;
            }


            panelMainView.SetWinLine(slotData.tempWinLineList.Count);
            BeforeReelStop();
        }
        #endregion

        #region Reel Display Control Session
        /// <summary>
        /// Once the client received the result, it made the 4 reel bounce to make the player noticed
        /// </summary>    
        public virtual void BeforeReelStop()
        {
            StartCoroutine(BeforeReelStopIEnumerator());
        }

        protected virtual IEnumerator BeforeReelStopIEnumerator()
        {
            yield return new WaitForSeconds(0.1f);
            reelMainView.ProcessResult();
            panelMainView.EnableStopBtn();
            yield return null;
        }
        /// <summary>
        /// Cease the slot machine and display the result
        /// </summary>    
        public virtual void ReelStop()
        {
            BaseSoundMainView.instance.PlayClimaxEffect(null, false, false);
            BaseSoundMainView.instance.PlayReelEffect(false);

            if (!enterFreeSpin)
            {
                BaseSoundMainView.instance.CheckIsPlaySpinBgm(false);
            }

            StartCoroutine(ResultPresentationIEnumerator());

        }

        public virtual IEnumerator ResultPresentationIEnumerator()
        {
            topMainView.UpdatePlayerDetail(null, myCredit);
            panelMainView.WinPanelUpdateValue(totalWin, 1f);
            if (enterFreeSpin)
            {
                panelMainView.UpdateTotalFreeSpinWin(totalFeatureWin, 2f);
            }

            if (enableRetrigger == false)
            {

                if (CheckSpecialEvent() == false)
                {
                    panelMainView.ReelCompleteStop();
                    topMainView.SetTopBarInteraction(true);
                }
                else
                {
                    panelMainView.IsPauseFreeSpin(true);
                    panelMainView.DoingSpecialEvent();
                }
            }
            else if (enableRetrigger == true)
            {
                panelMainView.IsPauseFreeSpin(true);
            }

            Debug.Log("ResultPresentationIEnumerator" + CheckSpecialEvent() + "/" + eventType);

            reelMainView.StartWinLine(() =>
            {
                AfterAllWinLine();
            });

            yield return null;
        }

        public virtual void AfterAllWinLine()
        {
            if (CheckSpecialEvent() == true)
            {
                if (eventType == 0)//Free Spin
                {
                    Debug.Log("AfterAllWinLine");

                    if (enableRetrigger == true)
                    {
                        enableRetrigger = false;
                        if (freeSpinMainView != null)
                            freeSpinMainView.EnableRetriggerObj();
                    }

                    panelMainView.UpdateFreeSpinNumber(freeSpinNum);

                    reelMainView.SetAllSymbolAnimate(false);
                    PlayFreeSpinSymbol();
                    BaseSoundMainView.instance.PlayCustomSoundEffect(BaseSoundMainView.instance.freeSpinTrigger);

                    StartCoroutine(delayIE(2, () =>
                    {
                        PlaySpecialEvent();
                        reelMainView.SetAllSymbolAnimate(false);
                    }));

                }
                else if (eventType == 4)//Bonus
                {
                    reelMainView.SetAllSymbolAnimate(false);
                    PlayBonusSymbol();
                    BaseSoundMainView.instance.PlayCustomSoundEffect(BaseSoundMainView.instance.bonusTrigger);

                    StartCoroutine(delayIE(2, () =>
                    {
                        PlaySpecialEvent();
                        reelMainView.SetAllSymbolAnimate(false);
                    }));

                }

            }
            else
            {
                if (enableRetrigger == true)
                {
                    enableRetrigger = false;
                    if (freeSpinMainView != null)
                        freeSpinMainView.EnableRetriggerObj();
                    panelMainView.IsPauseFreeSpin(false);

                    PlayFreeSpinSymbol();
                    panelMainView.UpdateFreeSpinNumber(freeSpinNum);

                    StartCoroutine(delayIE(2, () =>
                    {
                        panelMainView.ReelCompleteStop();
                    }));

                }
                else
                {
                    reelMainView.StartLineByLine();
                }

            }
        }

        public virtual void PlayFreeSpinSymbol()
        {
            reelMainView.SetSpecialSymbolAnimate("c1");
        }

        public virtual void PlayBonusSymbol()
        {
            reelMainView.SetSpecialSymbolAnimate("b1");
        }

        public virtual bool CheckSpecialEvent()
        {
            if (checkSpecialEvent)
            {
                return true;
            }
            return false;
        }

        protected IEnumerator delayIE(float time, System.Action onComplete)
        {
            yield return new WaitForSeconds(time);
            onComplete();
        }

        public virtual void PlaySpecialEvent()
        {
            Debug.Log("Playing Special Event");

            if (eventType == 0)//Free Spin
            {
                popUpMainView.StartFreeSpin();
                popUpMainView.UpdateEnterFreeSpinNumber(freeSpinNum, freeSpinMultiplierNum);

                if (preFreeSpinMainView != null)
                {
                    preFreeSpinMainView.UpdateOriginalSpinNumber(0, 0);
                }
            }
            else if (eventType == 4)//Bonus
            {
                totalBonusWin = 0;
                popUpMainView.StartBonus();
            }

        }
        #endregion

        #region Bonus Special Function
        public void ChangeBonusToNormal()
        {
            Debug.Log("Change bonus to normal");
            topMainView.SetTopBarInteraction(true);
            checkSpecialEvent = false;
            popUpMainView.ResetAllBonus();
            panelMainView.ExitBonusMode();

            BaseSoundMainView.instance.SwitchBGM(0);
            BaseSoundMainView.instance.SwitchAmbience(0);

            BaseSoundMainView.instance.BackFromSpecialEvent(true);
            panelMainView.IsPauseFreeSpin(false);
            topMainView.UpdatePlayerDetail(null, myCredit);
            panelMainView.WinPanelUpdateValue(totalBonusWin + totalWin, 2f);

        }

        public void RequestBonusData(int selected, int totalClick)
        {
            dataManager.OnRequestBonusInfo(selected + 1);
        }

        public void OnReceiveBonusInfo(JSONNode jsonResult)
        {
            totalBonusWin += jsonResult[1][0].AsInt;
            bonusMainView.UpdateValue(jsonResult[1][0].AsInt);
        }
        #endregion

        #region FreeSpin Special Function
        public virtual void ExitFreeSpin()
        {
            popUpMainView.UpdateExitFreeSpinNumber(totalGameWin, totalFeatureWin, totalGameWin + totalFeatureWin);


            LeanTween.delayedCall(gameObject, reelMainView.GetTimeAllLine(), () =>
            {
                reelMainView.ExitFreeSpinMode();
                lineMainView.ExitFreeSpinMode();

                popUpMainView.StartExitFreeSpin();
                panelMainView.WinPanelUpdateValue(totalGameWin + totalFeatureWin, 2f);
                totalFeatureWin = 0;

            });

        }

        public void ChangeFreeSpinToNormal()
        {
            topMainView.SetTopBarInteraction(true);
            if (freeSpinMainView != null)
            {
                panelMainView.UpdateTotalFreeSpinWin(0, 0f);
                freeSpinMainView.ChangeIntoNormalMode();
                freeSpinMainView.gameObject.SetActive(false);
            }
            BaseSoundMainView.instance.SwitchBGM(0);
            BaseSoundMainView.instance.SwitchAmbience(0);
            BaseSoundMainView.instance.BackFromSpecialEvent(true);

            enterFreeSpin = false;
            panelMainView.ExitFreeSpinMode();
        }

        public void RequestFreeSpinSelectionData(int selected, int totalClick)
        {
            dataManager.OnRequestFreeInfo();
        }


        public virtual void RequestFreeSpinSelectionData(int selected)
        {
            if (retriggerNum >= 1)
            {
                retriggerNum--;
            }

            dataManager.OnRequestFreeInfo(selected + 1);
        }

        public void OnReceiveFreeSpinInfo(JSONNode jsonResult)
        {
            int actionEvent = jsonResult[1][0].AsInt;

            if (actionEvent == 0)//Free Multiplier
            {
                preFreeSpinMainView.UpdateValue(0, jsonResult[1][1].AsInt);
                freeSpinMultiplierNum = jsonResult[1][1].AsInt;
                popUpMainView.UpdateEnterFreeSpinNumber(0, jsonResult[1][1].AsInt);
            }
            else if (actionEvent == 1)//Free Spin Number
            {
                preFreeSpinMainView.UpdateValue(jsonResult[1][1].AsInt, 0);
                freeSpinNum = jsonResult[1][1].AsInt;
                popUpMainView.UpdateEnterFreeSpinNumber(jsonResult[1][1].AsInt, 0);
            }
            else//Nothing
            {
                preFreeSpinMainView.UpdateValue(-1, -1);
            }

        }
        #endregion

        #region Normal To Special Mode
        /// <summary>
        /// Set the free spin mode and multiplier mode for reels.
        /// </summary>
        public void EnterFreeSpinMode()
        {
            panelMainView.IsPauseFreeSpin(false);
            enterFreeSpin = true;
            reelMainView.EnterFreeSpin();
            if (freeSpinMainView != null)
            {
                freeSpinMainView.gameObject.SetActive(true);
                freeSpinMainView.ChangeIntoFreeSpinMode();
            }

            BaseSoundMainView.instance.PlayPopUpEffect(null, false, false);
            BaseSoundMainView.instance.SwitchAmbience(1);
            BaseSoundMainView.instance.SwitchBGM(1);
            BaseSoundMainView.instance.EnableFreeSpinBGM(true);

            checkSpecialEvent = false;
            panelMainView.SetFreeSpinNumber(freeSpinNum);
            panelMainView.SetMultiplierNumber(freeSpinMultiplierNum);
            panelMainView.EnableFreeSpinMode();

            if (freeSpinMainView != null)
            {
                freeSpinMainView.CheckRetriggerNum();
            }



        }
        /// <summary>
        /// Set the gameobject to enter bonus mode.
        /// </summary>    
        public void EnterBonusMode()
        {
            Debug.Log("Enter Bonus Mode!!");
            BaseSoundMainView.instance.SwitchAmbience(2);
            BaseSoundMainView.instance.SwitchBGM(3);
            BaseSoundMainView.instance.EnableFreeSpinBGM(true);
            popUpMainView.EnableBonusGame();
        }
        #endregion

        #region Slot Game Definition
        /// <summary>
        /// Customize the reel spawning row and columns
        /// </summary>    
        public virtual int[][] LineDefinition()
        {
            return new int[][]
                {
                new int[5]{1,1,1,1,1} , //1
                new int[5]{2,2,2,2,2} , //2
                new int[5]{0,0,0,0,0},  //3
                new int[5]{2,1,0,1,2}, //4
                new int[5]{0,1,2,1,0}, //5
                new int[5]{1,2,2,2,1}, //6
                new int[5]{1,0,0,0,1}, //7
                new int[5]{2,2,1,0,0},  //8
                new int[5]{0,0,1,2,2},  //9
                new int[5]{0,2,1,0,1},  //10
                new int[5]{1,0,1,2,1},  //11
                new int[5]{2,1,1,1,2},   //12
                new int[5]{0,1,1,1,0}, //13
                new int[5]{2,1,2,1,2},  //14
                new int[5]{0,1,0,1,0},    //15
                new int[5]{1,1,2,1,1}, //16
                new int[5]{1,1,0,1,1}, //17
                new int[5]{2,2,0,2,2}, //18
                new int[5]{0,0,2,0,0},  //19
                new int[5]{2,0,0,0,2}, //20
                new int[5]{0,2,2,2,0}, //21
                new int[5]{1,2,0,2,1},     //22
                new int[5]{1,0,2,0,1}, //23
                new int[5]{2,0,2,0,2},  //24
                new int[5]{0,2,0,2,0} //25

         };

        }

        /// <summary>
        /// Return the credit there a player can be spared
        /// </summary>    
        public virtual int[] BetDefinition()
        {
            return new int[] { 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000 };
        }
        #endregion


        public void UpdateBetLine(int i)
        {
            currentBetLine = i;
        }

        public int GetBetLine()
        {
            return currentBetLine;
        }

        public bool checkIsEnoughCoin(int totalBet)
        {
            if (myCredit >= totalBet)
            {
                return true;
            }
            else
            {
                //show error message
                dataManager.OnGeneralError(FenriviaErrorCode.ERR_CLIENT_INSF_COIN, "Insufficient Coins.");



                return false;
            }

        }
    }
}
