using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using System.Collections.Generic;
using ValbeTia.Net;
using ValbeTia.SlotMachine.Controller;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Linq;


/// <summary>
/// In this game, the number of items are 9. 
/// 5 bonus amounts will be revealed. Known also as click bonus.
/// </summary>
public class SM_Room105BonusManager : SM_BaseBonusManager, ILanguageManager
{
    /// <summary>
    /// Nine items. Awake fills this from itemContent and OnEnable wires indices 0 to 8, so
    /// itemContent needs exactly nine entries.
    /// </summary>
    private tk2dUIItem[] bonusItem = new tk2dUIItem[9];
    /// <summary>
    /// Kept so OnDisable removes the same delegate instances that OnEnable added; a new lambda
    /// would not match.
    /// </summary>
    private System.Action[] itemHandlers = new System.Action[9];

    private int tempPress;                  // save and get back server data when return from balance disconnection
    private int bonusAmount;
    private int numberOfBonusRevealed;
    private int totalBonusClickAvailable;   // how many bonus are clickable
    private int remainingBonusAmount;       // the bonus amount after the 90% random distribution
    private int reservedRemainingBonus;     // the 10% of bonus amount, used to be randomly distributed after the box are reveal

    private int totalBonusAmountEarnedSoFar;
    private int[] distributedBonusAmounts;
    private int[] subBonusAmount = new int[9];
    private int bonusNumber;             
    
    private bool[] itemSelection = new bool[9];
    private bool itemPressDisable;
    private bool inJackpot;
    
    public GameObject[] itemContent;
    public GameObject[] itemAmountContent;
    public GameObject fadeBackground;
    public GameObject playModeBackground;
    public GameObject reelsContent;
    public GameObject bonusMode;
    public GameObject bonusModeBackground;
    public GameObject totalBonusAmountEarnedGameObject;
    public GameObject titleDescriptionBonus105;

    public AudioClip itemBlinkSfx;
    public AudioClip defaultBgm;
    public AudioClip bonusBgm;

    private Vector3[] boxPosition;

    private void Awake()
    {
        // assign  bonus game item scripts to array
        for (int i = 0; i < itemContent.Length; i++)
        {
            bonusItem[i] = itemContent[i].GetComponent<tk2dUIItem>();
        }
    }

    // Bonus House part 105, nine items
    private void OnEnable()
    {
        bonusItem[0].OnClick += itemHandlers[0] = () => ItemPress(0);
        bonusItem[1].OnClick += itemHandlers[1] = () => ItemPress(1);
        bonusItem[2].OnClick += itemHandlers[2] = () => ItemPress(2);
        bonusItem[3].OnClick += itemHandlers[3] = () => ItemPress(3);
        bonusItem[4].OnClick += itemHandlers[4] = () => ItemPress(4);
        bonusItem[5].OnClick += itemHandlers[5] = () => ItemPress(5);
        bonusItem[6].OnClick += itemHandlers[6] = () => ItemPress(6);
        bonusItem[7].OnClick += itemHandlers[7] = () => ItemPress(7);
        bonusItem[8].OnClick += itemHandlers[8] = () => ItemPress(8);
    }

    private void OnDisable()
    {
        bonusItem[0].OnClick -= itemHandlers[0];
        bonusItem[1].OnClick -= itemHandlers[1];
        bonusItem[2].OnClick -= itemHandlers[2];
        bonusItem[3].OnClick -= itemHandlers[3];
        bonusItem[4].OnClick -= itemHandlers[4];
        bonusItem[5].OnClick -= itemHandlers[5];
        bonusItem[6].OnClick -= itemHandlers[6];
        bonusItem[7].OnClick -= itemHandlers[7];
        bonusItem[8].OnClick -= itemHandlers[8];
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
        // Five of the nine items pay out; BonusItemSelected locks presses after the fifth reveal.
        totalBonusClickAvailable = 5;

        // One amount per allowed pick, read in reveal order by numberOfBonusRevealed rather than
        // by item index.
        distributedBonusAmounts = GetDistributedBonusArray(bonusAmount, totalBonusClickAvailable);
    }
    /// <summary>
    /// Action from slot machine controller
    /// The bonus amount will be present at the top of screen
    /// and other objects will translated to show the bonus game scene
    /// </summary>
    public override IEnumerator EnterBonusMode()
    {
        SetupBonusRoomProperties();

        SM_AudioManager.Instance.EnterBonus();

        spinManager.inChecking = false;

        currentMode = spinManager.currentMode;

        // switch control panel state, default false for bonus mode
        SwitchToBonusState(true);
        yield return new WaitForSeconds(1);

        LoadingIndicatorManager.Hide();
    }

