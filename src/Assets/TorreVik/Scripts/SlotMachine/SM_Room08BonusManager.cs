/// <summary>
/// Room8 bonus manager.
/// </summary>
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;

/// <summary>
/// Runs a bonus round with five mud piles. The bonus amount is split into five queued values, and
/// each press reveals the next value whichever pile is clicked. After the fifth reveal the round
/// asks the server for the result.
/// </summary>
public class SM_Room08BonusManager : SM_BaseBonusManager, ILanguageManager
{
    /// <summary>
    /// Multiplier steps. OptionalTwo tests divisibility against each step times 10, and
    /// ShowMultiplyBonusAmount applies the same scaled value to the total.
    /// </summary>
    List<float> multiplyNumber = new List<float>() { 0.2f, 0.3f, 0.4f, 0.5f };
    /// <summary>
    /// Sprite names chosen by pile index for non-zero reveals. Zero reveals use "Character06"
    /// instead.
    /// </summary>
    List<string> characterName = new List<string>() { "Character01", "Character02", "Character03", "Character04", "Character05" };

    // Random Bonus Use.
    private int randomOptional = 0;
    /// <summary>
    /// Chooses the layout for OptionalTwo. It is drawn with Random.Range(0, 2), so it holds 0 or 1.
    /// </summary>
    private int randomOptionalTwo = 0;

    // Check Available Box.
    private int bonusGameId = 0;
    /// <summary>
    /// Number of reveals so far this round. It indexes the value arrays, triggers the server
    /// request when it reaches 5, and is reset by ExitBonusMode.
    /// </summary>
    private int tempValue = 0;
    /// <summary>
    /// Pile index kept from a Grand mode press so that ReEnterBonusMode can replay it.
    /// </summary>
    private int tempPress = 0;


    // Bonus Game Option 1 Box Value.
    private int bonusAddAmount = 0;
    /// <summary>
    /// Additive split, read in reveal order. Its five entries sum to the bonus amount.
    /// </summary>
    public int[] bonusAddMud;

    // Bonus Game Option 2 Box Value.
    private float bonusMultiplyAmount = 0;
    /// <summary>
    /// Multiplicative layout, read in reveal order. Whole amounts are added, a value between 0 and
    /// 1 multiplies the total, and 0 adds nothing.
    /// </summary>
    public float[] bonusMultiplyMud;

    // Bonus Game View.
    public GameObject fadeBackground;
    public GameObject playModeBackground;
    public GameObject reelsContent;
    public GameObject bonusMode;
    public GameObject bonusModeBackground;

    public GameObject[] bonusMud;
    /// <summary>
    /// Character sprites shown over each pile. ExitBonusMode flattens them to a Y scale of 0, so
    /// the reveal tween grows them to full height.
    /// </summary>
    public GameObject[] spriteBonusMud;

    public GameObject titleDescriptionBonusEight;

    // Toolkit to Unity.
    tk2dUIItem[] bonusMudButton;

    // Text
    public GameObject[] textBonusMud;
    public GameObject textBonusTotalWin;

    // Bonus Game Sound
    public AudioClip mudOpenSfx;

    public AudioClip defaultBgm;
    public AudioClip bonusBgm;

    // Box Optional.
    private bool optionalOne = false;
    private bool optionalTwo = false;

    // Bonus Game Value.
    private bool boxPressDisable = false;
    private bool inJackpot = false;

    // Listener.
    void OnEnable()
    {
        // Each handler passes its own fixed index to BonusMudPress.
        bonusMudButton[0].OnClick += delegate{ BonusMudPress(0);};
        bonusMudButton[1].OnClick += delegate{ BonusMudPress(1);};
        bonusMudButton[2].OnClick += delegate{ BonusMudPress(2);};
        bonusMudButton[3].OnClick += delegate{ BonusMudPress(3);};
        bonusMudButton[4].OnClick += delegate{ BonusMudPress(4);};
    }

    void OnDisable()
    {
        bonusMudButton[0].OnClick -= delegate{ BonusMudPress(0);};
        bonusMudButton[1].OnClick -= delegate{ BonusMudPress(1);};
        bonusMudButton[2].OnClick -= delegate{ BonusMudPress(2);};
        bonusMudButton[3].OnClick -= delegate{ BonusMudPress(3);};
        bonusMudButton[4].OnClick -= delegate{ BonusMudPress(4);};
    }

