/*
 * Runs a single-pick bonus round. Entering it moves the bonus scene into view and reads the spin's
 * bonus amount, and the first box clicked in normal mode flips over to show that amount. When the
 * flip completes, every other box is revealed, darkened, with a random decoy value. Meanwhile a
 * separate coroutine waits 1.5 s before starting the base class's server response request. In
 * grand mode the click is saved and the jackpot request starts; ReEnterBonusMode reads the amount
 * again and replays the click. ExitBonusMode flips the boxes back, clears their flags and the slot
 * data, and returns control to the spin manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Shell.Stucture;
using UnityEngine;
using SimpleJSON;
using ValbeTia.Net.Slot;
using ValbeTia.SlotMachine;

using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

public class SM_Room02BonusManager : SM_BaseBonusManager, ILanguageManager
{
    public GameObject[] bonusBoxes;

    public GameObject[] bonusValues;
    public GameObject fadeBackground;
    public GameObject reelsContent;
    public GameObject bonusMode;

    public GameObject titleDescriptionBonusTwo;

    public GameObject[] titleCoins;

    public AudioClip revealSfx;
    /// <summary>
    /// One flag per box, set once it has flipped. A set flag blocks a second pick of that box and
    /// keeps it out of the decoy reveal.
    /// </summary>
    private bool[] isTriggeredbonusBoxes;
    private float bonusAmountToWin;
    /// <summary>
    /// Set by the first normal-mode pick and cleared only by reset or the grand-mode branch, so
    /// only one pick is taken per round.
    /// </summary>
    private bool boxPressDisable;
    /// <summary>
    /// Box clicked when the grand-mode jackpot request started; ReEnterBonusMode replays it.
    /// </summary>
    private int tempPress;

    public override void Start()
    {
        base.Start();

        LanguageManager.Register(this);

        Debug.Log("Preparation to start my room02 bonus game with : " + bonusAmountToWin);

        // y -3 is the parked position that SwitchToBonusState also uses; the origin is the shown
        // position.
        bonusMode.transform.position = new Vector3(0, -3, 0);
        fadeBackground.SetActive(true);

        // Sized from bonusBoxes, so every index used by BoxPress and the reveal loops has a flag.
        this.isTriggeredbonusBoxes = new bool[bonusBoxes.Length];
    }

    /// <summary>
    /// Returns each box to its upright, unplayed state and allows a new pick; ExitBonusMode calls
    /// it.
    /// </summary>
    private void reset()
    {
        for (int i = 0; i < bonusBoxes.Length; i++)
        {
            Debug.Log("rotate the item back to default position");
            LeanTween.rotate(bonusBoxes[i], new Vector3(0f, 0f, 0f), 0.1f);
            bonusBoxes[i].GetComponent<tk2dSpriteAnimator>().Play("3-Animate");
            bonusBoxes[i].GetComponent<tk2dSprite>().color = new Color(255, 255, 255, 255);
            this.isTriggeredbonusBoxes[i] = false;
        }
        this.boxPressDisable = false;
    }

    private void SetupBonusGame()
    {
        bonusAmountToWin = spinManager.slotdata.bonusAmount * 1.0f;
        Debug.Log("bonus Amount to win: " + bonusAmountToWin);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        for (int i = 0; i < bonusBoxes.Length; i++)
        {
            // Per-iteration copy: a for loop shares one variable across iterations, so capturing i
            // directly would make every handler see bonusBoxes.Length.
            int currentIndex = i;
            bonusBoxes[i].GetComponent<tk2dUIItem>().OnClick += delegate
            {
                BoxPress(currentIndex);
            };
        }
    }

    private void BoxPress(int boxNumber)
    {
        this.currentMode = spinManager.currentMode;
        bool inJackpot = spinManager.inJackpot;
        if (!this.boxPressDisable && !inJackpot)
        {
            ShowLoading(true);
        }

        if (!this.boxPressDisable && this.currentMode == (int)SlotMachineConstant.GameMode.Normal && !inJackpot)
        {

            ShowLoading(false);
            // The lock is set before the duplicate check, so even a press on an already flipped
            // box ends further picks.
            this.boxPressDisable = true;

            if (this.isTriggeredbonusBoxes[boxNumber])
            {
                return;
            }

            this.isTriggeredbonusBoxes[boxNumber] = true;
            SoundManager.PlaySFX(this.revealSfx, false);

            // Turns the box 180 degrees about X over 0.5 s, then passes the box index to
            // DoRevealBonusValue.
            LeanTween.rotate(bonusBoxes[boxNumber], new Vector3(180f, 0f, 0f), 0.5f).setOnComplete(DoRevealBonusValue).setOnCompleteParam(boxNumber);

            // Runs alongside the flip. Its 1.5 s wait outlasts the 0.5 s turn, so the reveal
            // begins before the server request.
            StartCoroutine(UpdateServerEndBonusGame());
        }
        else if (this.currentMode == (int)SlotMachineConstant.GameMode.Grand && !inJackpot)
        {
            tempPress = boxNumber;
            this.boxPressDisable = false;
            spinManager.inJackpot = true;
            StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());
        }
    }

    private IEnumerator UpdateServerEndBonusGame()
    {
        //Bonus 2 is Game Over, so update the server.
        yield return new WaitForSeconds(1.5f);
        StartCoroutine(GetBonusGameRespondServer());
    }

    private void DoRevealBonusValue(object boxNumber)
    {
        int bonusBoxNumber = (int)boxNumber;

        tk2dSpriteAnimator spriteAnimator = bonusBoxes[bonusBoxNumber].GetComponent<tk2dSpriteAnimator>();

        Debug.Log("sprite animator: " + spriteAnimator);

        spriteAnimator.Play("BonusResult-Animate");

        // Moves the value display to the origin; ExitBonusMode parks it at x -5.
        bonusValues[bonusBoxNumber].transform.position = new Vector3(0f, 0f, 0f);

        GameObject valueTarget = bonusValues[bonusBoxNumber].transform.Find("amount").gameObject;


        string valueStr = bonusAmountToWin.ToString(AMOUNT_FORMAT);

        string result = this.TrimToThousandDisplay(valueStr);
        valueTarget.GetComponent<EasyFontTextMesh>().Text = result;

        // Only the picked box is flagged at this point, so every other box gets the decoy reveal.
        this.DoRevealRemainingBoxes();
    }

    private void DoRevealRemainingBoxes()
    {
        for (int i = 0; i < bonusBoxes.Length; i++)
        {
            if (!this.isTriggeredbonusBoxes[i])
            {
                Debug.Log("Darkened the remaining boxes ");

                tk2dSprite sprite = bonusBoxes[i].GetComponent<tk2dSprite>();
                Debug.Log(sprite.color);
                // A half-grey tint marks the boxes that were not picked.
                sprite.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);


                LeanTween.rotate(bonusBoxes[i], new Vector3(180f, 0f, 0f), 0.5f).setOnComplete(RemainingBoxesOnAnimationComplete).setOnCompleteParam(i);
                this.isTriggeredbonusBoxes[i] = true;
            }
        }
    }

    private void RemainingBoxesOnAnimationComplete(object boxNumber)
    {
        int bonusBoxNumber = (int)boxNumber;

        tk2dSpriteAnimator spriteAnimator = bonusBoxes[bonusBoxNumber].GetComponent<tk2dSpriteAnimator>();

        Debug.Log("sprite animator: " + spriteAnimator);

        spriteAnimator.Play("BonusResult-Animate");

        bonusValues[bonusBoxNumber].transform.position = new Vector3(0f, 0f, 0f);

        GameObject valueTarget = bonusValues[bonusBoxNumber].transform.Find("amount").gameObject;

        valueTarget.GetComponent<EasyFontTextMesh>().Text = RandomValueForOtherBoxes();
    }

    private string RandomValueForOtherBoxes()
    {
        // Each ratio is a random value from 0 to 1 rounded to one decimal, so their sum runs from
        // 0 to 2 in steps of 0.1. With an amount of 1000 and ratios 0.3 and 0.9 the decoy is 1200,
        // so a decoy can exceed the real win.
        float randMultiRatio01 = Mathf.Round(UnityEngine.Random.value * 10) / 10.0f;
        float randMultiRatio02 = Mathf.Round(UnityEngine.Random.value * 10) / 10.0f;
        float value = this.bonusAmountToWin * (randMultiRatio01 + randMultiRatio02);
        value = Mathf.Round(value);
        string valueStr = value.ToString(AMOUNT_FORMAT);
        string result = this.TrimToThousandDisplay(valueStr);
        return result;
    }

    private string TrimToThousandDisplay(string amount)
    {
        // Strings longer than seven characters lose their last four and gain a k; if the format
        // yields "1,234,567", the result is "1,234k".
        if (amount.Length > 7)
        {
            int l = amount.Length - 4;
            amount = amount.Substring(0, l) + "k";
        }
        return amount;
    }

    public override IEnumerator EnterBonusMode()
    {
        SM_AudioManager.Instance.EnterBonus();

        SwitchToBonusState(true);

        SetupBonusGame();

        yield return new WaitForSeconds(1.0f);
        LoadingIndicatorManager.Hide();
        yield break;
    }

    public override void ReEnterBonusMode()
    {
        SetupBonusGame();
        // Reads the amount again before replaying the click saved in tempPress.
        BoxPress(tempPress);
    }

    public override void ExitBonusMode()
    {
        reset();
        this.SwitchToBonusState(false);
        foreach (var target in bonusValues)
        {
            // Parks each value display to the left until the next reveal moves it back.
            target.transform.position = new Vector3(-5f, 0f, 0f);
        }

        LoadingIndicatorManager.Hide();

        SM_AudioManager.Instance.EnterDefault();

        spinManager.slotdata.totalWin = 0;
        spinManager.slotdata.bonusAmount = 0;

        SlotMachineEvent.DoInputDisabled(false);
        spinManager.ResetDisplay();
        StartCoroutine(SM_ReelSpinManager.Instance.CheckNextMove());
    }

    private void SwitchToBonusState(bool isEnable)
    {
        SM_PlayControllerManager.Instance.ShowPanel(!isEnable);
        if (isEnable)
        {
            bonusMode.transform.position = new Vector3(0, 0, 0);
        }
        else
        {
            bonusMode.transform.position = new Vector3(0, -3, 0);
        }
        spinManager.inChecking = false;
    }

    public void ChangeLanguage(LanguageData manager)
    {
        if (titleDescriptionBonusTwo != null)
        {
            titleDescriptionBonusTwo.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonusTwo;

            // Coin labels are only updated when the title object exists, because this loop sits
            // inside that null check.
            for (int i = 0; i < titleCoins.Length; i++)
            {
                if (titleCoins[i] != null)
                {
                    titleCoins[i].GetComponent<EasyFontTextMesh>().Text = manager.titleCoins;
                }
            }
        }
    }
}
