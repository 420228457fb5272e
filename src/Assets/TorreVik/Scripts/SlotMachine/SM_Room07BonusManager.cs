/// <summary>
/// Room7 bonus manager.
/// </summary>
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;

/// <summary>
/// Runs a bonus round with five coffins. The bonus amount on spinManager.slotdata is split into a
/// queue of values. Each reveal takes the next value in that queue, whichever coffin was clicked. A
/// zero value blanks the coffin and asks the server for the round result.
/// </summary>
public class SM_Room07BonusManager : SM_BaseBonusManager, ILanguageManager
{
    /// <summary>
    /// Multiplier steps. OptionalTwo multiplies each by 10 (0.2 becomes 2) to test whether the
    /// bonus amount divides evenly, and ShowMultiplyBonusAmount applies the same scaled value to
    /// the total.
    /// </summary>
    List<float> multiplyNumber = new List<float>() { 0.2f, 0.3f, 0.4f, 0.5f };

    // Random Bonus Use.
    private int randomOptional = 0;
    /// <summary>
    /// Chooses the layout that OptionalTwo builds. It is drawn with Random.Range(0, 2), so it holds
    /// 0 or 1.
    /// </summary>
    private int randomOptionalTwo = 0;

    // Check Available Box.
    private int bonusGameId = 0;
    /// <summary>
    /// Number of reveals so far this round. It indexes bonusAddGameBox or bonusMultiplyGameBox, and
    /// ExitBonusMode resets it to 0.
    /// </summary>
    private int tempValue = 0;

    // Bonus Game Option 1 Box Value.
    private int bonusAddAmount = 0;
    /// <summary>
    /// Values read in reveal order while optionalOne is set. The first four sum to the bonus amount
    /// and the last is 0.
    /// </summary>
    public int[] bonusAddGameBox;

    // Bonus Game Option 2 Box Value.
    private int tempPress = 0;
    private float bonusMultiplyAmount = 0;
    public float[] bonusGameBoxPosition;
    /// <summary>
    /// Values read in reveal order while optionalTwo is set. Whole amounts are added, a value
    /// between 0 and 1 is a multiplier step, and 0 ends the round.
    /// </summary>
    public float[] bonusMultiplyGameBox;

    // Bonus Game View.
    public GameObject[] boxContent;
    public GameObject[] bonusContent;
    public GameObject fadeBackground;
    public GameObject[] bonusBlankContent;
    public GameObject playModeBackground;
    public GameObject reelsContent;
    public GameObject bonusMode;
    public GameObject bonusModeBackground;
    public GameObject[] textBonusGameBox;
    public GameObject textBonusTotalWin;
    public GameObject titleDescriptionBonusSeven;

    // Toolkit to Unity.
    private tk2dUIItem[] bonusBox;
    /// <summary>
    /// Filled in Awake from the same index of boxContent, so index i in each array refers to the
    /// same coffin.
    /// </summary>
    private tk2dSprite[] spriteBonusBox;

    //SFX
    public AudioClip chestOpenSfx;

    // Box Optional.
    private bool optionalOne = false;
    private bool optionalTwo = false;

    // Bonus Game Value.
    private bool boxOnePress = false;
    private bool boxTwoPress = false;
    private bool boxThreePress = false;
    private bool boxFourPress = false;
    private bool boxFivePress = false;
    /// <summary>
    /// Set while a coffin animates so that further clicks are ignored. It is cleared again only
    /// when the revealed value is non-zero.
    /// </summary>
    private bool boxPressDisable = false;
    private bool inJackpot = false;

    /// <summary>
    /// World positions recorded in Start. ExitBonusMode moves each coffin back here after the shake
    /// tween has shifted it.
    /// </summary>
    public Vector3[] boxPosition;

    void Awake()
    {
        // Sized for five coffins, to match the five OnClick handlers, so boxContent is expected to
        // hold five entries.
        bonusBox = new tk2dUIItem[5];
        spriteBonusBox = new tk2dSprite[5];
        for (int i = 0; i < boxContent.Length; i++)
        {
            bonusBox[i] = boxContent[i].GetComponent<tk2dUIItem>();
            spriteBonusBox[i] = boxContent[i].GetComponent<tk2dSprite>();
        }
    }

