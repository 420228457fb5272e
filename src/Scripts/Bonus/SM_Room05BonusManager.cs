/*
 * Runs a pick-the-grass bonus in which each press reveals a character from a shuffled list and
 * shows a share of a bonus amount held in the spin manager's slot data. EnterBonusMode shuffles
 * the list. CheckRepeat picks how many rounds to play, and DevideBonus splits the amount into five
 * payout steps and inserts the multiplier (5) and next-round (6) entries. Each press goes through
 * ShowWaterSplashAnimation, which uses inPressing to block overlapping presses and starts
 * ShowbonusAmount. That coroutine walks characterArray by bonusNumber and either pays out,
 * multiplies, starts NextBonusStage or ends through EndBonusStage. ExitBonusMode clears the round
 * counters and hands control back to the reel spin manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

public class SM_Room05BonusManager : SM_BaseBonusManager, ILanguageManager
{
	private int multiplyRange;
	private long multilpyBonusAmount;
	/// <summary>
	/// Count of bonus symbols copied from the spin manager; it picks the range for totalRepeat.
	/// </summary>
	private int bonusWin;
	/// <summary>
	/// Number of rounds planned for this bonus; used as the divisor when the unpaid amount is
	/// split.
	/// </summary>
	private int totalRepeat;
	/// <summary>
	/// Rounds still to play, recomputed in DevideBonus as totalRepeat minus totalRepeatAction; a
	/// value of 1 turns the multiplier and next-round entries into the end of the bonus.
	/// </summary>
	private int totalRepeatLeft;
	private int totalRepeatAction;
	/// <summary>
	/// Index into characterArray of the next reveal; reset to 0 at each new round.
	/// </summary>
	private int bonusNumber;
	private long bonusAmount;
	private long bonusAmountLeft;
	/// <summary>
	/// Running total shown to the player; it is compared against bonusAmount to stop payouts and is
	/// overwritten with the server amount at the end.
	/// </summary>
	private long totalShowBonusAmount;
	private int devidedBonusAmount;
	/// <summary>
	/// One fifteenth of a round's share; the five payout steps are 1 to 5 times it, so together
	/// they add up to one full share.
	/// </summary>
	private int devidedBonusAmountLeft;
	public GameObject[] normalGrass;
	public GameObject[] wetGrass;
	public GameObject bonusWait;
	public GameObject[] bottomCharacter;
	public GameObject multiplyWinContent;
	public GameObject[] bonusFeaturesType;
	public GameObject textBonusTotalWin;
	public GameObject textNormalAmount;
	private GameObject textMultiplyArray;
	private GameObject textMultiplyAmount;
	public GameObject titleDescriptionBonusFive;
	public GameObject titleBonusFiveTypeOne;
	public GameObject titleBonusFiveTypeTwo;
	public GameObject fadeBackground;
	public GameObject playModeBackground;
	public GameObject reelsContent;
	public GameObject bonusMode;
	public GameObject bonusModeBackground;
	public tk2dUIItem[] normalGrassItem;
	/// <summary>
	/// Payout for stage indexes 0 to 4, filled by DevideBonus.
	/// </summary>
	private int[] devidedBonusArray = new int[5];
	/// <summary>
	/// Reveal order for one round: stages 0 to 4 in shuffled order, plus the inserted 5 and 6
	/// entries once DevideBonus has run.
	/// </summary>
	private List<int> characterArray = new List<int> {
		0,
		1,
		2,
		3,
		4
	};
	/// <summary>
	/// Indexed by stage: 0 to 4 are payout characters, 5 is the multiplier, 6 is the next round and
	/// 7 is shown when the bonus ends.
	/// </summary>
	private string[] characterSprite = new string[8]
	{
		"spreadCharacter01",
		"spreadCharacter02",
		"spreadCharacter03",
		"spreadCharacter04",
		"spreadCharacter05",
		"spreadCharacter06",
		"spreadCharacter07",
		"spreadCharacter08"
	};
	private tk2dSprite tempSprite;
	public tk2dSpriteAnimator waterAnimation;
	public AudioClip bonusBustedSfx;
	public AudioClip[] bonusSfx;
	public AudioClip bonusSpraySfx;
	public AudioClip bonusMultiplySfx;
	/// <summary>
	/// Grass index saved when a press arrives in Grand mode, so that ReEnterBonusMode can replay it
	/// after the jackpot.
	/// </summary>
	private int tempPress;
	/// <summary>
	/// Set by EndBonusStage so that no further press starts a reveal.
	/// </summary>
	private bool grassPressDisable;
	/// <summary>
	/// True while a reveal plays; it is cleared by the payout path, by HideMultiplyWinningBonus or
	/// by NextBonusStage.
	/// </summary>
	private bool inPressing;
	private GameObject tweenCharacter;

	/// <summary>
	/// Wires each of the eight grass items to ShowWaterSplashAnimation with its own fixed index, so
	/// normalGrassItem needs at least eight entries.
	/// </summary>
	private void OnEnable()
	{
		normalGrassItem[0].OnClick += delegate
		{
			ShowWaterSplashAnimation(0);
		};
		normalGrassItem[1].OnClick += delegate
		{
			ShowWaterSplashAnimation(1);
		};
		normalGrassItem[2].OnClick += delegate
		{
			ShowWaterSplashAnimation(2);
		};
		normalGrassItem[3].OnClick += delegate
		{
			ShowWaterSplashAnimation(3);
		};
		normalGrassItem[4].OnClick += delegate
		{
			ShowWaterSplashAnimation(4);
		};
		normalGrassItem[5].OnClick += delegate
		{
			ShowWaterSplashAnimation(5);
		};
		normalGrassItem[6].OnClick += delegate
		{
			ShowWaterSplashAnimation(6);
		};
		normalGrassItem[7].OnClick += delegate
		{
			ShowWaterSplashAnimation(7);
		};
	}

	public override IEnumerator EnterBonusMode()
	{
		// The shuffle runs first because DevideBonus, reached through CheckRepeat, inserts the 5
		// and 6 entries into the freshly shuffled list.
		RandomizeArray();
		CheckRepeat();
		SM_AudioManager.Instance.EnterBonus();
		currentMode = spinManager.currentMode;
		textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = bonusGameTotalAmount.ToString();
		SwitchToBonusState(true);
		yield return new WaitForSeconds(1f);
		LoadingIndicatorManager.Hide();
	}

	/// <summary>
	/// Resumes after a jackpot: it plans the rounds only when no amount has been loaded yet, then
	/// replays the press saved in tempPress.
	/// </summary>
	public override void ReEnterBonusMode()
	{
		if (bonusAmount == 0L)
		{
			CheckRepeat();
		}
		ShowWaterSplashAnimation(tempPress);
	}

	/// <summary>
	/// The UI and counters are reset first; the slot data totals are then cleared and input is
	/// re-enabled before the spin manager decides the next move.
	/// </summary>
	public override void ExitBonusMode()
	{
		SM_AudioManager.Instance.EnterDefault();
		ResetAllInfo();
		SwitchToBonusState(false);
		LoadingIndicatorManager.Hide();
		spinManager.slotdata.totalWin = 0L;
		spinManager.slotdata.bonusAmount = 0;
		SlotMachineEvent.DoInputDisabled(false);
		spinManager.ResetDisplay();
		StartCoroutine(SM_ReelSpinManager.Instance.CheckNextMove(false));
	}

	public override void Start()
	{
		spinManager = Object.FindObjectOfType<ValbeTia.SlotMachine.SpinManager>();
		base.Start();
		LanguageManager.Register(this);
	}

	/// <summary>
	/// Picks the number of rounds from the bonus symbol count. Unity's int Random.Range excludes
	/// its upper bound, so 3 symbols give 2 or 3 rounds, 4 give 3 or 4, 5 give 4 to 6, and any
	/// other count falls back to 2 or 3.
	/// </summary>
	private void CheckRepeat()
	{
		bonusWin = spinManager.totalBonusCount;
		if (bonusWin == 3)
		{
			totalRepeat = Random.Range(2, 4);
		}
		else if (bonusWin == 4)
		{
			totalRepeat = Random.Range(3, 5);
		}
		else if (bonusWin == 5)
		{
			totalRepeat = Random.Range(4, 7);
		}
		else
		{
			totalRepeat = Random.Range(2, 4);
		}
		DevideBonus();
	}

	/// <summary>
	/// Splits the unpaid amount over the planned rounds. Example: a bonusAmount of 3000, nothing
	/// shown yet and totalRepeat 2 give 1500 per round, and 1500 / 15 = 100, so stages 0 to 4 pay
	/// 100, 200, 300, 400 and 500. When nothing is left, the array and the list keep their
	/// contents.
	/// </summary>
	private void DevideBonus()
	{
		bonusAmount = spinManager.slotdata.bonusAmount;
		bonusAmountLeft = bonusAmount - totalShowBonusAmount;
		if (bonusAmountLeft != 0L)
		{
			totalRepeatLeft = totalRepeat - totalRepeatAction;
			devidedBonusAmount = (int)bonusAmountLeft / totalRepeat;
			devidedBonusAmountLeft = devidedBonusAmount / 15;
			for (int i = 0; i < 5; i++)
			{
				devidedBonusArray[i] = devidedBonusAmountLeft * (1 + i);
			}
			InsertFeaturesArray();
		}
	}

	/// <summary>
	/// Inserts the multiplier at position 3 or 4, then the next-round entry at 3, 4 or 5 of the
	/// grown list, so neither can be among the first three reveals.
	/// </summary>
	private void InsertFeaturesArray()
	{
		int index = Random.Range(3, 5);
		characterArray.Insert(index, 5);
		int index2 = Random.Range(3, 6);
		characterArray.Insert(index2, 6);
	}

	/// <summary>
	/// Resets the list to 0 to 4 and shuffles it in place with a Fisher-Yates pass, in which each
	/// slot swaps with a random slot at or after it.
	/// </summary>
	private void RandomizeArray()
	{
		characterArray = new List<int> {
			0,
			1,
			2,
			3,
			4
		};
		for (int i = 0; i < characterArray.Count; i++)
		{
			int value = characterArray[i];
			int index = Random.Range(i, characterArray.Count);
			characterArray[i] = characterArray[index];
			characterArray[index] = value;
		}
	}

	/// <summary>
	/// In Bonus mode, with no reveal running and presses allowed, this starts the spray and the
	/// reveal coroutine. In Grand mode it instead saves the index, flags the jackpot and asks the
	/// jackpot manager for its result. The loading indicator is shown for any free press outside a
	/// jackpot and is hidden again at once when a reveal starts.
	/// </summary>
	private void ShowWaterSplashAnimation(int characterNumber)
	{
		bool inJackpot = spinManager.inJackpot;
		currentMode = spinManager.currentMode;
		if (!inPressing && !inJackpot)
		{
			ShowLoading();
		}
		if (!inPressing && !grassPressDisable && currentMode == (int)SlotMachineConstant.GameMode.Bonus && !inJackpot)
		{
			ShowLoading(false);
			inPressing = true;
			waterAnimation.Play();
			SoundManager.PlaySFX(bonusSpraySfx, false, 0f);
			StartCoroutine(ShowbonusAmount(characterNumber));
		}
		else if (currentMode == (int)SlotMachineConstant.GameMode.Grand && !inJackpot)
		{
			inPressing = false;
			tempPress = characterNumber;
			spinManager.inJackpot = true;
			StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());
		}
	}

	private IEnumerator ShowbonusAmount(int characterNumber)
	{
		// The two one-second waits let the spray and the wait marker play before the result is
		// read.
		yield return new WaitForSeconds(1f);
		bonusWait.SetActive(true);
		yield return new WaitForSeconds(1f);
		bonusWait.SetActive(false);
		// Stage 7 is never read from the list; it is only set below to pick the end sprite.
		int currentStage = characterArray[bonusNumber];
		if (currentStage < 5)
		{
			totalShowBonusAmount += devidedBonusArray[currentStage];
			// If the running total would pass the server amount, the bonus ends instead of paying
			// out.
			if (totalShowBonusAmount > bonusAmount)
			{
				StartCoroutine(EndBonusStage());
			}
			else
			{
				ShowWinningBonus(devidedBonusArray[currentStage]);
				bonusNumber++;
				inPressing = false;
			}
		}
		else if (currentStage == 5)
		{
			// On the last planned round, the multiplier entry ends the bonus.
			if (totalRepeatLeft == 1)
			{
				currentStage = 7;
				StartCoroutine(EndBonusStage());
			}
			else
			{
				// The multiplier is 2 to 6. Example: 300 shown times 4 gives 1200, and with a
				// bonusAmount of 3000 the multiplier is shown. Otherwise the next list entry is
				// revealed in its place. After a shown multiplier, inPressing stays set until
				// HideMultiplyWinningBonus clears it.
				multiplyRange = Random.Range(2, 7);
				multilpyBonusAmount = totalShowBonusAmount * multiplyRange;
				if (multilpyBonusAmount < bonusAmount)
				{
					ShowMultiplyWinningBonus(multiplyRange);
					bonusNumber++;
				}
				else
				{
					// Skips to the next entry: a payout is shown, a 6 starts a new round and
					// anything else ends the bonus.
					bonusNumber++;
					currentStage = characterArray[bonusNumber];
					Debug.Log(currentStage);
					if (currentStage < 5)
					{
						totalShowBonusAmount += devidedBonusArray[currentStage];
						ShowWinningBonus(devidedBonusArray[currentStage]);
						bonusNumber++;
						inPressing = false;
					}
					else if (currentStage == 6)
					{
						StartCoroutine(NextBonusStage());
					}
					else
					{
						currentStage = 7;
						StartCoroutine(EndBonusStage());
					}
				}
			}
		}
		else if (currentStage == 6)
		{
			// The next-round entry also ends the bonus on the last planned round.
			if (totalRepeatLeft == 1)
			{
				currentStage = 7;
				StartCoroutine(EndBonusStage());
			}
			else
			{
				StartCoroutine(NextBonusStage());
			}
		}
		// The grass swap and character sprite run whatever branch was taken above, so
		// EndBonusStage later changes the sprite set here in tempSprite.
		normalGrass[characterNumber].SetActive(false);
		wetGrass[characterNumber].SetActive(true);
		tempSprite = wetGrass[characterNumber].transform.Find("spreadCharacter").GetComponent<tk2dSprite>();
		tempSprite.SetSprite(characterSprite[currentStage]);
		tweenCharacter = wetGrass[characterNumber].transform.Find("spreadCharacter").gameObject;
		// Grows the character back from the zero Y scale set by the resets.
		LeanTween.scaleY(tweenCharacter, 1f, 0.2f).setEase(LeanTweenType.easeOutQuad);
		BottomCharacterSelection(currentStage);
		// Only payout stages play a sound here; index 5 of bonusSfx is played by NextBonusStage.
		if (currentStage < 5)
		{
			SoundManager.PlaySFX(bonusSfx[currentStage], false, 0f);
		}
	}

	/// <summary>
	/// Dims the legend character for the revealed stage to half grey and half alpha; the resets
	/// restore it to white.
	/// </summary>
	private void BottomCharacterSelection(int CharacterArray)
	{
		bottomCharacter[CharacterArray].GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	/// <summary>
	/// Starts the next round: after the banner it counts the finished round, clears the grass and
	/// the legend, reshuffles, and splits the unpaid amount again before releasing inPressing.
	/// Example: 1000 shown of 3000 with totalRepeat 3 gives 2000 / 3 = 666 per round.
	/// </summary>
	private IEnumerator NextBonusStage()
	{
		SoundManager.PlaySFX(bonusSfx[5], false, 0f);
		yield return new WaitForSeconds(1.5f);
		bonusFeaturesType[1].SetActive(true);
		yield return new WaitForSeconds(2f);
		totalRepeatAction++;
		bonusNumber = 0;
		for (int i = 0; i < 8; i++)
		{
			normalGrass[i].SetActive(true);
			wetGrass[i].SetActive(false);
			tweenCharacter = wetGrass[i].transform.Find("spreadCharacter").gameObject;
			LeanTween.scaleY(tweenCharacter, 0f, 0.01f);
			bottomCharacter[i].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
		}
		RandomizeArray();
		DevideBonus();
		bonusFeaturesType[1].SetActive(false);
		inPressing = false;
	}

	/// <summary>
	/// Blocks presses, sets the displayed total to the server amount and shows the end banner.
	/// After three seconds it swaps the last revealed character to the end sprite and reports to
	/// the server.
	/// </summary>
	private IEnumerator EndBonusStage()
	{
		grassPressDisable = true;
		SoundManager.PlaySFX(bonusBustedSfx, false, 0f);
		totalShowBonusAmount = spinManager.slotdata.bonusAmount;
		textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = totalShowBonusAmount.ToString(AMOUNT_FORMAT);
		yield return new WaitForSeconds(1f);
		bonusFeaturesType[0].SetActive(true);
		yield return new WaitForSeconds(2f);
		tempSprite.SetSprite(characterSprite[7]);
		StartCoroutine(GetBonusGameRespondServer());
	}

	private IEnumerator WaitTheBonus()
	{
		bonusWait.SetActive(true);
		yield return new WaitForSeconds(0.5f);
		bonusWait.SetActive(false);
	}

	/// <summary>
	/// Pops up the stage amount, then after one second shrinks and drops it; the total text is
	/// updated only when HideWinningBonus runs.
	/// </summary>
	private void ShowWinningBonus(int WinningAmount)
	{
		textNormalAmount.SetActive(true);
		textNormalAmount.GetComponent<EasyFontTextMesh>().Text = WinningAmount.ToString();
		LeanTween.scale(textNormalAmount, new Vector3(0f, 0f, 0f), 0.3f).setDelay(1f);
		LeanTween.moveY(textNormalAmount, -0.5f, 0.3f).setDelay(1f).setOnComplete(HideWinningBonus);
	}

	private void HideWinningBonus()
	{
		textNormalAmount.SetActive(false);
		LeanTween.scale(textNormalAmount, new Vector3(1f, 1f, 1f), 0.01f);
		LeanTween.moveY(textNormalAmount, 0f, 0.01f);
		textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = totalShowBonusAmount.ToString(AMOUNT_FORMAT);
	}

	/// <summary>
	/// Shows the multiplier and counts the amount up from the current total to the multiplied total
	/// over three seconds, then shrinks the panel away.
	/// </summary>
	private void ShowMultiplyWinningBonus(int multiplyArray)
	{
		SoundManager.PlaySFX(bonusMultiplySfx, false, 0f);
		multiplyWinContent.SetActive(true);
		textMultiplyArray = multiplyWinContent.transform.Find("TextMultiplyArray").gameObject;
		textMultiplyAmount = multiplyWinContent.transform.Find("TextMultiplyAmount").gameObject;
		textMultiplyArray.GetComponent<EasyFontTextMesh>().Text = "X" + multiplyArray.ToString();
		textMultiplyAmount.GetComponent<EasyFontTextMesh>().Text = totalShowBonusAmount.ToString();
		LeanTween.value(multiplyWinContent, IncreaseBonusAmount, totalShowBonusAmount, multilpyBonusAmount, 3f);
		LeanTween.scale(multiplyWinContent, new Vector3(0f, 0f, 0f), 0.3f).setDelay(3f);
		LeanTween.moveY(multiplyWinContent, -0.5f, 0.3f).setDelay(3f).setOnComplete(HideMultiplyWinningBonus);
	}

	private void IncreaseBonusAmount(float value)
	{
		textMultiplyAmount.GetComponent<EasyFontTextMesh>().Text = value.ToString(AMOUNT_FORMAT);
	}

	/// <summary>
	/// Once the panel is gone, this commits the multiplied total, restores the panel's scale and
	/// position, and frees presses.
	/// </summary>
	private void HideMultiplyWinningBonus()
	{
		multiplyWinContent.SetActive(false);
		LeanTween.scale(multiplyWinContent, new Vector3(1f, 1f, 1f), 0.01f);
		LeanTween.moveY(multiplyWinContent, 0f, 0.01f);
		totalShowBonusAmount = multilpyBonusAmount;
		textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = totalShowBonusAmount.ToString(AMOUNT_FORMAT);
		inPressing = false;
	}

	/// <summary>
	/// Passing true shows the bonus scene and hides the reels and play panel; passing false does
	/// the reverse.
	/// </summary>
	private void SwitchToBonusState(bool isEnable)
	{
		SM_PlayControllerManager.Instance.ShowPanel(!isEnable);
		playModeBackground.SetActive(!isEnable);
		reelsContent.SetActive(!isEnable);
		bonusMode.SetActive(isEnable);
		bonusModeBackground.SetActive(isEnable);
		spinManager.inChecking = false;
	}

	/// <summary>
	/// Clears the counters and flags and restores all eight grass items and legend characters;
	/// bonusFeaturesType[1] is left alone because NextBonusStage hides it itself.
	/// </summary>
	private void ResetAllInfo()
	{
		multiplyRange = 0;
		multilpyBonusAmount = 0L;
		bonusWin = 0;
		totalRepeat = 0;
		totalRepeatLeft = 0;
		totalRepeatAction = 0;
		bonusNumber = 0;
		bonusAmount = 0L;
		bonusAmountLeft = 0L;
		totalShowBonusAmount = 0L;
		devidedBonusAmount = 0;
		devidedBonusAmountLeft = 0;
		textBonusTotalWin.GetComponent<EasyFontTextMesh>().Text = "0";
		grassPressDisable = false;
		inPressing = false;
		bonusFeaturesType[0].SetActive(false);
		for (int i = 0; i < 8; i++)
		{
			normalGrass[i].SetActive(true);
			wetGrass[i].SetActive(false);
			tweenCharacter = wetGrass[i].transform.Find("spreadCharacter").gameObject;
			LeanTween.scaleY(tweenCharacter, 0f, 0.01f);
			bottomCharacter[i].GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
		}
	}

	/// <summary>
	/// Each title is updated only when it is assigned.
	/// </summary>
	public void ChangeLanguage(LanguageData manager)
	{
		if (titleDescriptionBonusFive != null)
		{
			titleDescriptionBonusFive.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonusFive;
		}
		if (titleBonusFiveTypeOne != null)
		{
			titleBonusFiveTypeOne.GetComponent<EasyFontTextMesh>().Text = manager.titleBonusFiveTypeOne;
		}
		if (titleBonusFiveTypeTwo != null)
		{
			titleBonusFiveTypeTwo.GetComponent<EasyFontTextMesh>().Text = manager.titleBonusFiveTypeTwo;
		}
	}
}
