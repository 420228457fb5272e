/*
 * Runs a five-card pick bonus. Three presses each flip a card and reveal the next entry of an
 * array split from the spin's bonus amount, adding it to an on-screen running total. After the
 * third pick, the two remaining cards flip with random decoy values, and the end is reported
 * through the base class's server call after a two-second wait. A press goes CardPress →
 * BonusCardSelected → a LeanTween flip whose completion calls ShowBonusAmount, which either
 * reopens input or ends the picking. Grand mode presses go to the jackpot manager instead.
 * SetupBonusRoomProperties prepares each round on entry, and ExitBonusMode restores the cards and
 * state.
 */
using System.Collections;
using System.Collections.Generic;
using ValbeTia.Utils;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

public class SM_Room102BonusManager : SM_BaseBonusManager, ILanguageManager
{
	int tempPress;
	int bonusAmount;
	int numberOfBonusRevealed;
	int totalBonusClickAvailable;
	int remainingBonusAmount;
	int reservedRemainingBonus;
	int totalBonusAmountEarnedSoFar;
	/// <summary>
	/// Built on entry by GetDistributedBonusArray and read in reveal order, entries 0 to
	/// totalBonusClickAvailable - 1.
	/// </summary>
	int[] distributedBonusAmounts;
	/// <summary>
	/// Blocks presses while a card flips and after the last pick.
	/// </summary>
	bool tablePressDisable;
	bool inJackpot;
	bool[] isCardSelectedArray;
	tk2dUIItem[] bonusCard;
	/// <summary>
	/// The delegates are stored so OnDisable removes the same instances; the handlers index the
	/// first five entries of bonusCard.
	/// </summary>
	System.Action[] cardPressHandlers = new System.Action[5];
    public GameObject[] cardContent;
    public GameObject[] cardAmountContent;
    public GameObject fadeBackground;
    public GameObject playModeBackground;
    public GameObject reelsContent;
    public GameObject bonusMode;
    public GameObject bonusModeBackground;
    public GameObject totalBonusAmountEarnedGameObject;
    public GameObject titleDescriptionBonus102;
    public AudioClip cardFlipSfx;
    public AudioClip defaultBgm;
    public AudioClip bonusBgm;
    private Vector3[] boxPosition;
    Vector3 totalBonusAmountEarnedOriginalPosition;

    void Awake ()
    {
   		// Both arrays are sized from the inspector list; Awake runs before OnEnable, which wires
   		// the handlers.
   		bonusCard = new tk2dUIItem[cardContent.Length];
    	isCardSelectedArray = new bool[cardContent.Length];

        for (int i = 0; i < cardContent.Length; ++i)
        {
            bonusCard[i] = cardContent[i].GetComponent<tk2dUIItem>();
            isCardSelectedArray[i] = false;
        }
    }	

    void OnEnable () {
        bonusCard[0].OnClick += cardPressHandlers[0] = () => CardPress(0);
        bonusCard[1].OnClick += cardPressHandlers[1] = () => CardPress(1);
        bonusCard[2].OnClick += cardPressHandlers[2] = () => CardPress(2);
        bonusCard[3].OnClick += cardPressHandlers[3] = () => CardPress(3);
        bonusCard[4].OnClick += cardPressHandlers[4] = () => CardPress(4);
    }

    void OnDisable () {
        bonusCard[0].OnClick -= cardPressHandlers[0];
        bonusCard[1].OnClick -= cardPressHandlers[1];
        bonusCard[2].OnClick -= cardPressHandlers[2];
        bonusCard[3].OnClick -= cardPressHandlers[3];
        bonusCard[4].OnClick -= cardPressHandlers[4];
    }

    public override void Start ()
    {
        base.Start();
        LanguageManager.Register(this);
    }

