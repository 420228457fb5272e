/*
 * Runs a box-opening bonus over up to fifteen boxes. A random number of boxes, from 3 to 13,
 * reveal the bonus shares in order, and the next box opened shows a game-over text and starts
 * GetBonusGameRespondServer. BoxItem blocks repeat, locked or jackpot clicks, then BoxPress plays
 * the open animation and ShowWinAmount reveals the next share after a second. The running total
 * counts up in a tween whose end, CheckGameStatus, advances amountPress and unlocks clicks.
 * EnterBonusMode must run before any click, since it allocates the opened-box record and the
 * shares.
 */
using System;
using UnityEngine;
using System.Collections;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using static ValbeTia.SlotMachine.SlotMachineCore;

public class SM_Room203BonusManager : SM_BaseBonusManager, ILanguageManager {


	int bonusAmount;
	public int[] randomBonusAmount = new int[15];
	private int[] distributedBonusAmounts;
	public int separateBonusAmount = 0;
	int tempPress;
	tk2dUIItem[] boxItem = new tk2dUIItem[15];
	/// <summary>
	/// Lets OnDisable remove the exact delegates that OnEnable added; a new lambda would not match
	/// them.
	/// </summary>
	System.Action[] boxHandlers = new System.Action[15];
	/// <summary>
	/// Number of shares revealed so far, which is also the index of the next share.
	/// </summary>
	int amountPress;
	int totalShowBonus;
	
	/// <summary>
	/// True while a reveal animates; set in BoxItem and cleared in CheckGameStatus. After game over
	/// it stays set, so no more boxes open until ExitBonusMode.
	/// </summary>
	bool itemPressDisable = false;
	bool inJackpot;
	
	public GameObject[] boxContent;
	public GameObject textTotalAmount;
	public GameObject fadeBackground;
	public GameObject playModeBackground;
	public GameObject reelsContent;
	public GameObject bonusMode;
	public GameObject bonusModeBackground;
	public GameObject titleDescriptionBonus203;

	/// <summary>
	/// One flag per box, recreated on each EnterBonusMode so each box opens once per bonus.
	/// </summary>
	bool[] boxExplodedRecords;


	public AudioClip bonusOpenSfx;
	public AudioClip coinSfx;

	private int totalBonusAmount = 0;
	/// <summary>
	/// Total shown before the latest reveal; it is the start value of the next count-up.
	/// </summary>
	private int tempAmountTxt = 0;

	void Awake()
	{
		// Assumes no more boxes than the fifteen slots in boxItem.
		for(int i=0; i<boxContent.Length; i++)
		{
			boxItem[i] = boxContent[i].GetComponent<tk2dUIItem>();
		}
	}

	void OnEnable() 
	{
		boxItem[0].OnClick += boxHandlers[0] = () => BoxItem(0);
		boxItem[1].OnClick += boxHandlers[1] = () => BoxItem(1);
		boxItem[2].OnClick += boxHandlers[2] = () => BoxItem(2);
		boxItem[3].OnClick += boxHandlers[3] = () => BoxItem(3);
		boxItem[4].OnClick += boxHandlers[4] = () => BoxItem(4);
		boxItem[5].OnClick += boxHandlers[5] = () => BoxItem(5);
		boxItem[6].OnClick += boxHandlers[6] = () => BoxItem(6);
		boxItem[7].OnClick += boxHandlers[7] = () => BoxItem(7);
		boxItem[8].OnClick += boxHandlers[8] = () => BoxItem(8);
		boxItem[9].OnClick += boxHandlers[9] = () => BoxItem(9);
		boxItem[10].OnClick += boxHandlers[10] = () => BoxItem(10);
		boxItem[11].OnClick += boxHandlers[11] = () => BoxItem(11);
		boxItem[12].OnClick += boxHandlers[12] = () => BoxItem(12);
		boxItem[13].OnClick += boxHandlers[13] = () => BoxItem(13);
		boxItem[14].OnClick += boxHandlers[14] = () => BoxItem(14);
	}

