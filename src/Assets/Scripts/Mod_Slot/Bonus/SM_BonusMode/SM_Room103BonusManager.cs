using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using System.Collections.Generic;
using ValbeTia.Net;
using ValbeTia.SlotMachine.Controller;
using System.Runtime.CompilerServices;

/// <summary>
/// In this game, the number of box are 5, of which 3 can be opened.
/// </summary>
public class SM_Room103BonusManager : SM_BaseBonusManager, ILanguageManager
{
    /// <summary>
    /// Five doors. Awake fills this from doorContent, so doorContent needs exactly five entries:
    /// more overflows this array, and fewer leaves nulls that OnEnable dereferences.
    /// </summary>
    private tk2dUIItem[] bonusDoor = new tk2dUIItem[5];
    /// <summary>
    /// Each click lambda is kept here so OnDisable can remove the same delegate instance. A newly
    /// written lambda would not match, and the old handler would stay attached.
    /// </summary>
    private System.Action[] doorHandlers = new System.Action[5];

    private int tempPress;                  // save and get back server data when return from balance disconnection
    private int bonusAmount;                // mode 2 bonus amount
    private int bonusNumber;             

    // total bonus available after click 
    private int[] subBonusAmount = new int[5];

    private int[] distributedBonusAmounts;

    private int totalBonusAmountEarnedSoFar;
    private int remainingBonusAmount;       // the bonus amount after the 90% random distribution
    private int reservedRemainingBonus;     // the 10% of bonus amount, used to be randomly distributed after the box are reveal
    private int numberOfBonusRevealed;      // the number of bonus are revealed
    private int totalBonusClickAvailable;   // how many bonus are clickable

    private bool[] doorSelection = new bool[5];
    private bool boxPressDisable;
    private bool inJackpot;
    
    public GameObject[] doorContent;
    public GameObject[] blinkEffect;
    public GameObject fadeBackground;
    public GameObject playModeBackground;
    public GameObject reelsContent;
    public GameObject bonusMode;
    public GameObject bonusModeBackground;
    public GameObject totalBonusAmountEarnedGameObject;
    public GameObject titleDescriptionBonus103;

    public GameObject[] textBonusGameDoor;

    public AudioClip doorOpenSfx;
    public AudioClip defaultBgm;
    public AudioClip bonusBgm;

    private Vector3[] boxPosition;

    private void Awake()
    {
        // assign  bonus game door scripts to array
        for (int i = 0; i < doorContent.Length; i++)
        {
            bonusDoor[i] = doorContent[i].GetComponent<tk2dUIItem>();
        }
    }

    // Bonus House part 103, 5 door
    private void OnEnable()
    {
        bonusDoor[0].OnClick += doorHandlers[0] = () => DoorPress(0);
        bonusDoor[1].OnClick += doorHandlers[1] = () => DoorPress(1);
        bonusDoor[2].OnClick += doorHandlers[2] = () => DoorPress(2);
        bonusDoor[3].OnClick += doorHandlers[3] = () => DoorPress(3);
        bonusDoor[4].OnClick += doorHandlers[4] = () => DoorPress(4);
    }

    private void OnDisable()
    {
        bonusDoor[0].OnClick -= doorHandlers[0];
        bonusDoor[1].OnClick -= doorHandlers[1];
        bonusDoor[2].OnClick -= doorHandlers[2];
        bonusDoor[3].OnClick -= doorHandlers[3];
        bonusDoor[4].OnClick -= doorHandlers[4];
    }

    public override void Start()
    {
        base.Start();

        LanguageManager.Register(this);
    }

    private void SetupBonusRoomProperties()
    {
        bonusAmount = spinManager.slotdata.bonusAmount;

        numberOfBonusRevealed = 0;
        totalBonusAmountEarnedSoFar = 0;
        // Only three of the five doors pay out. ShowBonusAmount locks the doors once this many are
        // revealed, and the array below gets one amount per click.
        totalBonusClickAvailable = 3;

        totalBonusAmountEarnedGameObject.SetActive(true);
        totalBonusAmountEarnedSoFar = 0;
        totalBonusAmountEarnedGameObject.GetComponent<EasyFontTextMesh>().Text = totalBonusAmountEarnedSoFar.ToString(AMOUNT_FORMAT);
        
        // ShowBonusAmount reads this array in reveal order by numberOfBonusRevealed, not by door
        // index, so which door is opened does not change the amounts.
        distributedBonusAmounts = GetDistributedBonusArray(bonusAmount, totalBonusClickAvailable);
    }

