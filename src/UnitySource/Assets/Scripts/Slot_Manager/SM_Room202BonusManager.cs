/*
 * Runs a three-round pick bonus in which each round drops a row of three shells into view and the
 * player picks one. The picked shell counts up its share of the bonus, and the other two open with
 * random decoy amounts. EnterBonusMode splits the bonus into three shares, swaps the reel view for
 * the bonus view and calls ItemFall. Tween callbacks then chain ShellPress, MoveItemToCenter,
 * CheckShell and ScaleItemToNormal back into ItemFall, until the third pick starts
 * GetBonusGameRespondServer. The shared page field picks the active row, and a row accepts a pick
 * only after its drop animation has finished. ExitBonusMode restores every shell and sets page
 * back to 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using static ValbeTia.SlotMachine.SlotMachineCore;

public class SM_Room202BonusManager : SM_BaseBonusManager, ValbeTia.Utils.ILanguageManager {

	/// <summary>
	/// Bonus total for this round, read from the spin data; RandomValue derives the decoy amounts
	/// from it.
	/// </summary>
	private int bonusAmount;
	/// <summary>
	/// Current round: 1 to 3 while picking, and 4 once the last pick is done. ShellItem ignores
	/// clicks above 3, and ExitBonusMode sets it back to 1.
	/// </summary>
	public int page = 1;
	/// <summary>
	/// Nine shells, which Awake splits into three rows of three: elements 0-2, 3-5 and 6-8.
	/// </summary>
	public GameObject[] shellContent;
	public GameObject fadeBackground;
	public GameObject playModeBackground;
	public GameObject reelsContent;
	public GameObject bonusMode;
	public GameObject bonusModeBackground;
	/// <summary>
	/// Horizontal offset of the outer shells; ExitBonusMode puts each row back at -0.86, 0 and
	/// 0.86.
	/// </summary>
	private float originalPosX = 0.86f;
	public GameObject[] bonusWinAmountTxt;
	public GameObject titleDescriptionBonus202;
	public AudioClip defaultBgm;
	public AudioClip bonusBgm;
	public AudioClip bonusOpenSfx;

	private GameObject[] shellContent1 = new GameObject[3];
	private GameObject[] shellContent2 = new GameObject[3];
	private GameObject[] shellContent3 = new GameObject[3];

	/// <summary>
	/// Set by EnablePage when a row finishes dropping and cleared by ShellPress, so each row takes
	/// at most one pick and only after its animation.
	/// </summary>
	bool page1Enble;
	bool page2Enble;
	bool page3Enble;
	/// <summary>
	/// Last pick, kept so that ReEnterBonusMode can replay it.
	/// </summary>
	int currentPressColm;
	int currentPressRow;
	int fallCount = 0;
	/// <summary>
	/// Index of the next share in distributedBonusAmounts, advanced once per pick.
	/// </summary>
	int numberOfBonusRevealed;
	int totalBonusClickAvailable;
	int remainingBonusAmount;
	int reservedRemainingBonus;
	int totalBonusAmountEarnedSoFar;
	int[] distributedBonusAmounts;
	int bonusAmountWin;
	int[] subBonusAmount = new int[3];

	bool inJackpot;

	/// <summary>
	/// Needs at least nine shells. Each shell has a child named BonusAmount that stays hidden until
	/// the shell is opened.
	/// </summary>
	void Awake()
	{
		for(int i =0; i<3; i++)
		{
			
			shellContent1[i] = shellContent[i];
			shellContent2[i] = shellContent[i+3];
			shellContent3[i] = shellContent[i+6];
			shellContent1[i].GetComponent<tk2dUIItem>().transform.Find("BonusAmount").gameObject.SetActive(false);
			shellContent2[i].GetComponent<tk2dUIItem>().transform.Find("BonusAmount").gameObject.SetActive(false);
			shellContent3[i].GetComponent<tk2dUIItem>().transform.Find("BonusAmount").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Each lambda passes the column and then the row, and the row number matches the page value of
	/// that row.
	/// </summary>
	void OnEnable() 
	{
		shellContent1[0].GetComponent<tk2dUIItem>().OnClick += () => ShellItem(0, 1);
		shellContent1[1].GetComponent<tk2dUIItem>().OnClick += () => ShellItem(1, 1);
		shellContent1[2].GetComponent<tk2dUIItem>().OnClick += () => ShellItem(2, 1);
		shellContent2[0].GetComponent<tk2dUIItem>().OnClick += () => ShellItem(0, 2);
		shellContent2[1].GetComponent<tk2dUIItem>().OnClick += () => ShellItem(1, 2);
		shellContent2[2].GetComponent<tk2dUIItem>().OnClick += () => ShellItem(2, 2);
		shellContent3[0].GetComponent<tk2dUIItem>().OnClick += () => ShellItem(0, 3);
		shellContent3[1].GetComponent<tk2dUIItem>().OnClick += () => ShellItem(1, 3);
		shellContent3[2].GetComponent<tk2dUIItem>().OnClick += () => ShellItem(2, 3);
	}

	void OnDisable() 
	{
	}

	private void SetupBonusRoomProperties(){
		bonusAmount = spinManager.slotdata.bonusAmount;
		int totalCount = shellContent.Length;
		float eachRowColumn = totalCount / 2.0f;
		float eachRowColumnCeiling = Mathf.Ceil (eachRowColumn);
		numberOfBonusRevealed = 0;
		totalBonusAmountEarnedSoFar = 0;

		// One share per round's pick.
		totalBonusClickAvailable = 3;

		distributedBonusAmounts = GetDistributedBonusArray (bonusAmount, totalBonusClickAvailable);
	}

	public override void Start () 
	{
		base.Start ();

		fallCount = 0;

		ValbeTia.Utils.LanguageManager.Register(this);
	}

	public override void ReEnterBonusMode()
	{
		currentMode = spinManager.currentMode;

		ShellPress(currentPressColm, currentPressRow);
	}

	public override IEnumerator EnterBonusMode () 
	{
		// Runs first so the shares exist before any pick reads them in CheckShell.
		SetupBonusRoomProperties ();

		SM_AudioManager.Instance.EnterBonus();
		
		spinManager.inChecking = false;
		currentMode = spinManager.currentMode;
		bonusAmount = spinManager.slotdata.bonusAmount;

		SwitchToBonusState (true);

		// Give some delay to simulate loading
		yield return new WaitForSeconds (1.0f);

		LoadingIndicatorManager.Hide();

		// Drops the row for the current page, which is 1 on entry.
		ItemFall();
	}

	/// <summary>
	/// Puts the shells back to closed sprites, full opacity and hidden amounts, with every row
	/// lifted to y 1.5. It then clears the round flags and the spin data's win and bonus, and
	/// re-enables input.
	/// </summary>
	public override void ExitBonusMode()
	{
		SoundManager.Play(defaultBgm, true);

		spinManager.inChecking = false;

		for(int i=0; i<3; i++)
		{
			shellContent1[i].GetComponentInChildren<tk2dSprite>().SetSprite("shell_close");
			shellContent2[i].GetComponentInChildren<tk2dSprite>().SetSprite("shell1_close");
			shellContent3[i].GetComponentInChildren<tk2dSprite>().SetSprite("chest");

			shellContent1[i].GetComponent<tk2dUIItem>().GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
			shellContent2[i].GetComponent<tk2dUIItem>().GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
			shellContent3[i].GetComponent<tk2dUIItem>().GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);

			shellContent1[i].transform.Find("BonusAmount").gameObject.SetActive(false);
			shellContent2[i].transform.Find("BonusAmount").gameObject.SetActive(false);
			shellContent3[i].transform.Find("BonusAmount").gameObject.SetActive(false);
		}

		shellContent1[0].transform.position = new Vector3(-originalPosX, 1.5f, 0);
		shellContent1[1].transform.position = new Vector3(0, 1.5f, 0);
		shellContent1[2].transform.position = new Vector3(originalPosX, 1.5f, 0);
		shellContent2[0].transform.position = new Vector3(-originalPosX, 1.5f, 0);
		shellContent2[1].transform.position = new Vector3(0, 1.5f, 0);
		shellContent2[2].transform.position = new Vector3(originalPosX, 1.5f, 0);
		shellContent3[0].transform.position = new Vector3(-originalPosX, 1.5f, 0);
		shellContent3[1].transform.position = new Vector3(0, 1.5f, 0);
		shellContent3[2].transform.position = new Vector3(originalPosX, 1.5f, 0);

		SwitchToBonusState (false);

		page1Enble = false;
		page2Enble = false;
		page3Enble = false;
		page = 1;

		LoadingIndicatorManager.Hide();

		spinManager.slotdata.totalWin = 0;
		spinManager.slotdata.bonusAmount = 0;
		SlotMachineEvent.DoInputDisabled (false);
		spinManager.ResetDisplay ();
	}

	/// <summary>
	/// On page 2 the first row moves down to -0.25 to make room. On page 3 the rows settle at -0.4,
	/// 0.15 and 0.7, so earlier rows stay in view below the new one.
	/// </summary>
	private void ItemFall(){
		PlayWave();
		
		for(int i=0; i<3; i++)
		{
			switch( page )
			{
			case 1:
				LeanTween.moveLocalY(shellContent1[i], 0.25f, 1f).setEase(LeanTweenType.easeOutBack).setOnComplete(EnablePage);
				break;
				
				
			case 2:
				LeanTween.moveLocalY(shellContent2[i], 0.25f, 1f).setEase(LeanTweenType.easeOutBack).setOnComplete(EnablePage);   
				LeanTween.moveLocalY(shellContent1[i], -0.25f, 1f).setEase(LeanTweenType.easeOutBack);   
				break;
				
			default:
				LeanTween.moveLocalY(shellContent3[i], 0.7f, 1f).setEase(LeanTweenType.easeOutBack).setOnComplete(EnablePage);
				LeanTween.moveLocalY(shellContent2[i], 0.15f, 1f).setEase(LeanTweenType.easeOutBack);
				LeanTween.moveLocalY(shellContent1[i], -0.4f, 1f).setEase(LeanTweenType.easeOutBack);
				break;
			}
		}
	}
	/// <summary>
	/// Runs once for each of the new row's three tweens; setting the same flag again has no further
	/// effect.
	/// </summary>
	private void EnablePage() 
	{
		if(page == 1)
		{
			page1Enble = true;
		}
		else if(page == 2)
		{
			page2Enble = true;
		}
		else
		{
			page3Enble = true;
		}
	}
	
	private void PlayWave()
	{
		UtilityBox.Singleton<SoundBox>.Instance.customBonusSfx.room202BonusSfx[0].PlaySfx ();
		
		transform.Find ("Wave2").GetComponent<tk2dSpriteAnimator> ().Play ("wave2-Animate");
		Debug.Log ("play wave");
	}

	/// <summary>
	/// i is the column and shellRow is the row number.
	/// </summary>
	private void ShellItem(int i, int shellRow)
	{
		// After the third pick page is 4, so clicks are ignored until ExitBonusMode runs.
		if( page > 3 ) return;
		
		Debug.Log ("ShellItem pressed");
		inJackpot = spinManager.inJackpot;
		currentMode = spinManager.currentMode;
		
		//		There will be a time where user saw congrats win amount, user in the process of exiting bonus mode, press enter bonus button
		//		Restrict until bonus mode totally ended
		if (inJackpot)
			return;

		ShowLoading(true);
		// Stored before branching so that ReEnterBonusMode can replay this pick.
		currentPressColm = i;
		currentPressRow = shellRow;
		
		if(currentMode == GameMode.BONUS_GAME)
		{
			ShowLoading(false);
			ShellPress (i, shellRow);
		}
		else if(currentMode == GameMode.JACKPOT_GAME)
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

	// Random amount shown on a shell that was not picked.
	private string RandomValue()
	{
		// Decoys run from 10% of the bonus up to just under half, because the integer Range
		// excludes its maximum. For example, a bonus of 1000 gives 100 to 499.
		int minAmount = (int)Mathf.Round(0.1f * bonusAmount);
		int maxAmount = bonusAmount / 2;

		return Random.Range(minAmount, maxAmount).ToString (AMOUNT_FORMAT);
	}

	private void ShellPress(int i, int shellRow)
	{

		Debug.Log ("ShellPress " + i);
		Debug.Log ("ShellPress " + shellRow);

		// Clicks on any row other than the current round's are ignored.
		if (page != shellRow)
			return;

		switch( page )
		{
		case 1:
			Debug.Log("page 1 a");
			if(page1Enble)
			{
				MoveItemToCenter (shellContent1[i]);
				UtilityBox.Singleton<SoundBox>.Instance.customBonusSfx.room202BonusSfx[2].PlaySfx ();
			}
			// Cleared whether or not the pick went through, so a second click on the same row does
			// nothing.
			page1Enble = false;
			break;
			
			
		case 2:
			Debug.Log ("page 2a");
			if(page2Enble)
			{
				UtilityBox.Singleton<SoundBox>.Instance.customBonusSfx.room202BonusSfx[3].PlaySfx ();
				MoveItemToCenter (shellContent2[i]);
			}
			page2Enble = false;
			break;
			
		case 3:
			Debug.Log ("page 3 a");
			if(page3Enble)
			{
				UtilityBox.Singleton<SoundBox>.Instance.customBonusSfx.room202BonusSfx[4].PlaySfx ();
				MoveItemToCenter (shellContent3[i]);
			}
			page3Enble = false;
			break;
		}
	}
	
	/// <summary>
	/// Where the picked shell started, so that ScaleItemToNormal can move it back afterwards.
	/// </summary>
	float tempPosX = 0f;
	float tempPosY = 0f;
	void MoveItemToCenter(GameObject gameobject)
	{
		tempPosX = 0f;
		tempPosY = 0f;

		Debug.Log ("MoveItemToCenter");
		
		tempPosX = gameobject.transform.position.x;
		tempPosY = gameobject.transform.position.y;
		
		// Centres the shell at a depth of -page, so each round's pick sits at a more negative z
		// than the last. The scale tween then hands the same object to CheckShell.
		LeanTween.moveLocal (gameobject, new Vector3 (0, 0.25f, -page), 0.5f);
		LeanTween.scale (gameobject, new Vector3 (1.2f, 1.2f, 1), 0.5f).setOnComplete (CheckShell, gameobject);
	}
	
	void CheckShell(object go)
	{
		int index = 0;
		// The n-th pick takes the n-th share, so the three picks together reveal every share.
		index = distributedBonusAmounts [numberOfBonusRevealed];
		
		numberOfBonusRevealed++;
		remainingBonusAmount -= index;
		GameObject gameobject = (GameObject)go;

		float tempAmount = bonusAmountWin + subBonusAmount [fallCount];
		// DisplayScoreValue writes to this field rather than taking a parameter, so it must be set
		// before the count-up tween starts.
		clickedGameObject = gameobject.transform.Find ("BonusAmount").gameObject;

		// Counts the label up from 0 to the share over 3 seconds, then ScaleItemToNormal closes
		// the round.
		LeanTween.value(gameobject.transform.Find ("BonusAmount").gameObject , DisplayScoreValue, 0, index, 3f).setOnComplete(ScaleItemToNormal, go);
		bonusAmountWin = (int)tempAmount;
	
		// Swaps the picked shell to the open art for its row.
		switch( page )
		{
		case 2:
			gameobject.GetComponent<tk2dUIItem>().GetComponentInChildren<tk2dSprite>().SetSprite("shell1_open");
			break;
			
		case 3:
			gameobject.GetComponent<tk2dUIItem>().GetComponentInChildren<tk2dSprite>().SetSprite("chest");
			break;

		default:
			gameobject.GetComponent<tk2dUIItem>().GetComponentInChildren<tk2dSprite>().SetSprite("shell_open");
			break;
		}	
	}
	
	void ScaleItemToNormal(object go)
	{
		GameObject gameobject = (GameObject)go;
		
		// OpenOtherItems reads page to choose sprites, so the other two shells are opened before
		// page advances.
		switch( page )
		{
		case 2:
			for(int i=0; i<shellContent2.Length; i++)
			{
				GameObject shell = shellContent2[i];
				
				if(gameobject != shell)
				{
					OpenOtherItems(shell);
				}
			}
			break;
			
		case 3:
			for(int i=0; i<shellContent3.Length; i++)
			{
				GameObject shell = shellContent3[i];
				
				if(gameobject != shell)
				{
					OpenOtherItems(shell);
				}
			}
			break;

		default:
			for(int i=0; i<shellContent1.Length; i++)
			{
				GameObject shell = shellContent1[i];
				
				if(gameobject != shell)
				{
					OpenOtherItems(shell);
				}
			}          
			break;
		}
		// After the third pick this makes page 4, which takes the else branch below.
		page++;
		// After rounds 1 and 2 the shell shrinks back and the next row drops. After round 3 the
		// shell settles 0.06 higher and the server result is requested with no delay.
		if( page <= 3 )
		{
			LeanTween.scale (gameobject, new Vector3 (0.7f, 0.7f, 1), 0.5f);
			LeanTween.moveLocal (gameobject, new Vector3 (tempPosX, tempPosY, 0), 0.5f).setOnComplete (ItemFall);     
		}
		else
		{
			LeanTween.scale (gameobject, new Vector3 (0.7f, 0.7f, 1), 0.5f);
			LeanTween.moveLocal (gameobject, new Vector3 (tempPosX, tempPosY + 0.06f, 0), 0.5f);
			StartCoroutine(GetBonusGameRespondServer(0f));
		}
	}
	
	void OpenOtherItems(GameObject tempGo)
	{
		UtilityBox.Singleton<SoundBox>.Instance.customBonusSfx.room202BonusSfx[1].PlaySfx ();
		
		// Half opacity marks the shell as not picked. Its amount is a fresh random decoy that is
		// not one of the shares.
		tempGo.GetComponent<tk2dUIItem> ().GetComponent<tk2dSprite> ().color = new Color (1f, 1f, 1f, 0.5f);
		tempGo.GetComponent<tk2dUIItem> ().transform.Find ("BonusAmount").gameObject.SetActive (true);
		tempGo.transform.GetComponentInChildren<EasyFontTextMesh> ().Text = RandomValue ();

		if(page == 1)
		{
			tempGo.GetComponentInChildren<tk2dSprite>().SetSprite ("shell_open");
		}
		else if(page == 2)
		{
			tempGo.GetComponentInChildren<tk2dSprite>().SetSprite("shell1_open");
		}
		else
		{
			tempGo.GetComponentInChildren<tk2dSprite>().SetSprite("chest");
		}
	}

	GameObject  clickedGameObject;


	/// <summary>
	/// Runs on every update of the count-up tween, so the sound repeats while the number climbs.
	/// </summary>
	void DisplayScoreValue(float value)
	{
		clickedGameObject.SetActive (true);
		clickedGameObject.transform.GetComponent<EasyFontTextMesh>().Text = value.ToString (AMOUNT_FORMAT);

		UtilityBox.Singleton<SoundBox>.Instance.customBonusSfx.room202BonusSfx[5].PlaySfx ();
	}

	/// <summary>
	/// Called through LanguageManager after Start registers this object.
	/// </summary>
	public void ChangeLanguage(ValbeTia.Utils.LanguageData manager)
	{
		titleDescriptionBonus202.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonus202;
	}
}