	void OnDisable() 
	{
		boxItem[0].OnClick -= boxHandlers[0];
		boxItem[1].OnClick -= boxHandlers[1];
		boxItem[2].OnClick -= boxHandlers[2];
		boxItem[3].OnClick -= boxHandlers[3];
		boxItem[4].OnClick -= boxHandlers[4];
		boxItem[5].OnClick -= boxHandlers[5];
		boxItem[6].OnClick -= boxHandlers[6];
		boxItem[7].OnClick -= boxHandlers[7];
		boxItem[8].OnClick -= boxHandlers[8];
		boxItem[9].OnClick -= boxHandlers[9];
		boxItem[10].OnClick -= boxHandlers[10];
		boxItem[11].OnClick -= boxHandlers[11];
		boxItem[12].OnClick -= boxHandlers[12];
		boxItem[13].OnClick -= boxHandlers[13];
		boxItem[14].OnClick -= boxHandlers[14];
	}

	public override void Start()
	{
		base.Start ();

		ValbeTia.Utils.LanguageManager.Register(this);
	}

	private void SetupBonusRoomProperties()
	{
		tempAmountTxt = 0;
		totalBonusAmount = 0;

		bonusAmount = spinManager.slotdata.bonusAmount;
		// The integer Range excludes 14, giving 3 to 13 shares.
		separateBonusAmount = UnityEngine.Random.Range(3, 14);
		distributedBonusAmounts = GetDistributedBonusArray (bonusAmount, separateBonusAmount);
	}

	public override IEnumerator EnterBonusMode ()
	{
		boxExplodedRecords = new bool[boxItem.Length];
		SM_AudioManager.Instance.EnterBonus();
		
		spinManager.inChecking = false;
		SetupBonusRoomProperties ();
		
		currentMode = spinManager.currentMode;
		
		SwitchToBonusState (true);
		
		// Give some delay to simulate loading
		yield return new WaitForSeconds (1.0f);

		LoadingIndicatorManager.Hide();
	}

	public override void ReEnterBonusMode()
	{
		currentMode = spinManager.currentMode;
		
		// Replays the box stored in tempPress.
		BoxPress(tempPress);
	}

	/// <summary>
	/// Returns every box to idle with its amount hidden and clears the counters and the click lock.
	/// It then restores the reel view, zeroes the spin data's win and bonus, and re-enables input.
	/// </summary>
	public override void ExitBonusMode()
	{
		SoundManager.Play(SM_AudioManager.Instance.defaultBgm, true);
		
		spinManager.inChecking = false;
		
		for(int i=0; i<boxContent.Length; i++)
		{
			boxContent[i].GetComponent<tk2dSpriteAnimator>().Play("boxIdle");
			
			boxContent[i].transform.Find("TextWinAmount").gameObject.SetActive(false);
			
			randomBonusAmount[i] = 0;
		}
		
		textTotalAmount.GetComponent<EasyFontTextMesh> ().Text = "0" ;
		
		amountPress = 0;
		totalShowBonus = 0;
		
		SwitchToBonusState (false);
		itemPressDisable = false;
		
		LoadingIndicatorManager.Hide();


		// Reset States
		spinManager.slotdata.totalWin = 0;
		spinManager.slotdata.bonusAmount = 0;
		SlotMachineEvent.DoInputDisabled (false);
		spinManager.ResetDisplay ();
	}

	private void CalculateAmount()
	{
		bonusAmount = spinManager.slotdata.bonusAmount;
		float i = UnityEngine.Random.Range (3 , 14) ;
		int j = (int)i - 1;

		for(int m = 0; m < i ; m++)
		{
			if( m != j)
			{
				if(bonusAmount > 100)
				{
					randomBonusAmount [m] = UnityEngine.Random.Range (100 , bonusAmount);
				}
				else
				{
					randomBonusAmount[m] = bonusAmount;
				}
				bonusAmount = bonusAmount - randomBonusAmount [m];
				
				if(bonusAmount < 100)
				{
					randomBonusAmount [m] = randomBonusAmount [m] + bonusAmount;
					bonusAmount = 0;
				}
			}
			else
			{
				randomBonusAmount [m] = bonusAmount;
				bonusAmount = bonusAmount - randomBonusAmount [m];
			}

		}
	}