    /// <summary>
    /// Re-set bonus data when return from balance disconnection
    /// </summary>
    public override void ReEnterBonusMode()
    {
        currentMode = spinManager.currentMode;

        // Goes through ItemPress, so the replay is dropped if that item is already marked selected
        // or presses are locked.
        ItemPress(tempPress);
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

        // play reset animation 1~9 items
        itemContent[0].GetComponent<tk2dSpriteAnimator>().Play("Item02Idle");
        // All nine items return to the idle clip, since the picked ones were left playing
        // Item02Animation.
        itemContent[1].GetComponent<tk2dSpriteAnimator>().Play("Item02Idle");
        itemContent[2].GetComponent<tk2dSpriteAnimator>().Play("Item02Idle");
        itemContent[3].GetComponent<tk2dSpriteAnimator>().Play("Item02Idle");
        itemContent[4].GetComponent<tk2dSpriteAnimator>().Play("Item02Idle");
        itemContent[5].GetComponent<tk2dSpriteAnimator>().Play("Item02Idle");
        itemContent[6].GetComponent<tk2dSpriteAnimator>().Play("Item02Idle");
        itemContent[7].GetComponent<tk2dSpriteAnimator>().Play("Item02Idle");
        itemContent[8].GetComponent<tk2dSpriteAnimator>().Play("Item02Idle");

        // reset bonus game
        for (int i = 0; i < itemAmountContent.Length; i++)
        {
            // The loop runs to itemAmountContent.Length but also indexes itemContent and
            // itemSelection, so it must not exceed their nine entries.
            itemContent[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
            itemAmountContent[i].transform.localScale = new Vector3(1, 1, 1);
            itemAmountContent[i].SetActive(false);
            itemSelection[i] = false;
        }

        bonusNumber = 0;

        // Clears the lock set after the fifth reveal so the next round accepts presses.
        itemPressDisable = false;

        LoadingIndicatorManager.Hide();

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
    private void ItemPress(int i)
    {
        inJackpot = spinManager.inJackpot;
        currentMode = spinManager.currentMode;
        // The itemSelection check keeps one item from being counted twice, which would use up
        // another distributed amount.
        if (!itemPressDisable && !itemSelection[i] && !inJackpot)
        {
            ShowLoading(true);

            tempPress = i;

            if (currentMode == (int)SlotMachineConstant.GameMode.Bonus)
            {
                ShowLoading(false);

                // BonusItemSelected runs synchronously and clears this at once, so the lock only
                // stays set after the fifth reveal.
                itemPressDisable = true;

                BonusItemSelected(i);
            }
            else if (currentMode == (int)SlotMachineConstant.GameMode.Grand)
            {
                itemPressDisable = false;

                spinManager.inJackpot = true;
                StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());
            }
        }
    }

    /// <summary>
    /// Action of selecting item in bonus house 105
    /// Play the respective animation and insert specific bonus amount to the person object
    /// </summary>
    public void BonusItemSelected(int i)
    {
        // Released immediately so the next item can be picked; it is set again below when the
        // fifth amount is shown.
        itemPressDisable = false;

        int tempBonusAmount = 0;

        // The index runs 0 to 4. After the fifth reveal presses are locked, so ItemPress cannot
        // reach this with the counter at 5.
        tempBonusAmount = distributedBonusAmounts[numberOfBonusRevealed];

        // play item blink sfx
        SoundManager.PlaySFX(itemBlinkSfx);

        itemSelection[i] = true;
        itemContent[i].GetComponent<tk2dSpriteAnimator>().Play("Item02Animation");

        itemAmountContent[i].SetActive(true);
        LeanTween.scale(itemAmountContent[i], new Vector3(1.5f, 1.5f, 1.5f), 0.3f);

        itemAmountContent[i].GetComponent<EasyFontTextMesh>().Text = tempBonusAmount.ToString(AMOUNT_FORMAT);

        numberOfBonusRevealed++;

        remainingBonusAmount -= tempBonusAmount;

        // The fifth reveal ends picking; presses stay locked until ExitBonusMode.
        if (numberOfBonusRevealed == 5)
        {
            itemPressDisable = true;
            StartCoroutine(ShowOtherSelection());
        }
    }

    /// <summary>
    /// Show item other then item selected by client
    /// Wait 2 seconds, automatically request for resulting game for server
    /// </summary>
    public IEnumerator ShowOtherSelection()
    {
        for (int i = 0; i < itemContent.Length; i++)
        {
            if(!itemSelection[i])
            {
                // Unpicked items are dimmed to half alpha; ExitBonusMode restores full alpha.
                itemContent[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.5f);
            }
        }

        // Pause so the player sees the picks before the server result request.
        yield return new WaitForSeconds(2);

        StartCoroutine(GetBonusGameRespondServer());
    }
    //******************************************************************************************

    /// <summary>
    /// Switch between play mode and bonus mode, reciprocal for both
    /// For Game Controller Manager
    /// </summary>
    private void SwitchToBonusState(bool isEnable)
    {
        // Enable bonus control panel
        SM_PlayControllerManager.Instance.ShowPanel(!isEnable);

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
        if (titleDescriptionBonus105 != null)
        {
            titleDescriptionBonus105.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonus105;
        }
    }

    //*******************************[OLD BONUS CLICK BONUS DISTRIBUTION CODE AND LOGIC]**********************************************
    /// <summary>
    /// Splits the bonus amount into random sub-bonus amounts
    /// </summary>
    private void CalculateBonus()
    {
        bonusAmount = spinManager.slotdata.bonusAmount;

        subBonusAmount[4] = Random.Range(1, bonusAmount);
        subBonusAmount[5] = Random.Range(1, bonusAmount); 

        for (int i = 0; i < 4; i++)
        {
            subBonusAmount[i] = Random.Range(1, bonusAmount);
            bonusAmount -= subBonusAmount[i];
        }

        subBonusAmount[3] = bonusAmount;
    }
    //**********************************************************************************************************************
}
