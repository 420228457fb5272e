/*
 * Runs one slot room's spin cycle on top of ReelSpinManagerV2: it stops the reels one by one with
 * optional climax effects, then presents the result (unicorn wild effects, jackpot, big win, win
 * lines) and steps through free spins. GetSpinInfo or GetFreeSpinInfo clears the previous
 * presentation, then PreparingReelStop runs StopReelAnimation followed by OnReelStopped, which
 * starts ResultPresentation. The coroutine handles are kept in fields so PrepareInstantStop and
 * the next spin can cancel them. Reel stop events from SlotMachineEvent drive symbol zooms and, in
 * free mode, a lock overlay on symbol 1 of reel index 2, whose icon is recorded when that reel
 * stops and restored when the next spin starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using ValbeTia.Net;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using Random = UnityEngine.Random;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Spin manager for room 3300. Most timings are public so they can be tuned in the Inspector.
    /// The room-specific reel data is read through the ReelManagerV3 array built in Start.
    /// </summary>
    public class Room3300SpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// Returned by BigWinRatio, so a win counts as big by this ratio (10) through the base
        /// class's IsBigWin.
        /// </summary>
        private int room2700BigWinRatio = 10;
        public float expandRespinWaitTime = 6.0f;
        /// <summary>
        /// Base gap in seconds between one reel stopping and the next; StopReelAnimation subtracts
        /// deductReelWaitTime from it in quick spin mode, so the defaults give 0.3 s normally and
        /// 0.2 s in quick spin.
        /// </summary>
        public float reelWaitTime = 0.3f;
        public float deductReelWaitTime = 0.1f;
        /// <summary>
        /// Returned by GetWaitTimeIfQuickSpin whether or not quick spin is on, so PreparingReelStop
        /// always waits this long before it starts stopping reels.
        /// </summary>
        public float getQuickSpinWaitTime = 0.2f;
        /// <summary>
        /// Pause after the alert sound on a big win, before the coin count and the big win popup
        /// start.
        /// </summary>
        public float bigWinHoldTime = 1.5f;
        public float bonusTransitionWaitTime = 3.5f;
        /// <summary>
        /// Delay before the retrigger banner hides and the next free spin is prepared;
        /// ShowExtraFreeSpin adds 0.5 s to it unless the win is big.
        /// </summary>
        public float freespinRetriggerDelayTime = 1.0f;

        [Space(10f)]
        public AudioClip bonusTransitionSfx;
        public AudioClip freespinTransitionSfx;
        public AudioClip alertSfx;

        [Space(10f)]
        public EasyFontTextMesh totalWinTxt;
        /// <summary>
        /// lastFreeSpinPopup is shown for 3 seconds before the final free spin. lockSymbol is the
        /// overlay that ToggleLockSymbol shows while spinning in free mode.
        /// </summary>
        public GameObject lastFreeSpinPopup, lockSymbol;

        /// <summary>
        /// Holds the running StopReelAnimation enumerator so that PrepareInstantStop can stop it
        /// part way.
        /// </summary>
        protected IEnumerator stopReelCo;

        /// <summary>
        /// completeActionCO is the delayed win line step queued by OnBigWinFinish; onReelStoppedCo
        /// is the OnReelStopped run started by PreparingReelStop. Both are stopped before a new
        /// spin or an instant stop so that a stale presentation cannot run over the new one.
        /// </summary>
        private Coroutine completeActionCO, onReelStoppedCo;

        /// <summary>
        /// Seconds between successive gold unicorn effects, and the hold time before win lines
        /// start to cycle.
        /// </summary>
        private float symbolAnimationTime = 2.0f;
        /// <summary>
        /// Stays 0, so DelayForEnableSpinButton reports no extra delay.
        /// </summary>
        private float delayEnableSpinTime;
        private int totalWinLeanTweenId;
        /// <summary>
        /// Icon recorded from symbol 1 of reel index 2 when that reel stops in free mode; -1 means
        /// nothing has been recorded yet, and ToggleLockSymbol then falls back to icon 0.
        /// </summary>
        private int lastRandomSymbol = -1;

        /// <summary>
        /// Sent as FreeType in FreeSpinRequestData and reset to 0 in ExitFreeSpinMode.
        /// </summary>
        private int freeSpinType;

        private Room3300PlayController playController;
        /// <summary>
        /// One ReelManagerV3 per entry in slotReelsObject, in the same order, so reelManager[i] and
        /// slotReelsObject[i] refer to the same reel.
        /// </summary>
        private ReelManagerV3[] reelManager;

        private Room3300UnicornWildEffect wildEffectPlayer;

        /// <summary>
        /// Static, so subscribers are shared by every instance. ResultPresentation checks it for
        /// subscribers before taking the jackpot path, because DoJackpotTriggerEvent invokes it
        /// without a null check.
        /// </summary>
        public static event ReelSpinManagerV2.JackpotTriggerAction OnTriggerJackpotEventRoom3300;

        
        protected override void Start()
        {
            // The base Start runs first because the loop below reads slotReelsObject, and
            // settingManager is used right after.
            base.Start();

            delayEnableSpinTime = 0.0f;

            playController = FindObjectOfType<Room3300PlayController>();
            wildEffectPlayer = FindObjectOfType<Room3300UnicornWildEffect>();
            // Quick spin starts off; GetWaitTimeIfQuickSpin can switch it on later for free mode
            // or auto spin.
            IsQuickSpin = false;

            if (extraFreeSpin != null)
                extraFreeSpin.SetActive(false);

            if (settingManager != null)
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);

            // Caches the ReelManagerV3 component of each reel once, so later loops index
            // reelManager instead of calling GetComponent on every pass.
            reelManager = new ReelManagerV3[slotReelsObject.Length];
            for (int i = 0; i < reelManager.Length; i++)
            {
                reelManager[i] = slotReelsObject[i].GetComponent<ReelManagerV3>();
            }
            
            lastFreeSpinPopup.SetActive(false);

            // Hides the overlay without touching any reel icon, because the icon is restored only
            // when isActive is true.
            ToggleLockSymbol(false);
        }

        private void OnEnable()
        {
            // Subscribed in OnEnable and removed in OnDisable, so a disabled manager does not
            // react to big win or reel stop events.
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
        }

        private void OnDisable()
        {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
        }

        protected override void ProcessResult(string jsonData)
        {
            // Win lines are processed before the spin result, so the result step sees the winning
            // line data of this spin.
            this.ProcessWinLines(jsonData);
            this.ProcessSpinResult(jsonData);
        }

        /// <summary>
        /// Runs when the big win event reports false, i.e. when the big win display ends. With
        /// coins won outside free spin entry, it shows all wins after 0.1 s and queues the win line
        /// step symbolAnimationTime later. When entering free spins, it only shows and dims the
        /// wins.
        /// </summary>
        private void OnBigWinFinish(bool isShow)
        {
            if (!isShow && this.totalCoinsWin > 0 && !enterFreeSpinMode)
            {
                if (this.currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2) this.currentSlotMachine).AllWinSfx();
                }
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    this.ShowAllWins();

                    // inBigWin is tested here because DimNotWinningIcon also returns early while
                    // it is true.
                    if(!inBigWin)
                        PlayHighSymbolSfx();

                    DimNotWinningIcon();

                    // Kept in completeActionCO so that GetSpinInfo or GetFreeSpinInfo can stop
                    // this delayed step if a new spin starts within symbolAnimationTime.
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        // Win lines cycle only when no free spins are awarded; otherwise the
                        // finish callback runs at once so the free spin flow can move on.
                        if (this.slotdata.freeSpinTotalCount == 0)
                        {
                            this.PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                        else
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                    }));

                    SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);                    
                }));
            }
            else if (!isShow && enterFreeSpinMode)
            {
                if (this.currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2) this.currentSlotMachine).AllWinSfx();
                }
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    this.ShowAllWins();

                    if(!inBigWin)
                        PlayHighSymbolSfx();

                    DimNotWinningIcon();
                }));
            }
        }

        /// <summary>
        /// Plays the wild slot sound once if any visible icon 1 is marked as winning. After the
        /// first match the flag makes every other cell continue, so the sound never plays more than
        /// once per call.
        /// </summary>
        private void PlayHighSymbolSfx()
        {
            var isWinning = false;
            
            for (var i = 0; i < reelManager.Length; i++)
            {
                for (var j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var iconManager = reelManager[i].GetSlotIconManagerOnRow(j);

                    if (isWinning || iconManager.Icon != 1 || !iconManager.isWinningSymbol) continue;

                    isWinning = true;
                }
            }

            if (isWinning) audioMixerManager.WildSymbolAnimationSfx(audioMixerManager.clip.wildSlotSfx);
        }

        /// <summary>
        /// Left empty, so the base class's bonus icon animation does not run in this room.
        /// </summary>
        protected override void DoBonusIconAnimation()
        {
            
        }

        public override void StartReelAnimation(SpinManager.Type spinType)
        {
            // In free mode the lock overlay goes on before the base spin starts, which also puts
            // the icon recorded at the last stop back into symbol 1 of reel index 2.
            if (currentMode == SlotMachineCore.GameMode.FREE)
                ToggleLockSymbol();
            base.StartReelAnimation(spinType);
        }

        /// <summary>
        /// Shows or hides the lock overlay. On show it writes lastRandomSymbol back into symbol 1
        /// of reel index 2, replacing the icon that ReelSpinCompleteAction put there when that reel
        /// stopped; if no icon has been recorded yet (-1), icon 0 is used.
        /// </summary>
        public void ToggleLockSymbol(bool isActive = true)
        {
            lockSymbol.SetActive(isActive);
            
            //Reset random symbol
            if (isActive)
            {
                if (lastRandomSymbol < 0)
                    reelManager[2].GetSymbol(1).Icon = 0;
                else
                    reelManager[2].GetSymbol(1).Icon = lastRandomSymbol;
            }
        }

        /// <summary>
        /// Presents one spin's outcome in a fixed order: unicorn wild effects, special events, then
        /// one of three paths. A jackpot ends in DoJackpotTriggerEvent, a zero win ends at once,
        /// and a coin win counts up the coins, shows and dims the wins, and may show a big win
        /// before the win line animation. Every path that finishes here ends by calling
        /// OnFinishPlayWinLineAnimation, directly or through a callback.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            List<SlotIconManager> goldUnicorns;
            List<SlotIconManager> extraUnicorns;

            // The unicorn phase runs only when GetGoldAndExtraUnicorn returns true, and it fills
            // both lists.
            if (wildEffectPlayer.GetGoldAndExtraUnicorn(out goldUnicorns, out extraUnicorns))
            {
                // One group per gold unicorn; group i is played from goldUnicorns[i].
                var unicornGroups = new List<SlotIconManager>[goldUnicorns.Count];

                // Give every gold unicorn one random extra unicorn
                for (int i = 0; i < unicornGroups.Length; i++)
                {
                    // Each gold unicorn takes one extra, removed from the pool, so this step needs
                    // at least as many extras as gold unicorns.
                    unicornGroups[i] = new List<SlotIconManager>();
                    int extraIndex = Random.Range(0, extraUnicorns.Count);
                    unicornGroups[i].Add(extraUnicorns[extraIndex]);
                    extraUnicorns.RemoveAt(extraIndex);
                }

                // Spread the remaining extra unicorns, at most three per group
                while (extraUnicorns.Count > 0)
                {
                    int extraIndex = Random.Range(0, extraUnicorns.Count);
                    int groupIndex = Random.Range(0, unicornGroups.Length);
                    // Starts at a random group and walks forward, wrapping to 0, until it finds a
                    // group with fewer than three members. The loop only ends while some group has
                    // room, so all extras together must not exceed three per gold unicorn.
                    // Example: with 2 gold and 5 extras, each group starts with 1 and the 3 left
                    // fill the 4 free places.
                    while (unicornGroups[groupIndex].Count >= 3)
                    {
                        groupIndex++;
                        if (groupIndex >= unicornGroups.Length)
                            groupIndex = 0;
                    }
                    unicornGroups[groupIndex].Add(extraUnicorns[extraIndex]);
                    extraUnicorns.RemoveAt(extraIndex);
                }

                yield return new WaitForSeconds(0.3f);

                // Incremented by each effect's completion callback; the wait below ends once every
                // gold unicorn's effect has reported back.
                int actionFinishCount = 0;
                for (int i = 0; i < goldUnicorns.Count; i++)
                {
                    wildEffectPlayer.PlayWildEffect(goldUnicorns[i], unicornGroups[i], () => actionFinishCount++);
                    // Effects are staggered: each one starts symbolAnimationTime (2 s) after the
                    // previous one, so 3 gold unicorns take at least 6 s before the completion
                    // wait.
                    yield return new WaitForSeconds(symbolAnimationTime);
                }

                while (actionFinishCount < goldUnicorns.Count)
                {
                    yield return new WaitForEndOfFrame();
                }

                yield return new WaitForSeconds(1.0f);
            }

            this.SpecialEventChecking(spinType);

            // The jackpot path needs a subscriber, a jackpot type other than NONE and a positive
            // amount. It skips the coin presentation here and lets the jackpot handler's callback
            // finish the spin.
            if (OnTriggerJackpotEventRoom3300 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
                yield break;
            }

            // With no coins won, nothing more needs showing and the spin finishes at once.
            if (this.totalCoinsWin <= 0)
            {
                OnFinishPlayWinLineAnimation();
                yield break;
            }

            bool isBigWin = IsBigWin(currentMode, totalCoinsWin);
            // A big win first sets inBigWin, which makes DimNotWinningIcon and the wild sound step
            // stand aside, then holds for bigWinHoldTime after the alert.
            if (isBigWin)
            {
                inBigWin = true;
                audioMixerManager.PlaySfx(alertSfx);
                yield return new WaitForSeconds(bigWinHoldTime);
            }
            else if (slotdata.totalWinOfAKind == 5)
            {
                StartCoroutine(UpdateCoinLoop(2.5f));
            }
            else
            {
                StartCoroutine(UpdateCoinLoop(0f));
            }

            float fiveOfAKindTime = this.reelsLineManager.CheckFiveOfAKind(this.winningSymbolsList);
            if (this.currentSlotMachine is ICustomAudioV2)
                ((ICustomAudioV2) this.currentSlotMachine).FiveOfAKindSfx();

            // Waits out the five-of-a-kind display plus 0.5 s; with no such display
            // CheckFiveOfAKind returns 0 and there is no wait.
            if (fiveOfAKindTime > 0f)
                yield return new WaitForSeconds(fiveOfAKindTime + 0.5f);

            if (this.currentSlotMachine is ICustomAudioV2)
                ((ICustomAudioV2) this.currentSlotMachine).GeneralWinSfx();

            if (!inBigWin)
            {
                this.ShowAllWins();
                PlayHighSymbolSfx();
            }

            DimNotWinningIcon();

            if (isBigWin)
            {
                Debug.Log("BIG WIN");
                // totalWin is copied before the big win event so the big win display reads this
                // spin's total.
                slotdata.totalWin = totalCoinsWin;
                SlotMachineEvent.DoBigWinEvent(true);
                currentSlotMachine.ShowBigWin();
            }

            // Win lines cycle only for a manual spin with no respin left and no auto spin; any
            // other case finishes at once so the next automatic step is not held up.
            if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
            {
                if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
                    SM_PlayControllerManager.ShowSpinButton(0.3f);

                yield return new WaitForSeconds(symbolAnimationTime);

                // For a big win the line animation is not started here; OnBigWinFinish queues it
                // when the big win display closes.
                if (!isBigWin)
                {
                    if (slotdata.freeSpinTotalCount > 0)
                        OnFinishPlayWinLineAnimation();
                    else
                        this.PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                }
            }
            else
            {
                OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// Called each time a reel stops, with that reel's index. When reel index 2 stops, the lock
        /// overlay goes off and, in free mode, symbol 1 is recorded into lastRandomSymbol and
        /// replaced with icon 8031. It then zooms icon 8031 on this reel and may zoom an icon 5 or
        /// icon 2 according to how many reels so far hold it.
        /// </summary>
        public void ReelSpinCompleteAction(int index)
        {
            if (index == 2)
            {
                ToggleLockSymbol(false);
                if (currentMode == SlotMachineCore.GameMode.FREE)
                {
                    lastRandomSymbol = reelManager[2].GetSymbol(1).Icon;
                    reelManager[2].GetSymbol(1).Icon = 8031;
                }
            }
            
            int retriggerCount = 0,
                jackpotCount = 0;
            // Counts the earlier reels holding icon 5 or icon 2. A reel holding both adds to both
            // counters here, while the current reel below adds only to the icon 5 count.
            for (int i = 0; i < index; i++)
            {
               if (reelManager[i].IsReelContains(5)) jackpotCount++;
               if (reelManager[i].IsReelContains(2)) retriggerCount++;
            }
            
            reelManager[index].ZoomSymbolOfType(8031);
            
            if (reelManager[index].IsReelContains(5))
            {
                jackpotCount++;
                // Zooms only when CommonFunction.CheckCanPlaySoundScheme accepts this reel index
                // and the running count, with threshold 3 under pattern R5_234.
                if (CommonFunction.CheckCanPlaySoundScheme(index, jackpotCount, 3, Constant.ReelPattern.R5_234))
                    reelManager[index].ZoomSymbolOfType(5);
            }
            else if (reelManager[index].IsReelContains(2))
            {
                retriggerCount++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, retriggerCount, 3, Constant.ReelPattern.R5_234))
                    reelManager[index].ZoomSymbolOfType(2);
            }
        }

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        /// <summary>
        /// Before a normal spin, stops the win line sound, the queued win line step, the win line
        /// animation and any running ResultPresentation, so nothing from the last spin changes the
        /// reels once they move again.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            audioMixerManager.StopWinLineSFX();

            if (completeActionCO != null)
                StopCoroutine(completeActionCO);

            this.reelsLineManager.CancelWinLineCoroutine();
            this.StopWinLineAnimation();

            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);

            // Called for its side effect of switching quick spin on when the rules in
            // GetWaitTimeIfQuickSpin are met; the returned time is not used here.
            GetWaitTimeIfQuickSpin();

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// After the base class rebuilds the last result on login, any cell whose queued result
        /// from the bottom is icon 8021 gets that icon written into the visible symbol at the same
        /// row index.
        /// </summary>
        public override void ProcessLoginLastResult(string jsonData)
        {
            base.ProcessLoginLastResult(jsonData);

            foreach (var reel in reelManager)
            {
                for (var j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    if (reel.GetQueuedIconResultFromBottom(j) == 8021)
                        reel.GetSymbol(j).Icon = 8021;
                }
            }
        }

        /// <summary>
        /// Same cleanup as GetSpinInfo, and it also hides the free spin button so it cannot be
        /// pressed again while the spin is being fetched.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            audioMixerManager.StopWinLineSFX();

            if (completeActionCO != null)
                StopCoroutine(completeActionCO);

            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            this.reelsLineManager.CancelWinLineCoroutine();
            this.StopWinLineAnimation();

            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);

            GetWaitTimeIfQuickSpin();

            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// Switches quick spin on, and refreshes the toggle and play buttons, when in free mode or
        /// when auto spin runs in a game whose numeric GameId is 400 or more. It never switches
        /// quick spin off. int.Parse throws a FormatException if GameId is not a number, even in
        /// free mode, because the GameId test is checked first.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            if ((int.Parse(this.GameId) >= 400 && this.IsAutoSpinAvailable()) || currentMode == SlotMachineCore.GameMode.FREE)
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
        /// Does nothing during a big win. Otherwise it highlights every visible cell and moves
        /// winning symbols to z -0.6 so they draw in front of the rest.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin) return;

            for (var i = 0; i < reelManager.Length; i++)
            {
                for (var j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var slot = reelManager[i].GetSlotIconManagerOnRow(j);

                    slot.HighLightWinAndSpecialSymbol();
                    
                    if (slot.isWinningSymbol)
                        slot.transform.localPosition = new Vector3(slot.transform.localPosition.x, slot.transform.localPosition.y, -0.6f);
                }
            }
        }
        /// <summary>
        /// Resets every SlotIconManager in the scene to its original position and hides its
        /// WinFrame, then brings each visible icon 3 forward to z -0.8. After 0.5 s it scales that
        /// icon to 1.2 over 0.5 s, and 1.5 s later back to 1.0, about 3 s in all.
        /// </summary>
        private void HighLightBonusSymbol()
        {
            var slotIcons = FindObjectsOfType<SlotIconManager>();
            foreach (var slotIcon in slotIcons)
            {
                slotIcon.transform.localPosition = slotIcon.OriginalPosition;
                var frame = slotIcon.transform.Find("WinFrame");
                if (frame != null)
                    frame.gameObject.SetActive(false);
            }

            for (var i = 0; i < reelManager.Length; i++)
            {
                for (var j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var slot = reelManager[i].GetSlotIconManagerOnRow(j);
                    
                    slot.GetSpriteAnimator().StopAndResetFrame();
                    slot.HighLightWinAndSpecialSymbol();
                    if (slot.Icon == 3)
                    {
                        slot.transform.localPosition = new Vector3(slot.transform.localPosition.x, slot.transform.localPosition.y, -0.8f);

                        LeanTween.delayedCall(slot.gameObject, 0.5f, () =>
                        {
                            LeanTween.scale(slot.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f)
                                .setEase(LeanTweenType.easeOutElastic)
                                .setOnComplete(() =>
                                {
                                    LeanTween.delayedCall(slot.gameObject, 1.5f, () =>
                                    {
                                        // The icon may have been destroyed during the 1.5 s delay,
                                        // so it is checked before scaling back.
                                        if (slot != null)
                                        {
                                            LeanTween.scale(slot.gameObject, new Vector3(1.0f, 1.0f, 1f), 0.5f)
                                                .setEase(LeanTweenType.easeOutElastic);
                                        }
                                    });
                                });
                        });
                    }
                }
            }
        }

        protected override float FreeSpinTimeDelay()
        {
            // Length of the free spin symbol animation that EnterFreeSpinEffect waits out before
            // the free spin popup.
            return 4.0f;
        }

        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            // Climax looks one reel ahead, hence currentReelIndex + 1, and is judged only on the
            // jackpot and free spin icon counts; bonus icons never trigger it in this room.
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_234)) return true;
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R5_234)) return true;
            return false;
        }

        protected override float BonusTimeDelay()
        {
            return bonusTransitionWaitTime;
        }

        /// <summary>
        /// Runs the entry into free spins in order: disable input and wait REEL_WAIT_TIME,
        /// highlight icon 2 if present and play the free spin sound and animation, then wait
        /// FreeSpinTimeDelay (4 s). After that it hides the play controller, stops auto spin, sets
        /// enterFreeSpinMode and shows the free spin popup.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect ());

            SlotMachineEvent.DoInputDisabled (true);

            yield return new WaitForSeconds(REEL_WAIT_TIME);

            CheckFreeSpinSymbolToHighlight();

            if (currentSlotMachine is SlotMachineFrozen) currentAudioCore.RestoreBGMStateAccordingly(true);
            
            PlayFreeSpinWinSFX();

            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);

            // Wait for the animation to finish
            yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show (false);

            AutoSpinStopFunction ();

            enterFreeSpinMode = true;

            audioMixerManager.StopAudioSourceSFX();

            ShowFreePopUp();

            Debug.Log("freespin is active!");
        }
        
        /// <summary>
        /// Scans the visible cells and calls HighLightFreeSpinSymbol once, on the first icon 2 it
        /// finds; it returns at that point, so the highlight runs at most once per call.
        /// </summary>
        private void CheckFreeSpinSymbolToHighlight()
        {
            //Check whether the symbol is match the requirement for highlight
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var slot = slotReelsObject[i].GetComponent<ReelManager>();
                    if (slot.GetSlotIconManagerOnRow(j).Icon == 2)
                    {
                        HighLightFreeSpinSymbol();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Highlights all cells and brings each icon 2 forward to z -0.8. It reads reels through
        /// their ReelManager component rather than the cached reelManager array.
        /// </summary>
        private void HighLightFreeSpinSymbol()
        {
            for (var i = 0; i < slotReelsObject.Length; i++)
            {
                for (var j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var slot = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    
                    slot.GetSpriteAnimator().StopAndResetFrame();
                    slot.HighLightWinAndSpecialSymbol();
                    if (slot.Icon == 2)
                    {
                        slot.transform.localPosition = new Vector3(slot.transform.localPosition.x, slot.transform.localPosition.y, -0.8f);
                    }
                }
            }
        }

        private void ShowFreePopUp()
        {
            audioMixerManager.StopAudioSourceSFX();

            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);
            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
        }

        /// <summary>
        /// Advances the free spin sequence. The displayed count is one less than FreeSpinRemains.
        /// With none remaining it leaves free spin mode and restores the spin button and input.
        /// With exactly one remaining it shows the last free spin popup for 3 s before the spin;
        /// otherwise the next spin is fetched at once.
        /// </summary>
        public override void ContinueNextFreeSpin()
        {
            inChecking = false;

            SlotMachineEvent.DoFreeSpinCountChanged(slotdata.FreeSpinRemains - 1);

            if (remainingFreeSpin == 0)
            {
                inSpinning = false;
                enterFreeSpinMode = false;
                exitFreeSpinMode = true;

                // Already 0 in this branch, since it was checked just above.
                remainingFreeSpin = 0;

                SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);

                StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());

                SlotMachineEvent.DoInputDisabled(false);
            }
            else
            {
                if (remainingFreeSpin == 1)
                {
                    // Turned off then on, so the popup is re-enabled even if it is still active
                    // and its OnEnable runs again.
                    lastFreeSpinPopup.SetActive(false);
                    lastFreeSpinPopup.SetActive(true);
                    audioMixerManager.PlaySfx(((Room3300AudioManager) audioMixerManager).freespinPanelUpSfx);
                    // The closing sound plays at 2.2 s, 0.8 s before the popup hides and the final
                    // free spin is fetched at 3 s.
                    CommonFunction.DelayCall(this, 2.2f, () =>
                    {
                        audioMixerManager.PlaySfx(((Room3300AudioManager) audioMixerManager).freespinPanelDownSfx);
                    });
                    CommonFunction.DelayCall(this, 3, () =>
                    {
                        lastFreeSpinPopup.SetActive(false);
                        StartCoroutine(GetFreeSpinInfo());
                    });
                }
                else
                    StartCoroutine(GetFreeSpinInfo());
            }
        }

        /// <summary>
        /// Waits one frame at a time until no other check is running, then handles either a
        /// retrigger, by showing the added spins, or a normal step, by waiting resultWaitWin or
        /// resultWaitNormal and preparing the next free spin. inChecking guards against two checks
        /// running together and is cleared at the end; ContinueNextFreeSpin also clears it.
        /// </summary>
        protected override IEnumerator CheckFreeSpinNextMove()
        {
            while (this.inChecking)
            {
                yield return true;
            }

            this.inChecking = true;

            if (addFreeSpins > 0)
            {
                // The puke animation runs only for GameId "4".
                if (this.GameId == "4")
                {
                    SM_PukeAnimationManager pukeManager = FindObjectOfType<SM_PukeAnimationManager>();
                    StartCoroutine(pukeManager.PlayPukeAnimation());
                }

                this.PlayExtraFreeSpinSFX();
                this.inChecking = true;

                SM_TopUIBarManager.Instance.HideAllPopUp();

                if (this.TextExtraFreeSpin() != null)
                {
                    this.TextExtraFreeSpin().GetComponent<EasyFontTextMesh>().Text = "+ " + addFreeSpins;
                }
                // ShowExtraFreeSpin schedules PrepareNextFreeSpin itself, so the retrigger branch
                // does not call it here.
                this.ShowExtraFreeSpin();

                if (this.FadeBackground() != null)
                {
                    LeanTween.alpha(this.FadeBackground(), 0.5f, 1.0f);
                }
            }
            else
            {
                // Only non-negative remaining counts wait for the result pause; a negative count
                // prepares the next spin at once.
                if (remainingFreeSpin >= 0)
                {
                    if (this.slotdata.totalWin > 0)
                    {
                        yield return new WaitForSeconds(this.currentSlotMachine.customOption.resultWaitWin);
                    }
                    else
                    {
                        yield return new WaitForSeconds(this.currentSlotMachine.customOption.resultWaitNormal);
                    }

                    this.PrepareNextFreeSpin();
                }
                else
                {
                    this.PrepareNextFreeSpin();
                }
            }

            this.inChecking = false;
        }

        protected override void EnableFreeSpinButton()
        {
            // The free spin button is shown only in free mode with free spins awarded and no
            // pending added spins; during a retrigger, ShowExtraFreeSpin moves on to the next spin
            // itself.
            if (slotdata.freeSpinTotalCount > 0 && currentMode == SlotMachineCore.GameMode.FREE && addFreeSpins == 0)
            {
                SM_FreeSpinControllerManager.Instance.ShowSpinButton(true);
            }
        }

        protected override void PlayExtraFreeSpinIconAnimation()
        {
            CheckFreeSpinSymbolToHighlight();
        }

        protected override void ShowExtraFreeSpin()
        {
            extraFreeSpin.SetActive(true);
            // Example: with freespinRetriggerDelayTime 1.0, the banner stays 1.5 s after a normal
            // win and 1.0 s after a big win, then hides and the next free spin is prepared.
            LeanTween.delayedCall(extraFreeSpin, freespinRetriggerDelayTime + (IsBigWin(currentMode, totalCoinsWin) ? 0 : 0.5f), () =>
            {
                HideExtraFreeSpin();

                PrepareNextFreeSpin();
            });
        }

        protected override void HideExtraFreeSpin()
        {
            extraFreeSpin.SetActive(false);
        }

        /// <summary>
        /// After 1 s, dims the board and, for every visible icon whose number written as text
        /// starts with 5, brings it forward, plays the jackpot icon sound, and scales it up,
        /// animates and scales it back. Separately, at 5.5 s, it raises
        /// OnTriggerJackpotEventRoom3300 with OnFinishPlayWinLineAnimation as the callback for when
        /// the jackpot display ends.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(gameObject, 1f, () =>
            {
                DimNotWinningIcon();
                for (int i = 0; i < reelManager.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        var slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                        // A text prefix test, so any icon number beginning with the digit 5
                        // matches, not only 5 itself.
                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                            }

                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);

                            // Scale to 1.2 over 0.5 s, then play "5-Animate", then scale back to
                            // 1.0 after 2.5 s; each later step checks the icon still exists first.
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f)
                                .setEase(LeanTweenType.easeOutElastic)
                                .setOnComplete(() =>
                                {
                                    if (slotIcon != null)
                                    {
                                        slotIcon.GetSpriteAnimator().Play("5-Animate");
                                    }

                                    LeanTween.delayedCall(slotIcon.gameObject, 2.5f, () =>
                                    {
                                        if (slotIcon != null)
                                        {
                                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.0f, 1.0f, 1f), 0.5f)
                                                .setEase(LeanTweenType.easeOutElastic);
                                        }
                                    });

                                    LeanTween.delayedCall(slotIcon.gameObject, 3.5f, () =>
                                    {

                                    });
                                });
                        }
                    }
                }



            });

            // Independent of the 1 s delayed call above, so the jackpot event fires 5.5 s after
            // this method runs, not 5.5 s after the icon animation.
            LeanTween.delayedCall(5.5f + 0f, () =>
            {
                OnTriggerJackpotEventRoom3300.Invoke(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        /// <summary>
        /// Stops every visible icon's animation, returns it to its original position and hides its
        /// WinFrame.
        /// </summary>
        private void StopIconAnimate()
        {
            for (var i = 0; i < reelManager.Length; i++)
            {
                for (var j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    
                    slotIcon.StopAnimateIcon();
                    slotIcon.transform.localPosition = slotIcon.OriginalPosition;

                    var frame = slotIcon.transform.Find("WinFrame");
                    if (frame != null)
                        frame.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Pushes the current IsQuickSpin value to the settings toggle and resets the play
        /// controller buttons; each is skipped if missing.
        /// </summary>
        protected override void UpdateQuickSpinState()
        {
            if (this.settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, this.settingManager.toggleQuickSpinObject);
            }

            if (this.playController != null)
            {
                this.playController.NormalStateButton();
            }
        }

        public override int BigWinRatio()
        {
            return room2700BigWinRatio;
        }


        /// <summary>
        /// Returns the common icon if every row of the reel's queued result holds the same icon,
        /// else -1. A value above 800000 has 800000 taken off first, and any value below 200 gives
        /// -1. Example: queued 800205, 205, 205 become 205 each, so 205 is returned; 205, 210 gives
        /// -1.
        /// </summary>
        private int ValidateReelForColossal(ReelManager targetReel)
        {
            int targetIcon = -1;
            for (int i = 0; i < this.currentSlotMachine.Rows(); i++)
            {
                int spinResultIcon = targetReel.GetQueuedIconResult(i) > 800000 ? targetReel.GetQueuedIconResult(i) - 800000 : targetReel.GetQueuedIconResult(i);
                if (spinResultIcon < 200)
                {
                    return -1;
                }
                else
                {
                    if (targetIcon == -1)
                    {
                        targetIcon = spinResultIcon;
                    }
                    else if (targetIcon != spinResultIcon)
                    {
                        return -1;
                    }
                }
            }

            return targetIcon;
        }

        /// <summary>
        /// An instant stop resets reel 0's stats and any custom climax, and adds no extra stop
        /// time.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            reelManager[0].ResetStats();
            if (this.currentSlotMachine is ICustomEffect)
                ((ICustomEffect) this.currentSlotMachine).ResetCustomReelClimax();
            return 0;
        }

        public override void ResetDisplay()
        {
            StartCoroutine (CleanPlayControllerCoin());
        }

        protected override void CleanFreeSpinCoinWin() 
        {
            StartCoroutine (CleanFreeSpinPlayControllerCoin());
        }

        /// <summary>
        /// Clears this room's win total and freeSpinType before the base class leaves free spin
        /// mode, and hides the free spin button.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            this.totalCoinsWin = 0;
            freeSpinType = 0;
            
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Builds a FreeSpinRequestOcean; SlotId is GameId parsed as an int and FreeType is the
        /// current freeSpinType.
        /// </summary>
        protected override SlotFreeSpinConnector.FreeSpinRequest FreeSpinRequestData()
        {
            return new SlotFreeSpinConnector.FreeSpinRequestOcean()
            {
                ProtocolVersion = currentSlotMachine.protocolVersion,
                SessionId = this.sessionId,
                Client = (int) Shell.Data.Configuration.Instance.ClientPlatform,
                SlotId = int.Parse(this.GameId),
                FreeType = freeSpinType
            };
        }

        /// <summary>
        /// Waits the quick spin time, runs the reel stop sequence to the end, then starts
        /// OnReelStopped. Both handles are stored so PrepareInstantStop can cancel whichever one is
        /// active.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            float quickSpinTime = GetWaitTimeIfQuickSpin();

            yield return new WaitForSeconds(quickSpinTime);

            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);

            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// Stops the staged reel stop, the post-stop step and any symbol selection coroutine before
        /// the base class stops the reels at once, so none of them keeps acting on reels that
        /// already stopped.
        /// </summary>
        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            if (stopReelCo != null)
                StopCoroutine(stopReelCo);
            if (onReelStoppedCo != null)
                StopCoroutine(onReelStoppedCo);
            if (this.coProcessSlotSelectedIcon != null)
                StopCoroutine(coProcessSlotSelectedIcon);
            base.PrepareInstantStop(spinType);
        }

        /// <summary>
        /// Stops reels left to right. Each unlocked reel waits ReelWaitTime less the quick spin
        /// deduction, counts its queued free spin, jackpot and bonus icons, and may add a climax
        /// effect before it stops. The climax decision made after each reel applies to the next
        /// one, which first waits until the previous reel has finished spinning. Locked reels are
        /// skipped, and if the last column is locked, inSpinning is cleared there.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {
            bool isQuickSpin = this.IsQuickSpin;
            int reelClimaxStageIndex = 0;
            bool canDoClimax = false;
            float reelBreakTime = 0.0f;

            this.totalBonusIcon = 0;
            this.totalJackpotIcon = 0;
            this.totalFreeSpinIcon = 0;

            int reelIndex = 0;
            while (reelIndex < this.currentSlotMachine.Cols())
            {
                if (this.reelManager[reelIndex].isReelLocked)
                {
                    if (reelIndex == this.currentSlotMachine.LastCol())
                    {
                        this.inSpinning = false;
                    }
                }
                else
                {
                    // Example: 0.3 - 0.1 = 0.2 s in quick spin, 0.3 s otherwise.
                    float waitToStopReelInterval = this.ReelWaitTime() - (isQuickSpin ? this.DeductQuickSpinReelWaitTime() : 0.0f);

                    // Count bonus icons before
                    this.SumSymbolsInThisReel(this.slotReelsObject[reelIndex], ref this.totalBonusIcon, ref this.totalFreeSpinIcon,
                        ref this.totalJackpotIcon);

                    // Record time to calculate break time
                    reelBreakTime = 0.0f;

                    // Delay to stop the reel
                    while (canDoClimax && this.reelManager[reelIndex-1].isSpinning)
                    {
                        reelBreakTime += Time.deltaTime;
                        yield return new WaitForEndOfFrame();
                    }

                    if (!AudioManager.IsAvailable && canDoClimax && this.audioSourceClimaxSfx != null) SoundManager.CrossOut(0.2f, this.audioSourceClimaxSfx, this.audioSourceClimaxSfx.Stop);
                    else if (AudioManager.IsAvailable && canDoClimax) FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();

                    // Reel Climax Effect
                    Debug.Log("<color>Climax!:</color> can DoClimax:" + canDoClimax + " isSlotMachine implements ICustomEffect?: " +  (this.currentSlotMachine is ICustomEffect ? "true" : "false"));
                    if (this.currentSlotMachine is ICustomEffect && canDoClimax)
                    {
                        if (!AudioManager.IsAvailable && canDoClimax && this.audioSourceClimaxSfx != null) SoundManager.CrossOut(0.2F, this.audioSourceClimaxSfx, this.audioSourceClimaxSfx.Stop);
                        // The climax sound's length extends this reel's wait. The stage index then
                        // cycles through the climax sequences and wraps to 0 after the last one.
                        waitToStopReelInterval += this.PlayReelClimaxEffect(reelClimaxStageIndex, reelIndex);
                        reelClimaxStageIndex = (reelClimaxStageIndex + 1) % (audioMixerManager != null ? audioMixerManager.clip.reelClimaxSequences.Length : UtilityBox.Singleton<SoundBox>.Instance.reelClimaxSequences.Length);
                    }

                    // Example: quick spin 0.2 s, a climax adding 1.6 s and 0.05 s spent waiting
                    // for the previous reel give a wait of 1.75 s.
                    yield return new WaitForSeconds(waitToStopReelInterval - reelBreakTime);

                    bool isLastReel = false;

                    if (reelIndex == this.currentSlotMachine.LastCol())
                    {
                        if (!AudioManager.IsAvailable && this.audioSourceSpinningSfx != null)
                        {
                            // On the last reel the spinning sound fades out, over 0.1 s in quick
                            // spin or 30% of its clip length otherwise.
                            SoundManager.CrossOut(isQuickSpin ? 0.1f : this.audioSourceSpinningSfx.clip.length * 0.3f, this.audioSourceSpinningSfx,
                                this.audioSourceSpinningSfx.Stop);
                        }

                        isLastReel = true;
                    }
                    
                    this.StopReelSpinning(reelIndex, isLastReel);

                    this.OnThisReelStop(this.slotReelsObject[reelIndex], reelIndex);
                }
                // First reel will not cause climax effect (Detect next reel)
                this.FireFirstReelStopEvent(reelIndex);

                // This CheckCanDoClimaxEffect function will count the icon on current reel and next reel
                // So, the last reel will not need to do climax effect
                if (reelIndex != this.currentSlotMachine.LastCol()) Debug.Log("canDoReelClimaxEffect: " + (canDoClimax = this.CanDoClimaxEffectCondition(this.totalBonusIcon, this.totalFreeSpinIcon, this.totalJackpotIcon, reelIndex)));

                reelIndex++;
            }
            
            // reelBreakTime still holds the value from the last unlocked reel handled, so the
            // loop's final catch-up wait is repeated here.
            yield return new WaitForSeconds(reelBreakTime);

            // Re-enable setting button and helpButton
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

            // Disable Reel climax effect if exist
            if (this.currentSlotMachine is ICustomEffect)
                ((ICustomEffect) this.currentSlotMachine).ResetCustomReelClimax();

            // A climax may still be playing from the last reel, so its sound is stopped after the
            // loop as well.
            if (!AudioManager.IsAvailable && canDoClimax && this.audioSourceClimaxSfx != null) SoundManager.CrossOut(0.2f, this.audioSourceClimaxSfx, this.audioSourceClimaxSfx.Stop);
            else if (AudioManager.IsAvailable && canDoClimax) FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
        }

        /// <summary>
        /// Counts by each reel's queued result rather than its visible symbols, so the counts are
        /// ready before the reel finishes stopping: icon 2 as free spin, 5 as jackpot and 3 as
        /// bonus. The counters are passed by ref and add up across reels within one
        /// StopReelAnimation run.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount,
            ref int freespinIconCount, ref int jackpotIcon)
        {
            for (var j = 0; j < currentSlotMachine.Rows(); j++)
            {
                switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(j))
                {
                    case 2:
                        freespinIconCount++;
                        break;

                    case 5:
                        jackpotIcon++;
                        break;

                    case 3:
                        bonusIconCount++;
                        break;
                }
            }
        }

        /// <summary>
        /// Clears the previous totals and the free spin coin display. It then waits for inSpinning
        /// to be cleared and for the last reel to stop, disables the spin buttons, and starts
        /// ResultPresentation with its handle stored in coResultPresentation so the next spin can
        /// stop it.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

            audioMixerManager.StopAudioSourceSFX();

            // For a manual normal spin with no jackpot, inSpinning is cleared here; in every other
            // case the loop below waits for it to be cleared elsewhere.
            if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SlotMachineCore.GameMode.NORMAL && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }

            while (inSpinning)
            {
                yield return true;
            }

            DispatchUpdateDisplayEvent();

            while (this.reelManager[this.currentSlotMachine.LastCol()].isSpinning)
            {
                yield return new WaitForEndOfFrame();
            }

            if (spinType == SpinManager.Type.Spin) SM_PlayControllerManager.DisableSpinButton();

            if (this.remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }

            this.coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        /// <summary>
        /// Starts the custom climax visual on this reel and picks its sound. When reel index 2 is
        /// reached with exactly three jackpot icons counted so far, the last sequence clip is used;
        /// otherwise the clip for the current stage is used. It returns the extra wait to add to
        /// the reel stop, 80% of the clip time from GameAudioManager when AudioManager is
        /// available.
        /// </summary>
        protected override float PlayReelClimaxEffect(int reelClimaxStageIndex, int reelIndex)
        {
            float reelClimaxWaitTime = 0.0f;
            if (this.currentSlotMachine is ICustomEffect)
            {

                ((ICustomEffect) this.currentSlotMachine).PlayCustomReelClimax(reelIndex);

                // The counters already include reel 2's queued icons, because StopReelAnimation
                // sums a reel before it asks for its climax.
                AudioClip reelClimaxSFX = reelIndex == 2 && totalJackpotIcon == 3
                ? audioMixerManager.clip.reelClimaxSequences[audioMixerManager.clip.reelClimaxSequences.Length - 1]
                : ((ICustomEffect) this.currentSlotMachine).GetClimaxSoundSet(reelClimaxStageIndex);

                if (AudioManager.IsAvailable)
                    reelClimaxWaitTime = FindObjectOfType<GameAudioManager>().PlayClimaxSfx(reelClimaxSFX) * 0.8F;
                else
                {
                    this.audioSourceClimaxSfx = reelClimaxSFX.PlaySfx(null, SoundDuckingSetting.DoNotDuck);
                    reelClimaxWaitTime = DefineReelWaitTime(reelClimaxWaitTime, reelClimaxSFX);
                }
            }
            // Stays 0 when the slot machine does not implement ICustomEffect, so no climax time is
            // added.
            return reelClimaxWaitTime;
        }
    }
}