    // Listener.
    void OnEnable()
    {
        // Each handler passes its own fixed index, so BoxPress knows which coffin was clicked.
        bonusBox[0].OnClick += delegate { BoxPress(0); };
        bonusBox[1].OnClick += delegate { BoxPress(1); };
        bonusBox[2].OnClick += delegate { BoxPress(2); };
        bonusBox[3].OnClick += delegate { BoxPress(3); };
        bonusBox[4].OnClick += delegate { BoxPress(4); };
    }

    void OnDisable()
    {
        bonusBox[0].OnClick -= delegate { BoxPress(0); };
        bonusBox[1].OnClick -= delegate { BoxPress(1); };
        bonusBox[2].OnClick -= delegate { BoxPress(2); };
        bonusBox[3].OnClick -= delegate { BoxPress(3); };
        bonusBox[4].OnClick -= delegate { BoxPress(4); };
    }

    /// <summary>
    /// Start this instance, init variable.
    /// </summary>
    public override void Start()
    {
        base.Start();
        LanguageManager.Register(this);

        bonusGameBoxPosition = new float[5];
        bonusMultiplyGameBox = new float[5];
        bonusAddGameBox = new int[5];

        boxPosition = new Vector3[5];
        for (int i = 0; i < 5; i++)
        {
            // Records where each coffin starts, before any bonus tween moves it.
            boxPosition[i] = new Vector3(boxContent[i].transform.position.x, boxContent[i].transform.position.y, boxContent[i].transform.position.z);
        }
    }

    public override IEnumerator EnterBonusMode()
    {
        SM_AudioManager.Instance.EnterBonus();
        spinManager.inChecking = false;
        HideContent();
        // Sorts the steps into ascending order (already the declared order), so OptionalTwo tries
        // the smallest divisor first.
        multiplyNumber.Sort();
        currentMode = spinManager.currentMode;
        // Shows the current running total when the round opens. It is 0 after an ExitBonusMode.
        textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = bonusGameTotalAmount.ToString();

        // Random optional box amount and set as call Method.
        randomOptional = UnityEngine.Random.Range(0, 2);
        randomOptionalTwo = UnityEngine.Random.Range(0, 2);
        // Values are drawn here only in Bonus mode. In Grand mode they are drawn later by
        // ReEnterBonusMode.
        if (currentMode == (int)SlotMachineConstant.GameMode.Bonus)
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
        // The one-second wait lets the bonus view appear before the loading indicator is hidden.
        yield return new WaitForSeconds(1f);
        LoadingIndicatorManager.Hide();
    }

    public override void ReEnterBonusMode()
    {
        // Reuses the randomOptional drawn in EnterBonusMode, so the resumed round uses the same
        // kind of split, and then replays the saved press.
        if (randomOptional == 0)
        {
            OptionalOne();
        }
        else if (randomOptional == 1)
        {
            OptionalTwo();
        }

        BoxPress(tempPress);
    }

    public override void ExitBonusMode()
    {
        SM_AudioManager.Instance.EnterDefault();
        spinManager.inChecking = false;
        SwitchToBonusState(false);
        // Returns every coffin to its closed "_01" frame. BonusBoxSelected switches a coffin to
        // the matching "_02" frame when it opens.
        spriteBonusBox[0].SetSprite("coffinLeft_01");
        spriteBonusBox[1].SetSprite("coffinLeft_01");
        spriteBonusBox[2].SetSprite("coffinMid_01");
        spriteBonusBox[3].SetSprite("coffinRight_01");
        spriteBonusBox[4].SetSprite("coffinRight_01");
        // Indexes boxContent and boxPosition by the length of bonusContent, so all three must be
        // the same length.
        for (int i = 0; i < bonusContent.Length; i++)
        {
            boxContent[i].transform.position = boxPosition[i];
            boxContent[i].GetComponent<BoxCollider>().enabled = true;
            bonusContent[i].SetActive(false);
        }

        boxOnePress = false;
        boxTwoPress = false;
        boxThreePress = false;
        boxFourPress = false;
        boxFivePress = false;
        boxPressDisable = false;
        tempValue = 0;
        textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = "0";
        bonusGameTotalAmount = 0;
        LoadingIndicatorManager.Hide();
        // Clears the win and bonus amounts on the shared slot data, so the next split starts from
        // a fresh bonus amount.
        spinManager.slotdata.totalWin = 0;
        spinManager.slotdata.bonusAmount = 0;
        spinManager.ResetDisplay();

        // Input is re-enabled before CheckNextMove resumes normal play.
        SlotMachineEvent.DoInputDisabled(false);
        StartCoroutine(SM_ReelSpinManager.Instance.CheckNextMove(false));
    }