	private void BoxItem(int i)
	{
		inJackpot = spinManager.inJackpot;
		currentMode = spinManager.currentMode;
		
		if (boxExplodedRecords[i] == true)
			return;

		if (itemPressDisable)
			return;

		if (inJackpot)
			return;

		ShowLoading (true);
		// Stored so that ReEnterBonusMode can replay this box.
		tempPress = i;
		
		if(currentMode == GameMode.BONUS_GAME)
		{
			ShowLoading(false);
			itemPressDisable = true;
			BoxPress(i);
		}
		else if( currentMode == GameMode.JACKPOT_GAME )
		{
			spinManager.inJackpot = true;
			StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());
		}
	}
	
	private void SwitchToBonusState(bool isEnable)
	{
		// Hide control panel in bonus room
		SM_PlayControllerManager.Instance.ShowPanel(isEnable == false);

		playModeBackground.SetActive(!isEnable);
		reelsContent.SetActive (!isEnable);
		bonusMode.SetActive (isEnable);
		bonusModeBackground.SetActive(isEnable);
	}
	
	private void BoxPress(int i)
	{
		// Marked opened at once, so BoxItem ignores later clicks on this box.
		boxExplodedRecords [i] = true;

		SoundManager.PlaySFX(bonusOpenSfx, false, 0f, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck, 0f);

		boxContent[i].GetComponent<tk2dSpriteAnimator>().Play("boxAnimation");
		
		StartCoroutine(ShowWinAmount(i));
	}
	
	IEnumerator ShowWinAmount(int i)
	{
		// Waits for the box animation before showing the amount.
		yield return (new WaitForSeconds(1.0f));

		GameObject g = boxContent[i].transform.Find("TextWinAmount").gameObject;

		// With 5 shares, presses 0 to 4 reveal shares 0 to 4, and the sixth box opened shows game
		// over.
		if (amountPress >= separateBonusAmount)
		{
			g.SetActive(true);
			g.GetComponent<EasyFontTextMesh>().Text = ValbeTia.Utils.LanguageManager.CurrentLocaleData().titleDescriptionBonus203_GameOver;
			StartCoroutine (GetBonusGameRespondServer(0f));
		}
		else
		{
			totalBonusAmount += distributedBonusAmounts [amountPress];
			// The coin sound repeats every 0.05 s until CheckGameStatus cancels it.
			InvokeRepeating("PlayCoinLoopSfx", 0f, 0.05f);
			g.SetActive(true);
			g.transform.GetComponent<EasyFontTextMesh> ().Text = distributedBonusAmounts [amountPress].ToString(AMOUNT_FORMAT);

			// Counts from the previous total to the new one over 1.5 s. For example, shares of 200
			// and then 300 tween 0 to 200, then 200 to 500.
			LeanTween.value(g, IncreaseBonusAmount, tempAmountTxt, totalBonusAmount, 1.5f).setOnComplete(CheckGameStatus);
			tempAmountTxt = totalBonusAmount;
		}
	}

	private void PlayCoinLoopSfx()
	{
		SoundManager.PlaySFX(coinSfx, false, 0f, float.MaxValue, float.MaxValue, default(Vector3), null, SoundDuckingSetting.DoNotDuck, 0f);
	}

	private void IncreaseBonusAmount(float value)
	{
		textTotalAmount.GetComponent<EasyFontTextMesh> ().Text = value.ToString (AMOUNT_FORMAT);
	}
	
	private void CheckGameStatus()
	{
		CancelInvoke ("PlayCoinLoopSfx");

		amountPress += 1;

		itemPressDisable = false;
	}

	public void ChangeLanguage(ValbeTia.Utils.LanguageData manager)
	{
		// Skips the update when no title object is assigned.
		if (titleDescriptionBonus203 != null)
			titleDescriptionBonus203.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonus202;
	}
}
