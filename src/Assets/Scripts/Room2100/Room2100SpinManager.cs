/*
 * Runs the spin cycle for one slot room on top of the base reel spin manager. Control goes from
 * PreparingReelStop through StopReelAnimation, which stops each column in turn and may hold a
 * column back for a climax effect. It then passes to OnReelStopped, which waits for spinning to
 * end, and to ResultPresentation, which handles the jackpot, big win, five-of-a-kind and line wins
 * before going on to the free spin or bonus game entry effects. After the big-win popup closes,
 * OnBigWinFinish resumes the win display. Inherited state such as inSpinning, inBigWin,
 * totalCoinsWin, jackpotType and slotdata picks the branch at each step. Coroutine handles are
 * kept so that a new spin or an instant stop can cancel work still pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine {
public class Room2100SpinManager : ReelSpinManagerV2
{
    /// <summary>
    /// Found by scene search in Start and may be null, so UpdateQuickSpinState checks it before
    /// use.
    /// </summary>
    private Room2100PlayController playController;
    /// <summary>
    /// Found by scene search in Start; PlayTargetSymbolSfx reads its audio sources and clips
    /// directly.
    /// </summary>
    private Room2100AudioManager audioManager2100;
    /// <summary>
    /// Returned to the base class through the BigWinRatio override.
    /// </summary>
    private int room2100BigWinRatio = 10;
    /// <summary>
    /// Seconds that winning symbols animate before the win line animation starts, in both
    /// ResultPresentation and OnBigWinFinish.
    /// </summary>
    private float symbolAnimationTime = 2.2f;
    /// <summary>
    /// Holds the second, delayed step of OnBigWinFinish so GetSpinInfo can stop it and a stale line
    /// animation does not start during the next spin.
    /// </summary>
    Coroutine completeActionCO;
    /// <summary>
    /// Set to 0 in Start and never changed here, so the spin button is re-enabled with no extra
    /// delay.
    /// </summary>
    private float delayEnableSpinTime;
    /// <summary>
    /// Kept as an enumerator so InstantReelStopTime can stop the reel-stop sequence part way
    /// through.
    /// </summary>
    protected IEnumerator stopReelCo;
    public AudioClip alertSfx;

    [Header("Bonus Game")]
    public Room2100BonusGame bonusGame;

    /// <summary>
    /// ResultPresentation takes the jackpot path only when this static event has a subscriber;
    /// DoJackpotTriggerEvent raises it with OnFinishPlayWinLineAnimation as the continuation.
    /// </summary>
    public static event JackpotTriggerAction OnTriggerJackpotEventRoom2100;

    /// <summary>
    /// Calls base.Start first and then finds scene helpers; quick spin is forced off on every start
    /// and the settings toggle is synced to match.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        playController = FindObjectOfType<Room2100PlayController>();
        audioManager2100 = FindObjectOfType<Room2100AudioManager>();
        IsQuickSpin = false;
        delayEnableSpinTime = 0f;
        if (settingManager != null)
        {
            settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
        }
    }

    /// <summary>
    /// The subscription is paired with the removal in OnDisable, so a disabled manager does not
    /// react to big-win events.
    /// </summary>
    void OnEnable()
    {
        SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
    }

    void OnDisable()
    {
        SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
    }

    /// <summary>
    /// isShow false means the big-win popup has closed. With coins won in base play, the wins are
    /// shown again and the line animation follows after symbolAnimationTime. In free spin mode the
    /// wins are shown and dimmed, but no line animation starts. An isShow of true does nothing.
    /// </summary>
    void OnBigWinFinish(bool isShow)
    {
        // For example, totalCoinsWin 800 with enterFreeSpinMode false takes this branch, while a
        // zero win outside free spin matches neither branch.
        if (!isShow && totalCoinsWin > 0 && !enterFreeSpinMode)
        {
            if (currentSlotMachine is ICustomAudioV2)
            {
                (currentSlotMachine as ICustomAudioV2).AllWinSfx();
            }
            // A 0.1 s delay separates the all-win sound from the highlighted display.
            StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                        ShowAllWins();

                        // DimNotWinningIcon also returns at once while inBigWin is set, so the
                        // dimming here only takes effect once the flag is clear.
                        if (!inBigWin)
                        {
                            PlayTargetSymbolSfx();
                        }

                        DimNotWinningIcon();
                        // Stored in completeActionCO so a new spin can cancel it before it stops
                        // icons and starts the line animation.
                        completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                            {
                                    StopIconAnimate();
                                    PlayWinLineAnimation(new ReelsLineManager.CallbackFunction(OnFinishPlayWinLineAnimation));
                            }));
                })
            );
        }
        else if (!isShow && enterFreeSpinMode)
        {
            if (currentSlotMachine is ICustomAudioV2)
            {
                (currentSlotMachine as ICustomAudioV2).AllWinSfx();
            }

            StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                        ShowAllWins();

                        if (!inBigWin)
                        {
                            PlayTargetSymbolSfx();
                        }

                        DimNotWinningIcon();
                })
            );
        }
    }

    /// <summary>
    /// Base hook for the delay before the spin button comes back; here it returns the field kept at
    /// 0.
    /// </summary>
    protected override float DelayForEnableSpinButton()
    {
        return delayEnableSpinTime;
    }

    public override int BigWinRatio()
    {
        return room2100BigWinRatio;
    }

    /// <summary>
    /// The jackpot check runs first and ends the coroutine early. Otherwise the win is classified,
    /// the five-of-a-kind pause is taken, wins are shown, the big-win popup is raised, and only a
    /// manual spin waits for the line animation.
    /// </summary>
    protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
    {
        SpecialEventChecking(spinType);
        // All three conditions must hold: a subscriber, a jackpotType other than NONE and a
        // positive jackpotAmount. Otherwise the method falls through to normal win handling.
        if (OnTriggerJackpotEventRoom2100 != null)
        {
            if (jackpotType != (int)JACKPOT_TYPE.NONE)
            {
                if (slotdata.jackpotAmount > 0) 
                {
                    SlotMachineEvent.DoJackpotEvent(true);
                    DoJackpotTriggerEvent();
                    yield break;
                }
            }
        }


        // A zero win goes straight to OnFinishPlayWinLineAnimation at the end.
        if (totalCoinsWin > 0)
        {
            bool IsBigWin = base.IsBigWin(currentMode, totalCoinsWin);
            
            // A big win plays the alert and pauses 1 s. No coin counting loop starts on this path.
            if (IsBigWin) //It's BigWin
            {
                inBigWin = true;
                audioMixerManager.PlaySfx(alertSfx);
                yield return new WaitForSeconds(1f);
            }
            else if (slotdata.totalWinOfAKind == 5)
            {
                // A win with totalWinOfAKind of exactly 5 starts the coin loop with a 2.5 s
                // argument; any other non-big win passes 0.
                StartCoroutine(UpdateCoinLoop(2.5f));
            }
            else
            {
                StartCoroutine(UpdateCoinLoop(0f));
            }

            // CheckFiveOfAKind returns a delay, and a positive value is padded by 0.5 s; for
            // example, 1.5 waits 2.0 s. The five-of-a-kind sound is called whenever the machine
            // implements ICustomAudioV2, whatever the returned delay.
            float FOAKDelaySpeed = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
            if (currentSlotMachine is ICustomAudioV2)
            {
                (currentSlotMachine as ICustomAudioV2).FiveOfAKindSfx();
            }

            if (FOAKDelaySpeed > 0)
            {
                yield return new WaitForSeconds(FOAKDelaySpeed + 0.5f);
            }

            if (currentSlotMachine is ICustomAudioV2)
            {
                (currentSlotMachine as ICustomAudioV2).GeneralWinSfx();
            }

            ShowAllWins();

            if (!inBigWin)
            {
                PlayTargetSymbolSfx();
            }

            DimNotWinningIcon();
            // Records the win in slotdata, raises the big-win event with true and shows the popup;
            // the rest of the display continues from OnBigWinFinish when the popup closes.
            if (IsBigWin)
            {
                Debug.Log("BIG WIN");
                slotdata.totalWin = totalCoinsWin;
                SlotMachineEvent.DoBigWinEvent(true);
                currentSlotMachine.ShowBigWin();
            }
            // Only a manual spin with no respins left and no autospin waits to play the line
            // animation. Other cases call the finish step at once so the automated flow can carry
            // on.
            if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
            {
                // The spin button is shown again after 0.3 s, but only in base game with a free
                // spin total count of zero.
                if (currentMode == (int)FeatureCode.BASE_GAME && slotdata.freeSpinTotalCount == 0)
                {
                    SM_PlayControllerManager.ShowSpinButton(0.3f);
                }

                yield return new WaitForSeconds(symbolAnimationTime);
                // For a big win this step is skipped, because OnBigWinFinish starts the line
                // animation after the popup.
                if (!IsBigWin)
                {
                    StopIconAnimate();
                    PlayWinLineAnimation(new ReelsLineManager.CallbackFunction(OnFinishPlayWinLineAnimation));
                }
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
    }

    /// <summary>
    /// When a bonus amount is present, the line animation is skipped and the callback runs at once.
    /// </summary>
    protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
    {
        if (slotdata.bonusAmount > 0)
        {
            callbackFunction(); //go to next step
            return;
        }
        else
        {
            base.PlayWinLineAnimation(callbackFunction);
        }
    }

    /// <summary>
    /// Plays a timed sequence. At 1 s the grid is dimmed and each icon whose code begins with the
    /// digit 5 is brought forward, scaled to 1.2 over 0.5 s and animated, then scaled back 2.5 s
    /// later, which ends about 4.5 s in. At 5.5 s the room jackpot event is raised, after that
    /// sequence is over.
    /// </summary>
    protected override void DoJackpotTriggerEvent()
    {
        LeanTween.delayedCall(1f, ()=>
        {
            DimNotWinningIcon();
            for (int col = 0; col < slotReelsObject.Length; col++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    ReelManager reel = slotReelsObject[col].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reel.GetSlotIconManagerOnRow(row);

                    // Matches on the decimal text of the icon code, so any code whose first digit
                    // is 5 qualifies.
                    if (slotIcon.Icon.ToString().StartsWith("5"))
                    {
                        if (slotIcon != null)
                        {
                            slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                        }
                        // spin 後 jp 只會呆在原本的該 pos, 把 slot icon , viz 一渣 set 成 -0.8 即可 posi in front of jp

                        audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);
                        LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), .5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(()=>
                        {
                            // Unity objects can be destroyed before a delayed callback runs, and
                            // the overloaded null check on slotIcon covers that case in each
                            // callback.
                            if (slotIcon != null)
                            {
                                slotIcon.GetSpriteAnimator().Play("5-Animate");
                            }
                            LeanTween.delayedCall(2.5f, () =>
                            {
                                if (slotIcon != null)
                                {
                                    LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), .5f).setEase(LeanTweenType.easeOutElastic); 
                                }
                            });
                        });
                    }
                }
            }
        });

        LeanTween.delayedCall(5.5f, ()=>
        {
            // Passes OnFinishPlayWinLineAnimation so the subscriber can resume the normal
            // end-of-spin flow when the jackpot display finishes.
            OnTriggerJackpotEventRoom2100(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
        });
    }

    /// <summary>
    /// Left empty so the base bonus icon animation does not play for this room.
    /// </summary>
    protected override void DoBonusIconAnimation()
    {
    }

    /// <summary>
    /// Stops the icon animation on every row of every reel object.
    /// </summary>
    void StopIconAnimate()
    {
        for (int x = 0; x < slotReelsObject.Length; x++)
        {
            for (int y = 0; y < currentSlotMachine.Rows(); y++)
            {
                slotReelsObject[x].GetComponent<ReelManager>().GetSlotIconManagerOnRow(y).StopAnimateIcon();
            }
        }
    }

    /// <summary>
    /// Syncs the settings toggle and resets the play controller buttons whenever the quick spin
    /// state changes, skipping either one when it is null.
    /// </summary>
    protected override void UpdateQuickSpinState()
    {
        if (settingManager != null)
        {
            settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
        }

        if (playController != null)
        {
            playController.NormalStateButton();
        }
    }

    public override void ResetDisplay()
    {
        StartCoroutine(CleanPlayControllerCoin());
    }

    protected override void CleanFreeSpinCoinWin()
    {
        StartCoroutine(CleanFreeSpinPlayControllerCoin());
    }

    /// <summary>
    /// totalCoinsWin is cleared and the free spin button hidden before the base exit runs, so the
    /// base logic and the display start from a zero win.
    /// </summary>
    public override void ExitFreeSpinMode()
    {
        totalCoinsWin = 0L;
        SM_PlayControllerManager.Instance.ResetCoinTxtSize();
        SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
        base.ExitFreeSpinMode();
    }

    #region Reel Climax Control
    /// <summary>
    /// Cancels the pending reel-stop and selected-icon coroutines, resets the first reel's stats
    /// and any custom climax, and returns 0, meaning no extra wait for an instant stop.
    /// </summary>
    protected override float InstantReelStopTime()
    {
        if (stopReelCo != null)
        {
            StopCoroutine(stopReelCo);
        }

        if (coProcessSlotSelectedIcon != null)
        {
            StopCoroutine(coProcessSlotSelectedIcon);
        }

        slotReelsObject[0].GetComponent<ReelManager>().ResetStats();

        //Reset climax if it has (Room2100)
        if (currentSlotMachine is ICustomEffect)
        {
            (currentSlotMachine as ICustomEffect).ResetCustomReelClimax();
        }

        return 0f;
    }

    /// <summary>
    /// Waits the quick-spin-dependent time and runs the full reel-stop sequence. It then starts
    /// OnReelStopped without waiting for it.
    /// </summary>
    protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
    {
        Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

        float WAIT_TIME = GetWaitTimeIfQuickSpin();

        yield return new WaitForSeconds(WAIT_TIME);
        // Assigned before starting, so InstantReelStopTime can stop this exact enumerator.
        stopReelCo = StopReelAnimation();
        yield return StartCoroutine(stopReelCo);

        StartCoroutine(OnReelStopped(spinType));
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so the first branch is (GameId at least 400 and autospin
    /// available) or free spin mode. That branch turns quick spin on, updates the UI and returns
    /// 0.2. int.Parse throws a FormatException if GameId is not an integer string.
    /// </summary>
    protected override float GetWaitTimeIfQuickSpin()
    {
        if (  int.Parse(GameId) >= 400 && (IsAutoSpinAvailable())  ||  currentMode == (int)FeatureCode.FREE_SPIN )
        {
            IsQuickSpin = true;
            UpdateQuickSpinState();
            return 0.2f;
        }
        else if (IsQuickSpin)
        {
            return 0.2f;
        }
        else
        {
            return 0.5f;
        }
    }

    /// <summary>
    /// Uses the inherited REEL_WAIT_TIME as the base per-reel wait.
    /// </summary>
    protected override float ReelWaitTime()
    {
        return REEL_WAIT_TIME;
    }
    /// <summary>
    /// Seconds taken off each reel's wait in quick spin.
    /// </summary>
    protected override float DeductQuickSpinReelWaitTime()
    {
        return 0.15f;
    }

    /// <summary>
    /// Each column is processed in order. A locked reel is skipped, and only clears inSpinning when
    /// it is the last column. An unlocked reel adds its symbol counts, waits for the previous reel
    /// if a climax is due, stops climax audio, may add climax time, waits out the rest and is then
    /// stopped. After each column except the last, the climax condition for the next column is
    /// worked out.
    /// </summary>
    protected override IEnumerator StopReelAnimation()
    {
        // Snapshot, so toggling quick spin in the middle of the sequence does not change the
        // timing of the reels still to stop.
        bool isQuickSpin = IsQuickSpin;
        int reelIndex = 0;
        bool canDoReelClimaxEffect = false;
        bool isThisLastReel = false;
        float waitTimeForThisReel = 0f;
        float accumulateWaitTime = 0f;

        //Need Sum bonus counter from the very first reel, regardless the climax played or not
        totalBonusIcon = 0;
        totalJackpotIcon = 0;
        totalFreeSpinIcon = 0;
        for (int x = 0; x < currentSlotMachine.Cols(); x++)
        {
            if (slotReelsObject[x].GetComponent<ReelManager>().isReelLocked)
            {
                if (x == currentSlotMachine.LastCol())
                {
                    inSpinning = false;
                }
            }
            else
            {
                // Each reel waits REEL_WAIT_TIME, less 0.15 s in quick spin.
                waitTimeForThisReel = ReelWaitTime() - (isQuickSpin ? DeductQuickSpinReelWaitTime() : 0f);

                SumSymbolsInThisReel(slotReelsObject[x], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);
                accumulateWaitTime = 0f;
                // canDoReelClimaxEffect is only set after a column is processed, so it is false
                // for column 0 and x - 1 never goes below zero. The time spent waiting here is
                // subtracted from this reel's wait below.
                while (canDoReelClimaxEffect && slotReelsObject[x - 1].GetComponent<ReelManagerV3>().isSpinning)
                {
                    accumulateWaitTime += Time.deltaTime;

                    yield return new WaitForEndOfFrame();
                }
                // Without AudioManager, the climax source fades over 0.2 s and then stops; with
                // it, all SFX are stopped through GameAudioManager.
                if (!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
                {
                    SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, new SoundManager.SongCallBack(audioSourceClimaxSfx.Stop));
                }
                else if (AudioManager.IsAvailable && canDoReelClimaxEffect)
                {
                    FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                }

                Debug.Log("<color>Climax!:</color> can DoClimax:" + canDoReelClimaxEffect.ToString() + " isSlotMachine implements ICustomEffect?: " + (currentSlotMachine is ICustomEffect ? "true" : "false"));

                //Check can do climax effect will be control by above and current class
                if (currentSlotMachine is ICustomEffect && canDoReelClimaxEffect)
                {
                    if (!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
                    {
                        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, new SoundManager.SongCallBack(audioSourceClimaxSfx.Stop));
                    }

                    // PlayReelClimaxEffect returns extra seconds for this reel. reelIndex then
                    // cycles through the climax sequences, so with 3 sequences it goes 0, 1, 2, 0.
                    waitTimeForThisReel += PlayReelClimaxEffect(reelIndex, x);
                    reelIndex = (++reelIndex) % (audioMixerManager != null ? audioMixerManager.clip.reelClimaxSequences.Length : UtilityBox.Singleton<SoundBox>.Instance.reelClimaxSequences.Length);
                }

                // For example, a wait of 0.5 s after 0.2 s spent waiting for the previous reel
                // leaves 0.3 s here.
                yield return new WaitForSeconds(waitTimeForThisReel - accumulateWaitTime);

                //Is this last reel?
                isThisLastReel = false;
                // On the last column the spinning sound fades over 0.1 s in quick spin, or over
                // 30% of the clip length otherwise.
                if (x == currentSlotMachine.LastCol())
                {
                    if (!AudioManager.IsAvailable && audioSourceSpinningSfx != null)
                    {
                        SoundManager.CrossOut(isQuickSpin ? 0.1f : audioSourceSpinningSfx.clip.length * 0.3f, audioSourceSpinningSfx, new SoundManager.SongCallBack(audioSourceSpinningSfx.Stop));
                    }
                    isThisLastReel = true;
                }

                StopReelSpinning(x, isThisLastReel, true);
                OnThisReelStop(slotReelsObject[x], x);
            }

            // Called for every column, locked or not.
            FireFirstReelStopEvent(x);

            //Can do climax effect?
            if (x != currentSlotMachine.LastCol())
            {
                // Uses the running totals from all columns stopped so far; the result applies to
                // the next column.
                bool res;
                canDoReelClimaxEffect = res = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, x);
                Debug.Log($"canDoReelClimaxEffect: {res.ToString()}");
            }
        }

        // accumulateWaitTime still holds the value from the last unlocked column processed.
        yield return new WaitForSeconds(accumulateWaitTime);

        SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

        if (currentSlotMachine is ICustomEffect)
        {
            (currentSlotMachine as ICustomEffect).ResetCustomReelClimax();
        }

        if (!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
        {
            SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, new SoundManager.SongCallBack(audioSourceClimaxSfx.Stop));
        }
        else if (AudioManager.IsAvailable && canDoReelClimaxEffect)
        {
            FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
        }
    }
    #endregion

    #region Reel Stopped Control Event
    /// <summary>
    /// Disables spin controls, resets the win totals and stops SFX. It waits for inSpinning to
    /// clear and for the last reel to stop spinning, then starts the result presentation.
    /// </summary>
    protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
    {
        if (spinType == SpinManager.Type.Spin)
        {
            SM_PlayControllerManager.DisableSpinButton();
        }

        if (remainingFreeSpin >= 0)
        {
            SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
        }
        ResetTotalWin();
        SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

        audioMixerManager.StopAudioSourceSFX();

        // 中 bonus 或 jackpot 會有chceck ..set false
        if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == (int)FeatureCode.BASE_GAME && !IsAutoSpinAvailable())
        {   //set to false
            // Cleared here only for base game with no jackpot and no autospin; in other cases the
            // loop below keeps yielding every frame until the flag becomes false.
            inSpinning = false;
        }

        if (IsAutoSpinAvailable())
        {
            SM_PlayControllerManager.DisableSpinButton();
        }

        while (inSpinning == true)
        {
            yield return true;
        }

        DispatchUpdateDisplayEvent();

        // The last reel can still be finishing its stop movement after inSpinning clears, so
        // results wait for it.
        while (slotReelsObject[slotReelsObject.Length-1].GetComponent<ReelManagerV3>().isSpinning)
        {
            yield return new WaitForEndOfFrame();
        }

        // Stored so GetSpinInfo and GetFreeSpinInfo can stop a presentation still running when the
        // next spin begins.
        coResultPresentation = StartCoroutine(ResultPresentation(spinType));
    }
    #endregion
    /// <summary>
    /// Stops win line sound, the delayed win display, the line coroutine and any running
    /// presentation before the base request, so nothing from the last spin plays over the new one.
    /// </summary>
    protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0.0f)
    {
        audioMixerManager.StopWinLineSFX();

        if (completeActionCO != null)
        {
            StopCoroutine(completeActionCO);
        }

        reelsLineManager.CancelWinLineCoroutine();
        if (coResultPresentation != null)
        {
            StopCoroutine(coResultPresentation);
        }

        yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
    }

    /// <summary>
    /// Clears leftovers from the last result. While inSpinning is still set it ends without calling
    /// the base request.
    /// </summary>
    public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
    {
        audioMixerManager.StopWinLineSFX();

        SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
        reelsLineManager.CancelWinLineCoroutine();

        if (coResultPresentation != null)
        {
            StopCoroutine(coResultPresentation);
        }

        if (inSpinning)
        {
            yield break;
        }

        yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
    }

    /// <summary>
    /// Skipped during a big win. Each icon is highlighted, and winning icons are pulled forward to
    /// z = -0.3 + row × 0.05, so row 0 sits at -0.3 and row 2 at -0.2.
    /// </summary>
    protected override void DimNotWinningIcon()
    {
        if (inBigWin)
        {
            return;
        }

        for (int x = 0; x < slotReelsObject.Length; x++)
        {
            for (int y = 0; y < currentSlotMachine.Rows(); y++)
            {
                SlotIconManager slotIcon = slotReelsObject[x].GetComponent<ReelManager>().GetSlotIconManagerOnRow(y);
                slotIcon.HighLightWinAndSpecialSymbol();
                if (slotIcon.isWinningSymbol)
                {
                    slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.3f + (y * 0.05f));
                }
            }
        }
    }

    /// <summary>
    /// Timeline: after 0.5 s it highlights icon code 2, records the login flag and disables input.
    /// After another 0.5 s it plays the sound and symbol animation, waits FreeSpinTimeDelay, hides
    /// controls, stops autospin, sets enterFreeSpinMode and shows the popup.
    /// </summary>
    protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
    {
        yield return new WaitForSeconds(0.5f);
        CheckSpecialSymbolToHighlight(2);
        isFreeSpinFromLogin = callFromLogin; // to update bg b4 play
        StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());

        SlotMachineEvent.DoInputDisabled(true);

        yield return new WaitForSeconds(0.5f);
        PlayFreeSpinWinSFX();
        GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);

        yield return new WaitForSeconds(FreeSpinTimeDelay());

        SM_PlayControllerManager.Show(false);
        AutoSpinStopFunction();
        enterFreeSpinMode = true;

        SlotMachineEvent.DoShowEnterFeaturePopUp((int)FeatureCode.FREE_SPIN);
        StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());

        Debug.Log("freespin is active!");
    }

    /// <summary>
    /// Resets each icon's sprite animation to its first frame, applies highlighting, and moves
    /// icons with code 2 forward to z -0.8.
    /// </summary>
    void HighLightFreeSpinSymbol()
    {
        for (int x = 0; x < slotReelsObject.Length; x++)
        {
            for (int y = 0; y < currentSlotMachine.Rows(); y++)
            {
                SlotIconManager slotIcon = slotReelsObject[x].GetComponent<ReelManager>().GetSlotIconManagerOnRow(y);
                slotIcon.GetSpriteAnimator().StopAndResetFrame();
                slotIcon.HighLightWinAndSpecialSymbol();
                if (slotIcon.Icon == 2)
                {
                    slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                }
            }
        }
    }

    /// <summary>
    /// currentReelIndex + 1 is passed as the count of reels stopped so far. Three checks follow,
    /// each with its own total, threshold and reel pattern, and the first one that passes returns
    /// true.
    /// </summary>
    protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
    {
        if (CommonFunction.CheckCanDoClimax((currentReelIndex + 1), totalFreeSpinIcon, 2, ReelPattern.R5_15, false))
        {
            return true;
        }

        if (CommonFunction.CheckCanDoClimax((currentReelIndex + 1), totalJackpotIcon, 3, ReelPattern.R5_123, false))
        {
            return true;
        }
        if (CommonFunction.CheckCanDoClimax((currentReelIndex + 1), totalBonusIcon, 3, ReelPattern.R5_12345, false))
        {
            return true;
        }

        return false;
    }
    #region Interface implementation of IPlayFreeSpinDone
    /// <summary>
    /// Swaps to the free spin background only when it differs from the normal one. The panel is
    /// then shown through a zero-delay call tied to this gameObject.
    /// </summary>
    public override void ChangeIntoFreeSpin()
    {
        float ADVANCE_TIME = 0f;

        if (NormalBackground() != FreeSpinBackground())
        {
            Debug.Log("Swapping Normal Spin to FreeSpin, due to different sceneries");
            EnableFreeSpinBG(true);
        }
        LeanTween.delayedCall(this.gameObject, ADVANCE_TIME, () =>
        {
            if (SM_FreeSpinControllerManager.Instance != null)
            {
                SM_FreeSpinControllerManager.Instance.ShowPanel(true);
            }
        });
    }
    /// <summary>
    /// After a 4 s hold, the fade and the bounce move each take 1 s, so the spin button returns and
    /// the next free spin is prepared about 5 s after this call.
    /// </summary>
    protected override void HideExtraFreeSpin()
    {
       float WAITING_TIME = 2f + 2f;

        LeanTween.alpha(FadeBackground(), 0f, 1f).setDelay(WAITING_TIME);
        LeanTween.moveY(ExtraFreeSpinContent(), 2.5f, 1f).setDelay(WAITING_TIME).setEase(LeanTweenType.easeOutBounce).setOnComplete(() =>
        {
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(true);
            PrepareNextFreeSpin();
        });
    }

    /// <summary>
    /// Shows the free spin button only in free spin mode, with a positive total count and no free
    /// spins being added.
    /// </summary>
    protected override void EnableFreeSpinButton()
    {
        #region In FreeSpin after end of freespin, the play button would be show
        if (slotdata.freeSpinTotalCount > 0
            && currentMode == (int)FeatureCode.FREE_SPIN && addFreeSpins == 0 )
        {
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(true);
        }
        #endregion
    }
    #endregion

    #region Special Feature Control
    /// <summary>
    /// Scans the grid and calls HighLightFreeSpinSymbol at the first icon with the given code. That
    /// method processes the whole grid, so one match is enough and the scan stops.
    /// </summary>
    private void CheckSpecialSymbolToHighlight(int iconCode) {
        for (int x = 0; x < slotReelsObject.Length; x++)
        {
            for (int y = 0; y < currentSlotMachine.Rows(); y++)
            {
                if (slotReelsObject[x].GetComponent<ReelManager>().GetSlotIconManagerOnRow(y).Icon == iconCode) {
                    HighLightFreeSpinSymbol();
                    return; // 任有1 個 free spin 都可以, but 可能 win 為 0
                }
            }
        }
    }
    #endregion
    /// <summary>
    /// Input is disabled and icons stopped before the highlight pass. After the bonus sound, symbol
    /// animation and BonusTimeDelay, autospin is stopped and the bonus game object is activated.
    /// Its entry coroutine runs on this component.
    /// </summary>
    protected override IEnumerator EnterBonusGameEffect()
    {
        StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
        SlotMachineEvent.DoInputDisabled(true);
        StopIconAnimate();
        CheckSpecialSymbolToHighlight(3); //bonus 和 freespin 處理 有次序 不先highlight無法傳
        yield return new WaitForSeconds(0.5f);
       
		audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.bonusSlotSfx);
        GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.Bonus);

        yield return new WaitForSeconds(BonusTimeDelay());

        SM_PlayControllerManager.Show(false);
        AutoSpinStopFunction();
        enterBonusMode = true;
        Debug.Log("bonus is active!");
        
        bonusGame.gameObject.SetActive(true);
        StartCoroutine(bonusGame.EnterBonusMode());
    }
    
    /// <summary>
    /// Picks the lowest winning code among 201 to 204; target starts at 205 to mean none found. The
    /// target &gt; code checks make the scan order irrelevant, so winning 203 and 201 always pick
    /// 201. A winning code 1 plays its own sound as well.
    /// </summary>
    void PlayTargetSymbolSfx()
    {   
        AudioClip asAudioClip = null;
        AudioSource audioSource = new AudioSource();

        int target = 205;
        bool hasWildSymbol = false;

        for (int x = 0; x < slotReelsObject.Length; x++)
        {
            for (int y = 0; y < currentSlotMachine.Rows(); y++)
            {
                SlotIconManager slotIcon = slotReelsObject[x].GetComponent<ReelManager>().GetSlotIconManagerOnRow(y);
                
                if (!hasWildSymbol && slotIcon.Icon == 1 && slotIcon.isWinningSymbol)
                {
                    hasWildSymbol = true;
                }

                if (slotIcon.Icon == 201 && slotIcon.isWinningSymbol && target > 201)
                {
                    audioSource = audioManager2100.ashighpay[0];
                    asAudioClip = audioManager2100.highPaySfx[0];
                    target = 201;
                }
                else if (slotIcon.Icon == 202 && slotIcon.isWinningSymbol && target > 202)
                {
                    audioSource = audioManager2100.ashighpay[1];
                    asAudioClip = audioManager2100.highPaySfx[1];
                    target = 202;
                }
                else if (slotIcon.Icon == 203 && slotIcon.isWinningSymbol && target > 203)
                {
                    audioSource = audioManager2100.ashighpay[2];
                    asAudioClip = audioManager2100.highPaySfx[2];
                    target = 203;
                }
                else if (slotIcon.Icon == 204 && slotIcon.isWinningSymbol && target > 204)
                {
                    audioSource = audioManager2100.ashighpay[3];
                    asAudioClip = audioManager2100.highPaySfx[3];
                    target = 204;
                }
            }
        }

        // target falls below 205 only when one of the four codes matched.
        if (target < 205 && audioSource != null && asAudioClip != null)
        {
            audioManager2100.TargetedSymbolAnimationSfx(audioSource, asAudioClip);
        }
        
        if (hasWildSymbol)
        {
            audioManager2100.TargetedSymbolAnimationSfx(
                audioManager2100.asWildSymbolAnimationSfx,
                audioManager2100.wildAnimSfx);
        }
    }
}
}
