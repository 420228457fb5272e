/*
 * Drives one slot machine's spin cycle on top of ReelSpinManagerV2: it parses server JSON into
 * spin, free-spin, scatter and sub-feature state, stops the reels one by one with optional climax
 * effects, and then presents wins, bonus, free-spin and jackpot effects. A spin runs GetSpinInfo
 * or GetFreeSpinInfo, then PreparingReelStop, StopReelAnimation, OnReelStopped and the base
 * ResultPresentation. When the big-win display closes, OnBigWinFinish schedules the win
 * highlights. Coroutine handles kept in fields let a new spin or an instant stop cancel work still
 * pending from the last one. The flags inSpinning, inChecking and enterFreeSpinMode gate each
 * stage, and isWaySlot switches between per-symbol ("ways") and per-line win handling throughout.
 */
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static ValbeTia.Net.SlotFreeSpinConnector;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine 
{
    /// <summary>
    /// Subclass that overrides the base spin pipeline hooks; most behaviour comes from base methods
    /// called at fixed points, so the order of base calls here matters.
    /// </summary>
    public class ReelSpinManagerV3 : ReelSpinManagerV2
    {
        /// <summary>
        /// Static, so subscribers are shared by every instance; SpecialEventChecking only starts
        /// the jackpot sequence when it has at least one subscriber, and DoJackpotTriggerEvent
        /// raises it 5.5 seconds after the sequence starts.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventV2;
        
        /// <summary>
        /// Returned by GetWaitTimeIfQuickSpin and waited at the start of PreparingReelStop before
        /// any reel is stopped, whether or not quick spin is on.
        /// </summary>
        public float getQuickSpinWaitTime = .2f;
        /// <summary>
        /// Gap between consecutive reel stops; quick spin subtracts deductReelWaitTime, so with the
        /// defaults the gap is 0.3 seconds normally and 0.3 - 0.1 = 0.2 seconds in quick spin.
        /// </summary>
        public float reelWaitTime = .3f;
        public float deductReelWaitTime = .1f;
        public float bigWinHoldTime = 1.5f;
        public float timeDelayEnterFreeSpin = 4f;
        public float freespinRetriggerDelayTime = 2f;
        public float bonusTransitionWaitTime = 3.5f;

        /// <summary>
        /// Read from "SubFeatureType" in login, spin and free-spin responses, and set back to 0 by
        /// ResetSpinStatus before each new result.
        /// </summary>
        [SerializeField] protected int subFeatureType;
        [SerializeField] protected int subFeatureSymbol;
        /// <summary>
        /// Copied into the base reSpin field whenever it is parsed.
        /// </summary>
        [SerializeField] protected int nextRespin;
        /// <summary>
        /// Delay between showing all wins and starting the win animation cycle; also the duration
        /// passed to PlayWinSymbolAnimation for way slots.
        /// </summary>
        protected float symbolAnimationTime = 2.0f;
        /// <summary>
        /// Found once in Start; may stay null, which UpdateQuickSpinState allows for.
        /// </summary>
        private PlayControllerManagerV4 playController;

        // Coroutine
        protected IEnumerator stopReelCo;
        /// <summary>
        /// Kept as an IEnumerator so PrepareInstantStop can pass this same instance to
        /// StopCoroutine.
        /// </summary>
        protected Coroutine onReelStoppedCo;
        /// <summary>
        /// Handle for the delayed win-animation cycle from OnBigWinFinish; a new spin stops it so
        /// the cycle never starts over fresh reels.
        /// </summary>
        protected Coroutine completeActionCO;
        /// <summary>
        /// Parallel to slotReelsObject: entry i is the ReelManagerV3 on reel object i, filled in
        /// Start.
        /// </summary>
        protected ReelManagerV3[] reelManager;

        /// <summary>
        /// Set to 0 in Start and returned by DelayForEnableSpinButton, so the spin button is
        /// re-enabled with no extra delay.
        /// </summary>
        private float delayEnableSpinTime = 0;

        public int bigWinRatio = 10;
        public int megaWinRatio = 20;
        /// <summary>
        /// Selects win handling: true uses WinningSymbols data and symbol animations, false uses
        /// win lines.
        /// </summary>
        public bool isWaySlot = false;
        // Map Object
        protected int scatterSymbol;
        protected int numberOfScatterSymbolsInLine;
        protected int sCoinWin;

        #region Unity Message
        /// <summary>
        /// Pairs with OnDisable; since both events are static, unsubscribing there stops them from
        /// calling this component once it is disabled.
        /// </summary>
        protected virtual void OnEnable()
        {
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
        }
        protected virtual void OnDisable()
        {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
        }

        /// <summary>
        /// base.Start runs first so inherited references such as settingManager and slotReelsObject
        /// are ready before they are used here.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            IsQuickSpin = false;
            delayEnableSpinTime = 0;
            // Only the first PlayControllerManagerV4 found in the scene is used.
            playController = FindObjectOfType<PlayControllerManagerV4>();

            if (extraFreeSpin != null)
                extraFreeSpin.SetActive(false);
            if (settingManager != null)
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);

            // Built after base.Start so slotReelsObject is populated; a reel object without
            // ReelManagerV3 leaves a null entry.
            reelManager = new ReelManagerV3[slotReelsObject.Length];
            for (int i = 0; i < reelManager.Length; i++)
            {
                reelManager[i] = slotReelsObject[i].GetComponent<ReelManagerV3>();
            }
        }
        //delay enable spin button if there is total win without big win
        protected virtual void OnBigWinFinish(bool isShow)
        {
            // Runs when the big-win display reports isShow false. With coins won outside free-spin
            // entry it shows wins, then schedules the animation cycle; when entering free spins it
            // only shows and dims wins. With isShow true, or no win outside free-spin entry,
            // nothing happens.
            if (isShow == false && totalCoinsWin > 0 && enterFreeSpinMode == false)
            {
                if (currentSlotMachine is ISupportCustomAudioV2 )
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().AllWinSfx();

                // The 0.1 second delay is a one-shot coroutine that is not stored, so a new spin
                // started within that window does not cancel it.
                StartCoroutine(OnCompleteAction(0.1f, delegate
                {
                    ShowAllWins();
                    if (inBigWin == false)
                        PlayHighSymbolSfx();

                    DimNotWinningIcon();
                    // Win animation starts symbolAnimationTime seconds after the static win
                    // display; its handle is stored so GetSpinInfo and GetFreeSpinInfo can cancel
                    // it.
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, delegate
                    {
                        // Animation cycles only run outside free spins; during free spins
                        // (freeSpinTotalCount above 0) it goes straight to
                        // OnFinishPlayWinLineAnimation.
                        if (slotdata.freeSpinTotalCount == 0)
                        {
                            if (isWaySlot)
                            {
                                PlayWinSymbolAnimation(symbolAnimationTime);
                            }
                            else if (slotdata.winLineCount != 0)
                            {
                                PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                            }
                            else
                            {
                                OnFinishPlayWinLineAnimation();
                            }
                        }
                        else
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                    }));
                    // Called right after the inner coroutine is scheduled, so the spin button
                    // comes back about 0.1 seconds after the event, without waiting for the
                    // animation cycle.
                    SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);

                }));
            }
            else if (isShow == false && enterFreeSpinMode == true)
            {
                // Free-spin entry path: wins are displayed and dimmed but no animation cycle runs
                // and the spin button stays hidden, leaving control to the free-spin entry flow.
                if (currentSlotMachine is ISupportCustomAudioV2)
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().AllWinSfx();

                StartCoroutine(OnCompleteAction(0.1f, delegate
                {
                    ShowAllWins();
                    if (inBigWin == false)
                        PlayHighSymbolSfx();
                    DimNotWinningIcon();
                }));
            }
        }

        #endregion

        #region History
        /// <summary>
        /// History replay: parses winning symbols or win lines depending on isWaySlot, then the
        /// general spin result.
        /// </summary>
        protected override void ProcessResult(string jsonData)
        {
            if (isWaySlot)
            {
                ProcessWinSymbols(jsonData);
            }
            else
            {
                ProcessWinLines(jsonData);
            }
            ProcessSpinResult(jsonData);
        }
        #endregion

        #region Server Data
        /// <summary>
        /// On login resume, the base restores the last result first, then free-spin type, retrigger
        /// count, mode and sub-feature fields are read from the same JSON.
        /// </summary>
        public override void ProcessLoginLastResult(string jsonData)
        {
            base.ProcessLoginLastResult(jsonData);
            ProcessFreeSpinType(jsonData);
            ProcessSubFeatureData(jsonData);
        }

        /// <summary>
        /// With SimpleJSON a missing key reads as 0 through AsInt, so absent fields reset these
        /// values to 0 instead of keeping old ones.
        /// </summary>
        public void ProcessFreeSpinType(string jsonData)
        {
            JSONNode jsonNode = JSON.Parse(jsonData);
            freeType = jsonNode["FreeType"].AsInt;
            totalRetrigger = jsonNode["TotalRetrigger"].AsInt;
            currentMode = jsonNode["CurrentMode"].AsInt;
        }

        /// <summary>
        /// Process server spin (normal) data.
        /// </summary>
        /// <param name="rawJsonData">Raw data.</param>
        public override void ProcessServerSpinData(string rawJsonData)
        {
            // Sub-feature and scatter data are parsed before the base handler, so scatter coin
            // wins are already appended to coinsWin when the base processes the rest of the
            // response.
            ProcessSubFeatureData(rawJsonData);
            ProcessWinningScatterData(rawJsonData);
            base.ProcessServerSpinData(rawJsonData);
        }
        /// <summary>
        /// Respin count from "NextRespin", stored in both nextRespin and the inherited reSpin.
        /// </summary>
        protected virtual void ProcessServerNextRespin(string jsonData)
        {
            JSONNode jsonNode = JSON.Parse(jsonData);
            nextRespin = jsonNode["NextRespin"].AsInt;
            reSpin = nextRespin;
        }
        public override void ProcessServerFreeSpinData(string jsonData)
        {
            ProcessSubFeatureData(jsonData);
            base.ProcessServerFreeSpinData(jsonData);
        }
        /// <summary>
        /// Process the server spin data for winning scatter.
        /// </summary>
        /// <param name="rawJsonData">Raw data.</param>
        protected virtual void ProcessWinningScatterData(string rawJsonData)
        {
            // Each array entry overwrites the scatter fields, so after the loop they hold only the
            // last entry, while every entry's coin win is appended to coinsWin. An empty or
            // missing array leaves the fields unchanged and adds nothing.
            JSONArray Scatter = JSON.Parse(rawJsonData)["WinningScatter"].AsArray;
            winningLineList.Clear();
            foreach (KeyValuePair<string, JSONNode> item in Scatter)
            {
                JSONNode node = (JSONNode)item;
                scatterSymbol = node["Symbol"].AsInt;
                sCoinWin = node["CoinsWin"].AsInt;
                numberOfScatterSymbolsInLine = node["NumberOfSymbol"].AsInt;
                coinsWin.Add(sCoinWin);
            }
        }

        /// <summary>
        /// Process the server spin data for pre-free spin.
        /// </summary>
        /// <param name="response">Raw data.</param>
        protected override void ProcessPreFreeSpinData(string response)
        {
            // Base parsing runs first; mode, current and total free-spin counts, free type and sub
            // type are then set from this response, replacing any values the base wrote.
            base.ProcessPreFreeSpinData(response);
            JSONNode jsonNode = JSON.Parse(response);
            currentMode = jsonNode["CurrentMode"].AsInt;
            slotdata.freeSpinCurrentCount = jsonNode["CurrentFreeSpins"].AsInt;
            slotdata.freeSpinTotalCount = jsonNode["TotalFreeSpins"].AsInt;
            freeType = jsonNode["FreeType"].AsInt;
            subType = jsonNode["SubType"].AsInt;

        }
        /// <summary>
        /// Process the server spin data for winning symbols.
        /// </summary>
        protected override void ProcessWinSymbols(string jsonData)
        {
            // Entries are read only when totalCoinsWin is already above 0, so the total must be
            // set from the same response before this runs. winningSymbolsList is appended to here,
            // not cleared, and totalWinOfAKind is zeroed whenever there is a win.
            JSONArray winSymbols = JSON.Parse(jsonData)["WinningSymbols"].AsArray;
            if (totalCoinsWin > 0)
            {
                totalWinOfAKind = 0;
                foreach (KeyValuePair<string, JSONNode> item in winSymbols)
                {
                    // Convert to JSONObject
                    JSONNode node = (JSONNode)item;
                    int winSymbol = node["Symbol"].AsInt;
                    JSONArray symbolPos = node["Pos"].AsArray;
                    double coinWin = node["CoinsWin"].AsDouble;
                    JSONArray symbolMultiplier = node["Multiplier"].AsArray;

                    // Each entry keeps its symbol id, position array, coin win and multiplier
                    // array together as one WinningSymbol for the way-slot display.
                    winningSymbolsList.Add(new WinningSymbol(winSymbol, symbolPos, coinWin, symbolMultiplier));
                }
            }
        }
        #endregion

        #region Free Spin Service
        /// <summary>
        /// The request carries the free type learned from login or pre-free-spin data; int.Parse
        /// throws a FormatException if GameId is not numeric.
        /// </summary>
        protected override FreeSpinRequest FreeSpinRequestData()
        {
            return new FreeSpinRequestOcean()
            {
                ProtocolVersion = currentSlotMachine.protocolVersion,
                SessionId = sessionId,
                Client = (int)Shell.Data.Configuration.Instance.ClientPlatform,
                SlotId = int.Parse(GameId),
                FreeType = freeType
            };
        }
        #endregion
        
        #region Spin
        /// <summary>
        /// Called from login, normal spin and free-spin parsing, so these two values always reflect
        /// the latest response; missing keys read as 0.
        /// </summary>
        protected virtual void ProcessSubFeatureData(string response)
        {
            JSONNode jsonNode = JSON.Parse(response);
            subFeatureType = jsonNode["SubFeatureType"].AsInt;
            subFeatureSymbol = jsonNode["SubFeatureSymbol"].AsInt;
        }

        private void ResetSubFeatureDate()
        {
            subFeatureType = 0;
            subFeatureSymbol = 0;
        }

        private void ResetWinningScatter()
        {
            scatterSymbol = 0;
            sCoinWin = 0;
            numberOfScatterSymbolsInLine = 0;
        }

        //stop all animate when new spin
        protected virtual void StopIconAnimateWhenSpin()
        {
            StopIconAnimate();
        }

        public int GetSubFeatureType()
        {
            return subFeatureType;
        }

        /// <summary>
        /// Clears this class's per-spin state (jackpotType to -1, scatter and sub-feature fields to
        /// 0) before the base resets its own.
        /// </summary>
        public override void ResetSpinStatus()
        {
            jackpotType = -1;
            ResetWinningScatter();
            ResetSubFeatureDate();
            base.ResetSpinStatus();
        }
        /// <summary>
        /// Clean-up runs before the inSpinning check, so pressing spin while reels still turn
        /// clears animations, sounds and pending win presentation but starts no new spin.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            StopIconAnimateWhenSpin();
            audioMixerManager.StopWinLineSFX();
            StopWinLineAnimation();

            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);
            if (isWaySlot)
            {
                StopWinSymbolAnimation();
            }
            else
            {
                reelsLineManager.CancelWinLineCoroutine();
            }
            if (completeActionCO != null)
                StopCoroutine(completeActionCO);
            // Called for its side effect: in auto spin on game ids of 400 or more, or in free
            // mode, it forces quick spin on; the returned wait time is not used here.
            GetWaitTimeIfQuickSpin();
            currentSlotMachine.CancelCoinBgm();
            if (inSpinning)
            {
                yield break;
            }
            // The base coroutine runs inside this one, so callers waiting on GetSpinInfo wait for
            // the whole base request too.
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));

        }

        

        /// <summary>
        /// Free-spin counterpart of GetSpinInfo; it hides the free-spin button first, and here
        /// CancelCoinBgm runs only after the inSpinning check passes.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            audioMixerManager.StopWinLineSFX();
            StopIconAnimateWhenSpin();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            SM_FreeSpinControllerManager.Instance.CancelCoinLoopTween();

            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);

            if (completeActionCO != null)
                StopCoroutine(completeActionCO);
            if (isWaySlot)
            {
                StopWinSymbolAnimation();
            }
            else
            {
                reelsLineManager.CancelWinLineCoroutine();
            }
            if (inSpinning)
            {
                yield break;
            }
            currentSlotMachine.CancelCoinBgm();
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// Publishes the remaining count minus one before deciding; with remainingFreeSpin non-zero
        /// it starts the next free spin, otherwise it leaves free-spin mode.
        /// </summary>
        public override void ContinueNextFreeSpin()
        {
            // Cleared here so the next CheckFreeSpinNextMove does not wait forever on its
            // inChecking loop.
            inChecking = false;
            SlotMachineEvent.DoFreeSpinCountChanged(slotdata.FreeSpinRemains-1);

            if (remainingFreeSpin != 0)
            {
                StartCoroutine(GetFreeSpinInfo(SpinManager.Type.FreeSpin));
            }
            else if (remainingFreeSpin == 0)
            {
                // Ending free spins: flags switch to exit mode, the normal spin button returns
                // after REEL_WAIT_TIME, the free-spin popup is played with true and input is
                // re-enabled.
                inSpinning = false;
                enterFreeSpinMode = false;
                exitFreeSpinMode = true;
                remainingFreeSpin = 0;
                SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(true);
                SlotMachineEvent.DoInputDisabled(false);
            }
        }
        public int GetFreeSpinType()
        {
            return freeType;
        }
        #endregion Spin Information
        
        #region Reel Stop
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            // This can also switch quick spin on, so the IsQuickSpin value captured by
            // StopReelAnimation already reflects auto spin or free mode.
            float waitTimeforQuickSpin = GetWaitTimeIfQuickSpin();
            yield return new WaitForSeconds(waitTimeforQuickSpin);

            // Stored before starting so PrepareInstantStop can stop this exact stop sequence.
            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);

            // Do other stuffs like processing matrix result
            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// Stops the staggered stop sequence and any post-stop coroutine before the base performs
        /// the instant stop, so the two do not stop reels or process results side by side.
        /// </summary>
        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            if (stopReelCo != null)
                StopCoroutine(stopReelCo);

            if (onReelStoppedCo != null)
                StopCoroutine(onReelStoppedCo);
            base.PrepareInstantStop(spinType);
         }
        
        /// <summary>
        /// Stops reels left to right. Each unlocked reel waits its gap, counts its bonus, free-spin
        /// and jackpot icons, then stops. After each non-last column the counts so far decide
        /// whether the next reel gets a climax effect.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {
            // Captured once so toggling quick spin mid-sequence does not change the gaps between
            // reels.
            bool isQuickSpin = IsQuickSpin;

            // Index into the climax sequence list; advanced only when a climax effect plays.
            int currentReelSecond = 0;

            bool playReelAudio = false;

            float elapse = 0;

            // Sum up all icon symbol
            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;

            // The icon totals are reset above and accumulated per reel, so the climax decision for
            // reel c+1 sees only reels 0..c.
            for (int c = 0; c < currentSlotMachine.Cols(); c++)
            {
                // A locked reel is skipped with no wait or stop call; if it is the last column,
                // inSpinning is cleared here because no stop call will do it.
                if (slotReelsObject[c].GetComponent<ReelManager>().isReelLocked)
                {
                    if (c == currentSlotMachine.LastCol())
                        inSpinning = false;
                }
                else
                {
                    // Example: defaults give 0.3 seconds per reel normally and 0.2 seconds in
                    // quick spin; a climax effect adds its duration on top.
                    float stoptime = ReelWaitTime() - (isQuickSpin ? DeductQuickSpinReelWaitTime() : 0);
                   
                    SumSymbolsInThisReel(slotReelsObject[c], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);

                    elapse = 0;

                    // Wait while the previous reel is still spinning for the climax effect
                    while (playReelAudio && slotReelsObject[c - 1].GetComponent<ReelManagerV3>().isSpinning)
                    {
                        elapse += Time.deltaTime;
                        yield return new WaitForEndOfFrame();
                    }

                    // When the previous reel had a climax, its audio is faded out over 0.2
                    // seconds, or through GameAudioManager when AudioManager is available.
                    if (!AudioManager.IsAvailable && playReelAudio && audioSourceClimaxSfx != null)
                    {
                        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                    }
                    else if (AudioManager.IsAvailable && playReelAudio)
                    {
                        FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                    }

                    if (currentSlotMachine is ICustomEffect && playReelAudio)
                    {
                        if (!AudioManager.IsAvailable && audioSourceClimaxSfx != null)
                        {
                            SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                        }

                        // The climax effect's duration extends this reel's stop time, so the reel
                        // keeps turning for the length of the effect.
                        stoptime += PlayReelClimaxEffect(currentReelSecond, c);
                        // Wraps around the sequence list; with three sequences the index runs 0,
                        // 1, 2, 0. The list comes from audioMixerManager when present, otherwise
                        // SoundBox.
                        currentReelSecond = ++currentReelSecond % (audioMixerManager != null ? audioMixerManager.clip.reelClimaxSequences.Length : SoundBox.Instance.reelClimaxSequences.Length);
                    }

                    // Time already spent waiting for the previous reel is subtracted, so the total
                    // gap stays near stoptime; for example 0.3 seconds with 0.1 already waited
                    // leaves 0.2.
                    yield return new WaitForSeconds(stoptime - elapse);

                    bool isStopLastReel = false;

                    // Only the last column fades the spinning sound (0.1 seconds in quick spin,
                    // else 30% of the clip length) and stops with the last-reel flag.
                    if (c == currentSlotMachine.LastCol())
                    {
                        if (!AudioManager.IsAvailable && audioSourceSpinningSfx != null)
                            SoundManager.CrossOut(isQuickSpin ? 0.1f : audioSourceSpinningSfx.clip.length * 0.3f, audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);

                        isStopLastReel = true;
                    }

                    StopReelSpinning(c, isStopLastReel, true);

                    // Perform Actions on animation completed
                    OnThisReelStop(slotReelsObject[c], c);
                }

                // Fired for every column, locked or not.
                FireFirstReelStopEvent(c);

                if (c != currentSlotMachine.LastCol())
                {
                    playReelAudio = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, c);
                }
            }
            // Waits once more for as long as the last unlocked reel spent waiting on its
            // predecessor, zero if it did not wait.
            yield return new WaitForSeconds(elapse);

            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

            if (currentSlotMachine is ICustomEffect)
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();

            if (!AudioManager.IsAvailable && playReelAudio && audioSourceClimaxSfx != null)
            {
                SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
            }
            else if (AudioManager.IsAvailable && playReelAudio)
            {
                FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
            }
        }

        /// <summary>
        /// Waits until inSpinning is false before writing results. It is cleared here only for a
        /// normal, non-auto spin with no jackpot; in other cases some other code must clear it or
        /// this coroutine keeps waiting.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            // Totals are cleared before the new result is written so the display does not add to
            // the previous spin.
            ResetTotalWin();
            audioMixerManager.StopAudioSourceSFX();

            if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SlotMachineCore.GameMode.NORMAL && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }

            if (IsAutoSpinAvailable())
            {
                SM_PlayControllerManager.DisableSpinButton();
            }
            while (inSpinning)
            {
                // Yielding any value other than a yield instruction resumes next frame, so this
                // polls once per frame.
                yield return true;
            }
            // Write Results
            DispatchUpdateDisplayEvent();

            // Stored so the next GetSpinInfo or GetFreeSpinInfo can stop an unfinished
            // presentation.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));

        }
        #endregion

        #region Base Action
        protected override float GetWaitTimeIfQuickSpin()
        {
            // Forces quick spin on, and refreshes the toggle and buttons, for auto spin on game
            // ids of 400 or more and for every spin in free mode. It never switches quick spin
            // off.
            if ((int.Parse(GameId) >= 400 && IsAutoSpinAvailable()) || currentMode == SlotMachineCore.GameMode.FREE)
            {
                IsQuickSpin = true;
                UpdateQuickSpinState();
            }

            return getQuickSpinWaitTime;
        }

        protected override float ReelWaitTime()
        {
            return reelWaitTime;
        }

        protected override float DeductQuickSpinReelWaitTime()
        {
            return deductReelWaitTime;
        }

        /// <summary>
        /// Animates every visible icon whose id is 2 or from 20 through 29, over all reels and
        /// rows.
        /// </summary>
        protected virtual void DoScatterTriggerEvent()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager iconManager = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    int symbol = iconManager.Icon;
                    if (symbol == 2 || (symbol >= 20 && symbol < 30))
                    {
                        iconManager.AnimateIcon();
                    }
                }
            }
        }
        /// <summary>
        /// Resets stats on the first reel only and clears any custom climax; returning 0 means an
        /// instant stop adds no delay.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            reelManager[0].ResetStats();

            if (currentSlotMachine is ICustomEffect)
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            return default(float);
        }
        /// <summary>
        /// Starts the coin clean-up as a coroutine and returns without waiting for it.
        /// </summary>
        public override void ResetDisplay()
        {
            StartCoroutine(CleanPlayControllerCoin());
        }
        protected override void CleanFreeSpinCoinWin()
        {
            StartCoroutine(CleanFreeSpinPlayControllerCoin());
        }
        /// <summary>
        /// Keeps the settings toggle and the play controller buttons in step after IsQuickSpin
        /// changes; both targets may be null.
        /// </summary>
        protected override void UpdateQuickSpinState()
        {
            if (settingManager != null)
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            if (playController != null)
                playController.NormalStateButton();
        }
        /// <summary>
        /// Runs after results are known: it syncs free-spin data, blocks input during free-spin
        /// play, and starts extra-spin, bonus, free-spin icon and jackpot effects as their counts
        /// require.
        /// </summary>
        protected override void SpecialEventChecking(SpinManager.Type spinType)
        {
            currentSpinType = spinType;

            // On the first free-spin entry a zero total is raised to 1, which makes the check
            // below disable input.
            if (currentMode == SlotMachineCore.GameMode.INIT_FREE && !enterFreeSpinMode && slotdata.freeSpinTotalCount == 0)
            {
                slotdata.freeSpinTotalCount = 1;
            }

            if (spinType == SpinManager.Type.FreeSpin)
            {
                SyncFreeSpinInfo();
            }
            if (slotdata.freeSpinTotalCount > 0)
            {
                ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoInputDisabled(true);
            }

            // FreeSpin Check
            if (addFreeSpins > 0)
            {
                Debug.Log("add free spin???");
                PlayExtraFreeSpinIconAnimation();
            }
            Debug.Log("totalBonusIcon " + totalBonusCount);
            // Three or more bonus icons (or free-spin icons below) trigger their effect; bonus
            // also disables input, which EnterBonusGameEffect disables again.
            if (totalBonusCount >= 3)
            {
                SlotMachineEvent.DoInputDisabled(true);
                DoBonusIconAnimation();
            }
            if (totalFreeSpinIconCount >= 3)
            {
                DoFreeSpinIconAnimation();
            }
            // Needs a subscriber, a jackpot type other than NONE and a positive amount; the
            // jackpot sequence then raises OnTriggerJackpotEventV2 later.
            if (OnTriggerJackpotEventV2 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
                return;
            }

        }

        protected virtual void SyncFreeSpinInfo()
        {
            SlotMachineEvent.DoUpdateFreeSpinDisplay(slotdata);
        }
        #endregion
        #region ShowAllWins
        /// <summary>
        /// Decides what follows a free spin. inChecking serialises calls: a second call waits until
        /// the first clears it.
        /// </summary>
        protected override IEnumerator CheckFreeSpinNextMove()
        {
            while (inChecking)
                yield return true;
            inChecking = true;

            // Continue FreeSpin
            if (addFreeSpins > 0)
            {
                // Retrigger path: shows the "+N" extra free-spin banner, fades the background to
                // 50% alpha over 1 second, and returns with inChecking still true;
                // ShowExtraFreeSpin's coroutine moves on to the next free spin later.
                PlayExtraFreeSpinSFX();
                inChecking = true;
                SM_TopUIBarManager.Instance.HideAllPopUp();

                if (TextExtraFreeSpin() != null)
                {
                    TextExtraFreeSpin().GetComponent<EasyFontTextMesh>().Text = "+ " + addFreeSpins;
                }
                ShowExtraFreeSpin();
                if (FadeBackground() != null)
                {
                    LeanTween.alpha(FadeBackground(), 0.5f, 1.0f);
                }
                yield break;
            }

            // For zero or more remaining spins it pauses first, longer when there was a win; a
            // negative count moves on immediately.
            if (remainingFreeSpin >= 0)
            {
                if (slotdata.totalWin > 0)
                    yield return new WaitForSeconds(NextFreeSpinWinDelay());
                else
                    yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitNormal);
                PrepareNextFreeSpin();
            }
            else
            {
                PrepareNextFreeSpin();
            }
            inChecking = false;
        }

        /// <summary>
        /// Called as each reel stops (index = that reel). Counts earlier reels containing symbol
        /// ids 5, 24 and 21, one per reel, then zooms the matching symbol on this reel if the sound
        /// scheme check allows it.
        /// </summary>
        protected virtual void ReelSpinCompleteAction(int index)
        {
            int scatterCount = 0;
            int bonusCount = 0;
            int jackpotCount = 0;
            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(5)) { bonusCount++; }
                if (reelManager[i].IsReelContains(24)) { scatterCount++; }
                if (reelManager[i].IsReelContains(21)) { jackpotCount++; }
            }
            // Only one id is checked per reel in the order 5, 24, 21, so a reel holding both 5 and
            // 24 only counts and zooms 5. Example: reels 0 and 1 hold 24 and reel 2 stops with 24,
            // so scatterCount 3 is passed.
            if (reelManager[index].IsReelContains(5))
            {
                bonusCount++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, bonusCount, 3, ReelPattern.R5_234, false))
                {
                    reelManager[index].ZoomSymbolOfType(5);
                }
            }
            else if (reelManager[index].IsReelContains(24))
            {
                scatterCount++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, scatterCount, 3, ReelPattern.R5_12345, true))
                {
                    reelManager[index].ZoomSymbolOfType(24);
                }
            }
            else if (reelManager[index].IsReelContains(21))
            {
                jackpotCount++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, jackpotCount, 3, ReelPattern.R5_234, false))
                {
                    reelManager[index].ZoomSymbolOfType(21);
                }
            }
        }

        protected override void EnableFreeSpinButton()
        {
            // The free-spin button only reappears in free mode with spins remaining and no pending
            // added spins.
            if (slotdata.freeSpinTotalCount > 0 && currentMode == SlotMachineCore.GameMode.FREE && slotdata.freeSpinAdd == 0)
                SM_FreeSpinControllerManager.Instance.ShowSpinButton(true);
        }

        /// <summary>
        /// Returns the display duration reported by reelsLineManager, from the winning symbol list
        /// or the win line list depending on isWaySlot.
        /// </summary>
        protected override float ShowAllWins()
        {
            Debug.Log("Show All Winning Symbols");
            SlotMachineEvent.DoUpdateAllWinLine();
            if (isWaySlot)
            {
                return reelsLineManager.ShowWinningSymbols(winningSymbolsList);
            }
            else
            {
                return reelsLineManager.ShowAllWinLines(winningLineList);
            }
        }

        /// <summary>
        /// Skipped during a big win. Otherwise every icon gets its highlight state, and winning
        /// icons move to local z -0.6; StopIconAnimate later restores their original position.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin)
                return;

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager iconManager = reelManager[i].GetSlotIconManagerOnRow(j);
                    iconManager.HighLightWinAndSpecialSymbol();
                    if (iconManager.isWinningSymbol)
                    {
                        iconManager.transform.localPosition = new Vector3(iconManager.transform.localPosition.x, iconManager.transform.localPosition.y, -0.6f);
                    }
                }
            }
        }

        protected virtual void PlayHighSymbolSfx()
        {
            // The wild sound plays at most once per call, if any winning icon has id 21 or 1.
            bool playOnce = false;
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager iconManager = reelManager[i].GetSlotIconManagerOnRow(j);
                    if (playOnce == false)
                    {
                        if (iconManager.Icon == 21 || iconManager.Icon == 1)
                        {
                            if (iconManager.isWinningSymbol)
                            {
                                playOnce = true;
                            }
                        }
                    }
                }
            }
            if (playOnce)
            {
                audioMixerManager.WildSymbolAnimationSfx(audioMixerManager.clip.wildSlotSfx);
            }
        }

        /// <summary>
        /// Moves every icon with id 5 to local z -0.7; other icons are left where they are.
        /// </summary>
        protected void HighLightJackpotSymbol()
        {
            float zposValue = -0.6f; // for winning symbol
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager iconManager = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    if (iconManager.Icon == 5)
                    {
                        zposValue = -0.7f;
                        iconManager.transform.localPosition = new Vector3(iconManager.transform.localPosition.x, iconManager.transform.localPosition.y, zposValue);
                    }
                }
            }
        }

        /// <summary>
        /// Every icon gets its free-spin highlight; those with id 2 also move to local z -0.7.
        /// </summary>
        protected virtual void HighLightFreeSpinSymbol()
        {
            float zposValue = -0.6f; // for winning symbol
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager iconManager = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    iconManager.HighLightFreeSpin();
                    if (iconManager.Icon == 2)
                    {
                        zposValue = -0.7f;
                        iconManager.transform.localPosition = new Vector3(iconManager.transform.localPosition.x, iconManager.transform.localPosition.y, zposValue);
                    }
                }
            }
        }
        /// <summary>
        /// Empty hook so subclasses can add a voice line to the jackpot sequence.
        /// </summary>
        protected virtual void PlayJackpotTriggerVO()
        {
            
        }

        /// <summary>
        /// Timeline: at 1 second, wins are dimmed and jackpot icons grow to 1.2 scale over 0.5
        /// seconds, play their animation, and shrink back from 4.0 to 4.5 seconds; at 5.5 seconds
        /// the static event is raised with OnFinishPlayWinLineAnimation as its completion callback.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(gameObject, 1f, delegate 
            {
                DimNotWinningIcon();
                audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);
                PlayJackpotTriggerVO();
                for (int i = 0; i < reelManager.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                        // Matches on the decimal text of the id, so 5 and 52 match while 15 does
                        // not.
                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                            }
                            PrePlayJackpotIcon(slotIcon);
                            // Pushed to z -0.8, in front of dimmed icons, before scaling; the
                            // animation starts only when the scale-up completes.
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic)
                            .setOnComplete(delegate 
                            {
                                if (slotIcon != null)
                                {
                                    PlayJackpotIcon(slotIcon);
                                }
                                // Tied to the icon's GameObject, so the shrink-back belongs to
                                // that icon.
                                LeanTween.delayedCall(slotIcon.gameObject, 2.5f, delegate
                                    {
                                        if (slotIcon != null)
                                        {
                                            LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                        }
                                    }
                                );
                                LeanTween.delayedCall(slotIcon.gameObject, 3.5f, delegate
                                    {
                                    }
                                );
                            });
                        }
                    }
                }
            });

            
            // Not tied to this GameObject and uses a fixed delay, independent of how many jackpot
            // icons animated.
            LeanTween.delayedCall(5.5f, delegate 
            {
                OnTriggerJackpotEventV2(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });

        }

        /// <summary>
        /// Empty hook called before each jackpot icon scales up.
        /// </summary>
        protected virtual void PrePlayJackpotIcon(SlotIconManager slotIcon)
        {
        }

        /// <summary>
        /// Plays the "5-Animate" clip on the icon's sprite animator.
        /// </summary>
        protected virtual void PlayJackpotIcon(SlotIconManager slotIcon)
        {
            slotIcon.GetSpriteAnimator().Play("5-Animate");
        }

        /// <summary>
        /// Resets every reel icon for a new spin: clears drawn lines, stops animation, restores
        /// OriginalPosition (undoing z pushes from highlights) and hides a "WinFrame" child if the
        /// icon has one.
        /// </summary>
        protected virtual void StopIconAnimate()
        {
            reelsLineManager.ClearLine();
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager iconManager = reelManager[i].GetSlotIconManagerOnRow(j);
                    iconManager.StopAnimateIcon();
                    iconManager.transform.localPosition = iconManager.OriginalPosition;
                    Transform frame = iconManager.transform.Find("WinFrame");
                    if(frame != null)
                    {
                        frame.gameObject.SetActive(false);
                    }
                }
            }
        }
        public override int BigWinRatio()
        {
            return bigWinRatio;
        }

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        protected override float FreeSpinTimeDelay()
        {
            return timeDelayEnterFreeSpin;
        }

        /// <summary>
        /// Timeline: input off and animations stopped, 1.5 seconds later bonus icons are
        /// highlighted, 0.5 seconds later the bonus animation and sound start, then after 1.5
        /// seconds more auto spin stops, bonus mode begins and the bonus popup plays.
        /// </summary>
        protected override IEnumerator EnterBonusGameEffect()
        {
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoInputDisabled(true);
            StopIconAnimate();
            yield return new WaitForSeconds(1.5f);
            HighLightBonusSymbol();

            yield return new WaitForSeconds(0.5f);
            reelsLineManager.CancelWinLineCoroutine();
            audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.bonusSlotSfx);
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.Bonus);
            yield return new WaitForSeconds(1.5f);
            AutoSpinStopFunction();
            enterBonusMode = true;
            audioMixerManager.EnterBonus();
            PopUpManagerV2.GetInstance().PlayBonusPopup(false);
            Debug.Log("bonus is active!");
        }

        /// <summary>
        /// First resets position and win frame on every active SlotIconManager in the scene, then
        /// re-highlights reel icons; id 3 icons move to z -0.8, grow to 1.2 after 0.5 seconds, hold
        /// 1.5 seconds and shrink back.
        /// </summary>
        protected void HighLightBonusSymbol()
        {
            foreach (SlotIconManager slotIcon in FindObjectsOfType<SlotIconManager>())
            {
                slotIcon.transform.localPosition = slotIcon.OriginalPosition;
                Transform frame = slotIcon.transform.Find("WinFrame");
                if (frame != null)
                {
                    frame.gameObject.SetActive(false);
                }
            }
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    // Resetting the animator frame keeps icons from freezing mid-animation while
                    // they are highlighted.
                    slotIcon.GetSpriteAnimator().StopAndResetFrame();
                    slotIcon.HighLightWinAndSpecialSymbol();
                    if (slotIcon.Icon == 3)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                        LeanTween.delayedCall(slotIcon.gameObject, 0.5f, delegate
                        {
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic)
                            .setOnComplete(delegate
                            {
                                LeanTween.delayedCall(slotIcon.gameObject, 1.5f, delegate
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                    }
                                });
                            });
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Plays a simulated spin-button press, waits REEL_WAIT_TIME, animates free-spin symbols,
        /// waits FreeSpinTimeDelay (4 seconds by default), then hides the play controls, stops auto
        /// spin and opens the entry popup.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            // Temp press SpinButton 
            isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoInputDisabled(true);
            yield return new WaitForSeconds(REEL_WAIT_TIME);
            PlayFreeSpinWinSFX();
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
            yield return new WaitForSeconds(FreeSpinTimeDelay());
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterFreeSpinMode = true;
            audioMixerManager.StopAudioSourceSFX();
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);
            // INIT_FREE opens the free-spin selection popup; any other mode goes straight to the
            // free-spin popup.
            if (currentMode == SlotMachineCore.GameMode.INIT_FREE)
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }

            Debug.Log("freespin is active!");
        }
        #endregion
        #region IsBigWin
        /// <summary>
        /// Ratio read by callers for mega-win decisions; BigWinRatio returns the big-win
        /// counterpart.
        /// </summary>
        public int IsMegaWinRatio()
        {
            return megaWinRatio;
        }

        public bool IsWaySlot()
        {
            return isWaySlot;
        }

        #endregion

        #region FreeSpin
        /// <summary>
        /// Shows the extra free-spin banner for freespinRetriggerDelayTime plus 0.5 seconds when
        /// this is not a big win; with the default 2 seconds that is 2.5, or 2 during a big win.
        /// </summary>
        protected override void ShowExtraFreeSpin()
        {
            extraFreeSpin.SetActive(true);
            float time = freespinRetriggerDelayTime + (IsBigWin(currentMode, totalCoinsWin) ? 0 : 0.5f);
            StartCoroutine(ProceedExtraFreeSpinAnimation(time));
        }
        /// <summary>
        /// After the banner time it hides the banner, waits 1 more second, then prepares the next
        /// free spin; this is the follow-up to CheckFreeSpinNextMove's retrigger path.
        /// </summary>
        protected virtual IEnumerator ProceedExtraFreeSpinAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            HideExtraFreeSpin();
            yield return new WaitForSeconds(1);
            PrepareNextFreeSpin();
        }
        protected override void HideExtraFreeSpin()
        {
            extraFreeSpin.SetActive(false);
        }
        #endregion



    }
}
