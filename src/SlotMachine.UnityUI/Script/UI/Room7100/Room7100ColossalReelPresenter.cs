/*
 * Runs a respin feature on top of the reel results. Once enough configured symbol ids land on the
 * reels, it opens a panel and spawns a prefab item over each of those cells. On later respins it
 * animates generator symbols, cells that become generated or upgraded symbols, and the refill of
 * the respin counter. DoFinalCalculation highlights the tracked cells in reel order, slides the
 * win amount, shows a result panel and calls back after the collect button is pressed. The
 * generatedItemProperties list and the triggered, involvedSymbolSufficient and hasGeneratorSymbol
 * flags carry state between these steps. ExecuteSetup must run first because it creates the list
 * and resolves the type ids.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Audio;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.Utils;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.UnityUI.Room7100
{
    public class Room7100ColossalReelPresenter : ReelResultPresentExecutor
    {
        #region classes

        /// <summary>
        /// Per-cell record for one tracked symbol: its location (x is the reel, y the row), the
        /// item reference for its id, and the spawned item once GenerateItem has run.
        /// actuallyGenerated stays false until then.
        /// </summary>
        public class GeneratedItemProperties
        {
            /// <summary>
            /// Stored as a Vector2 although it is always built from a Vector2Int, so the lookups
            /// compare Vector2 values and the callers cast x and y back to int.
            /// </summary>
            public Vector2 reelLocation;
            public GenericUnityEventTriggerHandler item;
            public bool actuallyGenerated;
            public ItemReference itemRefProperties;

            /// <summary>
            /// Set only when UpdateItemProperties receives a different id. FireUpgrateItem plays
            /// the upgrade event only while it is set and then clears it, so repeating an update
            /// with the same id plays nothing.
            /// </summary>
            public bool preventSameIdUpgradeFlag;

            public GeneratedItemProperties(Vector2Int reelLocation, ItemReference itemRefProperties)
            {
                this.reelLocation = reelLocation;
                this.itemRefProperties = itemRefProperties;
                this.actuallyGenerated = false;
            }

            /// <summary>
            /// Swaps in the new reference. If an item is already spawned, it hands
            /// ExecuteTextReplacement to CommonFunction.DelayCall with a 0.75 delay value so the
            /// label follows the new reference.
            /// </summary>
            public void UpdateItemProperties(ItemReference itemRefProperties)
            {
                if (this.itemRefProperties.id != itemRefProperties.id)
                {
                    preventSameIdUpgradeFlag = true;
                }
                this.itemRefProperties = itemRefProperties;
                if (item != null)
                {
                    CommonFunction.DelayCall(item, 0.75f, ExecuteTextReplacement);
                }
            }

            /// <summary>
            /// Writes the reference's textReplacement into the first Text under the item. An empty
            /// textReplacement leaves the existing label as it is. The item must already be
            /// spawned.
            /// </summary>
            public void ExecuteTextReplacement()
            {
                if (item.GetComponentInChildren<Text>() != null && itemRefProperties.textReplacement != "")
                {
                    item.GetComponentInChildren<Text>().text = itemRefProperties.textReplacement;
                }
            }
            public void FireUpgrateItem(string key)
            {
                if (preventSameIdUpgradeFlag)
                {
                    item.TriggerEventWithKey(key);
                    preventSameIdUpgradeFlag = false;
                }
            }
        }

        /// <summary>
        /// Inspector entry that maps a symbol id to its role, an optional label and the prefab
        /// spawned over the cell. Every lookup scans the array and takes the first matching entry,
        /// so with duplicate ids or types the array order decides.
        /// </summary>
        [System.Serializable]
        public class ItemReference
        {
            public int id;
            public string textReplacement;
            public SymbolType symbolType;
            public GenericUnityEventTriggerHandler prefabReference;
        }

        /// <summary>
        /// UnityEvents for scene hooks: onTriggered on the first trigger, onCountReplanished when
        /// the counter is set or refilled, and onHide when the result panel pops out.
        /// </summary>
        [System.Serializable]
        public class EventTrigger
        {
            public UnityEngine.Events.UnityEvent onTriggered;
            public UnityEngine.Events.UnityEvent onContinueButtonClicked;
            public UnityEngine.Events.UnityEvent onHide;
            public UnityEngine.Events.UnityEvent onCountReplanished;
            public UnityEngine.Events.UnityEvent onResultCollectButtonClicked;
        }

        /// <summary>
        /// Keys passed to TriggerEventWithKey or FireEvent on items, symbol objects and panels.
        /// onBeGeneratedSymbolGenerated and onBeUpgradedSymbolGenerated share the same default
        /// value.
        /// </summary>
        [System.Serializable]
        public class EventKeys
        {
            public string randomItemSymbol = "RandomizeSymbol";
            public string onSymbolPosFinalCalculation = "PostFinalCalculation";

            public string onItemGenerate = "OnGenerated";
            public string onItemUpgraded = "OnUpgraded";
            public string onItemFinalCalculationHighlight = "FinalHighlight";
            public string OnSymbolBackgroundFinalHighlight = "OnBackgroundFinalHighlight";
            public string onItemDestroy = "OnDestroyed";

            public string onPanelPopout = "OnPopOut";
            public string onPanelHide = "OnHide";

            public string onGeneratorSymbolActive = "Explode";
            public string onBeGeneratedSymbolGenerated = "BeGenerated";
            public string setBeGeneratedToFinalForm = "ToFinalForm";

            public string onBeUpgradedSymbolGenerated = "BeGenerated";
            public string onGeneratorSwitchToSymbol = "SwitchToSymbol";

            /// <summary>
            /// Prefix joined with a displayed symbol id in HandlePreviousDifferent; for example, id
            /// 7 gives "SetSprite:7".
            /// </summary>
            public string generatorToSymbolLegacySpritePreKey = "SetSprite:";
        }

        /// <summary>
        /// Durations in seconds, fed to WaitForSeconds or to CommonFunction.DelayCall.
        /// </summary>
        [System.Serializable]
        public class Delays
        {
            public float prePopOutDelay;
            public float postCotinueStartDelay;
            public float nonSpecialPresentDuration;
            public float refreshedPresentDuration;
            /// <summary>
            /// Used as the wait per item in FinalCalculationCr and multiplied by the item count for
            /// the win slide. For example, 6 items at 0.5 plus an extra time of 1 gives a 4 second
            /// slide.
            /// </summary>
            public float finalCalculationItemHighlightInterval;
            public float finalCalculationItemCoinSlideExtraTime;
            public float generatorPresentDuration;
            public float resultPanelAppearDelay;
            public float postResultPanelClickFinishDelay;
        }

        [System.Serializable]
        public class ReelStopAudioKey
        {
            public int reelIndex;
            public string audioKey;
        }
        [System.Serializable]
        public class SymbolHitAudioKey
        {
            public int id;
            public string audioKey;
        }

        /// <summary>
        /// Role of a symbol id as given by itemReferences. Generators can turn neighbouring cells
        /// into BeGenerated symbols, and a BeUpgraded cell can change its id between result steps.
        /// </summary>
        public enum SymbolType
        {
            Normal,
            BeGenerated,
            OneGenerator,
            GroupGenerator,
            BeUpgraded
        }

        #endregion

        #region Fields

        /// <summary>
        /// Ids counted against triggerCount and tracked as items. They are matched by IsInvolverId.
        /// </summary>
        [SerializeField]
        private int[] involvedSymbolIds;
        /// <summary>
        /// Extra ids that a GroupGenerator accepts as neighbours, in addition to the generator,
        /// BeGenerated and BeUpgraded roles.
        /// </summary>
        [SerializeField]
        private int[] extraPassIdForGeneratorChecking;
        [SerializeField]
        private ItemReference[] itemReferences;
        [SerializeField]
        private int triggerCount;
        [SerializeField]
        private SlotMachineController smc;
        [SerializeField]
        private Transform itemHolder;

        [SerializeField]
        private EventKeys eventKeys;
        [SerializeField]
        public EventTrigger eventTrigger;
        [SerializeField]
        private Delays delays;

        /// <summary>
        /// Grid bounds used by IsWithinReel. They are checked in unmutated coordinates.
        /// </summary>
        [SerializeField]
        private int rowCount = 4;
        [SerializeField]
        private int reelCount = 5;
        /// <summary>
        /// Converts grid positions in both directions. SeekGeneratorActivation unmutates a
        /// generator cell, applies the neighbour offsets there, then mutates each neighbour back to
        /// index symbolIds.
        /// </summary>
        [SerializeField]
        private Room7100ReelResultMutator mutator;

        [Header("Panel")]
        [SerializeField]
        private Button panelContinueButton;
        [SerializeField]
        private GenericUnityEventTriggerHandler panelEventHandler;

        [Header("Remaining Count Indicator")]
        [SerializeField]
        private ImageTextHandler remainingCountIndicatorTextHandler;

        [Header("Result Panel")]
        [SerializeField]
        private Button resultPanelCollectButton;
        [SerializeField]
        private GenericUnityEventTriggerHandler resultPanelEventHandler;
        [SerializeField]
        private Text resultPanelWinAmountText;
        [SerializeField]
        private Text resultPanelMultiplierText;

        [Header("Audio")]
        [SerializeField]
        private SlotMachineAudioController audioController;
        [SerializeField]
        private ReelStopAudioKey[] reelStopAudioKeys;
        [SerializeField]
        private SymbolHitAudioKey[] symbolHitAudioKeys;
        [SerializeField]
        private float hitAudioDelay;

        [Header("PresentParticles")]
        [SerializeField]
        private ParticleSystem[] initParticleSamples;

        /// <summary>
        /// The eight surrounding cells, diagonals included, walked in a ring.
        /// </summary>
        private Vector2Int[] adjacentOffset = new Vector2Int[8]
        {
            new Vector2Int(-1,  1), new Vector2Int(0,  1), new Vector2Int(1,  1), new Vector2Int(1,  0),
            new Vector2Int(1, -1), new Vector2Int(0, -1), new Vector2Int(-1, -1), new Vector2Int(-1,  0)
        };

        /// <summary>
        /// Holds only Stopped, so ExecuteStateChange does real work for that state alone.
        /// </summary>
        private ExecutorState[] involvedStates;
        /// <summary>
        /// True from the first HandleColossalPresentationFlow until DoFinalCalculation.
        /// GenerateItem refuses to spawn while it is false.
        /// </summary>
        private bool triggered;
        private bool involvedSymbolSufficient;
        private bool hasGeneratorSymbol;
        /// <summary>
        /// One entry per tracked cell. HandlePrePresentationFlow never adds a second entry for a
        /// location already present. DestroyAllGeneratedItems empties it.
        /// </summary>
        private List<GeneratedItemProperties> generatedItemProperties;
        /// <summary>
        /// Resolved in ExecuteSetup. Each is -1 when no itemReferences entry has that type.
        /// </summary>
        private int groupGeneratorId;
        private int oneGeneratorId;
        private int beGeneratedId;
        private System.Action finalCalculationCompletedCallback;

        #endregion

        #region Properties

        public Delays DelaysProperties
        {
            get { return delays; }
        }

        public bool Triggered
        {
            get { return triggered; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Resumes the feature after login from the last ReelData the reel controller holds. It
        /// returns true only when the involved count still meets triggerCount and the respin data
        /// has respins left. In that case it rebuilds the tracked cells and runs the presentation
        /// flow on that single layout.
        /// </summary>
        public bool OnLoggedInChecking()
        {
            if(reelController.ResultData == null)
            {
                return false;
            }

            ReelResultData.ReelData resultData = reelController.ResultData[reelController.ResultData.Length - 1];
            if (resultData == null)
            {
                return false;
            }

            // Sets the inherited symbolIds field, which PerformPresentationCoroutine reads on its
            // first step.
            symbolIds = resultData.symbolIds;
            involvedSymbolSufficient = HasSymbolInvolvedNumberSufficient(resultData.symbolIds);
            if (involvedSymbolSufficient && smc.SlotDataHandler.GetRespinDataClone.nextRespin != 0)
            {
                HandlePrePresentationFlow(resultData.symbolIds);
                // A one-element array has no next layout, so the generator pass cannot activate
                // anything here. The colossal flow then takes its first-trigger branch whenever
                // triggered is false.
                StartCoroutine(HandlePresentationFlow(new ReelResultData.ReelData[1] { resultData }));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sorts the tracked cells by reel, starts the win slide and fills the result panel texts.
        /// It then runs FinalCalculationCr, which ends by popping the result panel. The callback is
        /// kept until the collect button's delay expires.
        /// </summary>
        public void DoFinalCalculation(System.Action finalCalculationCompletedCallback)
        {
            this.finalCalculationCompletedCallback = finalCalculationCompletedCallback;

            ReArrangeGeneratedItemBasedOnLocationIndex();

            smc.GetMainLayoutHandler.RequestSlideWinAmountNumber(smc.SlotDataHandler.GetWinDataClone.TotalCoinsWin,
                generatedItemProperties.Count * delays.finalCalculationItemHighlightInterval + delays.finalCalculationItemCoinSlideExtraTime);
            // The pattern groups thousands and keeps one digit for zero; for example, 1234567
            // gives "1,234,567" and 0 gives "0".
            resultPanelWinAmountText.text = smc.SlotDataHandler.GetWinDataClone.TotalCoinsWin.ToString("###,###,###,##0");
            // The cast to float avoids integer division; for example, a win of 5000 on a total bet
            // of 100 gives "50x".
            resultPanelMultiplierText.text = (smc.SlotDataHandler.GetWinDataClone.TotalCoinsWin /
                (float)smc.SlotDataHandler.TotalBet).ToString() + "x";
            StartCoroutine(FinalCalculationCr());
           
            // Cleared right away while the coroutine is still running, so GenerateItem spawns
            // nothing more from here on.
            triggered = false;
        }

        public int GetGeneratedItemCount()
        {
            return generatedItemProperties.Count;
        }

        /// <summary>
        /// Shows the respin count minus one; for example, nextRespin 3 displays "2".
        /// </summary>
        public void OnSpinStarted()
        {
            UpdateRemainSpinText(-1);
        }

        /// <summary>
        /// Plays the stop sound configured for this reel, using the first matching key only. It
        /// stays silent when any spawned item sits on that reel.
        /// </summary>
        public void ReelStopAudioPreChecking(int reelIndex)
        {
            var actual = false;
            for(var i = 0; i < generatedItemProperties.Count; i++)
            {
                if(generatedItemProperties[i].reelLocation.x == reelIndex && generatedItemProperties[i].actuallyGenerated)
                {
                    actual = true;
                    break;
                }
            }

            if(actual == false)
            {
                for(var i = 0; i < reelStopAudioKeys.Length; i++)
                {
                    if(reelStopAudioKeys[i].reelIndex == reelIndex)
                    {
                        audioController.PlayAudio(reelStopAudioKeys[i].audioKey);
                        break;
                    }
                }
            }
        }

        #endregion
        #region ReelResultPresentExecutor implementation

        /// <summary>
        /// Runs before any other executor callback. It creates the item list, wires both panel
        /// buttons to their UnityEvents and handlers, and caches the generator and generated ids.
        /// </summary>
        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            involvedStates = new ExecutorState[1] { ExecutorState.Stopped };
            generatedItemProperties = new List<GeneratedItemProperties>();
            triggered = false;

            // Falls back to a SlotMachineController on the same GameObject when none is assigned.
            if (smc == null)
            {
                smc = GetComponent<SlotMachineController>();
            }
            panelContinueButton.onClick.AddListener(() =>
            {
                eventTrigger.onContinueButtonClicked.Invoke();
                OnPopOutPanelButtonClicked();
            });
            resultPanelCollectButton.onClick.AddListener(() =>
            {
                eventTrigger.onResultCollectButtonClicked.Invoke();
                OnResultPopOutPanelButtonClicked();
            });

            groupGeneratorId = GetTargetIdBySymbolType(SymbolType.GroupGenerator);
            oneGeneratorId = GetTargetIdBySymbolType(SymbolType.OneGenerator);
            beGeneratedId = GetTargetIdBySymbolType(SymbolType.BeGenerated);
        }
        /// <summary>
        /// Restores a logged-in layout by sending every BeGenerated cell straight to its final
        /// form. The outer index is the reel and the inner index the row, matching
        /// GetSymbolObject(i, j).
        /// </summary>
        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
            if(resultdata == null || resultdata.symbolIds == null || resultdata.symbolIds.Length == 0)
            {
                return;
            }

            for(var i = 0; i < resultdata.symbolIds.Length; i++)
            {
                for(var j = 0; j < resultdata.symbolIds[i].Length; j++)
                {
                    if(IsSymbolType(resultdata.symbolIds[i][j], SymbolType.BeGenerated))
                    {
                        reelController.GetSymbolObject(i, j).FireEvent(eventKeys.setBeGeneratedToFinalForm);
                    }
                }
            }
        }
        /// <summary>
        /// Decides the flags for this spin. hasGeneratorSymbol comes from the inherited
        /// TargetIdIsInvolved for either generator id, and the involved count comes from the first
        /// result layout, whose new involved cells are registered right away.
        /// </summary>
        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            hasGeneratorSymbol = TargetIdIsInvolved(GetTargetIdBySymbolType(SymbolType.GroupGenerator)) ||
                TargetIdIsInvolved(GetTargetIdBySymbolType(SymbolType.OneGenerator));
            involvedSymbolSufficient = HasSymbolInvolvedNumberSufficient(presentProperties.resultData[0].symbolIds);

            HandlePrePresentationFlow(presentProperties.resultData[0].symbolIds);
        }

        protected override bool IsPresentationValid()
        {
            return triggered || involvedSymbolSufficient || hasGeneratorSymbol;
        }

        /// <summary>
        /// Any other state, or an invalid presentation, is completed at once. For Stopped, the flow
        /// must itself reach StateExecuteCompleted, either directly or through the continue button.
        /// </summary>
        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            if (IsPresentationValid() == false || targetState != ExecutorState.Stopped)
            {
                StateExecuteCompleted(targetState);
                return;
            }
            StartCoroutine(HandlePresentationFlow(PresentProperties.resultData));
        }

        protected override void ExecuteSkip()
        {
        }

        protected override ExecutorState[] GetInvolvedStates()
        {
            return involvedStates;
        }
        #endregion
        /// <summary>
        /// While a presentation is valid, it attaches the one-shot hit check to every newly shown
        /// generator or Normal symbol.
        /// </summary>
        public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
        {
            base.OnAppliedForegroundSymbolGenerated(targetSymbolObj);
            if(IsPresentationValid() == false)
            {
                return;
            }

            GetGeneratedItemProperties(targetSymbolObj.LocationIndex);
            if (IsSymbolType(targetSymbolObj.Id, SymbolType.GroupGenerator) ||
                IsSymbolType(targetSymbolObj.Id, SymbolType.OneGenerator) ||
                IsSymbolType(targetSymbolObj.Id, SymbolType.Normal))
            {
                targetSymbolObj.RegisterCallback(SymbolHitChecking);
            }
        }
        #region Private methods
        /// <summary>
        /// Removes itself on reveal, after the hit audio check, or on destroy, so each symbol runs
        /// the check at most once and no callback outlives the symbol.
        /// </summary>
        private void SymbolHitChecking(ReelObjectSymbol targetSymbol, ReelSymbolState targetState)
        {
            if(targetState == ReelSymbolState.OnReveal)
            {
                SymbolHitAudioPreChecking(targetSymbol);
                targetSymbol.UnRegisterCallback(SymbolHitChecking);
            }
            else if(targetState == ReelSymbolState.Destroyed)
            {
                targetSymbol.UnRegisterCallback(SymbolHitChecking);
            }
        }
        /// <summary>
        /// Same rule as ReelStopAudioPreChecking, but keyed by symbol id and played after
        /// hitAudioDelay.
        /// </summary>
        private void SymbolHitAudioPreChecking(ReelObjectSymbol symbolObject)
        {
            var actual = false;
            for (var i = 0; i < generatedItemProperties.Count; i++)
            {
                if (generatedItemProperties[i].reelLocation.x == symbolObject.LocationIndex.x && generatedItemProperties[i].actuallyGenerated)
                {
                    actual = true;
                    break;
                }
            }

            if (actual == false)
            {
                for (var i = 0; i < symbolHitAudioKeys.Length; i++)
                {
                    if (symbolHitAudioKeys[i].id == symbolObject.Id)
                    {
                        StartCoroutine(PlayHitAudioCr(symbolHitAudioKeys[i].audioKey));
                        break;
                    }
                }
            }
        }
        private IEnumerator PlayHitAudioCr(string key)
        {
            yield return new WaitForSeconds(hitAudioDelay);
            audioController.PlayAudio(key);
        }
        /// <summary>
        /// With generators present, it steps through every result layout in order, handing each
        /// step its neighbours. For three layouts, step 0 gets (none, d1), step 1 gets (d0, d2) and
        /// step 2 gets (d1, none). Each step finishes before the next starts.
        /// </summary>
        private IEnumerator HandlePresentationFlow(ReelResultData.ReelData[] reelDatas)
        {
            if (hasGeneratorSymbol)
            {
                List<Vector2Int> presentedGeneratorLocationIndex = new List<Vector2Int>();
                for (int i = 0; i < reelDatas.Length; i++)
                {
                    if (i == 0)
                    {
                        // Runs once, before the first step, to bring already spawned items in line
                        // with the upgraded ids in the first layout.
                        UpgradeSymbolCorrectionChecking(reelDatas[0].symbolIds);
                    }
                    int[][] previousSymbolIds = i == 0 ? null : reelDatas[i - 1].symbolIds;
                    int[][] nextSymbolIds = i == reelDatas.Length - 1 ? null : reelDatas[i + 1].symbolIds;

                    var thisSymbolIds = reelDatas[i].symbolIds;
                    yield return StartCoroutine(PerformPresentationCoroutine(i, previousSymbolIds, thisSymbolIds, nextSymbolIds,
                        presentedGeneratorLocationIndex));
                }
            }

            if (triggered || involvedSymbolSufficient)
            {
                // Not awaited, because HandleColossalPresentationFlow completes the Stopped state
                // itself.
                StartCoroutine(HandleColossalPresentationFlow());
            }
            else
            {
                StateExecuteCompleted(ExecutorState.Stopped);
            }
        }

        /// <summary>
        /// On the first trigger, it pops the panel, spawns items and sets the counter to 3. It
        /// leaves completion to the continue button. On later spins with respins left, it waits,
        /// spawns any new items and completes. With no respins left, it completes straight away.
        /// </summary>
        private IEnumerator HandleColossalPresentationFlow()
        {
            if (!triggered)
            {
                triggered = true;
                eventTrigger.onTriggered.Invoke();

                yield return new WaitForSeconds(delays.prePopOutDelay);

                panelEventHandler.TriggerEventWithKey(eventKeys.onPanelPopout);
                RefreshItemExistance();
                HardSetRemainSpinText(3);
                eventTrigger.onCountReplanished.Invoke();
            }
            else if (smc.SlotDataHandler.GetRespinDataClone.nextRespin != 0)
            {
                // A respin count of exactly 3 is treated as a refill. It shows nextRespin plus 0
                // and waits the longer refreshed duration.
                if (smc.SlotDataHandler.GetRespinDataClone.nextRespin == 3)
                {
                    UpdateRemainSpinText(0);
                    eventTrigger.onCountReplanished.Invoke();
                    yield return new WaitForSeconds(delays.refreshedPresentDuration);
                }
                else
                {
                    yield return new WaitForSeconds(delays.nonSpecialPresentDuration);
                }
                RefreshItemExistance();
                StateExecuteCompleted(ExecutorState.Stopped);
            }
            else
            {
                StateExecuteCompleted(ExecutorState.Stopped);
            }
        }

        /// <summary>
        /// Registers the new involved cells of this layout. On the first step, it plays the
        /// generated event on every BeGenerated cell. It activates at most one generator when a
        /// next layout exists, applies the changes from the previous layout, then waits for the
        /// longest duration collected.
        /// </summary>
        private IEnumerator PerformPresentationCoroutine(int executeIndex, int[][] previousSymbolIds, int[][] thisSymbolIds, 
            int[][] nextSymbolIds, List<Vector2Int> activatedGeneratorLocations)
        {
            HandlePrePresentationFlow(thisSymbolIds);

            if (executeIndex == 0)
            {
                // Reads the inherited symbolIds field, not thisSymbolIds, and compares with
                // beGeneratedId directly.
                for (var i = 0; i < symbolIds.Length; i++)
                {
                    for (var j = 0; j < symbolIds[i].Length; j++)
                    {
                        if (symbolIds[i][j] == beGeneratedId)
                        {
                            reelController.GetSymbolObject(i, j).FireEvent(eventKeys.onBeGeneratedSymbolGenerated);
                        }
                    }
                }
            }

            // HandleNextDifferent and HandlePreviousDifferent both return 0, so the wait comes
            // only from SeekGeneratorActivation.
            var nextDiffers = FilterDifferentLocationIndexes(thisSymbolIds, nextSymbolIds);

            var longestDuration = 0f;
            var waitDuration = 0f;
            if (nextSymbolIds != null)
            {
                longestDuration = SeekGeneratorActivation(thisSymbolIds, activatedGeneratorLocations);
            }
            for (var i = 0; i < nextDiffers.Count; i++)
            {
                var location = nextDiffers[i];
                waitDuration = HandleNextDifferent(location, thisSymbolIds[location.x][location.y], nextSymbolIds[location.x][location.y]);
                if (waitDuration > longestDuration)
                {
                    longestDuration = waitDuration;
                }
            }
            // Empty on the first step, because previousSymbolIds is null there.
            var previousDiffers = FilterDifferentLocationIndexes(previousSymbolIds, thisSymbolIds);
            for (var i = 0; i < previousDiffers.Count; i++)
            {
                var location = previousDiffers[i];
                waitDuration = HandlePreviousDifferent(location, previousSymbolIds[location.x][location.y], thisSymbolIds[location.x][location.y]);
                if(waitDuration > longestDuration)
                {
                    longestDuration = waitDuration;
                }
            }

            if (longestDuration != 0)
            {
                yield return new WaitForSeconds(longestDuration);
            }

            yield break;
        }

        /// <summary>
        /// Handles a cell that changed since the previous layout. A cell that becomes BeGenerated
        /// is either a generator turning into the symbol or another symbol swapped for it. A cell
        /// whose id changes to a BeUpgraded one is replaced and upgraded on its item, or on the
        /// symbol when no item is spawned.
        /// </summary>
        private float HandlePreviousDifferent(Vector2Int location, int previousId, int thisId)
        {
            float duration = 0f;
            if(previousId != beGeneratedId && thisId == beGeneratedId)
            {
                if (previousId == oneGeneratorId || previousId == groupGeneratorId)
                {
                    reelController.GetReelObjects()[location.x].ReplaceForegroundSymbol(beGeneratedId, location.y, new Vector2(location.x, location.y));
                    reelController.GetSymbolObject(location.x, location.y).FireEvent(eventKeys.onGeneratorSwitchToSymbol);
                    return duration;
                }

                // Read from the displayed object before the replacement, so the sprite key carries
                // what was on screen; for example, "SetSprite:7".
                var previousSymbolId = reelController.GetSymbolObject(location.x, location.y).Id;
                reelController.GetReelObjects()[location.x].ReplaceForegroundSymbol(beGeneratedId, location.y, new Vector2(location.x, location.y));
                reelController.GetSymbolObject(location.x, location.y).FireEvent(eventKeys.generatorToSymbolLegacySpritePreKey + previousSymbolId);
                reelController.GetSymbolObject(location.x, location.y).FireEvent(eventKeys.onBeGeneratedSymbolGenerated);
            }
            else if(IsSymbolType(thisId, SymbolType.BeUpgraded) && thisId != previousId)
            {
                reelController.GetReelObjects()[location.x].ReplaceForegroundSymbol(thisId, location.y, new Vector2(location.x, location.y));

                // The Vector2 built from integral coordinates equals the stored location exactly,
                // so the lookup finds the tracked cell.
                var generatedItemProperty = GetGeneratedItemProperties(new Vector2(location.x, location.y));
                if (generatedItemProperty != null)
                {
                    generatedItemProperty.UpdateItemProperties(GetItemReference(thisId));
                }
                if(generatedItemProperty != null && generatedItemProperty.item != null)
                {
                    generatedItemProperty.FireUpgrateItem(eventKeys.onItemUpgraded);
                }
                else
                {
                    reelController.GetSymbolObject(location.x, location.y).FireEvent(eventKeys.onBeUpgradedSymbolGenerated);
                }
            }
            return duration;
        }
        private float HandleNextDifferent(Vector2Int location, int thisId, int nextId)
        {
            float duration = 0f;
            return duration;
        }

        /// <summary>
        /// Scans for the first generator not yet in activatedLocations whose neighbour rule holds.
        /// It activates only that one and returns generatorPresentDuration, or returns 0 when none
        /// qualifies. The shared list stops the same generator from firing again in later steps.
        /// </summary>
        private float SeekGeneratorActivation(int[][] symbolIds, List<Vector2Int> activatedLocations)
        {
            for (var i = 0; i < symbolIds.Length; i++)
            {
                for (var j = 0; j < symbolIds[i].Length; j++)
                {
                    if (IsSymbolType(symbolIds[i][j], SymbolType.GroupGenerator) || IsSymbolType(symbolIds[i][j], SymbolType.OneGenerator))
                    {
                        var group = IsSymbolType(symbolIds[i][j], SymbolType.GroupGenerator);
                        var unmutated = mutator.UnMutateLocationIndex(new Vector2Int(i, j));
                        if (!activatedLocations.Contains(unmutated))
                        {
                            bool detected;
                            // A GroupGenerator needs every in-bounds neighbour to be a valid
                            // candidate. At (0,0), only (0,1), (1,1) and (1,0) are inside the
                            // grid, so those three decide.
                            if (group == true)
                            {
                                detected = true;
                                for (var k = 0; k < adjacentOffset.Length; k++)
                                {
                                    if (IsWithinReel(unmutated, adjacentOffset[k], reelCount, rowCount))
                                    {
                                        var mutated = mutator.MutateLocationIndex(new Vector2Int(unmutated.x + adjacentOffset[k].x, unmutated.y + adjacentOffset[k].y));
                                        if (IsValidGroupGeneratorAdjacentCandidate(symbolIds[mutated.x][mutated.y]) == false)
                                        {
                                            detected = false;
                                            break;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A OneGenerator needs at least one in-bounds neighbour that is
                                // BeGenerated or BeUpgraded.
                                detected = false;
                                for (var k = 0; k < adjacentOffset.Length; k++)
                                {
                                    if (IsWithinReel(unmutated, adjacentOffset[k], reelCount, rowCount))
                                    {
                                        var mutated = mutator.MutateLocationIndex(new Vector2Int(unmutated.x + adjacentOffset[k].x, unmutated.y + adjacentOffset[k].y));
                                        if (IsValidOneGeneratorAdjacentCandidate(symbolIds[mutated.x][mutated.y]) == true)
                                        {
                                            detected = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (detected)
                            {
                                activatedLocations.Add(unmutated);
                                // The event goes to the symbol at the scanned index (i, j), while
                                // the unmutated position is what gets recorded.
                                reelController.GetSymbolObject(i, j).FireEvent(eventKeys.onGeneratorSymbolActive);
                                return delays.generatorPresentDuration;
                            }
                        }
                    }
                }
            }
            return 0f;
        }

        /// <summary>
        /// Lists the cells whose ids differ. It returns an empty list when either side is null or
        /// the reel counts differ, and it expects matching row lengths on each reel.
        /// </summary>
        private List<Vector2Int> FilterDifferentLocationIndexes(int[][] idsSetA, int[][] idsSetB)
        {
            var results = new List<Vector2Int>();
            if (idsSetA == null || idsSetB == null || idsSetA.Length != idsSetB.Length)
            {
                return results;
            }

            for (var i = 0; i < idsSetA.Length; i++)
            {
                for (var j = 0; j < idsSetA[i].Length; j++)
                {
                    if (idsSetA[i][j] != idsSetB[i][j])
                    {
                        results.Add(new Vector2Int(i, j));
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// For every BeUpgraded cell, a spawned item still holding an older id plays its upgrade
        /// and takes the new reference. The symbol object gets the upgrade event whether or not it
        /// has an item.
        /// </summary>
        private void UpgradeSymbolCorrectionChecking(int[][] symbolIds)
        {
            for(var i = 0; i < symbolIds.Length; i++)
            {
                for(var j = 0; j < symbolIds[i].Length; j++)
                {
                    if(IsSymbolType(symbolIds[i][j], SymbolType.BeUpgraded))
                    {
                        var foundItem = GetGeneratedItemProperties(new Vector2(i, j));
                        if(foundItem != null && foundItem.actuallyGenerated && foundItem.itemRefProperties.id != symbolIds[i][j])
                        {
                            if(foundItem.actuallyGenerated == true)
                            {
                                foundItem.item.TriggerEventWithKey(eventKeys.onItemUpgraded);
                            }
                            foundItem.UpdateItemProperties(GetItemReference(symbolIds[i][j]));
                        }
                        reelController.GetSymbolObject(i, j).FireEvent(eventKeys.onItemUpgraded);
                    }
                }
            }
        }

        /// <summary>
        /// Tests the shifted point against the grid; for example, (4,3) plus (1,0) is (5,3), which
        /// is outside when reelCount is 5.
        /// </summary>
        private bool IsWithinReel(Vector2Int originPoint, Vector2Int offsetPoint, int reelCount, int rowCount)
        {
            Vector2Int newPoint = originPoint + offsetPoint;
            if (newPoint.x < 0 || newPoint.x >= reelCount || newPoint.y < 0 || newPoint.y >= rowCount)
            {
                return false;
            }
            return true;
        }

        private bool IsValidGroupGeneratorAdjacentCandidate(int targetId)
        {
            if (IsSymbolType(targetId, SymbolType.GroupGenerator) ||
                IsSymbolType(targetId, SymbolType.OneGenerator) ||
                IsSymbolType(targetId, SymbolType.BeGenerated) ||
                IsSymbolType(targetId, SymbolType.BeUpgraded)
                || IsPassGeneratorSymbolId(targetId))
            {
                return true;
            }
            return false;
        }

        private bool IsValidOneGeneratorAdjacentCandidate(int targetId)
        {
            if(IsSymbolType(targetId, SymbolType.BeGenerated) || IsSymbolType(targetId, SymbolType.BeUpgraded))
            {
                return true;
            }

            return false;
        }

        private bool IsPassGeneratorSymbolId(int targetId)
        {
            for(var i = 0; i < extraPassIdForGeneratorChecking.Length; i++)
            {
                if(extraPassIdForGeneratorChecking[i] == targetId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Does nothing until the involved count is sufficient. It then adds a record for each
        /// involved cell not yet tracked, so repeated calls across respins only append new cells.
        /// </summary>
        private void HandlePrePresentationFlow(int[][] symbolIds)
        {
            if (involvedSymbolSufficient == false)
            {
                return;
            }

            for (int i = 0; i < symbolIds.Length; i++)
            {
                for (int j = 0; j < symbolIds[i].Length; j++)
                {
                    if (IsInvolverId(symbolIds[i][j]) && !HasGeneratedItemProperties(new Vector2Int(i, j)))
                    {
                        var refProperty = GetItemReference(symbolIds[i][j]);
                        generatedItemProperties.Add(new GeneratedItemProperties(new Vector2Int(i, j), refProperty));
                    }
                }
            }
        }

        /// <summary>
        /// Completes the Stopped state that the first-trigger branch left open, after
        /// postCotinueStartDelay.
        /// </summary>
        private void OnPopOutPanelButtonClicked()
        {
            panelEventHandler.TriggerEventWithKey(eventKeys.onPanelHide);
            CommonFunction.DelayCall(this, delays.postCotinueStartDelay, () =>
            {
                StateExecuteCompleted(ExecutorState.Stopped);
            });
        }
        private void OnResultPopOutPanelButtonClicked()
        {
            resultPanelEventHandler.TriggerEventWithKey(eventKeys.onPanelHide);
            StartCoroutine(PostResultPanelClickEndCr());
        }
        /// <summary>
        /// Calls the callback stored by DoFinalCalculation, if any, once
        /// postResultPanelClickFinishDelay has passed.
        /// </summary>
        private IEnumerator PostResultPanelClickEndCr()
        {
            yield return new WaitForSeconds(delays.postResultPanelClickFinishDelay);
            if (finalCalculationCompletedCallback != null)
            {
                finalCalculationCompletedCallback();
            }
        }
        /// <summary>
        /// Walks the cells in sorted order. Each one highlights its item, or its symbol when no
        /// item is spawned, lights the cell background, and plays copies of each sample particle at
        /// that spot, destroyed after 1 second. After every cell, it fires the final event on each
        /// of them, sets them to Highlight, clears the items and pops the result panel.
        /// </summary>
        private IEnumerator FinalCalculationCr()
        {
            for (int i = 0; i < generatedItemProperties.Count; i++)
            {
                Vector3 pos = Vector3.zero;
                if (generatedItemProperties[i].item != null)
                {
                    generatedItemProperties[i].item.TriggerEventWithKey(eventKeys.onItemFinalCalculationHighlight);
                    pos = generatedItemProperties[i].item.transform.position;
                }
                else
                {
                    reelController.GetSymbolObject((int)generatedItemProperties[i].reelLocation.x,
                        (int)generatedItemProperties[i].reelLocation.y).FireEvent(eventKeys.onItemFinalCalculationHighlight);
                    pos = reelController.GetSymbolObject((int)generatedItemProperties[i].reelLocation.x,
                         (int)generatedItemProperties[i].reelLocation.y).transform.position;
                }
                reelController.GetSymbolObject((int)generatedItemProperties[i].reelLocation.x,
    (int)generatedItemProperties[i].reelLocation.y).FireEvent(eventKeys.OnSymbolBackgroundFinalHighlight);
                for (var j = 0; j < initParticleSamples.Length; j++)
                {
                    var inst = Instantiate(initParticleSamples[j], transform);
                    inst.gameObject.SetActive(true);
                    inst.transform.position = pos;
                    inst.Play();
                    Destroy(inst.gameObject, 1f);
                }
                yield return new WaitForSeconds(delays.finalCalculationItemHighlightInterval);
            }

            // Built before DestroyAllGeneratedItems, because that call empties the list.
            var locations = new Vector2Int[generatedItemProperties.Count];
            for (var i = 0; i < locations.Length; i++)
            {
                locations[i] = new Vector2Int((int)generatedItemProperties[i].reelLocation.x, (int)generatedItemProperties[i].reelLocation.y);
                reelController.GetSymbolObject(locations[i].x, locations[i].y).FireEvent(eventKeys.onSymbolPosFinalCalculation);
            }
            reelController.SetForegroundSymbolState(locations, ReelSymbolState.Highlight);
            DestroyAllGeneratedItems();
            yield return new WaitForSeconds(delays.resultPanelAppearDelay);

            resultPanelEventHandler.TriggerEventWithKey(eventKeys.onPanelPopout);
            eventTrigger.onHide.Invoke();
        }

        private void UpdateRemainSpinText(int offset)
        {
            // Shows the respin count shifted by offset.
            remainingCountIndicatorTextHandler.SetText((smc.SlotDataHandler.GetRespinDataClone.nextRespin + offset).ToString());
        }
        private void HardSetRemainSpinText(int value)
        {
            remainingCountIndicatorTextHandler.SetText(value);
        }

        /// <summary>
        /// Spawns nothing while not triggered or when already spawned, so repeated calls are
        /// harmless. Otherwise it instantiates the prefab under itemHolder at the cell's reel
        /// position, marks the record, plays the generated event and any extra key, then applies
        /// the label.
        /// </summary>
        private void GenerateItem(GeneratedItemProperties generateProperties, string extraEventKey = null)
        {
            if (triggered == false || generateProperties.actuallyGenerated)
            {
                return;
            }

            var item = Instantiate(generateProperties.itemRefProperties.prefabReference);
            item.transform.SetParent(itemHolder);
            item.transform.localScale = Vector3.one;
            item.transform.position = reelController.GetReelIndexPos((int)generateProperties.reelLocation.x, (int)generateProperties.reelLocation.y);
            generateProperties.actuallyGenerated = true;
            generateProperties.item = item;

            item.TriggerEventWithKey(eventKeys.onItemGenerate);

            if (extraEventKey != null)
            {
                item.TriggerEventWithKey(extraEventKey);
            }

            generateProperties.ExecuteTextReplacement();
        }

        /// <summary>
        /// Plays the destroy event on each spawned item and then forgets every record, spawned or
        /// not. Removing the objects is left to the items' own handlers.
        /// </summary>
        private void DestroyAllGeneratedItems()
        {
            for (int i = 0; i < generatedItemProperties.Count; i++)
            {
                if (generatedItemProperties[i].item != null)
                {
                    generatedItemProperties[i].item.TriggerEventWithKey(eventKeys.onItemDestroy);
                }
            }
            generatedItemProperties.Clear();
        }

        /// <summary>
        /// Spawns an item for every tracked cell that lacks one. GenerateItem skips those already
        /// spawned.
        /// </summary>
        private void RefreshItemExistance()
        {
            for (int i = 0; i < generatedItemProperties.Count; i++)
            {
                GenerateItem(generatedItemProperties[i]);
            }
        }

        /// <summary>
        /// Returns the first entry with the id, or null when none has it.
        /// </summary>
        private ItemReference GetItemReference(int id)
        {
            for (int i = 0; i < itemReferences.Length; i++)
            {
                if (itemReferences[i].id == id)
                {
                    return itemReferences[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Exact Vector2 equality, which holds because every stored location has integral
        /// coordinates.
        /// </summary>
        private bool HasGeneratedItemProperties(Vector2 targetReelLocation)
        {
            for (int i = 0; i < generatedItemProperties.Count; i++)
            {
                if (generatedItemProperties[i].reelLocation == targetReelLocation)
                {
                    return true;
                }
            }
            return false;
        }

        private GeneratedItemProperties GetGeneratedItemProperties(Vector2 targetReelLocation)
        {
            for (int i = 0; i < generatedItemProperties.Count; i++)
            {
                if (generatedItemProperties[i].reelLocation == targetReelLocation)
                {
                    return generatedItemProperties[i];
                }
            }
            return null;
        }

        private bool HasUpgraderPresentation(int[][] symbolIds)
        {
            return false;
        }

        /// <summary>
        /// Counts involved ids over the whole grid; for example, 6 involved cells against a
        /// triggerCount of 6 gives true, and a triggerCount of 0 always gives true.
        /// </summary>
        private bool HasSymbolInvolvedNumberSufficient(int[][] reelSymbols)
        {
            int involvedCount = 0;
            for (int i = 0; i < reelSymbols.Length; i++)
            {
                for (int j = 0; j < reelSymbols[i].Length; j++)
                {
                    if (IsInvolverId(reelSymbols[i][j]))
                    {
                        involvedCount++;
                    }
                }
            }
            return involvedCount >= triggerCount;
        }

        /// <summary>
        /// True when the respin data reports no respins left.
        /// </summary>
        private bool HasColossalEnded()
        {
            return smc.SlotDataHandler.GetRespinDataClone.nextRespin == 0;
        }

        private bool IsInvolverId(int targetId)
        {
            for (int i = 0; i < involvedSymbolIds.Length; i++)
            {
                if (involvedSymbolIds[i] == targetId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the first id of each type is returned, so the cached generator and generated ids
        /// cover one id per role. It returns -1 when the type is absent.
        /// </summary>
        private int GetTargetIdBySymbolType(SymbolType symbolType)
        {
            for(var i = 0; i < itemReferences.Length; i++)
            {
                if(itemReferences[i].symbolType == symbolType)
                {
                    return itemReferences[i].id;
                }
            }

            return -1;
        }

        /// <summary>
        /// The first entry with the id decides the answer, and an id with no entry is never of any
        /// type.
        /// </summary>
        private bool IsSymbolType(int targetId, SymbolType symbolType)
        {
            for(var i = 0; i < itemReferences.Length; i++)
            {
                if (itemReferences[i].id == targetId)
                {
                    return itemReferences[i].symbolType == symbolType;
                }
            }

            return false;
        }

        /// <summary>
        /// Selection sort on reel index only. The strict comparison keeps insertion order within a
        /// reel; for example, reels [2,0,2,1] become [0,1,2,2], with the two reel-2 entries in
        /// their old order.
        /// </summary>
        private void ReArrangeGeneratedItemBasedOnLocationIndex()
        {
            var sortedItems = new List<GeneratedItemProperties>();
            while (generatedItemProperties.Count != 0)
            {
                var lowest1 = (int)generatedItemProperties[0].reelLocation.x;
                var lowestIndex1 = 0;
                for (var i = 1; i < generatedItemProperties.Count; i++)
                {
                    if (generatedItemProperties[i].reelLocation.x < lowest1)
                    {
                        lowest1 = (int)generatedItemProperties[i].reelLocation.x;
                        lowestIndex1 = i;
                    }
                }
                sortedItems.Add(generatedItemProperties[lowestIndex1]);
                generatedItemProperties.RemoveAt(lowestIndex1);
            }
            generatedItemProperties = sortedItems;
        }

        #endregion
    }
}