    void Awake()
    {
        // Sized for five piles, so bonusMud is expected to have five entries.
        bonusMudButton = new tk2dUIItem[5];
        for (int i = 0; i < bonusMud.Length; i++)
        {
            bonusMudButton[i] = bonusMud[i].GetComponent<tk2dUIItem>();
        }
    }

    /// <summary>
    /// Start this instance, init variable.
    /// </summary>
    public override void Start()
    {
        base.Start();
        LanguageManager.Register(this);
		// Allocated in Start, after Awake has built the buttons.
		bonusAddMud = new int[5];
		bonusMultiplyMud = new float[5];
	}

    /// <summary>
    /// Enter bonus mode.
    /// </summary>
    /// <returns></returns>
    public override IEnumerator EnterBonusMode()
    {
        SM_AudioManager.Instance.EnterBonus();
        spinManager.inChecking = false;
        // Both lists are declared in ascending order. Sorting keeps the divisors smallest first
        // and the sprite names in index order.
        multiplyNumber.Sort();
        characterName.Sort();
        currentMode = spinManager.currentMode;
        textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = "0";

        // Random optional box amount and set as call Method.
        randomOptional = UnityEngine.Random.Range(0, 2);
        randomOptionalTwo = UnityEngine.Random.Range(0, 2);
        // Values are drawn here only in Bonus mode. A Grand mode round draws them in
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
        yield return new WaitForSeconds(1f);
        LoadingIndicatorManager.Hide();
    }

    /// <summary>
    /// Reenter bonus mode.
    /// </summary>
    public override void ReEnterBonusMode()
    {
        // Uses the randomOptional from EnterBonusMode, then replays the press saved in tempPress.
        if (randomOptional == 0)
        {
            OptionalOne();
        }
        else if (randomOptional == 1)
        {
            OptionalTwo();
        }

        BonusMudPress(tempPress);
    }

    /// <summary>
    /// Exit bonus mode.
    /// </summary>
    public override void ExitBonusMode()
    {
		// Switches the music back to defaultBgm.
		SoundManager.Play (defaultBgm, true, null);
        spinManager.inChecking = false;
        SwitchToBonusState(false);
        for (int i = 0; i < 5; i++)
        {
            bonusMud[i].GetComponent<BoxCollider>().enabled = true;
            // Undoes the Y stretch from BonusMudPress, then hides the character and text left over
            // from the round.
            bonusMud[i].transform.localScale = new Vector3(1, 1, 1);
            spriteBonusMud[i].transform.localScale = new Vector3(1, 0, 1);
            spriteBonusMud[i].SetActive(false);
            textBonusMud[i].SetActive(false);
        }

        boxPressDisable = false;
        tempValue = 0;
        textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = "0";
        bonusGameTotalAmount = 0;
        LoadingIndicatorManager.Hide();
        // Clearing the shared slot amounts before ResetDisplay makes the next round start from a
        // fresh bonus amount.
        spinManager.slotdata.totalWin = 0;
        spinManager.slotdata.bonusAmount = 0;
        SlotMachineEvent.DoInputDisabled(false);
        spinManager.ResetDisplay();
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

        // Integer Random.Range excludes its upper bound, so each of the first four draws is at
        // least 1 and below the remainder. Once the remainder is 1 or 0 it is passed on whole. For
        // example, 10 might split as 4, then 2 of 6, then 3 of 4, then 1 and 0, which still sums
        // to 10.
        bonusAddMud[0] = bonusAddAmount > 1 ? UnityEngine.Random.Range(1, bonusAddAmount) : bonusAddAmount;
        bonusAddAmount -= bonusAddMud[0];

        bonusAddMud[1] = bonusAddAmount > 1 ? UnityEngine.Random.Range(1, bonusAddAmount) : bonusAddAmount;
        bonusAddAmount -= bonusAddMud[1];

        bonusAddMud[2] = bonusAddAmount > 1 ? UnityEngine.Random.Range(1, bonusAddAmount) : bonusAddAmount;
        bonusAddAmount -= bonusAddMud[2];

        bonusAddMud[3] = bonusAddAmount > 1 ? UnityEngine.Random.Range(1, bonusAddAmount) : bonusAddAmount;
        bonusAddAmount -= bonusAddMud[3];
        
        bonusAddMud[4] = bonusAddAmount;
    }

