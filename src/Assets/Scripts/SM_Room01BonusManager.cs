/*
 * Runs a three-chest pick bonus round. On entry it swaps the reels for the bonus scene and, in
 * normal mode, splits the spin's bonus amount into three prizes, either as added parts or as a
 * base amount followed by a multiplier. Each chest click shakes the chest. When the shake ends,
 * the next prize in reveal order (not the chest's own slot) is shown and folded into the running
 * total. After the third reveal the base class's server response request starts. ExitBonusMode
 * then restores chests, positions, counters and slot data before handing control back to the spin
 * manager. In grand mode a click is saved in tempPress and the jackpot request starts instead;
 * ReEnterBonusMode later rebuilds the prizes and replays that click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Shell.Stucture;
using UnityEngine;
using ValbeTia.SlotMachine;

using ValbeTia.SlotMachine.Controller;
using SimpleJSON;
using ValbeTia.Net.Slot;
using ValbeTia.Utils;

public class SM_Room01BonusManager : SM_BaseBonusManager, ILanguageManager
{

    /// <summary>
    /// Zero or one, rolled in EnterBonusMode: zero prepares the additive split and one the
    /// multiplier split. ReEnterBonusMode reuses this stored roll rather than rolling again.
    /// </summary>
    int randomOptional;

    /// <summary>
    /// Zero or one, choosing the multiplier layout: zero puts the base amount first in reveal order
    /// and the zero prize last, while one puts the zero prize first.
    /// </summary>
    int randomOptionalTwo;

    /// <summary>
    /// Candidate multipliers. OptionalTwo scales each by ten to get the divisor it tests, trying
    /// them from smallest up after the sort in EnterBonusMode.
    /// </summary>
    List<float> multiplyNumber = new List<float>() { 0.2f, 0.3f, 0.4f, 0.5f };

    /// <summary>
    /// The bonus identifier for the start game.
    /// </summary>

    private int bonusGameId;

    /// <summary>
    /// tempValue counts the chests opened this round (0 to 3) and indexes the prize arrays, so
    /// prizes go out in reveal order; it is reset only in ExitBonusMode. tempPress holds the chest
    /// clicked when the grand-mode jackpot request was started.
    /// </summary>
    private int tempValue, tempPress;

    /// <summary>
    /// Running remainder while OptionalOne carves the bonus amount into three parts.
    /// </summary>
    private int bonusAddAmount;

    private float bonusMultiplyAmount;

    /// <summary>
    /// The bonus box position.
    /// </summary>
    public float[] bonusGameBoxPosition;

    /// <summary>
    /// Additive prizes in reveal order; OptionalOne makes them sum to the spin's bonus amount.
    /// </summary>
    public int[] bonusAddGameBox;

    /// <summary>
    /// Multiplier prizes in reveal order: a base amount, a fraction below one that is applied as a
    /// multiplier, and a zero, arranged by randomOptionalTwo.
    /// </summary>
    public float[] bonusMultiplyGameBox;

    /// <summary>
    /// optionalOne and optionalTwo decide which reveal method BonusBoxSelected calls; each Optional
    /// method sets both flags.
    /// </summary>
    private bool optionalOne;

    private bool optionalTwo;

    private bool boxOnePress, boxTwoPress, boxThreePress;

    /// <summary>
    /// Set while a chest is shaking so that further normal-mode clicks are ignored;
    /// BonusBoxSelected clears it once the prize is shown.
    /// </summary>
    private bool boxPressDisable;

    private bool inJackpot;

    /// <summary>
    /// Kept in fields so that OnDisable removes the same delegate instances OnEnable added.
    /// Removing newly built lambdas would leave the original handlers attached.
    /// </summary>
    private Action boxOneClick, boxTwoClick, boxThreeClick;

    /// <summary>
    /// The box content.
    /// </summary>
    public GameObject[] boxContent;

    /// <summary>
    /// The bonus content.
    /// </summary>
    public GameObject[] bonusContent;

    /// <summary>
    /// The fade background.
    /// </summary>
    public GameObject fadeBackground;

    /// <summary>
    /// The bonus blank content.
    /// </summary>
    public GameObject[] bonusBlankContent;

    /// <summary>
    /// The play mode background.
    /// </summary>
    public GameObject playModeBackground;

    /// <summary>
    /// The reels content.
    /// </summary>
    public GameObject reelsContent;

    /// <summary>
    /// The bonus mode.
    /// </summary>
    public GameObject bonusMode;

    public GameObject bonusModeBackground;

    /// <summary>
    /// The title description bonus one.
    /// </summary>
    public GameObject titleDescriptionBonusOne;

    /// <summary>
    /// The bonus box.
    /// </summary>
    private tk2dUIItem[] bonusBox;

    /// <summary>
    /// The sprite bonus box.
    /// </summary>
    private tk2dSprite[] spriteBonusBox;

    /// <summary>
    /// The text bonus game box.
    /// </summary>
    public GameObject[] textBonusGameBox;

    /// <summary>
    /// The text bonus total win.
    /// </summary>
    public GameObject textBonusTotalWin;

    /// <summary>
    /// The sound effect for chest open.
    /// </summary>
    public AudioClip chestOpenSfx;

    public AudioClip defaultBgm;

    public AudioClip bonusBgm;

    /// <summary>
    /// The box position.
    /// </summary>
    private Vector3[] boxPosition;

    /// <summary>
    /// Caches the click and sprite components of the chests. Both arrays hold three entries, so
    /// boxContent must not have more than three.
    /// </summary>
    private void Awake()
    {
        bonusBox = new tk2dUIItem[3];
        spriteBonusBox = new tk2dSprite[3];
        for (int i = 0; i < boxContent.Length; i++)
        {
            bonusBox[i] = boxContent[i].GetComponent<tk2dUIItem>();
            spriteBonusBox[i] = boxContent[i].GetComponent<tk2dSprite>();
        }
    }

    /// <summary>
    /// Runs after Awake, so the cached click components exist when the handlers are attached.
    /// </summary>
    private void OnEnable()
    {
        boxOneClick = delegate { BoxPress(0); };
        boxTwoClick = delegate { BoxPress(1); };
        boxThreeClick = delegate { BoxPress(2); };
        bonusBox[0].OnClick += boxOneClick;
        bonusBox[1].OnClick += boxTwoClick;
        bonusBox[2].OnClick += boxThreeClick;
    }

    private void OnDisable()
    {
        bonusBox[0].OnClick -= boxOneClick;
        bonusBox[1].OnClick -= boxTwoClick;
        bonusBox[2].OnClick -= boxThreeClick;
    }

    public override void Start()
    {
        base.Start();

        LanguageManager.Register(this);

        HideContent();

        bonusAddGameBox = new int[3];

        // Records each chest's starting position so ExitBonusMode can move chests back after the
        // shake tween has moved them; only the first three slots are filled.
        boxPosition = new Vector3[5];
        for (int i = 0; i < 3; i++)
        {
            boxPosition[i] = new Vector3(boxContent[i].transform.position.x, boxContent[i].transform.position.y, boxContent[i].transform.position.z);
        }
    }

    public override IEnumerator EnterBonusMode()
    {
        SM_AudioManager.Instance.EnterBonus();

        ResetBonusAmountText();

        spinManager.inChecking = false;
        HideContent();
        //To make algorithm to work inreordered order for the next function flow 
        multiplyNumber.Sort();
        /// <summary>
        /// Get the Server Return  current Mode
        /// </summary>
        currentMode = spinManager.currentMode;

        textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = "0";

        // Integer Random.Range excludes its upper bound, so both rolls are 0 or 1.
        randomOptional = UnityEngine.Random.Range(0, 2);
        randomOptionalTwo = UnityEngine.Random.Range(0, 2);


        // Prizes are only prepared in normal mode. In grand mode the first click goes to the
        // jackpot, and ReEnterBonusMode prepares the prizes afterwards.
        if (currentMode == (int)SlotMachineConstant.GameMode.Normal)
        {
            if (randomOptional == 0)
            {
                OptionalOne();
            }
            else if (randomOptional == 1)
            {
                OptionalTwo();
            }
        }

        SwitchToBonusState(true);

        yield return new WaitForSeconds(1.0f);
        LoadingIndicatorManager.Hide();
    }

    /// <summary>
    /// Replays the click that the grand-mode branch of BoxPress saved in tempPress, after
    /// rebuilding the prizes from the rolls stored by EnterBonusMode.
    /// </summary>
    public override void ReEnterBonusMode()
    {
        ResetBonusAmountText();
        //To make algorithm to work inreordered order for the next function flow 
        multiplyNumber.Sort();

        /// <summary>
        /// Get the Server Return  current Mode
        /// </summary>
        currentMode = spinManager.currentMode;

        if (currentMode == (int)SlotMachineConstant.GameMode.Normal)
        {
            if (randomOptional == 0)
            {
                OptionalOne();
            }
            else if (randomOptional == 1)
            {
                OptionalTwo();
            }
        }

        BoxPress(tempPress);
    }


    public override void ExitBonusMode()
    {
        SoundManager.Play(defaultBgm, true);

        spinManager.inChecking = false;
        SwitchToBonusState(false);


        // Back to the unopened chest sprites; BonusBoxSelected swaps in the 02 variants.
        spriteBonusBox[0].SetSprite("bonusGame_chestGreen01");
        spriteBonusBox[1].SetSprite("bonusGame_chestYellow01");
        spriteBonusBox[2].SetSprite("bonusGame_chestRed01");

        // Re-enables each collider that BoxPress turned off and returns each chest to the position
        // recorded in Start.
        for (int i = 0; i < bonusContent.Length; i++)
        {
            boxContent[i].GetComponent<BoxCollider>().enabled = true;
            bonusContent[i].SetActive(false);
            boxContent[i].transform.position = boxPosition[i];
        }

        boxOnePress = false;
        boxTwoPress = false;
        boxThreePress = false;
        boxPressDisable = false;
        // Zeroing tempValue restarts the reveal order for the next round.
        tempValue = 0;
        textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = "0";
        bonusGameTotalAmount = 0;
        LoadingIndicatorManager.Hide();
        spinManager.ResetDisplay();

        spinManager.slotdata.totalWin = 0;
        spinManager.slotdata.bonusAmount = 0;


        SlotMachineEvent.DoInputDisabled(false);
        StartCoroutine(SM_ReelSpinManager.Instance.CheckNextMove());
    }

    /// <summary>
    /// The change optional one.
    /// </summary>
    public void OptionalOne()
    {
        optionalOne = true;
        optionalTwo = false;

        // Example with a bonus amount of 100: box 0 = Range(0, 101), say 40, leaving 61; box 1 =
        // Range(0, 61), say 25, leaving 36; box 2 = 36 - 1 = 35. The parts sum to 100. Adding one
        // here and taking it back on box 2 lets the exclusive upper bound of Random.Range still
        // reach the full amount.
        bonusAddAmount = spinManager.slotdata.bonusAmount + 1;

        bonusAddGameBox[0] = UnityEngine.Random.Range(0, bonusAddAmount);

        bonusAddAmount = bonusAddAmount - bonusAddGameBox[0];

        bonusAddGameBox[1] = UnityEngine.Random.Range(0, bonusAddAmount);

        bonusAddAmount = bonusAddAmount - bonusAddGameBox[1];

        bonusAddGameBox[2] = bonusAddAmount - 1;

        // With a non-negative bonus amount the last part is already at least zero, because each
        // earlier draw stays below the remainder.
        if (bonusAddGameBox[2] < 0)
        {
            bonusAddGameBox[2] = 0;
        }

    }

    /// <summary>
    /// The change optional two.
    /// </summary>
    public void OptionalTwo()
    {
        optionalOne = false;

        optionalTwo = true;

        bonusMultiplyAmount = spinManager.slotdata.bonusAmount;

        /******Avoid 0.2,0.3,0.4 then 0.5 not sufficient amount cause got negative value stay ******/
        if (bonusMultiplyAmount > 1500)
        {
            for (int i = 0; i < multiplyNumber.Count; i++)
            {

                float value = multiplyNumber[i] * 10f;
                // Example with 2000 and multiplier 0.2: the divisor is 2 and 2000 divides evenly,
                // so the prizes become 1000, 0.2, 0 or 0, 1000, 0.2. Revealing 1000 and then the
                // 0.2 (shown as x2) brings the total back to 2000.
                if (bonusMultiplyAmount % value == 0)
                {

                    if (randomOptionalTwo == 0)
                    {
                        // The base amount always comes before the multiplier in reveal order, so
                        // the multiplication applies to it. The zero goes either before both or
                        // after both.
                        bonusMultiplyGameBox[0] = bonusMultiplyAmount / value;
                        bonusMultiplyGameBox[1] = multiplyNumber[i];
                        bonusMultiplyGameBox[2] = 0f;
                    }
                    else
                    {
                        bonusMultiplyGameBox[0] = 0f;
                        bonusMultiplyGameBox[1] = bonusMultiplyAmount / value;
                        bonusMultiplyGameBox[2] = multiplyNumber[i];
                    }

                    return;

                }
                else if (value == 4)
                {
                    // Reached when the amount passes none of the divisibility checks up to this
                    // step, so the additive split is prepared. The loop still goes on to the last
                    // multiplier.
                    OptionalOne();
                }

            }//loop end
        }
        else
        {
            // Amounts of 1500 or less always use the additive split.
            OptionalOne();
        }


    }

    /// <summary>
    /// Boxs the press.
    /// </summary>
    /// <param name="i">The index.</param>
    private void BoxPress(int i)
    {
        // Re-read on every click so that the branches below follow the spin manager's current
        // state.
        inJackpot = spinManager.inJackpot;
        currentMode = spinManager.currentMode;

        if (!boxPressDisable && !inJackpot)
        {
            ShowLoading(true);
        }

        if (!boxPressDisable && currentMode == (int)SlotMachineConstant.GameMode.Normal && !inJackpot)
        {

            // In normal mode the indicator shown just above is hidden again at once; it stays up
            // only in the grand branch.
            ShowLoading(false);

            boxPressDisable = true;

            boxContent[i].GetComponent<BoxCollider>().enabled = false;

            bonusGameBoxPosition[i] = boxContent[i].transform.position.x;

            // Shake: the chest moves 0.05 to the right over 0.05 s, looping 15 times with clamp
            // looping. BonusBoxSelected then receives the chest index as its parameter.
            LeanTween.moveX(boxContent[i], bonusGameBoxPosition[i] + 0.05f, 0.05f).setRepeat(15).setLoopClamp().setOnComplete(BonusBoxSelected, i);

        }
        else if (currentMode == (int)SlotMachineConstant.GameMode.Grand && !inJackpot)
        {
            //set the tempPress to i so we can re enter time to play using reEnterBonus function at the same bonus gmae number
            tempPress = i;
            // Keeping the lock off lets the replay of tempPress in ReEnterBonusMode pass the
            // normal-mode check.
            boxPressDisable = false;
            spinManager.inJackpot = true;
            StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());

        }

    }

    /// <summary>
    /// Bonuses the box selected.
    /// </summary>
    /// <param name="i">The index.</param>
    public void BonusBoxSelected(object i)
    {
        // LeanTween passes the completion parameter as an object, so the index is unboxed here.
        int index = (int)i;
        if (optionalOne == true)
        {
            ShowAddBonusAmount(index);
        }
        else if (optionalTwo == true)
        {
            ShowMultiplyBonusAmount(index);
        }
        //Close the chest with match color
        if (index == 0)
        {
            // Opened-chest sprite in the chest's own colour; ExitBonusMode restores the 01
            // variants.
            spriteBonusBox[index].SetSprite("bonusGame_chestGreen02");
        }
        else if (index == 1)
        {
            spriteBonusBox[index].SetSprite("bonusGame_chestYellow02");
        }
        else if (index == 2)
        {
            spriteBonusBox[index].SetSprite("bonusGame_chestRed02");

        }

        // Clicks are unlocked only after the reveal, so a new shake cannot overlap the current
        // one.
        boxPressDisable = false;
    }

    /// <summary>
    /// Hides the content.
    /// </summary>
    public void HideContent()
    {
        // Element 3 is parked below view while elements 0 to 2 fade to transparent.
        // MoveBlankContent brings it back once the third fade ends, so the array needs at least
        // four entries.
        bonusBlankContent[3].transform.position = new Vector3(0, -3.5f, 0);
        LeanTween.alpha(bonusBlankContent[0], 0, 0.01f);
        LeanTween.alpha(bonusBlankContent[1], 0, 0.01f);
        LeanTween.alpha(bonusBlankContent[2], 0, 0.01f).setOnComplete(MoveBlankContent);
    }

    public void MoveBlankContent()
    {
        bonusBlankContent[3].transform.position = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Shows the bonus blank content.
    /// </summary>
    /// <param name="number">Number.</param>
    private void ShowBonusBlankContent(int number)
    {
        LeanTween.alpha(bonusBlankContent[number], 1.0f, 1.0f);
    }

    /// <summary>
    /// Shows the add bonus amount.
    /// </summary>
    /// <param name="number">Number.</param>
    private void ShowAddBonusAmount(int number)
    {
        //Game Sound Effect - Chest Open
        ChestOpenSfx();

        // The prize comes from the reveal counter, not the chest index. The first chest opened
        // gets bonusAddGameBox[0], whichever chest it is, and the index only chooses where the
        // text appears.
        if (bonusAddGameBox[tempValue] != 0)
        {
            textBonusGameBox[number].GetComponent<EasyFontTextMesh>().Text = bonusAddGameBox[tempValue].ToString(AMOUNT_FORMAT);
            bonusGameTotalAmount += bonusAddGameBox[tempValue];

            textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = bonusGameTotalAmount.ToString(AMOUNT_FORMAT);
            bonusContent[number].SetActive(true);
        }
        else
        {
            ShowBonusBlankContent(number);
            bonusContent[number].SetActive(false);
        }

        SM_AudioManager.Instance.CoinSfx();

        tempValue++;

        // The third reveal ends the round and starts the base class's server response coroutine.
        if (tempValue == 3)
        {
            StartCoroutine(GetBonusGameRespondServer());
        }
    }

    /// <summary>
    /// Shows the multiply bonus amount.
    /// </summary>
    /// <param name="number">Number.</param>
    private void ShowMultiplyBonusAmount(int number)
    {
        //Game Sound Effect - Chest Open
        ChestOpenSfx();

        float tempNumber = bonusMultiplyGameBox[tempValue];

        // Values of one or more are base amounts added to the total; the cast to int drops any
        // fraction.
        if (tempNumber >= 1)
        {

            textBonusGameBox[number].GetComponent<EasyFontTextMesh>().Text = tempNumber.ToString(AMOUNT_FORMAT);
            bonusGameTotalAmount = (int)(bonusGameTotalAmount + tempNumber);
            bonusContent[number].SetActive(true);
        }
        else if (tempNumber < 1 && tempNumber > 0)
        {
            // A stored 0.2 is shown and applied as x2, so a total of 1000 becomes 2000.
            tempNumber *= 10;
            textBonusGameBox[number].GetComponent<EasyFontTextMesh>().Text = "x" + tempNumber;
            bonusGameTotalAmount = (int)(bonusGameTotalAmount * tempNumber);
            bonusContent[number].SetActive(true);
        }
        else if (tempNumber == 0)
        {
            ShowBonusBlankContent(number);
            bonusContent[number].SetActive(false);
        }

        textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = bonusGameTotalAmount.ToString(AMOUNT_FORMAT);

        SM_AudioManager.Instance.CoinSfx();

        tempValue++;

        if (tempValue == 3)
        {
            StartCoroutine(GetBonusGameRespondServer());
        }
    }

    public void ChestOpenSfx()
    {
        SoundManager.PlaySFX(chestOpenSfx, false);
    }

    /// <summary>
    /// Switchs to bonus state.
    /// </summary>
    /// <param name="isEnable">If set to <c>true</c> is enable.</param>
    private void SwitchToBonusState(bool isEnable)
    {
        // Hides the play controller panel and the reel scene while the bonus objects show, and the
        // reverse on exit.
        SM_PlayControllerManager.Instance.ShowPanel(!isEnable);

        playModeBackground.SetActive(!isEnable);
        reelsContent.SetActive(!isEnable);
        bonusMode.SetActive(isEnable);
        bonusModeBackground.SetActive(isEnable);
    }

    private void ResetBonusAmountText()
    {
        for (int i = 0; i < textBonusGameBox.Length; i++)
        {
            textBonusGameBox[i].GetComponent<EasyFontTextMesh>().Text = "0";
        }
    }

    /// <summary>
    /// Reached through the ILanguageManager registration made in Start; only the title text is
    /// localised.
    /// </summary>
    public void ChangeLanguage(LanguageData manager)
    {
        if (titleDescriptionBonusOne != null)
        {
            titleDescriptionBonusOne.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonusOne;
        }
    }
}