    /// <summary>
    /// Action from slot machine controller
    /// The bonus amount will be present at the top of screen
    /// and other objects will translated to show the bonus game scene
    /// </summary>
    public override System.Collections.IEnumerator EnterBonusMode()
    {
        // Counters and distributed amounts are reset before the scene switches, so the first door
        // press reads fresh values.
        SetupBonusRoomProperties();

        SM_AudioManager.Instance.EnterBonus();

        spinManager.inChecking = false;
        currentMode = spinManager.currentMode;

        // switch control panel state, default false for bonus mode
        SwitchToBonusState(true);
        
        // The loading indicator stays up for one second after the scene switch before it is
        // hidden.
        yield return new WaitForSeconds(1);

        LoadingIndicatorManager.Hide();
    }

    /// <summary>
    /// Re-set bonus data when return from balance disconnection
    /// </summary>
    public override void ReEnterBonusMode()
    {
        currentMode = spinManager.currentMode;
        // Replays the last pressed door. If that door is already marked opened, BonusBoxSelected
        // returns early and nothing is revealed twice.
        DoorPress(tempPress);
    }

    /// <summary>
    /// Action from slot machine controller
    /// The bonus amount will be present at the top of screen
    /// and other objects will translated to show the bonus game scene
    /// </summary>
    public override void ExitBonusMode()
    {
        SoundManager.Play(defaultBgm, true);
        spinManager.inChecking = false;

        // switch control panel state, true for spin controlPanel state
        SwitchToBonusState(false);

        // reset each bonus game boxes
        for (int i = 0; i < textBonusGameDoor.Length; i++)
        {
            // The loop runs to textBonusGameDoor.Length but also indexes doorContent, blinkEffect
            // and doorSelection, so those need at least as many entries.
            doorContent[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
            textBonusGameDoor[i].transform.localScale = new Vector3(1, 1, 1);
            textBonusGameDoor[i].SetActive(false);
            BonusBoxDeselect(i);
            doorSelection[i] = false;
        }

        bonusNumber = 0;

        // Clears the lock set after the last reveal; without it no door would respond in the next
        // bonus round.
        boxPressDisable = false;

        LoadingIndicatorManager.Hide();

        // Cleared here so the next spin does not start from this round's win or bonus amount.
        spinManager.slotdata.totalWin = 0;
        spinManager.slotdata.bonusAmount = 0;

        // re-enable control panel input
        SlotMachineEvent.DoInputDisabled(false);

        spinManager.ResetDisplay();

        // to enable user control after each bonus game
        StartCoroutine(SM_ReelSpinManager.Instance.CheckNextMove());
    }

    /// <summary>
    /// prevents user to click objects when background are switching, 
    /// used to avoid bug if player click the object while background is switching
    /// </summary>
    private void DoorPress(int i)
    {
        // Read on every press rather than cached, so a change on the spin manager takes effect at
        // the next click.
        inJackpot = spinManager.inJackpot;
        currentMode = spinManager.currentMode;
        if (!boxPressDisable && !inJackpot)
        {
            ShowLoading(true);

            // Stored before the mode branch so ReEnterBonusMode can replay this press.
            tempPress = i;

            if (currentMode == (int)SlotMachineConstant.GameMode.Bonus)
            {
                ShowLoading(false);
                BonusBoxSelected(i);
            }
            else if (currentMode == (int)SlotMachineConstant.GameMode.Grand)
            {
                boxPressDisable = false;

                // Set before the jackpot request so further presses are ignored by the inJackpot
                // check above.
                spinManager.inJackpot = true;
                StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());
            }
        }
    }

    /// <summary>
    /// Action of selecting box in bonus house 103
    /// </summary>
    public void BonusBoxSelected(int i)
    {
        // A door counts once. Without this guard, a second click would consume another distributed
        // amount and add it to the total.
        if (doorSelection[i]) 
        {
            return;
        }

        doorSelection[i] = true;

        bonusAmount = spinManager.slotdata.bonusAmount;

        // play door open sfx
        SoundManager.PlaySFX(doorOpenSfx);

        // Colours map by index: 0 and 3 red, 1 and 4 green, 2 blue. BonusBoxDeselect plays the
        // matching idle clip, so change both together.
        if (i == 3)
        {
            doorContent[i].GetComponent<tk2dSpriteAnimator>().Play("redDoor-animation");
            blinkEffect[i].SetActive(true);
        }
        else if (i == 4)
        {
            doorContent[i].GetComponent<tk2dSpriteAnimator>().Play("greenDoor-animation");
            blinkEffect[i].SetActive(true);
        }
        else if (i == 0)
        {
            doorContent[i].GetComponent<tk2dSpriteAnimator>().Play("redDoor-animation");
            blinkEffect[i].SetActive(true);
        }
        else if (i == 1)
        {
            doorContent[i].GetComponent<tk2dSpriteAnimator>().Play("greenDoor-animation");
            blinkEffect[i].SetActive(true);
        }
        else if (i == 2)
        {
            doorContent[i].GetComponent<tk2dSpriteAnimator>().Play("blueDoor-animation");
            blinkEffect[i].SetActive(true);
        }

        ShowBonusAmount(i);
    }