    /// <summary>
    /// Optional one fuction. Input Bonus amount to a random game box.
    /// </summary>
    public void OptionalOne()
    {
        optionalOne = true;
        optionalTwo = false;
        bonusAddAmount = spinManager.slotdata.bonusAmount;
        // Integer Random.Range excludes its upper bound, so each draw is less than what remains,
        // and the remainder goes into box 3. For example, 100 might split as 30, then 50 of the
        // remaining 70, then 5 of the remaining 20, leaving 15. A draw of 0 at any step makes that
        // reveal end the round early.
        bonusAddGameBox[0] = UnityEngine.Random.Range(0, bonusAddAmount);
        bonusAddAmount -= bonusAddGameBox[0];

        bonusAddGameBox[1] = UnityEngine.Random.Range(0, bonusAddAmount);
        bonusAddAmount -= bonusAddGameBox[1];

        bonusAddGameBox[2] = UnityEngine.Random.Range(0, bonusAddAmount);
        bonusAddAmount -= bonusAddGameBox[2];

        bonusAddGameBox[3] = bonusAddAmount;

        bonusAddGameBox[4] = 0;
    }

    /// <summary>
    /// Optional two function. Multiplying bonus amount into random game box.
    /// </summary>
    public void OptionalTwo()
    {
        optionalOne = false;
        optionalTwo = true;

        bonusMultiplyAmount = spinManager.slotdata.bonusAmount;
        // Amounts of 1500 or less use the additive split instead.
        if (bonusMultiplyAmount > 1500)
        {
            for (int i = 0; i < multiplyNumber.Count; i++)
            {
                float isAvailableMultiply = multiplyNumber[i] * 10;
                // Uses the first step whose scaled value divides the amount. For example, 2000
                // with step 0.2 gives 2000 % 2 == 0 and a quotient of 1000.
                if ((bonusMultiplyAmount % isAvailableMultiply) == 0)
                {
                    if (randomOptionalTwo == 0)
                    {
                        // For 2000 this layout reveals 1000, then 0.2, then 0.
                        // ShowMultiplyBonusAmount adds 1000, doubles the total to 2000, then ends
                        // the round, so the total matches the bonus amount.
                        bonusMultiplyGameBox[0] = (bonusMultiplyAmount / isAvailableMultiply);
                        bonusMultiplyGameBox[1] = multiplyNumber[i];
                        bonusMultiplyGameBox[2] = 0;
                        break;
                    }
                    else if (randomOptionalTwo == 1)
                    {
                        // This layout splits the quotient into two whole values before the
                        // multiplier. For example, 1000 might become 400 and 600; adding both and
                        // then doubling gives 2000.
                        int availableMultiplyAmount = (int)(bonusMultiplyAmount / isAvailableMultiply);
                        bonusMultiplyGameBox[0] = UnityEngine.Random.Range(0, availableMultiplyAmount);
                        availableMultiplyAmount -= (int)bonusMultiplyGameBox[0];
                        bonusMultiplyGameBox[1] = availableMultiplyAmount;
                        bonusMultiplyGameBox[2] = multiplyNumber[i];
                        bonusMultiplyGameBox[3] = 0;
                        break;
                    }
                    else if (randomOptionalTwo == 2)
                    {
                        int availableMultiplyAmount = (int)(bonusMultiplyAmount / isAvailableMultiply);
                        bonusMultiplyGameBox[0] = UnityEngine.Random.Range(0, availableMultiplyAmount);
                        availableMultiplyAmount -= (int)bonusMultiplyGameBox[0];
                        bonusMultiplyGameBox[1] = UnityEngine.Random.Range(0, availableMultiplyAmount);
                        availableMultiplyAmount -= (int)bonusMultiplyGameBox[1];
                        bonusMultiplyGameBox[2] = availableMultiplyAmount;
                        bonusMultiplyGameBox[3] = multiplyNumber[i];
                        bonusMultiplyGameBox[4] = 0;
                        break;
                    }
                    else break;
                }
                else if (isAvailableMultiply == 4)
                {
                    // A failed test on the step that scales to 4 falls back to the additive split.
                    // The loop then still goes on to the next step.
                    OptionalOne();
                }
            }
        }
        else OptionalOne();
    }

