/*
 * Gives the room its own play-panel behaviour. In non-holder mode it opens and closes the
 * auto-spin option background by lerping its vertical scale over 0.2 seconds in Update. Max bet
 * moves the bet manager and slot data to the last entries of the line-bet and multiplier arrays,
 * then recalculates the total bet, but only when no spin, check, respin or auto spin is active.
 * The total-win text counts up from zero while a coin sound plays, then hands off to
 * AnimateWinCoinTxt. The panel slides in or out on its local Y axis.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

public class Room1600PlayController : PlayControllerManagerV3
{
    public Transform autoOptionBg;

    private float startingValue, endingValue;
    private bool updateValue;
    /// <summary>
    /// Shared by ToggleAutoSpinSelection, which sets them, and Update, which reads them each frame
    /// until percentage reaches 1.
    /// </summary>
    private float startingTime, elapseTime, percentage;

    private float expectedTime = 0.2f;

    private SM_BetManagerV2 betManager;

    protected override void Awake()
    {
        base.Awake();

        betManager = FindObjectOfType<SM_BetManagerV2>();
    }

    // Update is called once per frame
    void Update()
    {
        if (updateValue)
        {
            elapseTime = Time.time - startingTime;
            // For example, after 0.1 seconds percentage is 0.5, so growing from 0 toward 0.26
            // gives a Y scale of 0.13.
            percentage = elapseTime / expectedTime;

            if (percentage >= 1)
            {
                // Clamping to 1 makes the last frame land exactly on endingValue, and clearing
                // updateValue stops further frames from changing the scale.
                percentage = 1;
                updateValue = false;
            }

            autoOptionBg.localScale = new Vector3(autoOptionBg.localScale.x, Mathf.Lerp(startingValue, endingValue, percentage), 1);
        }
    }



    protected override void ToggleAutoSpinSelection()
    {
        StartCoroutine(PressEffect(slotMachineAutoStartButton));

        PlayAutoSpinButtonSFX();

        if (useHolderToMove)
        {
            if (autoSpinCo == null)
            {
                autoSpinCo = AutoSpinMoveHolder(isOptionOpened);
            }
            else
            {
                StopCoroutine(autoSpinCo);
            }
        }
        else
        {
            // The target follows the state before the toggle, so an open option shrinks to 0 and a
            // closed one grows to 0.26.
            if (isOptionOpened)
            {
                endingValue = 0;
            }
            else
            {
                endingValue = 0.26f;
            }

            updateValue = true;
            // The tween starts from the current Y scale, so a toggle during an animation reverses
            // from wherever the scale is.
            startingValue = autoOptionBg.localScale.y;
            startingTime = Time.time;
        }

        // The flag is flipped only after the target is chosen above, and the next toggle relies on
        // that.
        isOptionOpened = !isOptionOpened;
    }

    public override void CancelAutoSpinOptionTween()
    {
    }

    public override void MaximumBet()
    {
        var inChecking = spinManager.inChecking;
        if (!spinManager.inSpinning && !inChecking && !spinManager.inRespin && !spinManager.IsAutoSpinAvailable())
        {
            StartCoroutine(PressEffect(slotMachineMaxButton));

            // At the top bet the add button is disabled and dimmed, while remove is enabled and
            // lit so the bet can be lowered.
            betManager.slotMachineAddBetButton.GetComponent<tk2dUIItem>().enabled = false;
            betManager.DimBtn(betManager.slotMachineAddBetButton);

            betManager.slotMachineRemoveBetButton.GetComponent<tk2dUIItem>().enabled = true;
            betManager.LightBtn(betManager.slotMachineRemoveBetButton);

            // This is the index of the last entry. For example, with 5 line bets it becomes 4.
            betManager.betManagerBetList = betManager.LineBetArray.Length - 1;

            if (audioManager != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.maxBetSfx);
            }
            else
            {
                SM_AudioManager.Instance.ButtonSfx();
            }

            var lineBet = currentSlotMachine.LineBetValues()[currentSlotMachine.LineBetValues().Length - 1];
            spinManager.slotdata.lineBet = lineBet;
            spinManager.slotdata.totalLines = currentSlotMachine.TotalLines();

            var betValue = currentSlotMachine.customOption.multiplyAmount[currentSlotMachine.customOption.multiplyAmount.Length - 1];
            spinManager.slotdata.betValue = betValue;

            // This runs after lineBet, totalLines and betValue are all set, because it reads them
            // to produce the total.
            spinManager.CalTotalBet();
        }
    }

    public override void UpdateTotalWinTxt(long totalWin)
    {
        // Cancelling any running count-up first stops an older tween from writing over the text.
        LeanTween.cancel(controlPanel.textTotalWin);
        // The total bet is captured now, so the completion callback uses the bet from when this
        // call was made.
        var totalBet = spinManager.slotdata.totalBet;
        float coinLoopTime = 0.0f;

        coinLoopTime = CoinLoopTime();

        // No coin sound starts when entering free spin mode, but the completion callback still
        // calls the stop methods.
        if (!spinManager.enterFreeSpinMode)
        {
            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {
                    audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
                }
                else
                {
                    audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource);
                }
            }
        }
        coinTween = LeanTween.value(controlPanel.textTotalWin, 0f, 1f, coinLoopTime).setOnUpdate((float modifier) =>
        {
            // The modifier runs from 0 to 1. For example, a totalWin of 12000 at 0.5 shows
            // "6,000", and the final 0 placeholder makes zero display as "0".
            controlPanel.textTotalWin.GetComponent<EasyFontTextMesh>().Text = ((double)modifier * totalWin).ToString("###,###,###,##0");
        }).setOnComplete(() =>
        {
            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {
                    audioManager.StopCoinSourceSfx();
                }
                else
                {
                    audioManager.StopMultiSourceSfx();
                }

            }
            AnimateWinCoinTxt(totalWin, totalBet);
        }).id;
    }

    public override void ShowPanel(bool boolean)
    {
        SetCurrentActivePanelController(this, boolean);

        // This local value overrides the 0.2-second field, so the slide takes one second.
        float expectedTime = 1;

        // Cancelling first lets a new call replace a slide already in progress instead of fighting
        // it.
        LeanTween.cancel(gameObject);
        if (boolean)
        {
            LeanTween.moveLocalY(gameObject, defaultPositionY, expectedTime).setEase(LeanTweenType.linear);
            // When shown, the blocking object is off so input reaches the panel. When hidden, it
            // is switched on.
            blockingObject.SetActive(false);
        }
        else
        {
            LeanTween.moveLocalY(gameObject, -2, expectedTime).setEase(LeanTweenType.linear);
            blockingObject.SetActive(true);
        }
    }
}