    /// <summary>
    /// Optional two function. Multiplying bonus amount into random game box.
    /// </summary>
    public void OptionalTwo()
    {
        optionalOne = false;
        optionalTwo = true;

        bonusMultiplyAmount = spinManager.slotdata.bonusAmount;
        // Amounts of 1500 or less use the additive split.
        if (bonusMultiplyAmount > 1500)
        {
            for (int i = 0; i < multiplyNumber.Count; i++)
            {
                float isAvailableMultiply = multiplyNumber[i] * 10;
                // Uses the first step whose scaled value divides the amount. For example, 2000
                // with step 0.2 gives a quotient of 1000.
                if ((bonusMultiplyAmount % isAvailableMultiply) == 0)
                {
                    float availableMultiplyAmount = bonusMultiplyAmount / isAvailableMultiply;
                    if (randomOptionalTwo == 0)
                    {
                        // Layout 0 with a quotient of 1000: draws of 300 and 200 leave 500. The
                        // reveals add 300, 200 and 500, then 0.2 doubles 1000 to 2000, and the
                        // last reveal is 0.
                        bonusMultiplyMud[0] = UnityEngine.Random.Range(1, (int)availableMultiplyAmount);
                        availableMultiplyAmount -= bonusMultiplyMud[0];

                        bonusMultiplyMud[1] = UnityEngine.Random.Range(1, (int)availableMultiplyAmount);
                        availableMultiplyAmount -= bonusMultiplyMud[1];

                        bonusMultiplyMud[2] = availableMultiplyAmount;
                        bonusMultiplyMud[3] = multiplyNumber[i];
                        bonusMultiplyMud[4] = 0;                        
                        break;
                    }
                    else
                    {
                        // The other layout starts with a 0 and puts the multiplier last, so the
                        // doubling applies after all three whole values.
                        bonusMultiplyMud[0] = 0;

                        bonusMultiplyMud[1] = UnityEngine.Random.Range(1, (int)availableMultiplyAmount);
                        availableMultiplyAmount -= bonusMultiplyMud[1];

                        bonusMultiplyMud[2] = UnityEngine.Random.Range(1, (int)availableMultiplyAmount);
                        availableMultiplyAmount -= bonusMultiplyMud[2];

                        bonusMultiplyMud[3] = availableMultiplyAmount;
                        bonusMultiplyMud[4] = multiplyNumber[i];
                        break;
                    }                    
                }
                // Reached only when the current step failed the test, because a match breaks out
                // of the loop. On the last step, which scales to 5, reaching it means no step
                // divided the amount, so the additive split is used.
                if (isAvailableMultiply == 5)
                {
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
    private void BonusMudPress(int i)
    {
        currentMode = spinManager.currentMode;
        inJackpot = spinManager.inJackpot;

        if (!boxPressDisable && !inJackpot)
        {
            ShowLoading(true);
        }
        // In Bonus mode the pile is locked and its collider turned off so it cannot be picked
        // twice. It is then stretched to double height before the reveal.
        if (!boxPressDisable && currentMode == (int)SlotMachineConstant.GameMode.Bonus && !inJackpot)
        {
            ShowLoading(false);
            boxPressDisable = true;
            bonusMud[i].GetComponent<BoxCollider>().enabled = false;
            // BonusMudSelected receives the index, boxed as an object, after the 0.5 s tween.
            LeanTween.scaleY(bonusMud[i], 2f, 0.5f).setOnComplete(BonusMudSelected, i);
        }
        else if (currentMode == (int)SlotMachineConstant.GameMode.Grand && !inJackpot)
        {
            // A Grand mode press starts the jackpot request and sets spinManager.inJackpot, which
            // blocks further presses.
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
    public void BonusMudSelected(object i)
    {
        int k = (int)i;
        // Check is match optional case
        if (optionalOne)
        {
            ShowAddBonusAmount(k);
        }
        else if (optionalTwo)
        {
            ShowMultiplyBonusAmount(k);
        }        
    }
    #endregion

    #region Bonus Content Interface.
    /// <summary>
    /// Shows the bonus amount.
    /// </summary>
    private void ShowAddBonusAmount(int i)
    {
        ChestOpenSfx();
        // A zero value shows "Character06" and no amount. Either way the reveal counts toward the
        // five.
        if (bonusAddMud[tempValue] != 0)
        {
            boxPressDisable = false;
            textBonusMud[i].GetComponent<EasyFontTextMesh>().Text = bonusAddMud[tempValue].ToString(AMOUNT_FORMAT);
            textBonusMud[i].SetActive(true);
            bonusGameTotalAmount += bonusAddMud[tempValue];
            textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = bonusGameTotalAmount.ToString(AMOUNT_FORMAT);            
            // The sprite is chosen by pile index, not by reveal order.
            spriteBonusMud[i].GetComponent<tk2dSprite>().SetSprite(characterName[i]);
            spriteBonusMud[i].SetActive(true);
            LeanTween.scaleY(spriteBonusMud[i], 1, 0.3f);
        }
        else
        {
            spriteBonusMud[i].GetComponent<tk2dSprite>().SetSprite("Character06");
            spriteBonusMud[i].SetActive(true);
        }

        SM_AudioManager.Instance.CoinSfx();

        tempValue++;
        // After the fifth reveal the server is asked for the round result.
        if (tempValue == 5)
        {
            StartCoroutine(GetBonusGameRespondServer(0.0f));
        }
    }

    /// <summary>
    /// Shows the multiply bonus amount.
    /// </summary>
    /// <param name="i"></param>
    private void ShowMultiplyBonusAmount(int i)
    {
        ChestOpenSfx();
        float multiply = bonusMultiplyMud[tempValue];

        if (multiply >= 1)
        {
            boxPressDisable = false;
            textBonusMud[i].GetComponent<EasyFontTextMesh>().Text = multiply.ToString(AMOUNT_FORMAT);
            textBonusMud[i].SetActive(true);
            // The cast through long truncates the sum to a whole amount.
            bonusGameTotalAmount = (int)(long)(bonusGameTotalAmount + multiply);            
            spriteBonusMud[i].GetComponent<tk2dSprite>().SetSprite(characterName[i]);
            spriteBonusMud[i].SetActive(true);
            LeanTween.scaleY(spriteBonusMud[i], 1, 0.3f);
        }
        else if (multiply < 1 && multiply > 0)
        {
            boxPressDisable = false;
            // Scaling by 10 turns 0.2 into 2. It is shown as "x2" and the running total is
            // multiplied by it.
            multiply = multiply * 10;
            textBonusMud[i].GetComponent<EasyFontTextMesh>().Text = "x" + multiply.ToString();
            textBonusMud[i].SetActive(true);
            bonusGameTotalAmount = (int)(long)(bonusGameTotalAmount * multiply);           
            spriteBonusMud[i].GetComponent<tk2dSprite>().SetSprite(characterName[i]);
            spriteBonusMud[i].SetActive(true);
            LeanTween.scaleY(spriteBonusMud[i], 1, 0.3f);
        }
        else if (multiply == 0)
        {
            // A zero reveal leaves the total unchanged.
            spriteBonusMud[i].GetComponent<tk2dSprite>().SetSprite("Character06");
            spriteBonusMud[i].SetActive(true);
            LeanTween.scaleY(spriteBonusMud[i], 1, 0.3f);            
        }
        textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = bonusGameTotalAmount.ToString(AMOUNT_FORMAT);
        SM_AudioManager.Instance.CoinSfx();

        tempValue++;
        if (tempValue == 5)
        {
            StartCoroutine(GetBonusGameRespondServer(0.0f));
        }
    }
    #endregion

    #region Additional Function

    public void ChestOpenSfx()
    {
        SoundManager.PlaySFX(mudOpenSfx);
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
        if (titleDescriptionBonusEight != null)
            titleDescriptionBonusEight.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonusEight;
    }
}