    #region Bonus Control Interface.
    /// <summary>
    /// Boxs the press.
    /// </summary>
    /// <param name="i">The index.</param>
    private void BoxPress(int i)
    {
        // Reads the mode and jackpot state fresh on every click, because spinManager owns both.
        currentMode = spinManager.currentMode;
        inJackpot = spinManager.inJackpot;

        if (!boxPressDisable && !inJackpot)
        {
            ShowLoading(true);
        }

        // In Bonus mode the coffin is locked and its collider turned off, so the same coffin
        // cannot be picked twice in one round.
        if (!boxPressDisable && currentMode == (int)SlotMachineConstant.GameMode.Bonus && !inJackpot)
        {
            ShowLoading(false);
            boxPressDisable = true;
            boxContent[i].GetComponent<BoxCollider>().enabled = false;
            bonusGameBoxPosition[i] = boxContent[i].transform.position.x;
            // Shakes the coffin 0.05 units to the right in 0.05 s steps, five times, then calls
            // BonusBoxSelected with the index boxed as an object.
            LeanTween.moveX(boxContent[i], bonusGameBoxPosition[i] + 0.05f, 0.05f).setRepeat(5).setLoopClamp().setOnComplete(BonusBoxSelected, i);
        }
        else if (currentMode == (int)SlotMachineConstant.GameMode.Grand && !inJackpot)
        {
            // In Grand mode a click starts the jackpot request instead. Setting inJackpot on
            // spinManager makes BoxPress ignore clicks until it is cleared.
            tempPress = i;
            boxPressDisable = false;
            spinManager.inJackpot = true;
            StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());
        }
    }

    /// <summary>
    /// Box selected; send message with controller message to respons properly.
    /// </summary>
    /// <param name="i"></param>
    public void BonusBoxSelected(object i)
    {
        // The index arrives boxed, because LeanTween's setOnComplete passes its parameter as an
        // object.
        int j = (int)i;
        // Check is match optional case
        if (optionalOne)
        {
            // The clicked index only decides where the value is displayed. The value itself comes
            // from tempValue.
            ShowAddBonusAmount(j);
        }
        else if (optionalTwo)
        {
            ShowMultiplyBonusAmount(j);
        }
        // Check index and hide the box content.
        if (j == 0 || j == 1)
        {
            // Coffins 0 and 1 use the left art, coffin 2 the middle and coffins 3 and 4 the right,
            // matching the closed frames set in ExitBonusMode.
            spriteBonusBox[j].SetSprite("coffinLeft_02");
        }
        else if (j == 2) spriteBonusBox[j].SetSprite("coffinMid_02");
        else spriteBonusBox[j].SetSprite("coffinRight_02");
    }
    #endregion

    #region Bonus Content Interface.

    /// <summary>
    /// Hides the content.
    /// </summary>
    public void HideContent()
    {
        // Near-instant fades hide the blank overlays. When the fifth fade completes it moves
        // overlay 5, so bonusBlankContent needs at least six entries.
        LeanTween.alpha(bonusBlankContent[0], 0f, 0.01f);
        LeanTween.alpha(bonusBlankContent[1], 0f, 0.01f);
        LeanTween.alpha(bonusBlankContent[2], 0f, 0.01f);
        LeanTween.alpha(bonusBlankContent[3], 0f, 0.01f);
        LeanTween.alpha(bonusBlankContent[4], 0f, 0.01f).setOnComplete(MoveBlankContent);
        LeanTween.alpha(fadeBackground, 0f, 0.01f);
    }

    /// <summary>
    /// Moves the content that is blank shows bonus status amount when the game is trigger.
    /// </summary>
    public void MoveBlankContent()
    {
        // Places the sixth overlay at the world origin.
        bonusBlankContent[5].transform.position = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Shows the blank content that is show blackness of the game box.
    /// </summary>
    private void ShowBonusBlankContent(int i)
    {
        LeanTween.alpha(bonusBlankContent[i], 1f, 1f);
    }

    /// <summary>
    /// Shows the bonus amount.
    /// </summary>
    private void ShowAddBonusAmount(int i)
    {
        ChestOpenSfx();
        // A non-zero value is shown and added to the total. A zero blanks the coffin and requests
        // the round result, which ends the round.
        if (bonusAddGameBox[tempValue] != 0)
        {
            // Clearing the lock lets the player pick another coffin.
            boxPressDisable = false;
            bonusContent[i].SetActive(true);
            textBonusGameBox[i].GetComponent<EasyFontTextMesh>().Text = bonusAddGameBox[tempValue].ToString(AMOUNT_FORMAT);
            bonusGameTotalAmount += bonusAddGameBox[tempValue];
            textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = bonusGameTotalAmount.ToString(AMOUNT_FORMAT);
        }
        else
        {
            ShowBonusBlankContent(i);
            StartCoroutine(GetBonusGameRespondServer(0.0f));
        }

        tempValue++;
    }

    /// <summary>
    /// Shows the multiply bonus amount.
    /// </summary>
    /// <param name="i"></param>
    private void ShowMultiplyBonusAmount(int i)
    {
        ChestOpenSfx();
        float multiply = bonusMultiplyGameBox[tempValue];

        // Values of 1 or more are added as amounts. Values between 0 and 1 are multiplier steps
        // scaled by 10, so 0.2 shows as "x2" and doubles the total.
        if (multiply >= 1)
        {
            boxPressDisable = false;

            bonusContent[i].SetActive(true);
            textBonusGameBox[i].GetComponent<EasyFontTextMesh>().Text = multiply.ToString(AMOUNT_FORMAT);
            // The sum is cast back to an int, dropping any fraction.
            bonusGameTotalAmount = (int)(bonusGameTotalAmount + multiply);            
        }
        else if (multiply < 1 && multiply > 0)
        {
            boxPressDisable = false;
            
            multiply = multiply * 10;
            bonusContent[i].SetActive(true);
            textBonusGameBox[i].GetComponent<EasyFontTextMesh>().Text = "x" + multiply.ToString();
            // Casting to int truncates any fraction left after multiplying.
            bonusGameTotalAmount = (int)(bonusGameTotalAmount * multiply);            
        }
        else if (multiply == 0)
        {
            // A zero blanks the coffin, hides its content and requests the round result.
            ShowBonusBlankContent(i);
            bonusContent[i].SetActive(false);
            StartCoroutine(GetBonusGameRespondServer(0.0f));
        }

        textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = bonusGameTotalAmount.ToString(AMOUNT_FORMAT);
        // Advances after every reveal, including the last; ExitBonusMode resets it.
        tempValue++;
    }
    #endregion

    #region Additional Function
    public void ChestOpenSfx()
    {
        // Stops any playing effect before starting the chest sound.
        SoundManager.StopSFX();
        SoundManager.PlaySFX(chestOpenSfx);
    }

    /// <summary>
    /// Switches to bonus state.
    /// </summary>
    /// <param name="isEnable">if set to <c>true</c> [is enable].</param>
    private void SwitchToBonusState(bool isEnable)
    {
        // Shows either the play panel, background and reels or the bonus view, never both at once.
        SM_PlayControllerManager.Instance.ShowPanel(!isEnable);
        playModeBackground.SetActive(!isEnable);
        reelsContent.SetActive(!isEnable);
        bonusMode.SetActive(isEnable);
        bonusModeBackground.SetActive(isEnable);
    }
    #endregion

    public void ChangeLanguage(LanguageData manager)
    {
        // Skips the update when no title object is assigned.
        if (titleDescriptionBonusSeven != null)
            titleDescriptionBonusSeven.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonusSeven;
    }
}
