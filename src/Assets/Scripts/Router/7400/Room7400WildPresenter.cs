/*
 * Keeps sticky frames over reel cells and later turns those cells into wilds. ExecuteResult scans
 * the result grid. Cells whose hit status equals hitIndex are queued as pending frames, and cells
 * holding a configured wild id or id 201 are recorded in resultKeyLocIndex. When the reels reach
 * Stopped, the queued cells become frame prefabs under framePool after spinStopDuration. The
 * presenter then waits; in free game and super bonus modes it also waits for the manager. Once the
 * base-spin or free-spin counter reaches 10 and frames exist, each framed cell's foreground symbol
 * is replaced with the wild symbol, big symbols are repaired, hit animations play and the frames
 * are destroyed. PreSetupFrame rebuilds frames from login data, and the bet size methods hide or
 * drop frames when the bet changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Room7400
{

    public class Room7400WildPresenter : ReelResultPresentExecutor
    {
        [SerializeField] private SlotMachineController smc;
        [SerializeField] private BigSymbolReelResultPresenter bigSymbolPresenter;
        [SerializeField] private Room7400LayoutSwitcher layoutSwitch;
        [SerializeField] private GenericUnityEventTriggerHandler audioControl;
        [SerializeField] private Room7400WildManager manager;

        /// <summary>
        /// True until the first ExecuteResult. It gates PreSetupFrame, marks frames built at setup
        /// and picks the field GetBaseSpinCounter reads.
        /// </summary>
        [Header("Game Settings")]
        public bool onSetup = true;

        [Header("Wild Setting")]

        [SerializeField] private int wildSymbolID = 1;
        /// <summary>
        /// The hit status value that marks a cell for a frame.
        /// </summary>
        [SerializeField] private int hitIndex = 1;
        /// <summary>
        /// Seconds after Stopped before pending cells are turned into frames.
        /// </summary>
        [SerializeField] private float spinStopDuration = 0.3f;
        [SerializeField] private float delayDurationAfterWildAppear = 1.0f;
        private ExecutorState[] involvedState;
        private GameModeType currentGameType;

        [SerializeField] private Room7400WildProperty[] targetWildProperies;

        /// <summary>
        /// Frames currently on screen, each with its prefab and cell; they are destroyed only
        /// through RemoveTargetFromGeneratedList.
        /// </summary>
        private List<GeneratedFrames> generatedFrameList = new List<GeneratedFrames>();
        /// <summary>
        /// Cells queued by ExecuteResult that have no frame yet. CleanUpOnPendingList empties this
        /// list, which releases the WaitUntil checks in the state coroutines.
        /// </summary>
        private List<PendingFrames> onPendingFrameList = new List<PendingFrames>();
        public GameObject framePool;
        /// <summary>
        /// Ensures UpdateFreeSpinOnSetupFlag is called at most once.
        /// </summary>
        private bool updateOnce;
        private bool isSkip;
        /// <summary>
        /// Cells of wild or id-201 symbols from the latest result, used by
        /// ChangeGeneratedFrameSpriteOrder.
        /// </summary>
        private List<Vector2Int> resultKeyLocIndex = new List<Vector2Int>();
        private bool presentationValidFlag;
        private int currentBetIndex;

        #region WIP
        /// <summary>
        /// Multiplier in FindTotalBetIndex: a total bet is matched as an available amount times 50.
        /// </summary>
        private int totalWinLine = 50;
        /// <summary>
        /// Set by CaptureBetSize when the bet index differs. It blocks
        /// AllGeneratedFramePlayAnimation and is reset by RemoveAllFromGeneratedList.
        /// </summary>
        private bool hasChangeBetSize = false;
        #endregion

        #region Public
        //---------------------------------------------------------------------------------------
        public bool GetIsSkip()
        {
            return this.isSkip;
        }

        public ReelController GetReelController()
        {
            return this.reelController;
        }


        public Vector3 GetForegroundSymbolPosition(int reelIndex, int posIndex)
        {
            return this.reelController.GetForegroundSymbolPosition(reelIndex, posIndex);
        }

        public Room7400WildProperty[] GetWildProperty()
        {
            return this.targetWildProperies;
        }

        public List<GeneratedFrames> GetGeneratedFrameList()
        {
            return this.generatedFrameList;
        }

        public void PlayGeneratedFrameAnimation()
        {
            AllGeneratedFramePlayAnimation();

        }

        /// <summary>
        /// Destroys every frame and drops pending cells and recorded wild cells.
        /// </summary>
        public void RefreshGeneratedFrameList()
        {
            RemoveAllFromGeneratedList();
            RemoveAllFromPendingList();
            this.resultKeyLocIndex.Clear();
        }

        #endregion
        /*-----------------------------------------------------------------------------------*/
        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            // Stopped is the only state this executor reacts to.
            this.involvedState = new ExecutorState[] { ExecutorState.Stopped };
            this.currentGameType = this.layoutSwitch.GetCurrentType();
        }

        protected override ExecutorState[] GetInvolvedStates()
        {
            return this.involvedState;
        }

        public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
        {
            base.OnAppliedForegroundSymbolGenerated(targetSymbolObj);
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
            if (this.onSetup)
                PreSetupFrame(resultdata.hitStatus);
        }

        protected override void ExecuteResult(ReelResultPresentExecutor.ResultPresentProperties presentProperties)
        {

            var hitStatusData = presentProperties.resultData[0].hitStatus;
            var symbolIds = presentProperties.resultData[0].symbolIds;
            // A fresh list per result replaces the cells recorded for the previous spin.
            this.resultKeyLocIndex = new List<Vector2Int>();
            //------------------------------------
            // for checking if type is freespin
            this.currentGameType = this.layoutSwitch.GetCurrentType();

            // Because onSetup is cleared here, the check below always passes and updateOnce alone
            // limits the flag update to one call.
            this.onSetup = false;
            this.isSkip = false;

            //for checking the first time of freespin layout
            if (!this.onSetup)
            {
                if (!this.updateOnce)
                {
                    // The free spin setup flag is updated the first time a result arrives outside
                    // free spin mode.
                    if (!IsFreeSpinMode())
                    {
                        this.updateOnce = true;
                        this.layoutSwitch.UpdateFreeSpinOnSetupFlag();
                    }
                }
            }

            for (int i = 0; i < hitStatusData.Length; i++)
            {
                for (int j = 0; j < hitStatusData[i].Length; j++)
                {
                    Vector2Int TargetLocationIndex = new Vector2Int(i, j);
                    int targetId = symbolIds[i][j];

                    // Id 201 is recorded along with the configured wild ids.
                    if (IsTheTargetWildProperty(targetId) || targetId == 201)
                    {
                        this.resultKeyLocIndex.Add(TargetLocationIndex);
                    }

                    // dung LocationIndex check neu da su dung truong hop khac nhau cung id wild. nhung khac vi tri
                    if (hitStatusData[i][j] == this.hitIndex)
                    {
                        // A cell already in the pending list is not queued twice.
                        if (!IsTheTargetInPending(TargetLocationIndex))
                        {
                            this.onPendingFrameList.Add(new PendingFrames(targetId, TargetLocationIndex));
                        }
                        
                    }
                }
            }

            // True whenever any pending cell exists, including any not yet consumed by
            // CleanUpOnPendingList.
            this.presentationValidFlag = this.onPendingFrameList.Count > 0 ? true : false;
        }

        protected override bool IsPresentationValid()
        {
            return this.presentationValidFlag;
        }

        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            if (targetState == ExecutorState.Stopped)
            {
                this.isSkip = false;
                // Not awaited here; DelayStateChange and onWaitManagerPresent wait instead for
                // this coroutine to empty the pending list.
                StartCoroutine(this.CleanUpOnPendingList(this.spinStopDuration));
         
                // Takes the big symbol snapshot before any swap so that RepairBigSymbol can
                // restore it later.
                CreateBigSymbolListToRepair();
                //----------------------------------------------------
                this.ExecutePresentation(targetState);
            }
        }

        protected override void ExecuteSkip()
        {
            // Only sets the flag; repeat calls do nothing.
            if (this.isSkip)
                return;
            this.isSkip = true;
        }

        /*-----------------------------------------------------------------------------------*/

        private void ExecutePresentation(ExecutorState targetState)
        {
            // Other modes start no coroutine here.
            switch (this.currentGameType)
            {
                case GameModeType.normal:
                    StartCoroutine(this.DelayStateChange(targetState));
                    break;

                case GameModeType.superBonus:
                case GameModeType.freeGame:
                    this.StartCoroutine(this.onWaitManagerPresent(targetState));
                    break;
            }
        }

        #region StateChange
        private IEnumerator DelayStateChange(ExecutorState targetState)
        {
            // setup for check before play animation 
            yield return new WaitUntil(() => this.onPendingFrameList.Count == 0);

            // Frames turn into wilds only once a counter reaches 10 and frames exist; otherwise
            // the state completes and the frames stay for later spins. A base counter of 9 leaves
            // the frames in place, and 10 swaps them.
            if (this.HasTenRoundBaseSpin() || this.HasTenRoundFreeSpin())
            {
                if(this.generatedFrameList.Count > 0)
                {
                    StartCoroutine(this.onWaitSwapFrame(targetState));
                    yield break;
                }
                
            }
            this.StateExecuteCompleted(targetState);
        }
        #endregion

        #region  Co-Routine State Change
        private IEnumerator onWaitSwapFrame(ExecutorState targetState)
        {

            // take last snapshot of last bigsymbol and clean up
            if (IsFreeSpinMode())
                CreateBigSymbolListToRepair();

            SwapFrameToWild();
            // The wild-appear audio plays, then the wait gives the wild time to show before the
            // state completes.
            this.audioControl.TriggerEventWithKey("PlayAudio");
            yield return new WaitForSeconds(this.delayDurationAfterWildAppear);
            StateExecuteCompleted(targetState);
        }

        /// <summary>
        /// This function on-wait for manager stop changed and create frame successfully
        /// </summary>
        /// <param name="targetState"> state of to change </param>
        private IEnumerator onWaitManagerPresent(ExecutorState targetState)
        {
            // check before generated frame
            yield return new WaitUntil(() => this.onPendingFrameList.Count == 0);

            // these have to done before play animation

            this.manager.CaptureGeneratedFrameList2();

            // wait manager complete generate updated axis list
            yield return new WaitUntil(() => this.manager.GetOnComplete());

            // Half the wild-appear delay, so 1.0 gives 0.5 seconds.
            yield return new WaitForSeconds(this.delayDurationAfterWildAppear / 2);

            StartCoroutine(this.DelayStateChange(targetState));
        }
        #endregion

        /*--------------------------------------------------------------------------------------------------*/


        #region Prestup
        public void PreSetupFrame(int[][] hitStatusData)
        {
            // Any early exit also clears onSetup, so setup frames are built at most once.
            if (this.onSetup == false || hitStatusData == null)
            {
                this.onSetup = false;
                return;
            }

            // Frames are restored only in free spin mode or while the base counter is below 10. A
            // counter of 10 outside free spin builds nothing.
            if (!(IsFreeSpinMode() || this.GetBaseSpinCounter() < 10))
            {
                this.onSetup = false;
                return;
            }

            for (int i = 0; i < hitStatusData.Length; i++)
            {
                for (int j = 0; j < hitStatusData[i].Length; j++)
                {
                    if (hitStatusData[i][j] == this.hitIndex)
                    {
                        Vector2Int tempIndex = new Vector2Int(i, j);
                        // Uses GenerateStickFrame's default symbol id for every setup frame.
                        GenerateStickFrame(tempIndex);
                    }
                }
            }
        }

        #endregion
        private void GenerateStickFrame(Vector2Int locationIndex, int targetId = 8021)
        {
            bool isOnSetup = false;
            bool isOnRepetitionSameFrame = false;

            // The prefab is created at the cell's reel position and then parented under framePool.
            Vector3 targetPos = this.reelController.GetReelIndexPos(locationIndex.x, locationIndex.y);
            GameObject tempPrefabObj = GameObject.Instantiate(this.GetWildPropertyPrefab(targetId), targetPos, Quaternion.identity);

            tempPrefabObj.transform.SetParent(this.framePool.transform);
            // The Z value is taken before this frame is added to the list, so the count does not
            // include the new frame.
            tempPrefabObj.transform.LeanSetLocalPosZ(GetTragetFramePositionZ());
            tempPrefabObj.transform.localScale = Vector3.one;
            // Marks the frame as a repeat when another frame already covers the same cell.
            if (IsTheTargetBeenGenerated(locationIndex))
                isOnRepetitionSameFrame = true;

            if (this.onSetup)
                isOnSetup = true;

            this.generatedFrameList.Add(new GeneratedFrames(tempPrefabObj, locationIndex, targetId, isOnSetup, isOnRepetitionSameFrame));
        }


        public void GenerateStickFrame(PendingFrames targetPendingFrame)
        {
            Vector2Int tempIndex = targetPendingFrame.frameIndex;
            int symbolID = targetPendingFrame.symbolID;
            GenerateStickFrame(tempIndex, symbolID);
           
        }

        private float GetTragetFramePositionZ()
        {
            // we using manager to get position z because of 
            // manager will re-order postion date yet we don't want sportlines overlapping on z axis 
            if (IsFreeSpinMode())
                return this.manager.GetZPositionForTheFrame();

            // Outside free spin, z is -(count + 11): the first frame gets -11 and the second -12,
            // so each later frame sits further forward.
            return -(this.generatedFrameList.Count + 1 + 10);
        }

        private void AllGeneratedFramePlayAnimation()
        {

            /// avoid repetition because of change bet size function
            if (this.generatedFrameList.Count <= 0 || this.hasChangeBetSize)
                return;

            // Runs backwards so that RemoveTargetFromGeneratedList's RemoveAt does not shift
            // entries not yet visited.
            for (int i = this.generatedFrameList.Count - 1; i >= 0; i--)
            {


                GeneratedFrames temp = this.generatedFrameList[i];

                // due to reason of we not want to show the pop animation again 
                if(temp.selfDestory)
                {
                    RemoveTargetFromGeneratedList(i);
                    continue;
                }

                // On the first call a frame plays its pop animation and the disappear sound; on
                // later calls it only gets ResumeLayer.
                if (!temp.frameAnimated)
                {
                    temp.TriggerPrefabEvent("PlayAnimation");
                    audioControl.TriggerEventWithKey("WildDisappear");
                    temp.frameAnimated = true;
                    continue;
                }
                temp.TriggerPrefabEvent("ResumeLayer");
            }
        }

        #region  generate frame generate wild PART
        private void SwapFrameToWild()
        {
            List<ReelObjectSymbol> allReelObjectSymbols = this.reelController.GetSymbolObjects();
            for(var i = 0; i < allReelObjectSymbols.Count; i++)
            {

                for (int j = 0; j < this.generatedFrameList.Count; j++)
                {
                    Vector2Int tempIndex = this.generatedFrameList[j].frameIndex;
                    // The Vector2Int cell is converted to Vector2 to compare with the symbol's
                    // LocationIndex.
                    if ((Vector2)tempIndex == allReelObjectSymbols[i].LocationIndex)
                    {
                        this.reelController.ReplaceForegroundSymbol(wildSymbolID, tempIndex.x, tempIndex.y);
                    }
                }
            }
            

             // Order: big symbols are restored over the new wilds, hit animations play, then
             // frames are destroyed and the manager's Z list is cleared.
             this.RepairBigSymbol();
            this.PlayWildHitAnimation();
            RemoveAllFromGeneratedList();
            if (this.manager != null)
                manager.ClearListOfZPosition();
        }

        private void PlayWildHitAnimation()
        {
            List<ReelObjectSymbol> allReelObjectSymbols = this.reelController.GetSymbolObjects();

            for (var i = 0; i < allReelObjectSymbols.Count; i++)
            {
                ReelObjectSymbol temp = allReelObjectSymbols[i];

                // Fired on every symbol object, not only the replaced ones.
                temp.FireEvent("PlayHitAnimation");
                
            }
        }  

        /// <summary>
        /// resultKeyLocIndex is only for recording the index of symbol id == 201 eg. 9023, 9021
        /// </summary>
        public void ChangeGeneratedFrameSpriteOrder()
        {
            if (this.generatedFrameList.Count <= 0 || this.resultKeyLocIndex.Count <= 0)
                return;

            for(int i = 0; i < this.generatedFrameList.Count; i++)
            {
                for (int j = 0; j < this.resultKeyLocIndex.Count; j++)
                {
                    GeneratedFrames temp = this.generatedFrameList[i];
                    Vector2Int targetIndex = this.resultKeyLocIndex[j];

                    // Frames whose cell holds a recorded wild or id-201 symbol get their
                    // ChangeOrder event.
                    if(temp.frameIndex == targetIndex)
                    {
                        temp.TriggerPrefabEvent("ChangeOrder");
                    }
                }
            }
        }
        #endregion

        #region check if the target position in empty
        /// <summary>
        /// Only the cell is compared; the symbol id is ignored.
        /// </summary>
        public bool IsTheTargetBeenGenerated(Vector2Int locationIndex)
        {
            if (this.generatedFrameList.Count <= 0)
                return false;

            for (int i = 0; i < this.generatedFrameList.Count; i++)
            {
                Vector2Int tempVector = this.generatedFrameList[i].frameIndex;
                int tempID = this.generatedFrameList[i].symbolID;

                // get the frame information and compare with the targeted index 
                if (tempVector == locationIndex)
                    return true;
            }
            return false;
        }

        #endregion


        private void RemoveAllFromGeneratedList()
        {
            if (this.generatedFrameList.Count <= 0)
                return;

            for (int i = this.generatedFrameList.Count - 1; i >= 0; i--)
            {
                RemoveTargetFromGeneratedList(i);
            }

            // Sets a new empty list after every entry has been destroyed one by one.
            this.generatedFrameList = new List<GeneratedFrames>();

            if(this.hasChangeBetSize)
            {
                this.hasChangeBetSize = false;
            }

            // reopen for next time get animated 
            if(!this.framePool.activeInHierarchy)
                this.framePool.SetActive(true);
        }

        private void RemoveTargetFromGeneratedList(int targetIndex)
        {
            GameObject.Destroy(this.generatedFrameList[targetIndex].framePrefab);
            this.generatedFrameList.RemoveAt(targetIndex);
        }

        #region pending frame System
        private IEnumerator CleanUpOnPendingList(float time)
        {
            // With nothing pending it ends at once, without the spinStopDuration wait.
            if (this.onPendingFrameList.Count <= 0)
                yield break;

            yield return new WaitForSeconds(time);

            for (int i = 0; i < this.onPendingFrameList.Count; i++)
            {
                // A frame is made when the cell has none yet; id 8031 gets a frame even over an
                // existing one.
                if (!IsTheTargetBeenGenerated(this.onPendingFrameList[i].frameIndex) || this.onPendingFrameList[i].symbolID == 8031)
                    GenerateStickFrame(this.onPendingFrameList[i]);
            }

            // Emptying the list releases the WaitUntil checks in DelayStateChange and
            // onWaitManagerPresent.
            RemoveAllFromPendingList();
        }

        private bool IsTheTargetInPending(Vector2Int locationIndex)
        {
            for (int i = 0; i < this.onPendingFrameList.Count; i++)
            {
                if (this.onPendingFrameList[i].frameIndex == locationIndex)
                    return true;
            }
            return false;
        }

        private void RemoveAllFromPendingList()
        {
            if (this.onPendingFrameList.Count <= 0)
                return;

            this.onPendingFrameList.Clear();
            this.onPendingFrameList = new List<PendingFrames>();

        }
        #endregion

        #region free spin & base spin helper

        private bool IsFreeSpinMode()
        {
            if (this.smc.GetCurrentLayout() == SlotMachineController.MainLayoutHandler.Layout.FreeSpin)
                return true;

            return false;
        }



        private bool HasTenRoundFreeSpin()
        {

            // True only in free spin mode with at least 10 executed free spins and a free spin
            // data mode of 0.
            if (IsFreeSpinMode() == true && this.GetFreeSpinCounter() >= 10)
            {
                bool tempResult = this.smc.SlotDataHandler.GetFreeSpinDataClone.mode == 0;
                return tempResult;
            }
            return false;
        }

        private int GetFreeSpinCounter()
        {
             return this.smc.SlotDataHandler.GetFreeSpinDataClone.freeSpinExecutedCount;
        }


        private bool HasTenRoundBaseSpin()
        {
            if (IsFreeSpinMode() == false)
            {
                if (GetBaseSpinCounter() >= 10)
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Reads the sub-feature type fields as the base spin counter. During setup,
        /// lastFeatureType is used unless it is 0, in which case featureType is used.
        /// </summary>
        private int GetBaseSpinCounter()
        {
            int currentCounter = 0;

            // because when first time on set up lastFeatureType haven't been change to a right number
            if (this.onSetup)
            {
                currentCounter = this.smc.SlotDataHandler.GetSubFeatureDataClone.lastFeatureType;

                if (currentCounter == 0)
                    currentCounter = this.smc.SlotDataHandler.GetSubFeatureDataClone.featureType;
            }
            else
            {
                currentCounter = this.smc.SlotDataHandler.GetSubFeatureDataClone.featureType;
            }

            return currentCounter;

        }



        #endregion

        #region Get Wild Property Functions
        private bool IsTheTargetWildProperty(int targetId)
        {
            for(int i = 0; i < this.targetWildProperies.Length; i++)
            {
                if (this.targetWildProperies[i].GetSymbolId() == targetId)
                    return true;
            }
            return false;
        }

        private GameObject GetWildPropertyPrefab(int targetId)
        {
            for (int i = 0; i < this.targetWildProperies.Length; i++)
            {
                if (this.targetWildProperies[i].GetSymbolId() == targetId)
                    return this.targetWildProperies[i].GetPrefab();
            }
            // Falls back to the first configured prefab when no id matches.
            return this.targetWildProperies[0].GetPrefab();
        }
        #endregion

        #region Repair Problem

        public void CreateBigSymbolListToRepair()
        {
            this.bigSymbolPresenter.PreRepairSymbol();
        }

        public void RepairBigSymbol()
        {
            this.bigSymbolPresenter.RepairSymbol();
        }
        #endregion


        #region WiP
        /* 
         * fail safe function for checking if there is change in bet size
         * then hide the generated frames
         */

        public void CaptureBetSize(int betIndex)
        {
            // With no frames there is nothing to hide, and the flag is left as it was.
            if (this.generatedFrameList.Count <= 0)
                return;

            long totalBet = this.smc.SlotDataHandler.TotalBet;
            long[] availableBet = this.smc.SlotDataHandler.AvailableBetAmounts;

            // For example, a total bet of 500 with available amounts {5, 10, 20} matches 10 × 50,
            // giving index 1.
            this.currentBetIndex = this.FindTotalBetIndex(totalBet, availableBet);
            

            // A mismatch hides the whole frame pool and flags the change; ChangeBetSizeHandler or
            // the next RemoveAllFromGeneratedList then acts on the flag.
            if(this.currentBetIndex != betIndex)
            {
                this.hasChangeBetSize = true;
                this.framePool.SetActive(false);
                return;
            }

            this.hasChangeBetSize = false;
            this.framePool.SetActive(true);
        }

        public void ChangeBetSizeHandler()
        {
            // Destroys the frames only after CaptureBetSize has flagged a change.
            if (this.hasChangeBetSize)
                this.RemoveAllFromGeneratedList();
        }

        private int FindTotalBetIndex(long targetTotalBet, long[] availableBetAmounts)
        {
            for(int i = 0; i < availableBetAmounts.Length; i++)
            {
                if(availableBetAmounts[i] * this.totalWinLine == targetTotalBet)
                {
                    return i;
                }
            }
            Debug.LogError("Undefined total bet index");
            // -1 never equals a non-negative betIndex, so CaptureBetSize treats an unmatched total
            // as a bet change.
            return -1;
        }
        #endregion
    }
}
