/*
 * Runs a pick-a-card bonus round: entering hides the reels and shows the card grid, and each
 * accepted press flips a card and reveals the next entry of a pre-split bonus array. Once all
 * allowed paying picks are used, the next pick loses, the remaining cards show decoy values, and
 * the game hands off to EndBonusGame. Awake builds one handler per card, and OnEnable and
 * OnDisable attach and detach handlers for cards 0 to 11. Reveal state is held in
 * numberOfBonusRevealed, distributedBonusAmounts and isCardSelectedArray, and is reset by
 * SetupBonusRoomProperties and ExitBonusMode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

public class SM_Room302BonusManager : SM_BaseBonusManager, ILanguageManager {
	private int tempPress;
	private int bonusAmount;
	private int numberOfBonusRevealed;
	private int totalBonusClickAvailable;
	private int remainingBonusAmount;
	private int reservedRemainingBonus;
	private int totalBonusAmountEarnedSoFar;
	/// <summary>
	/// Last total shown on screen, used as the start value of the counter tween so the display
	/// counts up from the previous total.
	/// </summary>
	private int tempAmountTxt = 0;
	private int[] distributedBonusAmounts;
	private bool itemPressDisable = false;
	private bool inJackpot = false;
	private bool[] isCardSelectedArray;
	public GameObject[] cardContent;
	public GameObject fadeBackground;
	public GameObject playModeBackground;
	public GameObject reelsContent;
	public GameObject bonusMode;
	public GameObject bonusModeBackground;
	public GameObject totalBonusAmountEarnedGameObject;
	public GameObject titleDescriptionBonus302;
	public GameObject titleScoreBoardDescription302;
	private tk2dUIItem[] cardItem;
	/// <summary>
	/// Delegate instances are stored so that OnDisable can remove the same instances that OnEnable
	/// added.
	/// </summary>
	private System.Action[] cardPressHandlers;
	public AudioClip defaultBgm;
	public AudioClip bonusBgm;
	public AudioClip pressSfx;
	public AudioClip loseSfx;
	public AudioClip coinLoop;
	private bool[] bonusSpin;
	private Vector3 totalBonusAmountEarnedOriginalPosition;
	
	private void Awake ()
	{
		cardItem = new tk2dUIItem [cardContent.Length];
		isCardSelectedArray = new bool[cardContent.Length];
		cardPressHandlers = new System.Action[cardContent.Length];
		for ( int i = 0; i<cardContent.Length; i++ ) {
			cardItem [i] = cardContent [i].GetComponent <tk2dUIItem> ();
			isCardSelectedArray [i] = false;
			// Per-iteration copy, so each closure captures its own card index instead of the
			// shared loop variable, which would hold cardContent.Length after the loop ends.
			int index = i;
			cardPressHandlers [i] = delegate {
				CardPress(index);
			};
		}
	}
	
	private void OnEnable ()
	{
		// Only indices 0 through 11 are subscribed, so cardContent needs at least twelve entries,
		// and any card beyond the twelfth gets no click handler.
		cardItem [0].OnClick += cardPressHandlers [0];

			cardItem [1].OnClick += cardPressHandlers [1];

			cardItem [2].OnClick += cardPressHandlers [2];

			cardItem [3].OnClick += cardPressHandlers [3];

			cardItem [4].OnClick += cardPressHandlers [4];

			cardItem [5].OnClick += cardPressHandlers [5];

			cardItem [6].OnClick += cardPressHandlers [6];

			cardItem [7].OnClick += cardPressHandlers [7];

			cardItem [8].OnClick += cardPressHandlers [8];

			cardItem [9].OnClick += cardPressHandlers [9];

			cardItem [10].OnClick += cardPressHandlers [10];

			cardItem [11].OnClick += cardPressHandlers [11];
	}

	private void OnDisable ()
	{
		cardItem [0].OnClick -= cardPressHandlers [0];

			cardItem [1].OnClick -= cardPressHandlers [1];

			cardItem [2].OnClick -= cardPressHandlers [2];

			cardItem [3].OnClick -= cardPressHandlers [3];

			cardItem [4].OnClick -= cardPressHandlers [4];

			cardItem [5].OnClick -= cardPressHandlers [5];

			cardItem [6].OnClick -= cardPressHandlers [6];

			cardItem [7].OnClick -= cardPressHandlers [7];

			cardItem [8].OnClick -= cardPressHandlers [8];

			cardItem [9].OnClick -= cardPressHandlers [9];

			cardItem [10].OnClick -= cardPressHandlers [10];

			cardItem [11].OnClick -= cardPressHandlers [11];
	}

	public override void Start()
	{
		base.Start ();
        LanguageManager.Register(this);
	}

	private void SetupBonusRoomProperties() 
	{
		tempAmountTxt = 0;
		bonusAmount = spinManager.slotdata.bonusAmount;
		numberOfBonusRevealed = 0;
		totalBonusAmountEarnedSoFar = 0;
		// The integer Range excludes its upper bound, so a round allows 3 to 8 paying picks.
		totalBonusClickAvailable = UnityEngine.Random.Range(3, 9);

		totalBonusAmountEarnedGameObject.SetActive(true);
		totalBonusAmountEarnedSoFar = 0;

		totalBonusAmountEarnedGameObject.GetComponent<EasyFontTextMesh>().Text = totalBonusAmountEarnedSoFar.ToString(AMOUNT_FORMAT);
		totalBonusAmountEarnedOriginalPosition = totalBonusAmountEarnedGameObject.transform.position;

		// ShowBonusAmount indexes this array by reveal count, so it must hold at least
		// totalBonusClickAvailable entries.
		distributedBonusAmounts = GetDistributedBonusArray(bonusAmount, totalBonusClickAvailable);
	}

	public override IEnumerator EnterBonusMode() {
		
		SetupBonusRoomProperties ();
		SM_AudioManager.Instance.EnterBonus ();
		spinManager.inChecking = false;
		currentMode = spinManager.currentMode;
		SwitchToBonusState(true);
		yield return new WaitForSeconds(1);
		LoadingIndicatorManager.Hide ();
	}

	public override void ReEnterBonusMode() {
		currentMode = spinManager.currentMode;
		// Replays the last pressed index through CardPress, so the same guards apply and the
		// replay is ignored if that card is already selected or presses are disabled.
		CardPress (tempPress);
	}
	
	public override void ExitBonusMode() {
		// Clip names are built from "mag" plus the 1-based card index; for example, index 2 plays
		// "mag3Idle".
		string card = "mag";
		SoundManager.Play(defaultBgm,true);
		spinManager.inChecking = false;
		SwitchToBonusState(false);
		for (int i=0; i < cardContent.Length; i++) {
			cardContent [i].transform.Find ("amountTxt").gameObject.SetActive(false);
			cardContent [i].transform.Find ("GameOverAnimate").GetComponent <tk2dSpriteAnimator> ().Play ("gameoverIdle");
			cardContent [i].GetComponent <tk2dSpriteAnimator> ().Play (card + (i+1) + "Idle");
			cardContent[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
			// Restores the 0.2 offset, because a reveal tweens amountTxt down to local y 0.
			cardContent[i].transform.Find("amountTxt").transform.localPosition = new Vector3(0, 0.2f, 0);
			cardContent[i].transform.rotation = Quaternion.Euler(new Vector3(0,0,0));
			isCardSelectedArray [i] = false;
		}

		itemPressDisable = false;

		totalBonusAmountEarnedGameObject.SetActive(false);
		
		LoadingIndicatorManager.Hide ();
		// Clears the bonus totals and re-enables input before CheckNextMove starts, so the next
		// move begins from a clean state.
		spinManager.slotdata.totalWin = 0;
		spinManager.slotdata.bonusAmount = 0;
		SlotMachineEvent.DoInputDisabled (false);
		spinManager.ResetDisplay ();
		StartCoroutine (SM_ReelSpinManager.Instance.CheckNextMove (false));
	}
	
	private void CardPress(int i)
	{
		// Mode and jackpot flags are reread from spinManager on every press rather than cached.
		inJackpot = spinManager.inJackpot;
		currentMode = spinManager.currentMode;
		if (!itemPressDisable && !isCardSelectedArray [i] && !inJackpot) {
			ShowLoading(true);
			tempPress = i;
			if (currentMode == GAMEMODE_TYPE.BONUSMODE) {
				// In bonus mode the loading display is hidden at once; in jackpot mode it stays on
				// while the server request runs.
				ShowLoading(false);
				itemPressDisable = true;
				BonusCardSelected(i);
			} else if (currentMode == GAMEMODE_TYPE.JACKPOTMODE) {
				itemPressDisable = false;
				// Setting inJackpot makes later presses fail the guard above for as long as the
				// flag stays true.
				spinManager.inJackpot = true;
				StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());
			}
	
		}
	}
	
	public void BonusCardSelected (int i) {
		// Guards against direct calls on a card that was already picked.
		if (isCardSelectedArray [i] == true) {
			return;
		}

		SoundManager.PlaySFX (pressSfx);
		
		isCardSelectedArray [i] = true;
		displayCard(i);
	}
	
	public void displayCard(int temp) {
		string card = "mag";
		cardContent[temp].GetComponent<tk2dSpriteAnimator>().Play(card + (temp+1));
		StartCoroutine (ShowBonusAmount(temp));
	}
	
	private void ShowOtherCard () {
		for (int i =0; i<cardContent.Length; i++) {
			if(isCardSelectedArray[i] == false){
				ShowOtherAmount(i);
				cardContent[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.5f);
			}
		}
		EndBonusGame (2f);
	}

	private IEnumerator ShowBonusAmount(int tempNum) {
		// The delay lets the flip animation started in displayCard play before the result appears.
		yield return new WaitForSeconds (1.2f);
		int amount = 0;
		// For example, with 4 available picks, presses one to four reveal entries 0 to 3. On the
		// fifth press the count is 4, which is greater than 3, so the game-over path runs and
		// itemPressDisable stays true.
		if (numberOfBonusRevealed > totalBonusClickAvailable -1) {
			itemPressDisable = true;
			cardContent [tempNum].transform.Find ("GameOverAnimate").GetComponent <tk2dSpriteAnimator> ().Play ("gameover");
			SoundManager.PlaySFX (loseSfx);

			ShowOtherCard ();
		} else {
			amount = distributedBonusAmounts[numberOfBonusRevealed];
			cardContent[tempNum].transform.Find("amountTxt").gameObject.SetActive(true);
			cardContent[tempNum].transform.Find("amountTxt").GetComponent<EasyFontTextMesh>().Text = amount.ToString(AMOUNT_FORMAT);
			LeanTween.moveLocalY(cardContent[tempNum].transform.Find("amountTxt").gameObject, 0, 0.3f);

			remainingBonusAmount -= amount;
			numberOfBonusRevealed++;

			totalBonusAmountEarnedSoFar += amount;

			SoundManager.PlaySFX (coinLoop);
			// Counts the total up over one second. EnablePress runs on completion, so presses stay
			// blocked until the tween ends and reveals cannot overlap.
			LeanTween.value (totalBonusAmountEarnedGameObject, DisplayTotalAmount, tempAmountTxt, totalBonusAmountEarnedSoFar, 1.0f).setOnComplete(EnablePress);

			tempAmountTxt = totalBonusAmountEarnedSoFar;
		}
	}
	
	private void DisplayTotalAmount(float value){
		totalBonusAmountEarnedGameObject.SetActive(true);

		totalBonusAmountEarnedGameObject.GetComponent<EasyFontTextMesh>().Text = value.ToString(AMOUNT_FORMAT);
	}
	
	private void ResetTotalBonusAmountEarnedPosition() {
		totalBonusAmountEarnedGameObject.transform.position = totalBonusAmountEarnedOriginalPosition;
	}
	
	private void EnablePress() {
		itemPressDisable = false;
	}
	
	/// <summary>
	/// Decoy values for unpicked cards run from 10% of bonusAmount (rounded) up to, but not
	/// including, half of it; for example, a bonusAmount of 1000 gives 100 to 499.
	/// </summary>
	private void ShowOtherAmount(int tempNum) {
		cardContent[tempNum].transform.Find ("amountTxt").gameObject.SetActive (true);
		int randomMinMax = UnityEngine.Random.Range (Mathf.RoundToInt (0.1f * bonusAmount), bonusAmount / 2);
		cardContent [tempNum].transform.Find ("amountTxt").GetComponent<EasyFontTextMesh> ().Text = randomMinMax.ToString(AMOUNT_FORMAT);
	}
	
	/// <summary>
	/// Passing true hides the play panel, play background and reels and shows the bonus objects;
	/// passing false reverses this.
	/// </summary>
	private void SwitchToBonusState(bool isEnable) {
		SM_PlayControllerManager.Instance.ShowPanel(!isEnable);
		playModeBackground.SetActive(!isEnable);
		reelsContent.SetActive(!isEnable);
		bonusMode.SetActive(isEnable);
		bonusModeBackground.SetActive(isEnable);
	}

	public void ChangeLanguage(ValbeTia.Utils.LanguageData manager) {
		// The null checks let either title object be left unassigned without breaking the language
		// change.
		if (titleDescriptionBonus302 != null) {
			titleDescriptionBonus302.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonus302;
		}
		if (titleScoreBoardDescription302 != null) {
			titleScoreBoardDescription302.GetComponent<EasyFontTextMesh>().Text = manager.titleScoreBoardDescription302;
		}
	}
}