    void SetupBonusRoomProperties ()
    {
        this.bonusAmount = this.spinManager.slotdata.bonusAmount;
        Debug.LogFormat("total bonus amount: {0}", bonusAmount);
        numberOfBonusRevealed = 0; // reset the number of revealed card 
        totalBonusAmountEarnedSoFar = 0; // reset  the amount of bonus earned in this stage 
        totalBonusClickAvailable = 3; // reset bonus click available 

        totalBonusAmountEarnedGameObject.SetActive(true);
        totalBonusAmountEarnedSoFar = 0;
        totalBonusAmountEarnedGameObject.GetComponent<EasyFontTextMesh>().Text = totalBonusAmountEarnedSoFar.ToString(SM_BaseBonusManager.AMOUNT_FORMAT);
        // The position is recorded here so the bounce in ShowBonusAmount can be undone.
        totalBonusAmountEarnedOriginalPosition = totalBonusAmountEarnedGameObject.transform.position;
        // One part for each allowed pick.
        distributedBonusAmounts = GetDistributedBonusArray(bonusAmount, totalBonusClickAvailable);
    }

    public override IEnumerator EnterBonusMode () {
        // Setup runs first so the split exists before any card can be pressed.
        SetupBonusRoomProperties();
        SM_AudioManager.Instance.EnterBonus();
        this.spinManager.inChecking = false;
        this.currentMode = this.spinManager.currentMode;
        SwitchToBonusState(true);
        yield return new WaitForSeconds(1F);
        LoadingIndicatorManager.Hide();

    }
    public override void ReEnterBonusMode() {
         currentMode = this.spinManager.currentMode;
        // Replays the stored press; CardPress re-reads the jackpot flag, so it acts only once
        // spinManager.inJackpot is false.
        CardPress(tempPress);
    }
    public override void ExitBonusMode() {
        SoundManager.Play(defaultBgm, true);
        this.spinManager.inChecking = false;
        SwitchToBonusState(false);
       // Undoes the flips, the 1.5 scale pulse and the dimmed card backs, and clears the
       // selections for the next round.
       for(int i=0;i<cardContent.Length;++i)
       {
            cardContent[i].transform.rotation = Quaternion.Euler(new Vector3(0f,0f,0f));
            cardAmountContent[i].SetActive(false);
            cardAmountContent[i].transform.localScale = new Vector3(1.0f,1.0f,1.0f);
            cardContent[i].transform.Find("BonusCardBack").gameObject.GetComponent<tk2dSprite>().color = new Color(1f,1f,1f);
            isCardSelectedArray[i] = false;
       } 
        totalBonusAmountEarnedGameObject.SetActive(false);

        tablePressDisable = false;
        
        LoadingIndicatorManager.Hide();
        this.spinManager.slotdata.totalWin = 0;
        // Both totals are zeroed on exit; the next entry reads bonusAmount again in
        // SetupBonusRoomProperties.
        this.spinManager.slotdata.bonusAmount = 0;
        SlotMachineEvent.DoInputDisabled(false);
        this.spinManager.ResetDisplay();
        StartCoroutine(SM_ReelSpinManager.Instance.CheckNextMove(false));

    }