    /// <summary>
    /// Action of de-selecting a box
    /// </summary>
    public void BonusBoxDeselect(int i)
    {
        if (i == 0)
        {
            doorContent[i].GetComponent<tk2dSpriteAnimator>().Play("redDoor");
            blinkEffect[i].SetActive(false);
        }
        else if (i == 1)
        {
            doorContent[i].GetComponent<tk2dSpriteAnimator>().Play("greenDoor");
            blinkEffect[i].SetActive(false);
        }
        else if (i == 2)
        {
            doorContent[i].GetComponent<tk2dSpriteAnimator>().Play("blueDoor");
            blinkEffect[i].SetActive(false);
        }
        else if (i == 3)
        {
            doorContent[i].GetComponent<tk2dSpriteAnimator>().Play("redDoor");
            blinkEffect[i].SetActive(false);
        }
        else if (i == 4)
        {
            doorContent[i].GetComponent<tk2dSpriteAnimator>().Play("greenDoor");
            blinkEffect[i].SetActive(false);
        }


    }

    /// <summary>
    /// This method ends the bonus game when user has clicked predefined number of boxes
    /// </summary>
    private void ShowBonusAmount(object i)
    {
        // The argument must be a boxed int; any other type throws InvalidCastException here.
        int tempNumber = (int)i;
        // Presses stay open after each reveal until the limit check below locks them.
        boxPressDisable = false;
        int tempBonusAmount = 0;

        // Amounts are taken in reveal order. The index stays below three while doors can be
        // pressed, because the third reveal sets boxPressDisable.
        tempBonusAmount = distributedBonusAmounts[numberOfBonusRevealed];

        textBonusGameDoor[tempNumber].SetActive(true);
        textBonusGameDoor[tempNumber].GetComponent<EasyFontTextMesh>().Text = tempBonusAmount.ToString(AMOUNT_FORMAT);
        LeanTween.scale(textBonusGameDoor[tempNumber], new Vector3(2.0f, 2.0f, 2.0f), 0.3f);

        remainingBonusAmount -= tempBonusAmount;

        numberOfBonusRevealed++;

        // True on the third reveal (count 3 > 2). Presses are locked before the server result is
        // requested, so clicks during the request do nothing.
        if (numberOfBonusRevealed > totalBonusClickAvailable - 1)
        {
            textBonusGameDoor[tempNumber].SetActive(true);
            textBonusGameDoor[tempNumber].GetComponent<EasyFontTextMesh>().Text = tempBonusAmount.ToString(AMOUNT_FORMAT);
            LeanTween.scale(textBonusGameDoor[tempNumber], new Vector3(2.0f, 2.0f, 2.0f), 0.3f);

            numberOfBonusRevealed++;

            boxPressDisable = true;
            StartCoroutine(GetBonusGameRespondServer());
        }

        totalBonusAmountEarnedSoFar += tempBonusAmount;

        totalBonusAmountEarnedGameObject.GetComponent<EasyFontTextMesh>().Text = totalBonusAmountEarnedSoFar.ToString(AMOUNT_FORMAT);
    }

    /// <summary>
    /// Switch between play mode and bonus mode, reciprocal for both
    /// For Game Controller Manager
    /// </summary>
    private void SwitchToBonusState(bool isEnable)
    {
        // Enable bonus control panel
        SM_PlayControllerManager.Instance.ShowPanel(!isEnable);

        // Play-mode objects and bonus objects are always toggled opposite to each other.
        playModeBackground.SetActive(!isEnable);
        reelsContent.SetActive(!isEnable);
        bonusMode.SetActive(isEnable);
        bonusModeBackground.SetActive(isEnable);
    }

    /// <summary>
    /// Method called from language manager when client request for language change
    /// </summary>
    public void ChangeLanguage(LanguageData manager)
    {
        // The title object may be unassigned in the scene; language changes then leave it alone.
        if (titleDescriptionBonus103 != null)
        {
            titleDescriptionBonus103.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonus103;
        }
    }

    //*******************************[OLD BONUS CLICK BONUS DISTRIBUTION CODE AND LOGIC]**********************************************
    /// <summary>
    /// Reserves 10% of the bonus amount and splits the bonus amount into random sub-bonus amounts
    /// </summary>
    private void CalculateBonus()
    {
        bonusAmount = spinManager.slotdata.bonusAmount;

        // the remaining reserved bonus amount which will be distributed after all bonus are clicked
        reservedRemainingBonus = (int)Mathf.Round(0.1f * bonusAmount);

        // the bonus amount which will be distributed initially
        remainingBonusAmount = bonusAmount - reservedRemainingBonus;

        for (int i = 0; i < 3; i++)
        {
            subBonusAmount[i] = Random.Range(1, bonusAmount);
            bonusAmount -= subBonusAmount[i];
        }
    }
    //**********************************************************************************************************************

}
