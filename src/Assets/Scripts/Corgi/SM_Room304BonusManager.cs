/*
 * Runs a twelve-card pick bonus round for a slot machine room: every card hides a tiger of one of
 * three colours, and the player flips cards until one colour has appeared three times. Colours
 * come from a shuffled list that is read by reveal order, not by card position, so the Nth card
 * flipped always shows list entry N. Payouts for those flips come from an array precomputed by
 * GetDistributedBonusArray. A press runs a tween chain: CardPress, BonusCardSelected, displayCard,
 * SetTigerSprite, ShowBonusAmount, then CheckCardPressStatus. After the last pick, RevealEndSprite
 * plays the win effects and ShowOtherCard flips the rest before EndBonusGame.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;
using ValbeTia.Utils.UI;

public class SM_Room304BonusManager : SM_BaseBonusManager, ILanguageManager 
{

	List<int> randomNumbers;
	/// <summary>
	/// Holds the colour code of the card currently being drawn; SetTigerSprite, PlayTigerAnimation
	/// and ShowOtherAmount each overwrite it.
	/// </summary>
	int selectedTigerAnimate;
	/// <summary>
	/// Start value of the next total count-up tween, so each tween continues from where the
	/// previous one ended.
	/// </summary>
	int tempAmountTxt = 0;
	int totalBonusAmount = 0;
	int bonusAmount = 0;
	int numberOfBonusRevealed = 0;
	/// <summary>
	/// Number of picks in this round, equal to the index in the shuffled list where a colour first
	/// reaches three, plus one.
	/// </summary>
	int totalBonusClickAvailable = 0;
	int remainingBonusAmount = 0;
	int reservedRemainingBonus = 0;
	int totalBonusAmountEarnedSoFar = 0;
	/// <summary>
	/// Payout for each pick, indexed by reveal order (0 to totalBonusClickAvailable - 1).
	/// </summary>
	int[] distributedBonusAmounts;
	string[] tigerAnimationState = {"","",""};

	List<int> _tigerImagesList = null; // 1: white , 2 black, 3: red 

	int tempPress = 0;
	/// <summary>
	/// Blocks further presses while the jackpot check is active or after the final pick;
	/// CheckCardPressStatus clears it again.
	/// </summary>
	bool itemPressDisable = false;
	bool inJackpot = false;
	/// <summary>
	/// Marks cards already flipped; ShowOtherCard flips only the cards left false here.
	/// </summary>
	bool[] isCardSelectedArray;

	//OBJECTS
	public GameObject[] cardContent;
	public GameObject fadeBackground;
	public GameObject playModeBackground;
	public GameObject reelsContent;
	public GameObject bonusMode;
	public GameObject bonusModeBackground;
	public GameObject totalBonusAmountEarnedGameObject;
	public GameObject threeTigerAnimation;
	public GameObject threeTigerBurstEffect;	
	public GameObject titleDescriptionBonus304;
 
	tk2dUIItem[] cardItem;
	/// <summary>
	/// Keeps each click lambda so OnDisable can remove the same delegate instance; its fixed size
	/// of 12 means cardContent needs at least 12 entries.
	/// </summary>
	System.Action[] cardHandlers = new System.Action[12];

	//SFX'S
	public AudioClip defaultBgm;
    public AudioClip bonusBgm;
    public AudioClip cardFlipSfx;
    public AudioClip tigerSparkleSfx;
    public AudioClip bonusClickSfx;
    public AudioClip coinLoopSfx;

    bool[] bonusSpin;
	/// <summary>
	/// Collects up to three tiger objects of the winning colour so RevealEndSprite can switch them
	/// to their end sprite.
	/// </summary>
	List<GameObject> bonusWinIconList;
	/// <summary>
	/// Reveal indices waiting for a flip to reach its midpoint; SetTigerSprite dequeues them, so
	/// flips are paired with indices in the order the cards were pressed.
	/// </summary>
	[SerializeField]
	Queue<int> revealNumberQueue;
	/// <summary>
	/// Position captured at setup so ResetTotalBonusAmountEarnedPosition can restore the total
	/// display.
	/// </summary>
	Vector3 totalBonusAmountEarnedOriginalPosition;


    /// <summary>
    /// Caches each card's tk2dUIItem before OnEnable subscribes to its click event.
    /// </summary>
    void Awake()
    {
    	cardItem = new tk2dUIItem[cardContent.Length];
		isCardSelectedArray = new bool[cardContent.Length];
		for(int i = 0; i<cardContent.Length; i++){
			cardItem[i] = cardContent[i].GetComponent<tk2dUIItem>();
			isCardSelectedArray[i] = false;

		}
    }

    /// <summary>
    /// Subscribes one handler per card, storing each handler before += so the identical instance
    /// can be removed later.
    /// </summary>
    void OnEnable()
    {
		cardItem[0].OnClick += cardHandlers[0] = () => { CardPress(0); };
		cardItem[1].OnClick += cardHandlers[1] = () => { CardPress(1); };
		cardItem[2].OnClick += cardHandlers[2] = () => { CardPress(2); };
		cardItem[3].OnClick += cardHandlers[3] = () => { CardPress(3); };
		cardItem[4].OnClick += cardHandlers[4] = () => { CardPress(4); };
		cardItem[5].OnClick += cardHandlers[5] = () => { CardPress(5); };
		cardItem[6].OnClick += cardHandlers[6] = () => { CardPress(6); };
		cardItem[7].OnClick += cardHandlers[7] = () => { CardPress(7); };
		cardItem[8].OnClick += cardHandlers[8] = () => { CardPress(8); };
		cardItem[9].OnClick += cardHandlers[9] = () => { CardPress(9); };
		cardItem[10].OnClick += cardHandlers[10] = () => { CardPress(10); };
		cardItem[11].OnClick += cardHandlers[11] = () => { CardPress(11); };
	}

    void OnDisable()
    {
    	cardItem[0].OnClick -= cardHandlers[0];
		cardItem[1].OnClick -= cardHandlers[1];
		cardItem[2].OnClick -= cardHandlers[2];
		cardItem[3].OnClick -= cardHandlers[3];
		cardItem[4].OnClick -= cardHandlers[4];
		cardItem[5].OnClick -= cardHandlers[5];
		cardItem[6].OnClick -= cardHandlers[6];
		cardItem[7].OnClick -= cardHandlers[7];
		cardItem[8].OnClick -= cardHandlers[8];
		cardItem[9].OnClick -= cardHandlers[9];
		cardItem[10].OnClick -= cardHandlers[10];
		cardItem[11].OnClick -= cardHandlers[11];
	}

	/// <summary>
	/// Creates the reveal queue and registers for language changes so ChangeLanguage is called.
	/// </summary>
	public override void Start()
    {
		base.Start();
		revealNumberQueue = new Queue<int>();
		ValbeTia.Utils.LanguageManager.Register(this);
    }

	/// <summary>
	/// Fisher-Yates shuffle in place: each pass swaps a random element from the unshuffled front
	/// into the last unshuffled slot. A list of 0 or 1 items is left as it is.
	/// </summary>
	public void Shuffle<T>(IList<T> list)
    {
        int count = list.Count;
        System.Random _random = new System.Random();
        while (count > 1)
        {
            int i = _random.Next(0, count) % count;
            count--;
            T value = list[i];
            list[i] = list[count];
            list[count] = value;
        }
    }

	
	/// <summary>
	/// Prepares a round: it reshuffles the colours, finds how many picks end the round, and splits
	/// bonusAmount into per-pick payouts.
	/// </summary>
	void SetupBonusRoomProperties() {
		bonusAmount = spinManager.slotdata.bonusAmount;

		bonusWinIconList = new List<GameObject>();
		numberOfBonusRevealed = 0;
		totalBonusAmountEarnedSoFar = 0;
		int whiteTiger = 0;
		int blackTiger = 0;
		int redTiger = 0;
		// Clearing the cache makes the next GetShuffledTigerImagesList access build and shuffle a
		// new list.
		_tigerImagesList = null;
		// Walks the shuffled list until one colour has been seen three times. For example,
		// [1,2,1,3,2,1,...] reaches a third white at index 5, which gives 6 picks. With four of
		// each colour this always stops between index 2 and index 6.
		for(int i=0;i<GetShuffledTigerImagesList.Count;i++){
			if(GetShuffledTigerImagesList[i]==1){
				whiteTiger++;
				if(whiteTiger == 3){
					totalBonusClickAvailable = i+1;
					break;
				}
			}
			else if(GetShuffledTigerImagesList[i]==2){
				blackTiger++;
				if(blackTiger == 3){
					totalBonusClickAvailable = i+1;
					break;
				}
			}
			else{
				redTiger++;
				if(redTiger == 3){
					totalBonusClickAvailable = i+1;
					break;
				}
			}
		}

		totalBonusAmountEarnedGameObject.SetActive(true);
		totalBonusAmountEarnedSoFar = 0;
		totalBonusAmountEarnedGameObject.GetComponent<EasyFontTextMesh>().Text = totalBonusAmountEarnedSoFar.ToString(AMOUNT_FORMAT);
		totalBonusAmountEarnedOriginalPosition = totalBonusAmountEarnedGameObject.transform.position;
		// Depends on totalBonusClickAvailable being computed first, since it sets how many payouts
		// are made.
		distributedBonusAmounts = GetDistributedBonusArray(bonusAmount, totalBonusClickAvailable);
		Debug.Log("<color=orange>Tiger Bonus Game, available clicks:" + totalBonusClickAvailable + "</color>");
	}

	/// <summary>
	/// Lazily builds four of each colour code and shuffles them once, then returns the same list
	/// until it is set to null again.
	/// </summary>
	private List<int> GetShuffledTigerImagesList{
		get{
			if(_tigerImagesList == null){
				_tigerImagesList = new List<int>(){1,1,1,1,2,2,2,2,3,3,3,3};
				Shuffle(_tigerImagesList);	
			}
	    	return _tigerImagesList;
		}
    }

    /// <summary>
    /// Sets up the round and switches the scene to bonus mode, then hides the loading indicator
    /// after one second.
    /// </summary>
    public override System.Collections.IEnumerator EnterBonusMode() {
		revealNumberQueue.Clear();
		SetupBonusRoomProperties();
    	SM_AudioManager.Instance.EnterBonus();
		spinManager.inChecking = false;
		currentMode = spinManager.currentMode;
        SwitchToBonusState(true);

        yield return new WaitForSeconds(1f);
        LoadingIndicatorManager.Hide();
    }

    /// <summary>
    /// Passes the last pressed card back through CardPress, whose guards decide whether anything is
    /// flipped.
    /// </summary>
    public override void ReEnterBonusMode(){
    	currentMode = spinManager.currentMode;
		CardPress(tempPress);
    }

    /// <summary>
    /// Restores the normal reels, clears the win and bonus totals in slotdata, re-enables input,
    /// and hands control back to the reel spin manager.
    /// </summary>
    public override void ExitBonusMode() {
    	SM_AudioManager.Instance.EnterDefault();
    	spinManager.inChecking = false;
        SwitchToBonusState(false);
        resetDefault();
        LoadingIndicatorManager.Hide();
        spinManager.slotdata.totalWin = 0;
        spinManager.slotdata.bonusAmount = 0;
		SlotMachineEvent.DoInputDisabled(false);
		spinManager.ResetDisplay();
		StartCoroutine(SM_ReelSpinManager.Instance.CheckNextMove(false));		
    }

	/// <summary>
	/// Returns every card to its face-down, unrotated, full-colour state and resets the count-up
	/// totals for the next round.
	/// </summary>
	void resetDefault(){
		for(int i=0; i<cardContent.Length; i++){
			cardContent[i].transform.Find("amountTxt").gameObject.transform.localPosition = new Vector3(0,0.2f,0);
			cardContent[i].GetComponent<tk2dSprite>().SetSprite("card_back");
			cardContent[i].GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
			cardContent[i].transform.Find("tigerAnimation").GetComponent<tk2dSprite>().color = new Color(1,1,1,1);
			cardContent[i].transform.rotation = Quaternion.Euler(new Vector3(0,0,0));
			cardContent[i].transform.Find("amountTxt").gameObject.SetActive(false);
			cardContent[i].transform.Find("tigerAnimation").gameObject.SetActive(false);
			isCardSelectedArray[i] = false;
		}
        itemPressDisable = false;
        tempAmountTxt = 0;
        totalBonusAmount = 0;
    }

	/// <summary>
	/// Accepts a press only if no jackpot is active, picks remain, presses are enabled and this
	/// card has not been flipped yet.
	/// </summary>
	void CardPress(int i){
		if(VerifyJackpotMode())
		{
			itemPressDisable = true;
			return;
		}
        if (numberOfBonusRevealed == totalBonusClickAvailable) 
        {
            return;
        }
        if (itemPressDisable == true || isCardSelectedArray[i] == true) 
        {
            return;
        }
		// The current reveal count becomes this flip's index into the shuffled colours and the
		// payouts.
		revealNumberQueue.Enqueue(numberOfBonusRevealed);
		BonusCardSelected(i);
        isCardSelectedArray[i] = true;
        tempPress = i;
        numberOfBonusRevealed++;
    }

	/// <summary>
	/// Nudges the card up and right, plays the flip sound, and rotates it edge-on (90°) before
	/// displayCard swaps its face.
	/// </summary>
	public void BonusCardSelected(int i) {
		if(isCardSelectedArray[i]){
			return;
		}
		isCardSelectedArray[i] = true;
		Vector3 pos = cardContent[i].transform.localPosition;
		Vector3 hoverPosition = new Vector3(pos.x + 0.05f, pos.y +0.05f, pos.z);
		LeanTween.moveLocal(cardContent[i], hoverPosition, 0.2f).setOnComplete(()=>{
			int tempInt = i;
			SoundManager.PlaySFX(cardFlipSfx);
			LeanTween.rotateY(cardContent[tempInt],90,0.5f).setOnComplete(displayCard, tempInt);

		});

	}

	/// <summary>
	/// Called by LeanTween at the 90° point with the card index boxed as an object; it swaps to the
	/// front sprite while the card is edge-on.
	/// </summary>
	public void displayCard(object i){
		int tempInt = (int)i;
		cardContent[tempInt].GetComponent<tk2dSprite>().SetSprite("card_front");
		SetTigerSprite(tempInt);
	}

	/// <summary>
	/// Shows the tiger for the next queued reveal index, completes the flip to 180°, moves the card
	/// back by the hover offset, and then shows the payout.
	/// </summary>
	void SetTigerSprite(int temp){
		int tempRevealNum = revealNumberQueue.Dequeue();
		GameObject tigerAnimation = cardContent[temp].transform.Find("tigerAnimation").gameObject;
		tigerAnimation.SetActive(true);
		selectedTigerAnimate = GetShuffledTigerImagesList[tempRevealNum];
		// Adds the tiger only if its colour matches the colour that ends the round, the entry at
		// totalBonusClickAvailable - 1. The Count <= 2 check caps the list at three.
		if(bonusWinIconList.Count <= 2 && GetShuffledTigerImagesList[totalBonusClickAvailable-1]==selectedTigerAnimate){
			bonusWinIconList.Add(tigerAnimation);
		}
		if(selectedTigerAnimate == 1){
			tigerAnimation.GetComponent<tk2dSprite>().SetSprite("whiteTiger/0");
		}
		else if(selectedTigerAnimate == 2){
			tigerAnimation.GetComponent<tk2dSprite>().SetSprite("blackTiger/0");
		}
		else{
			tigerAnimation.GetComponent<tk2dSprite>().SetSprite("redTiger/0");
		}
		LeanTween.rotateY(cardContent[temp],180,0.5f).setOnComplete(()=>{
			int indexI = temp;
			LeanTween.moveLocal(cardContent[indexI], new Vector3(cardContent[indexI].transform.localPosition.x - 0.05f, cardContent[indexI].transform.localPosition.y - 0.05f, cardContent[indexI].transform.position.z), 0.1f).setOnComplete(()=>{
				ShowBonusAmount(indexI, tempRevealNum);
			});
		});

	}

	/// <summary>
	/// Starts the tiger animation, shows this pick's payout on the card, and counts the on-screen
	/// total up from the previous total over 1.5 seconds.
	/// </summary>
	void ShowBonusAmount(int i, int tempRevealNum){
		int temp = i;
		GameObject amountTxt = cardContent[temp].transform.Find("amountTxt").gameObject;
		
		int amount = 0;
		PlayTigerAnimation(temp,tempRevealNum);
		amount = distributedBonusAmounts[tempRevealNum];

		SoundManager.PlaySFX(bonusClickSfx);
		amountTxt.SetActive(true);
		amountTxt.GetComponent<EasyFontTextMesh>().Text = amount.ToString(AMOUNT_FORMAT);
		totalBonusAmount += amount;
        // The coin sound repeats every 0.05 seconds until CheckCardPressStatus cancels it when the
        // count-up finishes.
        InvokeRepeating("PlayCoinLoopSfx", 0f, 0.05f);
		
		totalBonusAmountEarnedSoFar += amount;
		LeanTween.value(totalBonusAmountEarnedGameObject, ShowTotalAmount, tempAmountTxt, totalBonusAmount, 1.5f).setOnComplete(()=>{
			CheckCardPressStatus(tempRevealNum);
		});
		
		// Set after starting the tween so the next pick's count-up begins at this total.
		tempAmountTxt = totalBonusAmount;
	}

	/// <summary>
	/// Flips each unselected card, one every 0.5 seconds, and dims it to half brightness to mark it
	/// as not picked; ShowOtherAmount fills its face.
	/// </summary>
	IEnumerator ShowOtherCard() {
		for (var i = 0; i < cardContent.Length; i++)
		{
			if(!isCardSelectedArray[i]){
				yield return new WaitForSeconds(0.5f);
				int indexI = i;
				LeanTween.moveLocal(cardContent[i], new Vector3(cardContent[i].transform.localPosition.x + 0.05f, cardContent[i].transform.localPosition.y + 0.05f, cardContent[i].transform.position.z), 0.2f).setOnComplete(()=>{
					SoundManager.PlaySFX(cardFlipSfx);
					LeanTween.rotateY(cardContent[indexI],90,0.75f).setOnComplete(ShowOtherAmount, indexI);
					cardContent[indexI].GetComponent<tk2dSprite>().color = new Color(0.5f,0.5f,0.5f,1);
					cardContent[indexI].transform.Find("tigerAnimation").GetComponent<tk2dSprite>().color = new Color(0.5f,0.5f,0.5f,1);
				});
			}
		}
		// Reached once every remaining flip has been started, without waiting for the last tween
		// to finish.
		EndBonusGame(3f);
	}

	void ShowTotalAmount(float value){
		totalBonusAmountEarnedGameObject.SetActive(true);
		totalBonusAmountEarnedGameObject.GetComponent<EasyFontTextMesh>().Text = value.ToString(AMOUNT_FORMAT);
	}

	void PlayCoinLoopSfx() {
        SoundManager.PlaySFX(coinLoopSfx);
    }

	/// <summary>
	/// Runs when a count-up finishes. After the final pick it locks presses and starts the win
	/// sequence; otherwise it allows the next press.
	/// </summary>
	void CheckCardPressStatus(int tempRevealNum){
		CancelInvoke("PlayCoinLoopSfx");
        if (tempRevealNum == totalBonusClickAvailable - 1) {
            itemPressDisable = true;
            SoundManager.PlaySFX(tigerSparkleSfx);
            StartCoroutine(RevealEndSprite());
        } else{
            itemPressDisable = false;
        }
		
	}

	/// <summary>
	/// Plays the animation clip matching the colour at this reveal index.
	/// </summary>
	void PlayTigerAnimation(int tempNum, int tempRevealNumber){
		GameObject tigerAnimation = cardContent[tempNum].transform.Find("tigerAnimation").gameObject;
		selectedTigerAnimate = GetShuffledTigerImagesList[tempRevealNumber];
		if(selectedTigerAnimate == 1){
			tigerAnimation.GetComponent<tk2dSpriteAnimator>().Play("whiteTiger-Animate");
		}
		else if(selectedTigerAnimate == 2){
			tigerAnimation.GetComponent<tk2dSpriteAnimator>().Play("blackTiger-Animate");
		}
		else{
			tigerAnimation.GetComponent<tk2dSpriteAnimator>().Play("redTiger-Animate");
		}
	}

	void ResetTotalBonusAmountEarnedPosition(){
		totalBonusAmountEarnedGameObject.transform.position = totalBonusAmountEarnedOriginalPosition;
	}

	/// <summary>
	/// Continues reading the shuffled list from numberOfBonusRevealed, so the unpicked cards show
	/// the remaining colours and all twelve entries get used.
	/// </summary>
	void ShowOtherAmount(object i){
		int tempNum = (int)i;
		GameObject tigerAnimation = cardContent[tempNum].transform.Find("tigerAnimation").gameObject;
		tigerAnimation.SetActive(true);
		selectedTigerAnimate = GetShuffledTigerImagesList[numberOfBonusRevealed];
		numberOfBonusRevealed++;
		if(selectedTigerAnimate == 1){
			tigerAnimation.GetComponent<tk2dSprite>().SetSprite("whiteTiger/0");
		}
		else if(selectedTigerAnimate == 2){
			tigerAnimation.GetComponent<tk2dSprite>().SetSprite("blackTiger/0");
		}
		else{
			tigerAnimation.GetComponent<tk2dSprite>().SetSprite("redTiger/0");	
		}
		GameObject tempTextMeshObj = cardContent[tempNum].transform.Find("amountTxt").gameObject;
		tempTextMeshObj.SetActive(true);
		// Display-only amount that is not added to any total; int Random.Range excludes the
		// maximum. For example, bonusAmount 1000 gives 100 to 499.
		int amount = UnityEngine.Random.Range(Mathf.RoundToInt(0.1f * bonusAmount), bonusAmount/2);
		tempTextMeshObj.GetComponent<EasyFontTextMesh>().Text = amount.ToString(AMOUNT_FORMAT);
		LeanTween.rotateY(cardContent[tempNum],180,0.75f).setOnComplete(()=>{
			LeanTween.moveLocal(cardContent[tempNum], new Vector3(cardContent[tempNum].transform.localPosition.x - 0.05f, cardContent[tempNum].transform.localPosition.y - 0.05f, cardContent[tempNum].transform.position.z), 0.1f);
		});
		
	}

    /// <summary>
    /// Swaps the winning tigers to their end sprite, plays the burst for 1.5 seconds, then the
    /// three-tiger animation for 3 seconds, then reveals the other cards.
    /// </summary>
    IEnumerator RevealEndSprite() {
    	foreach(GameObject tigerType in bonusWinIconList){
	    	switch(GetShuffledTigerImagesList[totalBonusClickAvailable-1])
		    {
		        case 1:
					tigerType.GetComponent<tk2dSprite>().SetSprite("whiteTigerEnd");
					break;
		        case 2:
					tigerType.GetComponent<tk2dSprite>().SetSprite("blackTigerEnd");
		            break;
	            case 3:
					tigerType.GetComponent<tk2dSprite>().SetSprite("redTigerEnd");
		            break;
		    }
    	}

		threeTigerBurstEffect.SetActive(true);
		threeTigerBurstEffect.GetComponent<tk2dSpriteAnimator>().Play("burstTigerEffect");
		yield return new WaitForSeconds(1.5f);
	    threeTigerAnimation.SetActive(true);
		threeTigerBurstEffect.GetComponent<tk2dSpriteAnimator>().Play("BurstIdle");
	    threeTigerAnimation.GetComponent<tk2dSpriteAnimator>().Play("ThreeTigerAnimate");
		threeTigerBurstEffect.SetActive(false);
		yield return new WaitForSeconds(3f);
		StartCoroutine(ShowOtherCard());
		threeTigerAnimation.SetActive(false);
	}

	/// <summary>
	/// Shows the bonus objects and hides the play panel, background and reels when true, and does
	/// the reverse when false.
	/// </summary>
	void SwitchToBonusState(bool isEnable) {
		SM_PlayControllerManager.Instance.ShowPanel(!isEnable);
		playModeBackground.SetActive(!isEnable);
		reelsContent.SetActive(!isEnable);
		bonusMode.SetActive(isEnable);
		bonusModeBackground.SetActive(isEnable);
	}
	/// <summary>
	/// Language callback that updates the bonus title text when the title object is assigned.
	/// </summary>
	public void ChangeLanguage(LanguageData manager)
	{
		if (titleDescriptionBonus304 != null) 
		{
			titleDescriptionBonus304.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonus304;
		}
	}
}
