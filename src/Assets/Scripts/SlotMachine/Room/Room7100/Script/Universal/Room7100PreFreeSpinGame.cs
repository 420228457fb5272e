/*
 * Runs a board-game bonus ahead of free spins. A wheel spin sends a request, and the response
 * gives a wheel result and a stop position. The character then jumps tile by tile, or walks to a
 * slide start and slides back, to reach that position. Afterwards the presentation shows any gains
 * in free spins, reel layout, wild reels and coins. One button drives Idle → Spining → Jumping →
 * Presenting, and in the later phases the same button skips ahead. The current response is kept in
 * data and the previous one in lastData, and most steps compare the two.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Audio;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using ValbeTia.SlotMachine.UnityUI.Utils;
using static ValbeTia.SlotMachine.UnityUI.SlotDataController;

namespace ValbeTia.SlotMachine.UnityUI.Room7100
{
    /// <summary>
    /// This script will have following sections:
    /// - pop-out startup script (maybe not, since 7350 has moved to new gameflow)
    /// - Initializer
    /// - Setter - position/progress/wheelState(whether show start label)
    /// Only this script reside on pop-out holder GameObject (by now). The method to call when popping out starter is PopOutStarter().
    /// </summary>
    public class Room7100PreFreeSpinGame : PreFreeSpinPopOut
    {
        [Header("Starter")] 
        [SerializeField] private GenericUnityEventTriggerHandler starterPanel;

        [Header("Wheel")] 
        [SerializeField] private Button button;
        /// <summary>
        /// Number of whole turns added before the stop angle. For example, 3 becomes 1080 degrees
        /// in ExecuteHandlePreFreeSpinResponse.
        /// </summary>
        [SerializeField] private float stopExtraRoundCount;
        [SerializeField] private float stoppingDuration;
        /// <summary>
        /// Maps each wheel result id to its stop angle. WheelStartLabelNotifyChecking also uses
        /// these ids as dictionary keys. Ids must therefore be unique, and every value in tileId
        /// must appear among them, or that method throws.
        /// </summary>
        [SerializeField] private WheelStopProperties[] stopProperties;
        [SerializeField] private AccelerateRotator wheelAccelerator;
        [SerializeField] private CurveRotator wheelRotator;
        [SerializeField] private SlotMachineController smc;

        [Header("Character")] 
        [SerializeField] private LeanTweenMotionHelper mover;
        [SerializeField] private GenericUnityEventTriggerHandler characterStateReporter;
        [SerializeField] private Transform defaultStartReference;

        [Header("Tiles")] 
        [SerializeField] private GenericUnityEventTriggerHandler[] tiles;
        [SerializeField] private int[] tileId;
        [SerializeField] private SlideTile[] slideProperties;
        [SerializeField] private float[] tilesPayMultiplierAmount;
        [SerializeField] private RewardType[] tilesRewardType;
        /// <summary>
        /// 0 triggers "Jump", 1 "Jump_Right" and -1 "Jump_Left". Any other value still moves the
        /// character but triggers no animation key.
        /// </summary>
        [SerializeField] private int[] tileDirection;
        
        private AbbrevationUtility abbrevation = new AbbrevationUtility();

        /// <summary>
        /// Each step waits its pre, main and post durations in turn. The main duration is also the
        /// tween length given to the mover.
        /// </summary>
        [Header("Jump")] [SerializeField] private float preJumpDuration;
        [SerializeField] private float jumpDuration;
        [SerializeField] private float postJumpDuration;
        [SerializeField] private float preSlideDuration;
        [SerializeField] private float slideDuration;
        [SerializeField] private float postSlideDuration;

        [Header("Presentation")] 
        [SerializeField] private UITextNumberSlider winAmountTextSlider;
        [SerializeField] private Text freeSpinCountTextIndicator;
        [SerializeField] private ReelStateIndicatorProperties[] reelStateIndicatorProperties;

        [Header("HideGame")] [SerializeField] private float preHideGameDuration;

        [Header("Audio")] 
        [SerializeField] private SlotMachineAudioController audioController;
        [SerializeField] private AudioKeys audioKeys;

        private State currentState;
        private Data data;
        /// <summary>
        /// Previous response, compared against data to decide what the presentation animates.
        /// </summary>
        private Data lastData;
        /// <summary>
        /// Ordered tile indexes for the current move, built by StartJumping. An index lower than
        /// the one before it marks a slide.
        /// </summary>
        private List<int> jumpIndexesToExecute;
        private Coroutine jumpingCoroutine;
        /// <summary>
        /// Indexes of non-coin tiles already landed on. Only Reset clears it.
        /// </summary>
        private List<int> landedIndexes;
        private GenericUnityEventTriggerHandler reelStateTargetObject;
        private List<int> appliedPathChangesPosIndex;
        /// <summary>
        /// Wheel ids already reported by WheelStartLabelNotifyChecking, so each is reported at most
        /// once until Reset.
        /// </summary>
        private List<int> notifiedStartLabelTileIds;

        protected override void ExecuteSetup(object[] parameters)
        {
            base.ExecuteSetup(parameters);
            button.onClick.AddListener(OnButtonClicked);
            // Created here because ExecuteSetupPreFreeSpinPopOut resolves into data without
            // allocating it first.
            data = new Data();
            appliedPathChangesPosIndex = new List<int>();
            if (smc == null) smc = GetComponent<SlotMachineController>();
            landedIndexes = new List<int>();
            notifiedStartLabelTileIds = new List<int>();
        }

        protected override void ExecuteSetupPreFreeSpinPopOut(PreFreeSpinData responseData)
        {
            base.ExecuteSetupPreFreeSpinPopOut(responseData);
            data.Resolve(responseData.preFreeSpinStateData);
            for(int i = 0; i < tiles.Length; i++)
            {
                // Each tile's payout label is the total bet times that tile's multiplier,
                // abbreviated. For example, a bet of 500 × 4 gives 2000, shown as "2K".
                tiles[i].GetComponent<GenericPropertiesSetter>().SetProperties("PayOutText", abbrevation.AbbreviateNumber(smc.SlotDataHandler.TotalBet * tilesPayMultiplierAmount[i]));
            }
            // A nonzero stop position or any path change means a game is already in progress. In
            // that case the board, counters and indicators are restored directly from data with no
            // animation.
            if (data.pathChangeDatas.Length > 0 || data.stopPosition != 0)
            {
                freeSpinCountTextIndicator.text = data.totalFreeGamesCount.ToString();
                mover.TargetTransform.localPosition = tiles[data.stopPosition].transform.localPosition;
                winAmountTextSlider.ExecuteSetText(data.totalGameCoins.ToString());
                ReelStateIndicatorProperties reelStateIndicatorProperties = GetReelStateIndicatorProperties(data.totalRow, data.reelSetCount);
                reelStateIndicatorProperties.targetObject.TriggerEventWithKey("Show");
                reelStateTargetObject = reelStateIndicatorProperties.targetObject;
                for (int i = 0; i < data.wildReelActivationQueue.Length; i++)
                {
                    if (data.wildReelActivationQueue[i] == 1)
                    {
                        reelStateIndicatorProperties.targetObject.TriggerEventWithKey("AddWildReel:" + i);
                    }
                }
                WheelStartLabelNotifyChecking();
            }
            else
            {
                // Reset leaves data as a fresh Data, so its defaults apply: 3 rows, 1 reel set and
                // stop position 0. These match the literals used below.
                Reset();
                freeSpinCountTextIndicator.text = "5";
                winAmountTextSlider.SetTextComponentValue("0");
                ReelStateIndicatorProperties reelStateIndicatorProperties = GetReelStateIndicatorProperties(3, 1);
                reelStateTargetObject = reelStateIndicatorProperties.targetObject;
                reelStateTargetObject.TriggerEventWithKey("Show");
                ReportState("Reset");
            }
            // Runs in both branches. After Reset, totalGameCoins is 0.
            winAmountTextSlider.ExecuteSetText(data.totalGameCoins.ToString());
            // Tiles whose index appears as a path-change position are shown as PathChanged, and
            // every other tile is reset.
            for(int i = 0; i < tiles.Length; i++)
            {
                bool toChangedPath = false;
                for (int j = 0; j < data.pathChangeDatas.Length; j++)
                {
                    if(i == data.pathChangeDatas[j].position)
                    {
                        toChangedPath = true;
                        break;
                    }
                }
                if (toChangedPath)
                {
                    tiles[i].TriggerEventWithKey("PathChanged");
                    appliedPathChangesPosIndex.Add(i);
                }
                else
                {
                    tiles[i].TriggerEventWithKey("Reset");
                }
            }
            // The starter panel leads back to idle through the public PopOutFinished.
            PopOutStarter();
        }

        protected override void ExecutePreActive() 
        {
            base.ExecutePreActive();
        }

        protected override void ExecuteHandlePreFreeSpinResponse(PreFreeSpinData responseData)
        {
            base.ExecuteHandlePreFreeSpinResponse(responseData);
            // Re-enabled so a click during deceleration can snap the wheel, through the Spining
            // branch of OnButtonClicked.
            button.interactable = true;
            
            // The old data becomes lastData and the response is resolved into a new Data. Keys
            // absent from the response therefore take defaults instead of keeping the old values.
            lastData = data;
            data = new Data();
            data.Resolve(responseData.preFreeSpinStateData);

            wheelAccelerator.Stop();
            // The target angle is the extra rounds plus the result's offset. For example, 3
            // rounds, a stop angle of 45 and a current z of 10 give 1080 + 55 = 1135 degrees over
            // stoppingDuration, ending in SpinFinished.
            wheelRotator.StartSpin(stopExtraRoundCount*360 + GetWheelOffsetAngle(data.wheelResult), stoppingDuration, SpinFinished);
            audioController.StopAudio(audioKeys.wheelLoopSpin);
            audioController.PlayAudio(audioKeys.wheelStopSpin);
        }

        /// <summary>
        /// The click meaning depends on currentState. In Idle it starts the spin. In Spining it
        /// snaps the wheel to its result. In Jumping it skips the rest of the move and goes
        /// straight to the presentation.
        /// </summary>
        private void OnButtonClicked()
        {
            if(currentState == State.Idle)
            {
                currentState = State.Spining;
                wheelAccelerator.StartSpin(SpinStarted);
                audioController.PlayAudio(audioKeys.wheelStartSpin);
                // Stays disabled until the response arrives and ExecuteHandlePreFreeSpinResponse
                // enables it again.
                button.interactable = false;
                ReportState("SpinStarted");
            }
            else if(currentState == State.Spining)
            {
                wheelRotator.SnapToFinal();
                audioController.StopAudio(audioKeys.wheelStopSpin);
                SpinFinished();
            }
            else if(currentState == State.Jumping)
            {
                if(jumpingCoroutine != null) StopCoroutine(jumpingCoroutine);
                mover.KillTween();
                // Puts the character on the final planned tile. For example, the plan [3,4,5] ends
                // on tile 5.
                mover.TargetTransform.localPosition = tiles[jumpIndexesToExecute[jumpIndexesToExecute.Count-1]].transform.localPosition;
                characterStateReporter.TriggerEventWithKey("StopAnimation");
                JumpFinished();
            }
        }

        private void Reset()
        {
            lastData = new Data();
            lastData.stopPosition = 0;
            data = new Data();
            // Places the character at the off-board start reference. This is why StartJumping
            // begins with tile 0 when the previous stop position is 0.
            mover.TargetTransform.position = defaultStartReference.position;
            landedIndexes = new List<int>();
            notifiedStartLabelTileIds = new List<int>();
        }

        private void PopOutStarter()
        {
            starterPanel.TriggerEventWithKey("PopOutStarter");
        }

        public void PopOutFinished()
        {
            BackToIdle();
        }

        private void BackToIdle()
        {
            currentState = State.Idle;
            button.interactable = true;
            ReportState("BackToIdle");
        }

        /// <summary>
        /// Callback from the accelerator once the wheel is spinning. The request it sends is
        /// answered in ExecuteHandlePreFreeSpinResponse.
        /// </summary>
        private void SpinStarted()
        {
            audioController.PlayAudio(audioKeys.wheelLoopSpin);
            SendRequest(1);
        }

        /// <summary>
        /// The state guard makes this run once per spin, even when both the snap click and the
        /// rotator's completion reach it.
        /// </summary>
        private void SpinFinished()
        {
            if(currentState == State.Spining)
            {
                audioController.PlayAudio(audioKeys.wheelStopped);
                currentState = State.Jumping;
                button.interactable = false;
                StartJumping();
                ReportState("SpinFinished");
            }
        }

        /// <summary>
        /// Builds the tile path from the previous stop to the new one and starts the move. Without
        /// a slide, a previous stop of 2 and a new stop of 5 give [3,4,5]. From stop 0 the path
        /// starts with 0 itself, for example [0,1,2].
        /// </summary>
        private void StartJumping()
        {
            jumpIndexesToExecute = new List<int>();
            if (lastData.stopPosition == 0)
            {
                jumpIndexesToExecute.Add(0);
            }
            // With a slide, the path walks forward to the slide start and then appends the lower
            // new stop. For example, a previous stop of 6, a slide at 8 and a new stop of 3 give
            // [7,8,3].
            Data.PathChangeData slidePathChangeData = ExamineSlide();
            if (slidePathChangeData != null)
            {
                for (int i = lastData.stopPosition + 1; i < slidePathChangeData.position + 1; i++)
                {
                    jumpIndexesToExecute.Add(i);
                }
                jumpIndexesToExecute.Add(data.stopPosition);
            }
            else
            {
                for (int i = lastData.stopPosition + 1; i < data.stopPosition + 1; i++)
                {
                    jumpIndexesToExecute.Add(i);
                }
            }
            // Enabled so the Jumping branch of OnButtonClicked can skip the move.
            button.interactable = true;
            jumpingCoroutine = StartCoroutine(ExecuteJump());
        }

        private IEnumerator ExecuteJump()
        {
            for (int i = 0; i < jumpIndexesToExecute.Count; i++)
            {
                // A drop in index means a slide from the previous tile. That tile is the slide
                // start, so its landing is checked here; it never becomes the final tile that
                // ExecutePresentation checks.
                if(i != 0 && jumpIndexesToExecute[i-1] > jumpIndexesToExecute[i])
                {
                    characterStateReporter.TriggerEventWithKey("Slide");
                    mover.SetDuration(slideDuration);
                    LandTileChecking(jumpIndexesToExecute[i - 1]);
                    yield return new WaitForSeconds(preSlideDuration);
                    mover.TweenMoveLocalPos(tiles[jumpIndexesToExecute[i]].transform.localPosition);
                    audioController.PlayAudio(audioKeys.characterSlide);
                    yield return new WaitForSeconds(slideDuration);
                    yield return new WaitForSeconds(postSlideDuration);
                }
                else
                {
                    int dir = tileDirection[jumpIndexesToExecute[i]];
                    mover.SetDuration(jumpDuration);
                    if (dir == 0)
                    {
                        characterStateReporter.TriggerEventWithKey("Jump");
                    }
                    else if (dir == 1)
                    {
                        characterStateReporter.TriggerEventWithKey("Jump_Right");
                    }
                    else if (dir == -1)
                    {
                        characterStateReporter.TriggerEventWithKey("Jump_Left");
                    }
                    yield return new WaitForSeconds(preJumpDuration);
                    mover.TweenMoveLocalPos(tiles[jumpIndexesToExecute[i]].transform.localPosition);
                    audioController.PlayAudio(audioKeys.characterJump);
                    yield return new WaitForSeconds(jumpDuration);
                    yield return new WaitForSeconds(postJumpDuration);
                }
            }
            JumpFinished();
        }

        /// <summary>
        /// Applies only when the new stop lies behind the previous one. It returns the first path
        /// change beyond the previous stop that has slideDestination -1 and sits on a configured
        /// slide start. Otherwise it returns null and StartJumping walks straight ahead.
        /// </summary>
        private Data.PathChangeData ExamineSlide()
        {
            if (lastData.stopPosition > data.stopPosition)
            {
                for(int i = 0; i < data.pathChangeDatas.Length; i++)
                {
                    if(data.pathChangeDatas[i].position > lastData.stopPosition)
                    {
                        if(data.pathChangeDatas[i].slideDestination == -1)
                        {
                            if(IsSlidableTile(data.pathChangeDatas[i].position))
                            {
                                return data.pathChangeDatas[i];
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Reached both when ExecuteJump completes and when a click skips the move.
        /// </summary>
        private void JumpFinished()
        {
            button.interactable = false;
            currentState = State.Presenting;
            StartPresent();
        }

        private void StartPresent()
        {
            StartCoroutine(ExecutePresentation());
        }

        /// <summary>
        /// Checks the landing on the final tile, then shows each difference from lastData in a
        /// fixed order: free spins, reel layout, wild reels, coins and path changes. Each change
        /// waits before it plays. It ends by hiding the game when the free-spin data is in mode 1,
        /// or otherwise by returning to idle.
        /// </summary>
        private IEnumerator ExecutePresentation()
        {
            if(jumpIndexesToExecute != null && jumpIndexesToExecute.Count != 0)
            {
                LandTileChecking(jumpIndexesToExecute[jumpIndexesToExecute.Count - 1]);
            }
            // Skipped when the previous count is 0, as it is in the Data created by Reset.
            if(lastData.totalFreeGamesCount != 0 && data.totalFreeGamesCount > lastData.totalFreeGamesCount)
            {
                yield return new WaitForSeconds(1);
                stateTriggerHandler.TriggerEventWithKey("UpFreeGamesCount");
                yield return new WaitForSeconds(0.3f);
                freeSpinCountTextIndicator.text = data.totalFreeGamesCount.ToString();
                yield return new WaitForSeconds(0.3f);
            }
            if(data.reelSetCount != lastData.reelSetCount || data.totalRow != lastData.totalRow)
            {
                yield return new WaitForSeconds(1);
                // A layout change hides the old indicator and shows the one for the new rows and
                // reel sets. Active wild reels are replayed on the new indicator.
                ReelStateIndicatorProperties reelStateIndicatorProperties = GetReelStateIndicatorProperties(data.totalRow, data.reelSetCount);
                if(reelStateTargetObject != null)
                {
                    reelStateTargetObject.TriggerEventWithKey("Hide");
                }
                reelStateTargetObject = reelStateIndicatorProperties.targetObject;
                reelStateTargetObject.TriggerEventWithKey("Show");
                stateTriggerHandler.TriggerEventWithKey("UpdateReelSet");
                //added 抽換wild reel引發的reel data不吻合問題
                for(int i = 0; i < data.wildReelActivationQueue.Length; i++)
                {
                    if(data.wildReelActivationQueue[i] == 1)
                    {
                        reelStateTargetObject.TriggerEventWithKey("AddWildReel:" + i);
                    }
                }
                yield return new WaitForSeconds(0.3f);
            }
            // Only the indexes that changed get an event. For example, [0,0,0,0,0] → [0,1,0,0,0]
            // sends "AddWildReel:1".
            if(ActivationQueueDifferent(lastData.wildReelActivationQueue, data.wildReelActivationQueue))
            {
                yield return new WaitForSeconds(1);
                stateTriggerHandler.TriggerEventWithKey("AddWildReel");
                for(int i = 0; i < lastData.wildReelActivationQueue.Length; i++)
                {
                    if(lastData.wildReelActivationQueue[i] != data.wildReelActivationQueue[i])
                    {
                        reelStateTargetObject.TriggerEventWithKey("AddWildReel:" + i);
                    }
                }
            }
            if(data.totalGameCoins > lastData.totalGameCoins)
            {
                // The text is set back to the old total so the slider can count up to the new one.
                winAmountTextSlider.ExecuteSetText(lastData.totalGameCoins.ToString());
                yield return new WaitForSeconds(1);
                stateTriggerHandler.TriggerEventWithKey("WinGameCoins");
                winAmountTextSlider.SlideNumber(data.totalGameCoins);
                yield return new WaitForSeconds(winAmountTextSlider.SlidedDuration);
            }
            if(data.pathChangeDatas.Length > 0)
            {
                for(int i = 0; i < data.pathChangeDatas.Length; i++)
                {
                    tiles[data.pathChangeDatas[i].position].TriggerEventWithKey("PathChanged");
                }
            }
            //if last player interaction is land on the finish tile, hide the game
            //if not, prepare for next spin.
            if(smc.SlotDataHandler.GetFreeSpinDataClone.mode == 1)
            {
                ReportState("LastPresentationEnded");
                yield return new WaitForSeconds(preHideGameDuration);
                // data is replaced by an empty Data before hiding; lastData keeps the previous
                // response.
                data = new Data();
                Hide();
            }
            else
            {
                WheelStartLabelNotifyChecking();
                PresentFinished();
            }
        }

        /// <summary>
        /// CoinWin tiles play "OnLanded" on every landing. Other reward tiles play it only the
        /// first time and "OnLandedDefault" afterwards.
        /// </summary>
        private void LandTileChecking(int targetIndex)
        {
            if(tilesRewardType[targetIndex] == RewardType.CoinWin)
            {
                tiles[targetIndex].TriggerEventWithKey("OnLanded");
                return;
            }
            if(!landedIndexes.Contains(targetIndex))
            {
                tiles[targetIndex].TriggerEventWithKey("OnLanded");
                landedIndexes.Add(targetIndex);
            }
            else
            {
                tiles[targetIndex].TriggerEventWithKey("OnLandedDefault");
            }
        }

        /// <summary>
        /// For each wheel id, it counts the tiles from the current stop to the end of the board
        /// that carry that id. An id is reported when no such tile remains, or when the only one
        /// left is the tile under the character. For example, with tileId[4..] = [1,2,2] and stop
        /// 4, id 1 has count 1 and matches tileId[4], so "WheelStartLabelOn:1" is reported.
        /// </summary>
        private void WheelStartLabelNotifyChecking()
        {
            Dictionary<int, int> idCollection = new Dictionary<int, int>();
            for(int i = 0; i < stopProperties.Length; i++)
            {
                idCollection.Add(stopProperties[i].id, 0);
            }
            for(int i = data.stopPosition; i < tileId.Length; i++)
            {
                idCollection[tileId[i]] += 1;
            }
            foreach(KeyValuePair<int, int> entry in idCollection)
            {
                if(!notifiedStartLabelTileIds.Contains(entry.Key))
                {
                    if(entry.Value <= 0 || (entry.Value == 1 && entry.Key == tileId[data.stopPosition]))
                    {
                        ReportState("WheelStartLabelOn:" + entry.Key);
                        notifiedStartLabelTileIds.Add(entry.Key);
                    }
                }
            }
        }

        private void PresentFinished()
        {
            BackToIdle();
        }

        /// <summary>
        /// Returns the configured angle plus the wheel's current z rotation. An unknown id returns
        /// 0, so the wheel turns only its extra rounds.
        /// </summary>
        private float GetWheelOffsetAngle(int resultId)
        {
            for(int i = 0; i < stopProperties.Length; i++)
            {
                if(stopProperties[i].id == resultId)
                {
                    return stopProperties[i].angle + wheelRotator.transform.localEulerAngles.z;
                }
            }
            return 0;
        }

        /// <summary>
        /// Only fromIndex is checked; toIndex plays no part here.
        /// </summary>
        private bool IsSlidableTile(int tileIndex)
        {
            for(int i = 0; i < slideProperties.Length; i++)
            {
                if(slideProperties[i].fromIndex == tileIndex)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first entry matching both counts, or null when none matches.
        /// </summary>
        private ReelStateIndicatorProperties GetReelStateIndicatorProperties(int rowCount, int reelCount)
        {
            for(int i = 0; i < reelStateIndicatorProperties.Length; i++)
            {
                if(reelStateIndicatorProperties[i].rowCount == rowCount && reelStateIndicatorProperties[i].reelCount == reelCount)
                {
                    return reelStateIndicatorProperties[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Compares over the length of lastQueue, so thisQueue must be at least as long.
        /// </summary>
        private bool ActivationQueueDifferent(int[] lastQueue, int[] thisQueue)
        {
            for(int i = 0; i < lastQueue.Length; i++)
            {
                if(lastQueue[i] != thisQueue[i])
                {
                    return true;
                }
            }
            return false;
        }

        private string ConvertToAmountStringForTile(int value)
        {
            return "";
        }

        /// <summary>
        /// Defaults are 1 reel set, 3 rows, five inactive wild reels and no path changes. They
        /// remain for any key the response omits.
        /// </summary>
        public class Data
        {
            public int reelSetCount = 1;
            public int[] wildReelActivationQueue = new int[5];
            public int totalFreeGamesCount;
            public int totalGameCoins;
            public int totalRow = 3;
            public PathChangeData[] pathChangeDatas = new PathChangeData[]{};
            public int stopPosition; //head to, not where it is at
            public int wheelResult;

            /// <summary>
            /// A null dictionary leaves every default in place, and unknown keys are ignored.
            /// int.Parse throws on any malformed numeric value.
            /// </summary>
            public void Resolve(Dictionary<string, string> rawData)
            {
                if(rawData == null)
                {
                    return;
                }
                foreach(KeyValuePair<string, string> entry in rawData)
                {
                    string key = entry.Key;
                    if(key == "TotalSet")
                    {
                        reelSetCount = int.Parse(entry.Value);
                    }
                    else if(key == "WildReel")
                    {
                        // The value is an array text, for example "[0,1,0,0,1]" → {0,1,0,0,1}. The
                        // array length follows the element count rather than staying at 5.
                        string[] strValue = entry.Value.Replace("[", "").Replace("]", "").Split(',');
                        wildReelActivationQueue = new int[strValue.Length];
                        for(int i = 0; i < wildReelActivationQueue.Length; i++)
                        {
                            wildReelActivationQueue[i] = int.Parse(strValue[i]);
                        }
                    }
                    else if(key == "TotalRow")
                    {
                        totalRow = int.Parse(entry.Value);
                    }
                    else if(key == "TotalFreeSpins")
                    {
                        totalFreeGamesCount = int.Parse(entry.Value);
                    }
                    else if(key == "TotalGameCoins")
                    {
                        totalGameCoins = int.Parse(entry.Value);
                    }
                    else if(key == "StopPos")
                    {
                        stopPosition = int.Parse(entry.Value);
                    }
                    else if(key == "WheelResult")
                    {
                        wheelResult = int.Parse(entry.Value);
                    }
                    else if(key == "PathChanged")
                    {
                        // Each array element is a string
                        // "position,rewardType,value,slideDestination". Its quotes are stripped
                        // after ToString. For example, "7,2,0,-1" gives position 7, WildReel,
                        // value 0 and no slide destination. value is parsed with the invariant
                        // culture, so it uses '.' as the decimal separator.
                        JSONArray jaPathChanged = JSONNode.Parse(entry.Value).AsArray;
                        pathChangeDatas = new PathChangeData[jaPathChanged.Count];
                        for(int i = 0; i < jaPathChanged.Count; i++)
                        {
                            PathChangeData pathChangeData = new PathChangeData();
                            string[] splittedStr = jaPathChanged[i].ToString().Replace("\"", "").Split(',');
                            pathChangeData.position = int.Parse(splittedStr[0]);
                            pathChangeData.rewardType = (RewardType)int.Parse(splittedStr[1]);
                            pathChangeData.value = float.Parse(splittedStr[2], System.Globalization.CultureInfo.InvariantCulture);
                            pathChangeData.slideDestination = int.Parse(splittedStr[3]);
                            pathChangeDatas[i] = pathChangeData;
                        }
                    }
                }
            }

            /// <summary>
            /// Returns the indexes holding 1. For example, {0,1,0,0,1} → {1,4}.
            /// </summary>
            public int[] GetActivatedWildReelIndexes()
            {
                List<int> result = new List<int>();
                for(int i = 0; i < wildReelActivationQueue.Length; i++)
                {
                    if(wildReelActivationQueue[i] == 1)
                    {
                        result.Add(i);
                    }
                }
                return result.ToArray();
            }

            public class PathChangeData
            {
                public int position;
                public RewardType rewardType;
                public float value;
                public int slideDestination = -1; //specifies the slide result when the position is the start of an slide.
            }
        }

        [Serializable]
        public class WheelStopProperties
        {
            public int id;
            public float angle;
        }

        [Serializable]
        public class SlideTile
        {
            public int fromIndex;
            public int toIndex;
        }

        /// <summary>
        /// The entry used for a layout is found by matching both rowCount and reelCount.
        /// </summary>
        [Serializable]
        public class ReelStateIndicatorProperties
        {
            public int rowCount;
            public int reelCount;
            public GenericUnityEventTriggerHandler targetObject;
        }

        public class AbbrevationUtility
        {
            private Dictionary<int, string> abbrevations;

            /// <summary>
            /// The number is floored against the first threshold it meets. For example, 2,500,000 →
            /// "2M" and 1,999 → "1K", while 999 is returned unabbreviated as "999".
            /// </summary>
            public string AbbreviateNumber(float number)
            {
                foreach(KeyValuePair<int, string> entry in abbrevations)
                {
                    if (Mathf.Abs(number) >= entry.Key)
                    {
                        int nearestFloored = Mathf.FloorToInt(number / entry.Key);
                        return nearestFloored.ToString() + entry.Value; 
                    }
                }
                return number.ToString();
            }

            public AbbrevationUtility()
            {
                Dictionary<int, string> abbrevations = new Dictionary<int, string>();
                abbrevations.Add(1000000000, "B");
                abbrevations.Add(1000000, "M");
                abbrevations.Add(1000, "K");
                this.abbrevations = abbrevations;
            }
        }

        [Serializable]
        public class AudioKeys
        {
            public string wheelStartSpin;
            public string wheelLoopSpin;
            public string wheelStopSpin;
            public string wheelStopped;
            public string characterJump;
            public string characterSlide;
        }

        public enum State
        {
            Idle,
            Spining,
            Jumping,
            Presenting,
            StarterPopOut,
        }

        /// <summary>
        /// These integer values are the ones read from the second field of each PathChanged entry.
        /// </summary>
        public enum RewardType
        {
            CoinWin = 0,
            FreeSpin = 1,
            WildReel = 2,
            AddRow = 3,
            AddReelSet = 4,
        }
    }
}
