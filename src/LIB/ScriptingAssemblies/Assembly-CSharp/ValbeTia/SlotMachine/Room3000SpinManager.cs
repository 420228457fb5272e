/*
 * Runs a slot machine's spin cycle on top of ReelSpinManagerV2. It stops the reels one after
 * another, with optional climax effects, and waits for the last reel. It then plays a result
 * presentation that expands wild symbols along rows, highlights jackpot and scatter icons, and
 * branches into jackpot, big-win, win-line or finish handling. Before the base class handles
 * server spin data, a WinningScatter array is read from it, and those values drive the scatter
 * highlighting. Coroutine handles for each stage are kept so that an instant stop or a new spin
 * request can halt the stage still running.
 */
using UnityEngine;
using System.Collections;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using System;
using ValbeTia.Utils;
using System.Collections.Generic;
using SimpleJSON;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine
{
  public class Room3000SpinManager : ReelSpinManagerV2
  {
    /// <summary>
    /// Raised only from DoJackpotTriggerEvent, and only after ResultPresentation has checked that
    /// it has a subscriber. The subscriber receives the jackpot type, the amount and
    /// OnFinishPlayWinLineAnimation as its completion callback.
    /// </summary>
    public static event JackpotTriggerAction OnTriggerJackpotEventRoom3000;

    /// <summary>
    /// Returned by BigWinRatio, which the base IsBigWin check uses when deciding whether
    /// totalCoinsWin is a big win.
    /// </summary>
    private int room2600BigWinRatio = 10;
    /// <summary>
    /// How long winning symbols animate in OnBigWinFinish before StopIconAnimate runs and the win
    /// lines start.
    /// </summary>
    private float symbolAnimationTime = 2.2f;
    /// <summary>
    /// Wait in EnterFreeSpinEffect between the free spin symbol animation and the free spin popup.
    /// </summary>
    public float freespinPopupDelay = 7f;
    /// <summary>
    /// Base delay per reel in StopReelAnimation. When quick spin is on, deductReelWaitTime is
    /// subtracted, so the defaults give 0.3 - 0.1 = 0.2 s.
    /// </summary>
    public float reelWaitTime = 0.3f;
    public float deductReelWaitTime = 0.1f;
    public float startReelTime = 0.1f;
    public float getQuickSpinWaitTime = 0.2f;
    /// <summary>
    /// bigWinOnHoldTime, delayEnableSpinTime and startReelTime are set here but none of them
    /// changes timing in this class; DelayForEnableSpinButton returns delayEnableSpinTime, which
    /// Start resets to 0.
    /// </summary>
    public float bigWinOnHoldTime = 2f;
    /// <summary>
    /// PlayWhiteLayer waits delayExpandAnim before it shows the expand animation, then waits
    /// delaySetExpandIcon before it turns the icon into an ExpandWild.
    /// </summary>
    public float delayExpandAnim = 1f;
    public float delaySetExpandIcon = 1f;

    private PlayControllerManagerV4 playController;
    /// <summary>
    /// Holds the OnCompleteAction coroutine started after a big win, so GetSpinInfo and
    /// GetFreeSpinInfo can stop a late win-line presentation when a new spin begins.
    /// </summary>
    private Coroutine completeActionCO = null;
    private Coroutine onReelStoppedCo = null;
    private float delayEnableSpinTime = 0f;
    /// <summary>
    /// One ReelManagerV3 per entry in slotReelsObject, at the same index, filled in Start.
    /// ReelSpinCompleteAction and OnReelStopped index it by reel number.
    /// </summary>
    private ReelManagerV3[] reelManager;

    /// <summary>
    /// This is the enumerator itself, not a Coroutine handle. StopCoroutine(IEnumerator) only stops
    /// the coroutine when it receives the same instance that was passed to StartCoroutine, which
    /// PreparingReelStop ensures.
    /// </summary>
    protected IEnumerator stopReelCo = null;

    // new slot variables
    // single line bet only
    protected int scatterSymbol;
    protected int numberOfScatterSymbolsInLine;
    protected int sCoinWin;

    public AudioClip alertSfx;
    /// <summary>
    /// InstantReelStopTime returns this value on about half of its calls and 0 on the rest.
    /// </summary>
    public float maxTimeInstantStop = 0.4f;
    /// <summary>
    /// Makes SetIconSymbols leave the first symbol list it receives untouched.
    /// </summary>
    private bool isFirstTime = true;

    /// <summary>
    /// Runs the base setup, then finds the scene's PlayControllerManagerV4, turns quick spin off
    /// and updates the toggle to match. Last, it caches each reel's ReelManagerV3.
    /// </summary>
    protected override void Start()
    {
      base.Start();
      playController = (PlayControllerManagerV4)FindObjectOfType(typeof(PlayControllerManagerV4));
      IsQuickSpin = false;
      delayEnableSpinTime = 0f;
      if (settingManager != null)
      {
        settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
      }
      reelManager = new ReelManagerV3[slotReelsObject.Length];
      for (int i = 0; i < reelManager.Length; i++)
      {
        reelManager[i] = slotReelsObject[i].GetComponent<ReelManagerV3>();
      }
    }

    /// <summary>
    /// OnEnable and OnDisable add and remove the same two handlers as a pair, so a disabled manager
    /// does not react to big-win or reel-stop events.
    /// </summary>
    void OnEnable()
    {
      SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
      SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
    }

    void OnDisable()
    {
      SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
      SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
    }

    /// <summary>
    /// Continues the win presentation once the big win popup closes (isShow false) and there are
    /// coins. After 0.1 s it shows all wins and dims the other icons. After symbolAnimationTime
    /// more it stops the icon animations and plays the win lines, unless there are no win lines or
    /// auto spin is on; in those cases it finishes at once.
    /// </summary>
    void OnBigWinFinish(bool isShow)
    {
      if (!isShow && totalCoinsWin > 0)
      {
        if (currentSlotMachine is ICustomAudioV2)
          (currentSlotMachine as ICustomAudioV2).AllWinSfx();

        StartCoroutine(OnCompleteAction(0.1f, () =>
        {
          ShowAllWins();
          DimNotWinningIcon();
          // Stored in completeActionCO so the next spin request can stop it before the win lines
          // start.
          completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
          {
            StopIconAnimate();
            if (slotdata.winLineCount != 0 && !IsAutoSpinAvailable())
            {
              PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
            }
            else
            {
              OnFinishPlayWinLineAnimation();
            }
          })
            );
        }));
      }
    }

    protected override float DelayForEnableSpinButton()
    {
      return delayEnableSpinTime;
    }

    /// <summary>
    /// Plays the outcome of a stopped spin in three stages. First it expands wilds row by row. Next
    /// it handles the special symbols: a jackpot goes to DoJackpotTriggerEvent. Last it presents
    /// coins as either a big win or the normal coin count and win lines. Every branch ends in
    /// OnFinishPlayWinLineAnimation, either directly or through a callback, except the big win
    /// branch, which leaves the rest to OnBigWinFinish.
    /// </summary>
    protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
    {
      // True once any ExpandWild is found in the whole result. It gates the one-time 0.5 s pause
      // and the 2.5 s wait after the scan.
      bool isShowWhiteLayer = false;

      for (int j = 0; j < currentSlotMachine.Rows(); j++)
      {
        List<SlotIconManager> listWildIcon = new List<SlotIconManager>();
        // Turns on at one ExpandWild and off at the next in the same row, so the icons between a
        // pair are covered by the expansion. Example: ExpandWild in columns 1 and 4 gives
        // animation "2" on columns 1 and 4 and "1" on columns 2 and 3.
        bool isExpanding = false;
        for (int i = 0; i < slotReelsObject.Length; i++)
        {
          ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
          SlotIconManager lastSlotIconManager = reelManager.GetSlotIconManagerOnRow(j);
          // Each icon is expected to have a child named "symbol". Find returns null without one,
          // and reading .gameObject then throws.
          GameObject actualSymbol = lastSlotIconManager.transform.Find("symbol").gameObject;
          if (lastSlotIconManager.Icon == SlotSymbol.ExpandWild)
          {
            if (!isExpanding && !isShowWhiteLayer)
            {
              // first expand wild icon
              isShowWhiteLayer = true;

              // This pause sits inside the scan, so the remaining rows and columns are processed
              // only after the first wild has been shown for 0.5 s.
              yield return new WaitForSeconds(0.5f);
              LeanTween.delayedCall(gameObject, 1f, () =>
              {
                GameAudioManager.GetInstance<Room3000AudioManager>().ExpandableWildSfx(GameAudioManager.GetInstance<Room3000AudioManager>().clip.showExpandedWild);
              });
            }

            isExpanding = !isExpanding;
            listWildIcon.Add(lastSlotIconManager);

            (lastSlotIconManager as Slot3000SymbolManager).SetExpandWildSymbol(SlotSymbol.ExpandWild);
            GameAudioManager.GetInstance<Room3000AudioManager>().PlaySymbolSfx(SlotSymbol.Jackpot);
            StartCoroutine(PlayWhiteLayer(actualSymbol, lastSlotIconManager, "2"));

            // Wild and covered icons move to z -0.6, the same layer DimNotWinningIcon uses for
            // winning symbols.
            lastSlotIconManager.transform.localPosition = new Vector3(lastSlotIconManager.transform.localPosition.x, lastSlotIconManager.transform.localPosition.y, -0.6f);
          }
          else
          {
            if (isExpanding)
            {
              listWildIcon.Add(lastSlotIconManager);

              StartCoroutine(PlayWhiteLayer(actualSymbol, lastSlotIconManager, "1"));
              lastSlotIconManager.transform.localPosition = new Vector3(lastSlotIconManager.transform.localPosition.x, lastSlotIconManager.transform.localPosition.y, -0.6f);
            }
          }
          lastSlotIconManager = null;
          actualSymbol = null;
        }
      }

      if (isShowWhiteLayer)
      {
        // With the default delays, PlayWhiteLayer changes the Icon to ExpandWild 2 s after it
        // starts. That falls inside this 2.5 s wait, so the special-event and jackpot checks below
        // see the expanded icons.
        yield return new WaitForSeconds(2.5f);
      }

      SpecialEventChecking(spinType);
      HighLightJackpotSymbol();
      // The jackpot path needs three things: a subscriber, a jackpot type other than NONE, and a
      // positive amount. If any is missing, the result is handled as an ordinary win.
      if (OnTriggerJackpotEventRoom3000 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
      {
        SlotMachineEvent.DoJackpotEvent(true);
        DoJackpotTriggerEvent();
      }
      else
      {
        bool isBigWin = false;
        if (totalCoinsWin > 0)
        {
          isBigWin = IsBigWin(currentMode, totalCoinsWin);
          if (isBigWin)
          {
            inBigWin = true;
            audioMixerManager.PlaySfx(alertSfx, null);
            yield return new WaitForSeconds(1f);
          }
          else if (slotdata.totalWinOfAKind == 6)
          {
            StartCoroutine(UpdateCoinLoop(2.5f));
          }
          else
          {
            StartCoroutine(UpdateCoinLoop(0));
          }
          // Returns how long the five-of-a-kind animation runs. A value of 0 means no wait is
          // added.
          var showFiveOfAKindTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
          if (currentSlotMachine is ICustomAudioV2)
            (currentSlotMachine as ICustomAudioV2).FiveOfAKindSfx();

          // Needs to Wait 0.5f because we need to wait for last isWinning icon before showing five of a kind animation.
          if (showFiveOfAKindTime > 0)
          {
            yield return new WaitForSeconds(showFiveOfAKindTime + 0.5f);
          }
        }
        else
        {
          // With no coins there is nothing to show, so the spin finishes here and the win display
          // steps below are skipped.
          OnFinishPlayWinLineAnimation();
          yield break;
        }

        if (currentSlotMachine is ICustomAudioV2)
          (currentSlotMachine as ICustomAudioV2).GeneralWinSfx();

        ShowAllWins();
        DimNotWinningIcon();

        if (isBigWin)
        {
          Debug.Log("BIG WIN");
          slotdata.totalWin = totalCoinsWin;
          SlotMachineEvent.DoBigWinEvent(true);
          currentSlotMachine.ShowBigWin();
        }

        // Manual single spin with no respin and no auto spin. In normal mode with no free spins,
        // the spin button comes back after 0.3 s. After 2 s the win lines play, or the spin
        // finishes. A big win waits for OnBigWinFinish instead.
        if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
        {
          if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
          {
            SM_PlayControllerManager.ShowSpinButton(0.3f);
          }
          yield return new WaitForSeconds(2f);
          if (!isBigWin && slotdata.winLineCount != 0)
          {
            StopIconAnimate();
            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
          }
          else if (!isBigWin)
          {
            OnFinishPlayWinLineAnimation();
          }
        }
        else
        {
          // Auto spin outside free spins skips the win lines, so the next automatic spin can start
          // at once.
          if (!isBigWin && IsAutoSpinAvailable() && slotdata.freeSpinTotalCount == 0)
          {
            OnFinishPlayWinLineAnimation();
          }
          else if (!isBigWin && slotdata.winLineCount != 0)
          {
            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
          }
          else if (isBigWin)
          {
            // In Big Win
          }
          else
          {
            OnFinishPlayWinLineAnimation();
          }
        }
      }
    }

    /// <summary>
    /// Runs two timers from the same moment. At 1 s it dims the grid and pops every icon whose
    /// symbol name starts with "5": it scales the icon to 1.2, plays "5-Animate", waits 2.5 s and
    /// scales it back. At 5.5 s it raises the jackpot event, after the 1 + 0.5 + 2.5 + 0.5 = 4.5 s
    /// pop sequence has ended.
    /// </summary>
    protected override void DoJackpotTriggerEvent()
    {
      LeanTween.delayedCall(1f, () =>
      {
        DimNotWinningIcon();
        for (int i = 0; i < slotReelsObject.Length; i++)
        {
          for (int j = 0; j < currentSlotMachine.Rows(); j++)
          {
            ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
            SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(j);
            if (slotIcon.Icon.ToString().StartsWith("5"))
            {
              if (slotIcon != null)
              {
                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
              }
              audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx, null, false);
              LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
              {
                if (slotIcon != null)
                {
                  slotIcon.GetSpriteAnimator().Play("5-Animate");
                }
                LeanTween.delayedCall(2.5f, () =>
                {
                  if (slotIcon != null)
                  {
                    LeanTween.scale(slotIcon.gameObject, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutElastic);
                  }
                });
              });
            }
          }
        }
      });
      LeanTween.delayedCall(5.5f, () =>
      {
        // Invoked without a null check here. The only caller checks for a subscriber 5.5 s
        // earlier, so a handler removed during the delay is not re-checked.
        OnTriggerJackpotEventRoom3000(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
      });
    }

    /// <summary>
    /// Stops the icon animation in every cell of the grid, so win-line animations start from still
    /// icons.
    /// </summary>
    void StopIconAnimate()
    {
      for (int i = 0; i < slotReelsObject.Length; i++)
      {
        for (int j = 0; j < currentSlotMachine.Rows(); j++)
        {
          ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
          SlotIconManager lastSlotIconManager = reelManager.GetSlotIconManagerOnRow(j);
          lastSlotIconManager.StopAnimateIcon();
        }
      }
    }

    /// <summary>
    /// Keeps the settings toggle and the play controller buttons in step after IsQuickSpin changes.
    /// Either one is skipped if it was not found.
    /// </summary>
    protected override void UpdateQuickSpinState()
    {
      if (settingManager != null)
      {
        settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
      }

      if (playController != null)
        playController.NormalStateButton();
    }

    public override int BigWinRatio()
    {
      return room2600BigWinRatio;
    }

    /// <summary>
    /// Called when the player asks for an instant stop. It halts the staggered stop and the
    /// selected-icon coroutines, resets the first reel's stats and ends the custom climax effect.
    /// It then returns a random stop delay: Random.Range(0, 2) gives 0 or 1, so the delay is
    /// maxTimeInstantStop or 0 about equally often.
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
      slotReelsObject [0].GetComponent<ReelManager> ().ResetStats ();

      if (currentSlotMachine is ICustomEffect)
        (currentSlotMachine as ICustomEffect).ResetCustomReelClimax();

      if (UnityEngine.Random.Range (0, 2) != 0) {
        return maxTimeInstantStop;
      }
      return 0f;
    }

    public override void ResetDisplay ()
    {
      StartCoroutine (CleanPlayControllerCoin());
    }

    protected override void CleanFreeSpinCoinWin()
    {
      StartCoroutine (CleanFreeSpinPlayControllerCoin());
    }

    /// <summary>
    /// totalCoinsWin is zeroed and the coin text is reset before the base exit runs, so the normal
    /// mode display does not carry over the free spin total.
    /// </summary>
    public override void ExitFreeSpinMode()
    {
      totalCoinsWin = 0;
      SM_PlayControllerManager.Instance.ResetCoinTxtSize();
      SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
      base.ExitFreeSpinMode();
    }

    /// <summary>
    /// Waits the quick spin delay, runs StopReelAnimation to its end, then starts OnReelStopped.
    /// Both are stored so PrepareInstantStop can cancel whichever one is running.
    /// </summary>
    protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
    {
      Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

      float waitTime = GetWaitTimeIfQuickSpin();
      yield return new WaitForSeconds(waitTime);

      stopReelCo = StopReelAnimation();
      yield return StartCoroutine(stopReelCo);

      onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
    }

    /// <summary>
    /// All three coroutines are stopped before the base instant stop runs, so the staggered stop
    /// cannot go on stopping reels alongside it.
    /// </summary>
    public override void PrepareInstantStop(SpinManager.Type spinType)
    {
      if (stopReelCo != null)
        StopCoroutine(stopReelCo);

      if (onReelStoppedCo != null)
        StopCoroutine(onReelStoppedCo);

      if (coProcessSlotSelectedIcon != null)
        StopCoroutine(coProcessSlotSelectedIcon);
      
      base.PrepareInstantStop(spinType);
    }

    /// <summary>
    /// Stops the reels left to right. A locked reel is skipped with no delay. Each other reel waits
    /// its stop delay before StopReelSpinning. After every reel except the last, the climax
    /// condition is checked again from the running jackpot, free spin and bonus counts; if it
    /// holds, the next reel waits for this one and gets extra climax time.
    /// </summary>
    protected override IEnumerator StopReelAnimation()
    {
      bool isCanDoClimax = false;
      // Captured once so that changing quick spin partway through does not change the delays of
      // the reels still waiting.
      bool isSpinWithQuickSpinState = IsQuickSpin;

      int currentClimaxEffectPlayingLength = 0;
      float tempWaitTime = 0;
      totalBonusIcon = 0;
      totalJackpotIcon = 0;
      totalFreeSpinIcon = 0;

      for (int i = 0; i < currentSlotMachine.Cols(); i++)
      {
        ReelManager targetReelManager = slotReelsObject [i].GetComponent<ReelManager>();

        // check condition to stop instantly
        if (targetReelManager.isReelLocked == true)
        {
          // if row will be stop instantly, spin is done. must not wait until reel stops
          if (i == (currentSlotMachine.LastCol()))
          {
            inSpinning = false;
          }
        }
        else
        {
          float waitStopTime = ReelWaitTime() - (isSpinWithQuickSpinState ? DeductQuickSpinReelWaitTime() : 0);

          //check whether this row have bonus or not for to do climax
          SumSymbolsInThisReel(slotReelsObject[i], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);

          // Wait Until reels is Not Spinning
          tempWaitTime = 0;
          // isCanDoClimax is always false on the first reel, so slotReelsObject[i - 1] is only
          // read when i is at least 1. The time spent waiting builds up in tempWaitTime.
          while (isCanDoClimax && slotReelsObject [i - 1].GetComponent <ReelManagerV3>().isSpinning)
          {
            tempWaitTime += Time.deltaTime;
            yield return new WaitForEndOfFrame ();
          }

          if (!AudioManager.IsAvailable && isCanDoClimax && audioSourceClimaxSfx != null)
          {
            SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
          }
          else if (AudioManager.IsAvailable && isCanDoClimax)
          {
            FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
          }
          Debug.Log("<color>Climax!:</color> can DoClimax:" + isCanDoClimax + " isSlotMachine implements ICustomEffect?: " + ((currentSlotMachine is ICustomEffect) ? "true" : "false"));
          if (currentSlotMachine is ICustomEffect && isCanDoClimax)
          {
            if (!AudioManager.IsAvailable && isCanDoClimax && audioSourceClimaxSfx != null)
            {
              SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
            }

            waitStopTime += PlayReelClimaxEffect(currentClimaxEffectPlayingLength, i);
            // Advances to the next climax sequence and wraps round: with 3 sequences the index
            // goes 0, 1, 2, 0. The length comes from audioMixerManager if it exists, and from
            // SoundBox otherwise.
            currentClimaxEffectPlayingLength = (currentClimaxEffectPlayingLength + 1) % (audioMixerManager != null ? audioMixerManager.clip.reelClimaxSequences.Length : SoundBox.Instance.reelClimaxSequences.Length);
          }

          // before reel wait time
          yield return new WaitForSeconds(waitStopTime - tempWaitTime);

          bool isLastReel = false;
          if (i == currentSlotMachine.LastCol())
          {  // the last reel
            if (!AudioManager.IsAvailable && audioSourceSpinningSfx != null)
            {
              SoundManager.CrossOut(isSpinWithQuickSpinState ? 0.1f : audioSourceSpinningSfx.clip.length * 0.3f, audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);
            }
            isLastReel = true;
          }
          StopReelSpinning(i, isLastReel, true);
          OnThisReelStop(slotReelsObject [i], i);
        }

        FireFirstReelStopEvent (i);

        if (i != currentSlotMachine.LastCol())
        {
          isCanDoClimax = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, i);
          Debug.Log("canDoReelClimaxEffect: " + (isCanDoClimax));
        }
      }
      // tempWaitTime holds only the wait spent before the last non-locked reel.
      yield return new WaitForSeconds(tempWaitTime);

      SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

      if (currentSlotMachine is ICustomEffect)
        (currentSlotMachine as ICustomEffect).ResetCustomReelClimax();

      if (!AudioManager.IsAvailable && isCanDoClimax && audioSourceClimaxSfx != null)
      {
        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
      }
      else if (AudioManager.IsAvailable && isCanDoClimax)
      {
        FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
      }
    }

    /// <summary>
    /// Quick spin is forced on, and 0.2 is returned, when auto spin is on for game ids of 400 or
    /// higher, or when in free spin mode. GameId must be a numeric string, or int.Parse throws.
    /// </summary>
    protected override float GetWaitTimeIfQuickSpin()
    {
      if ((int.Parse(GameId) >= 400 && IsAutoSpinAvailable()) || currentMode == SlotMachineCore.GameMode.FREE)
      {
        IsQuickSpin = true;
        UpdateQuickSpinState();
        return 0.2f;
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
    /// Runs after the staggered stop. It disables the spin buttons, clears the old win and stops
    /// sound effects. In normal mode with no jackpot and no auto spin it clears inSpinning itself;
    /// otherwise it waits for other code to clear it. It then updates the display, waits until the
    /// last reel has stopped, and starts ResultPresentation.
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

      if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SlotMachineCore.GameMode.NORMAL && !IsAutoSpinAvailable())
      {
        inSpinning = false;
      }

      if (IsAutoSpinAvailable())
      {
        SM_PlayControllerManager.DisableSpinButton();
      }

      while (inSpinning)
        yield return true;

      //Prepare WinLine and Calculate TotalWIn
      DispatchUpdateDisplayEvent();

      while (reelManager[currentSlotMachine.LastCol()].isSpinning)
      {
        yield return new WaitForEndOfFrame();
      }

      // Stored so GetSpinInfo and GetFreeSpinInfo can stop a presentation that is still running
      // when the next spin is requested.
      coResultPresentation = StartCoroutine(ResultPresentation(spinType));
    }

    /// <summary>
    /// Stops every part of the previous win presentation before the base class requests a new spin,
    /// so old win lines and sounds do not overlap the new reels. GetFreeSpinInfo does the same for
    /// free spins and also hides the free spin button.
    /// </summary>
    protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
    {
      audioMixerManager.StopWinLineSFX();

      if (completeActionCO != null)
        StopCoroutine(completeActionCO);

      reelsLineManager.CancelWinLineCoroutine();

      if (coResultPresentation != null)
        StopCoroutine(coResultPresentation);

      yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
    }

    public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
    {
      audioMixerManager.StopWinLineSFX();

      if (completeActionCO != null)
        StopCoroutine(completeActionCO);

      SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
      reelsLineManager.CancelWinLineCoroutine();

      if (coResultPresentation != null)
        StopCoroutine(coResultPresentation);

      yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
    }

    /// <summary>
    /// Moves every Jackpot icon to z -0.7. The z variable is only written, then used at once.
    /// </summary>
    void HighLightJackpotSymbol()
    {
      float z = -0.6f;
      for (int i = 0; i < slotReelsObject.Length; i++)
      {
        for (int j = 0; j < currentSlotMachine.Rows(); j++)
        {
          ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
          SlotIconManager lastSlotIconManager = reelManager.GetSlotIconManagerOnRow(j);
          if (lastSlotIconManager.Icon == SlotSymbol.Jackpot)
          {
            z = -0.7f;
            lastSlotIconManager.transform.localPosition = new Vector3(lastSlotIconManager.transform.localPosition.x, lastSlotIconManager.transform.localPosition.y, z);
          }
        }
      }
    }

    /// <summary>
    /// Not run during a big win. Otherwise it highlights each cell. When scatter coins were won,
    /// scatter sprites are set back to full white. Winning symbols move to z -0.6.
    /// </summary>
    protected override void DimNotWinningIcon()
    {
      if (inBigWin)
      {
        return;
      }
      float z = -0.6f;
      for (int i = 0; i < slotReelsObject.Length; i++)
      {
        for (int j = 0; j < currentSlotMachine.Rows(); j++)
        {
          ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
          SlotIconManager lastSlotIconManager = reelManager.GetSlotIconManagerOnRow(j);

          lastSlotIconManager.HighLightWinAndSpecialSymbol();

          if (lastSlotIconManager.Icon == SlotSymbol.Scatter )
          {
            if ( sCoinWin > 0 )
              lastSlotIconManager.GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
          }

          if (lastSlotIconManager.isWinningSymbol)
          {
            lastSlotIconManager.transform.localPosition = new Vector3(lastSlotIconManager.transform.localPosition.x, lastSlotIconManager.transform.localPosition.y, z);
          }
        }
      }
    }

    /// <summary>
    /// Starts free spins in this order: hide the button, disable input, highlight the scatters,
    /// wait 0.5 s, play the win sound and the reel animation, wait freespinPopupDelay, hide the
    /// play controller, stop auto spin and show the free spin popup. The scatter pop in
    /// HighLightFreeSpinSymbol takes 4 s, which fits inside the default 7 s delay.
    /// </summary>
    protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
    {
      SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
      isFreeSpinFromLogin = callFromLogin;
		  StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());

      SlotMachineEvent.DoInputDisabled(true);

      CheckFreeSpinSymbolToHighlight();
      if (currentSlotMachine is SlotMachineFrozen)
      {
          currentAudioCore.RestoreBGMStateAccordingly(true);
      }
      yield return new WaitForSeconds(0.5f);
      PlayFreeSpinWinSFX();

      GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
      yield return new WaitForSeconds(freespinPopupDelay);

      SM_PlayControllerManager.Show(false);
      AutoSpinStopFunction();

      enterFreeSpinMode = true;
      SlotMachineEvent.DoShowEnterFeaturePopUp((int)UIFeatureMode.FreeSpin);
      StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());

      Debug.Log("freespin is active!");

    }

    /// <summary>
    /// Runs the highlight at most once: the first Scatter found starts it for the whole grid, and
    /// the scan returns at once.
    /// </summary>
    void CheckFreeSpinSymbolToHighlight()
    {
      for (int i = 0; i < slotReelsObject.Length; i++)
      {
        for (int j = 0; j < currentSlotMachine.Rows(); j++)
        {
          ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
          SlotIconManager lastSlotIconManager = reelManager.GetSlotIconManagerOnRow(j);
          if (lastSlotIconManager.Icon == SlotSymbol.Scatter)
          {
            HighLightFreeSpinSymbol();
            return;
          }
        }
      }
    }

    /// <summary>
    /// Every icon's animator is reset and highlighted. Each Scatter moves to z -0.8, then after 0.5
    /// s scales to 1.2 over 0.5 s, holds for 2.5 s and scales back over 0.5 s.
    /// </summary>
    void HighLightFreeSpinSymbol()
    {
      for (int i = 0; i < slotReelsObject.Length; i++)
      {
        for (int j = 0; j < currentSlotMachine.Rows(); j++)
        {
          ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
          SlotIconManager lastSlotIconManager = reelManager.GetSlotIconManagerOnRow(j);

          lastSlotIconManager.GetSpriteAnimator().StopAndResetFrame();
          lastSlotIconManager.HighLightWinAndSpecialSymbol();
          if (lastSlotIconManager.Icon == SlotSymbol.Scatter)
          {
            lastSlotIconManager.transform.localPosition = new Vector3(lastSlotIconManager.transform.localPosition.x, lastSlotIconManager.transform.localPosition.y, -0.8f);

            LeanTween.delayedCall(lastSlotIconManager.gameObject, 0.5f, () =>
            {
              LeanTween.scale(lastSlotIconManager.gameObject, new Vector3(1.2f, 1.2f, 1), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
              {
                LeanTween.delayedCall(lastSlotIconManager.gameObject, 2.5f, () =>
                {
                  if (lastSlotIconManager != null)
                  {
                    LeanTween.scale(lastSlotIconManager.gameObject, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutElastic);
                  }
                });
              });
            });
          }
        }
      }
    }

    /// <summary>
    /// currentReelIndex + 1 is the number of reels stopped so far. A climax plays when 2 jackpot
    /// reels are possible under ReelPattern.R6_16, or 3 free spin reels under
    /// ReelPattern.R6_123456. The bonus count is not used.
    /// </summary>
    protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
    {
      if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 2, ReelPattern.R6_16))
      {
        return true;
      }
      if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R6_123456))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Handles OnReelSpinComplete for reel index. It counts earlier reels, not symbols, that hold a
    /// Jackpot or a Scatter, then adds the current reel. Jackpot takes priority: a reel with both
    /// is only zoomed as a jackpot. Example: reels 0 and 1 hold Jackpots and reel 2 has one, so
    /// totalJP reaches 3 when the zoom rule is checked.
    /// </summary>
    public void ReelSpinCompleteAction(int index)
    {
      int totalJP = 0;
      int totaFS = 0;

      for (int i = 0; i < index; i++)
      {
        if (reelManager[i].IsReelContains(SlotSymbol.Jackpot))
        {
          totalJP++;
        }

        if (reelManager[i].IsReelContains(SlotSymbol.Scatter))
        {
          totaFS++;
        }
      }

      if (reelManager[index].IsReelContains(SlotSymbol.Jackpot))
      {
        totalJP++;
        if (CommonFunction.CheckCanPlaySoundScheme(index, totalJP, 2, ReelPattern.R6_16))
        {
          reelManager[index].ZoomSymbolOfType(SlotSymbol.Jackpot);
        }
      }
      else if (reelManager[index].IsReelContains(SlotSymbol.Scatter))
      {
        totaFS++;
        if (CommonFunction.CheckCanPlaySoundScheme(index, totaFS, 3, ReelPattern.R6_123456))
        {
          reelManager[index].ZoomSymbolOfType(SlotSymbol.Scatter);
        }
      }
    }

    /// <summary>
    /// Thins out runs of ExpandWild in each row. The list is read row-major: index = row *
    /// reelCount + column. An ExpandWild that is not the row's first and is followed by another
    /// ExpandWild is replaced by a random value from randSymbolArr. Example: ExpandWild in columns
    /// 0, 1 and 2 keeps columns 0 and 2 and replaces column 1. The first call is passed through
    /// unchanged.
    /// </summary>
    public override void SetIconSymbols(List<int> SymbolsList, bool isAutoSpin = false)
    {
      int[] randSymbolArr = { 201, 202, 203, 204, 101, 102, 103, 104, 105 };
      if (!isFirstTime)
      {
        for (int i = 0; i < currentSlotMachine.Rows(); i++)
        {
          int count = 0;
          for (int j = 0; j < slotReelsObject.Length; j++)
          {
            int index = i * slotReelsObject.Length + j;
            bool isNextReelExpand = false;

            if (j < (slotReelsObject.Length - 1))
            {
              isNextReelExpand = (SymbolsList[i * slotReelsObject.Length + (j + 1)] == SlotSymbol.ExpandWild ? true : false);
            }
            if (SymbolsList[index] == SlotSymbol.ExpandWild)
            {
              if (count != 0 && isNextReelExpand)
              {
                SymbolsList[index] = randSymbolArr[UnityEngine.Random.Range(0, randSymbolArr.Length)];
              }
              count++;
            }
          }
        }
      }
      isFirstTime = false;
      base.SetIconSymbols(SymbolsList, isAutoSpin);
    }

    /// <summary>
    /// Per-icon expand effect. After delayExpandAnim it shows the "Expand" child and plays the
    /// given animator state. After delaySetExpandIcon it sets the Icon to ExpandWild. After 2 s
    /// more it hides the child, 4 s after starting with the defaults.
    /// </summary>
    IEnumerator PlayWhiteLayer(GameObject actualSymbol, SlotIconManager slotIcon, string aniName)
    {
      yield return new WaitForSeconds(delayExpandAnim);
      GameObject expandAnim = slotIcon.transform.Find("Expand").gameObject;
      expandAnim.SetActive(true);
      expandAnim.GetComponent<Animator>().Play(aniName);

      yield return new WaitForSeconds(delaySetExpandIcon);
      slotIcon.Icon = SlotSymbol.ExpandWild;

      yield return new WaitForSeconds(2.0f);
      expandAnim.SetActive(false);
    }

    /// <summary>
    /// Scatter data is parsed before the base class processes the same JSON.
    /// ProcessServerFreeSpinData does the same for free spins.
    /// </summary>
    public override void ProcessServerSpinData(string rawJsonData)
    {
      ProcessWinningScatterData(rawJsonData);
      base.ProcessServerSpinData(rawJsonData);
    }

    public override void ProcessServerFreeSpinData(string jsonData)
    {
      ProcessWinningScatterData(jsonData);
      base.ProcessServerFreeSpinData(jsonData);
    }

    /// <summary>
    /// Clears winningLineList. Then, for each WinningScatter entry, it overwrites the three scatter
    /// fields and appends the entry's CoinsWin to coinsWin. With two entries the fields hold the
    /// second one, while coinsWin gains both amounts. An empty array leaves the fields as
    /// ResetSpinStatus set them.
    /// </summary>
    private void ProcessWinningScatterData(string rawJsonData)
    {
      var data = JSON.Parse(rawJsonData);
      var winningScatterDataList = data["WinningScatter"].AsArray;
      winningLineList.Clear();
      foreach (KeyValuePair<string, JSONNode> kv in winningScatterDataList)
      {
        JSONNode winningScatter = (JSONNode)kv;

        scatterSymbol = winningScatter["Symbol"].AsInt;
        sCoinWin = winningScatter["CoinsWin"].AsInt;
        numberOfScatterSymbolsInLine = winningScatter["NumberOfSymbol"].AsInt;
        coinsWin.Add(sCoinWin);
      }
    }

    private void ResetWinningScatter()
    {
      scatterSymbol = 0;
      sCoinWin = 0;
      numberOfScatterSymbolsInLine = 0;
    }

    /// <summary>
    /// jackpotType is set to -1 and the scatter fields are cleared before the base reset, so the
    /// next spin starts with no jackpot or scatter win.
    /// </summary>
    public override void ResetSpinStatus()
    {
      jackpotType = -1;
      ResetWinningScatter();
      base.ResetSpinStatus();
    }

    /// <summary>
    /// When scatter coins were won, the scatter animation starts before the base class shows the
    /// other wins.
    /// </summary>
    protected override float ShowAllWins()
    {
      if (sCoinWin > 0)
      {
        DoScatterTriggerEvent();
      }
      return base.ShowAllWins();
    }

    /// <summary>
    /// Every Scatter icon moves to z -1, further along z than the -0.6 to -0.8 layers used for
    /// other highlights, and plays "2-Animate".
    /// </summary>
    void DoScatterTriggerEvent()
    {
      for (int i = 0; i < slotReelsObject.Length; i++)
      {
        for (int j = 0; j < currentSlotMachine.Rows(); j++)
        {
          ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
          SlotIconManager lastSlotIconManager = reelManager.GetSlotIconManagerOnRow(j);

          if (lastSlotIconManager.Icon == SlotSymbol.Scatter)
          {
            lastSlotIconManager.transform.localPosition = new Vector3(lastSlotIconManager.transform.localPosition.x, lastSlotIconManager.transform.localPosition.y, -1f);
            lastSlotIconManager.GetSpriteAnimator().Play("2-Animate");
          }
        }
      }
    }
  }
}