    void CardPress(int i) {
        this.inJackpot = this.spinManager.inJackpot;
        currentMode = this.spinManager.currentMode;
        // Repeat presses on a flipped card are not filtered here; BonusCardSelected ignores them.
        if (!tablePressDisable && !this.inJackpot) {
            ShowLoading(true);
            tempPress = i;
            if (currentMode == (int)SlotMachineConstant.GameMode.Bonus) {
                ShowLoading(false);
                BonusCardSelected(i);
            }
            else if (currentMode == (int)SlotMachineConstant.GameMode.Grand) {
                // In Grand mode the press goes to the jackpot manager; inJackpot is set first so
                // later presses are blocked, and the loading indicator stays up.
                tablePressDisable = false;
                this.spinManager.inJackpot = true;
                StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());
            }
        }
    }
    public void BonusCardSelected(int i) {
        // A press on an already flipped card returns before input is locked, so it has no effect.
        if (isCardSelectedArray[i])
        {
            return;
        }

        this.tablePressDisable = true;
    	SoundManager.PlaySFX(cardFlipSfx, false ,0, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
        
        isCardSelectedArray[i] = true;
        // The card index is passed as the completion argument, and ShowBonusAmount unboxes it
        // after the half-second flip.
        LeanTween.rotateY(cardContent[i],180,0.5f).setOnComplete(ShowBonusAmount,i);
    }

    void ShowOtherCard() {
        for(var i = 0; i < cardContent.Length; ++i) 
        {
            if(isCardSelectedArray[i] == false) 
            { 
            	SoundManager.PlaySFX(cardFlipSfx, false ,0, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck, 0f, 1f);          		
                LeanTween.rotateY(cardContent[i],180,0.5f).setOnComplete(ShowOtherAmount, i);
                // Dimmed backs set the unpicked cards apart.
                cardContent[i].transform.Find("BonusCardBack").gameObject.GetComponent<tk2dSprite>().color = new Color(0.4f,0.4f,0.4f);
            }
        } 
        StartCoroutine(WaitToNotifyServerToEndBonusGame());
    }
    IEnumerator WaitToNotifyServerToEndBonusGame() {
        // The flips last 0.5 s, so they have finished before the server call starts.
        yield return new WaitForSeconds(2f);
        StartCoroutine(GetBonusGameRespondServer(0f));
    }

    void ShowBonusAmount(object i) {
        int index = (int)i;
        // This local shadows the field and takes the entry for the current reveal count, so the
        // first pick gets entry 0 whichever card was flipped.
        int bonusAmount = distributedBonusAmounts[numberOfBonusRevealed];
       
        cardAmountContent[index].SetActive(true);
        cardAmountContent[index].GetComponent<EasyFontTextMesh>().Text =  bonusAmount.ToString(SM_BaseBonusManager.AMOUNT_FORMAT);
        // Three 1.5-scale pulses; ExitBonusMode sets the scale back to 1.
        LeanTween.scale(cardAmountContent[index], new Vector3(1.5f,1.5f,1.5f), 0.3f).setRepeat(3);

        numberOfBonusRevealed += 1;
        this.tablePressDisable = false;


        // With three clicks, the third reveal makes the count 3, which is greater than 2, so input
        // stays locked and the rest are shown.
        if(numberOfBonusRevealed > totalBonusClickAvailable - 1) {
            this.tablePressDisable = true;
            ShowOtherCard();            
        }

        totalBonusAmountEarnedSoFar += bonusAmount;
        totalBonusAmountEarnedGameObject.GetComponent<EasyFontTextMesh>().Text = totalBonusAmountEarnedSoFar.ToString(SM_BaseBonusManager.AMOUNT_FORMAT);
        // A short repeated move to y 0.59, after which the position is restored from the value
        // taken at setup.
        LeanTween.moveY(totalBonusAmountEarnedGameObject, 0.59f, 0.05f).setRepeat(5).setLoopClamp().setOnComplete(ResetTotalBonusAmountEarnedPosition);
    }

    void ResetTotalBonusAmountEarnedPosition () {
        totalBonusAmountEarnedGameObject.transform.position = totalBonusAmountEarnedOriginalPosition;
    }

    void ShowOtherAmount(object i) {
        int index = (int)i;
        cardAmountContent[index].SetActive(true);
        // This uses the full bonus field, not a distributed part; integer Range excludes its
        // maximum, so a bonus of 1000 gives decoys from 100 to 499.
        int amount =  Random.Range((int)Mathf.Round(0.1f*bonusAmount), (bonusAmount/2));
        cardAmountContent[index].GetComponent<EasyFontTextMesh>().Text = amount.ToString(SM_BaseBonusManager.AMOUNT_FORMAT);
    }

    /// <summary>
    /// true hides the play panel, reels and play background and shows the bonus screen; false
    /// reverses this.
    /// </summary>
    void SwitchToBonusState(bool isEnable) {
        SM_PlayControllerManager.Instance.ShowPanel(!isEnable);
        playModeBackground.SetActive(!isEnable);
        reelsContent.SetActive(!isEnable);
        bonusMode.SetActive(isEnable);
        bonusModeBackground.SetActive(isEnable);
    }

	#region ILanguageManager implementation
	    public void ChangeLanguage (LanguageData manager)
	    {
        // The null check lets a scene leave out the title text.
        if(titleDescriptionBonus102 != null)
        titleDescriptionBonus102.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonus102;

	    }
	    #endregion
}
