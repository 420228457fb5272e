/*
 * Runs a four-row door-picking bonus round whose outcome is fixed before any pick. EnterBonusMode
 * divides the awarded bonus by the total bet, looks that multiplier up in the table
 * GenerateResultPattern built at Start, and draws one matching pattern at random. ShowRow unlocks
 * a row of five doors, and DoorOnClick accepts one click in it. DoorClickEnumerator then shows the
 * pattern's type on that door, deals the row's remaining types to the other four, adds the win,
 * and either opens the next row or ends the round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
public class Room2900BonusGame : SM_BaseBonusManager, ILanguageManager
{
	[Space(15f)]
	public CanvasGroup gameHolder;
	[Space(10f)]
	public tk2dTextMesh totalWinAmount;
	public CanvasGroup[] rowCanvasGroup;
	public Image[] door;
	[Header("Language")]
	public GameObject[] englishObject;
	public GameObject[] chineseObject;
	[Header("Sound")]
    public AudioClip showRowClip;
    public AudioClip openNormalClip;
    public AudioClip openAllClip;
    public AudioClip openSealClip;

	float fadeInTime = 0.5f;
	float startWaitTime = 0.5f;
	float showRowTweenTime = 0.5f;
	float totalWinTweenTime = 1f;

	string onClickParamName = "OnClick";
	string doorTypeParamName = "DoorType";
	string onRevealParamName = "OnReveal";
	string isEnableParamName = "IsEnable";
	string enableClipName = "Enable";

	/// <summary>
	/// Multiplier paid by a type-3 door, indexed by row; these equal the largest choice per row in
	/// GenerateResultPattern.
	/// </summary>
	private int[]
		totalPayoutInRow;
	/// <summary>
	/// For each row, how many of its five doors hold each click type 0 to 3; every row sums to
	/// five. Row 0 has no type 0 and row 3 has no type 1, matching the choices the patterns can
	/// hold.
	/// </summary>
	private int[][]
		doorTypeCount;
	/// <summary>
	/// Maps a total multiplier to every pattern that pays it; a pattern holds one click type per
	/// row, and 0 marks the door that ends the round.
	/// </summary>
	private Dictionary<int, List<int[]>> 
		resultPattern;

	private int currentRow;
	private int totalWin;
	private int winMultiplier;
	/// <summary>
	/// Sum of multipliers won so far; the displayed win is tweened toward this times the bet.
	/// </summary>
	private int accumulateMultiplier;
	private int currentTotalBet;
	private int[] targetPattern;

	private Coroutine totalWinCo;

	private GameAudioManager audioManager;

	private Animator[] selectionAnimator;
	private Button[] selectionButton;
	private Text[] selectionText;

	private void Awake()
	{
		LanguageManager.Register(this);

		gameObject.transform.localPosition = Vector3.zero;
		selectionAnimator = new Animator[door.Length];
		selectionButton = new Button[door.Length];
		selectionText = new Text[door.Length];
		for(int i=0;i<door.Length;i++)
		{
			selectionAnimator[i] = door[i].GetComponent<Animator>();
			selectionButton[i] = door[i].GetComponent<Button>();
			// Each door needs a child named Text with a Text component.
			selectionText[i] = door[i].transform.Find("Text").GetComponent<Text>();
		}
		totalPayoutInRow = new int[]{ 10, 9, 7, 6 };
		doorTypeCount = new int[][]{
			new int[]{ 0, 2, 2, 1 },
			new int[]{ 1, 1, 2, 1 },
			new int[]{ 2, 1, 1, 1 },
			new int[]{ 3, 0, 1, 1 }
		};
	}

	public override void Start()
	{
		base.Start();
		GenerateResultPattern();
		ResetGame();

		gameHolder.gameObject.SetActive(false);
		audioManager = FindObjectOfType<GameAudioManager>();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		for(int i=0;i<selectionButton.Length;i++)
		{
			// A fresh copy per iteration, so each lambda captures its own door index instead of
			// the shared loop variable.
			int buttonIndex = i;
			selectionButton[i].onClick.AddListener(()=>{
				DoorOnClick(buttonIndex);
			});
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		for(int i=0;i<selectionButton.Length;i++)
		{
			selectionButton[i].onClick.RemoveAllListeners();
		}
	}

	public override IEnumerator EnterBonusMode()
	{
		ResetGame();
		
		// Integer division: a bonus of 1000 on a bet of 100 gives 10. The quotient has to be a key
		// built by GenerateResultPattern for the dictionary indexer below to find it.
		winMultiplier = spinManager.slotdata.bonusAmount / spinManager.slotdata.totalBet;
		currentTotalBet = Convert.ToInt32(spinManager.slotdata.totalBet);
		List<int[]> results = resultPattern[winMultiplier];
		targetPattern = results[UnityEngine.Random.Range(0, results.Count)];


		FadeInGame();

		yield return new WaitForSeconds(fadeInTime + 1f);
		HelpManagerV1.GetInstance().Show(5, true);
		// Holds the first row back until the help screen is closed.
		while(SM_TopUIBarManager.Instance.inHelp)
			yield return new WaitForEndOfFrame();

		yield return new WaitForSeconds(startWaitTime);
		
		StartCoroutine(ShowRow(currentRow));
	}

	public override void EndBonusGame(float delay = 0f)
	{	
		base.EndBonusGame(delay);
	}

    public override void ExitBonusMode()
    {
		// Audio, input and bonusAmount are reset at once, while inChecking and the play controls
		// are released only when the fade-out completes.
		LeanTween.value(gameObject, 1f, 0f, fadeInTime).setOnUpdate((value)=>{
			gameHolder.alpha = value;
			CommonFunction.SetAlpha(totalWinAmount, value);
		}).setOnComplete(()=>{
			gameHolder.gameObject.SetActive(false);
			spinManager.inChecking = false;
			SM_PlayControllerManager.Show(true);
		});

		audioManager.EnterDefault();
		spinManager.slotdata.bonusAmount = 0;
		SlotMachineEvent.DoInputDisabled(false);
    }

	/// <summary>
	/// Files every prefix of row choices under its multiplier sum. Choices above 3 become type 3,
	/// paid from totalPayoutInRow; zeros after a prefix make the next row reveal the type-0 door.
	/// Example: 10 in row 0 gives {3,0,0,0} under key 10, and 1 then 9 gives {1,3,0,0} under the
	/// same key.
	/// </summary>
	private void GenerateResultPattern()
	{
		int[][] allCombination = new int[][]{
			new int[]{ 1, 2, 10 },
			new int[]{ 1, 2, 9 },
			new int[]{ 1, 2, 7 },
			new int[]{ 2, 6 }
		};
		for(int i1=0;i1<allCombination[0].Length;i1++)
		{
			int m1 = allCombination[0][i1];
			int c1 = m1 > 3 ? 3 : m1;
			int[] r1 = new int[]{ c1, 0, 0, 0 };
			AddResult(m1, r1);
			for(int i2=0;i2<allCombination[1].Length;i2++)
			{
				int m2 = allCombination[1][i2];
				int c2 = m2 > 3 ? 3 : m2;
				int[] r2 = new int[]{ c1, c2, 0, 0 };
				AddResult(m1 + m2, r2);
				for(int i3=0;i3<allCombination[2].Length;i3++)
				{
					int m3 = allCombination[2][i3];
					int c3 = m3 > 3 ? 3 : m3;
					int[] r3 = new int[]{ c1, c2, c3, 0 };
					AddResult(m1 + m2 + m3, r3);
					for(int i4=0;i4<allCombination[3].Length;i4++)
					{
						int m4 = allCombination[3][i4];
						int c4 = m4 > 3 ? 3 : m4;
						int[] r4 = new int[]{ c1, c2, c3, c4 };
						AddResult(m1 + m2 + m3 + m4, r4);
					}
				}
			}
		}
	}

	/// <summary>
	/// Creates the dictionary and lists on first use; equal sums collect several patterns in one
	/// list.
	/// </summary>
	private void AddResult(int key, int[] pattern)
	{
		if(resultPattern == null)
			resultPattern = new Dictionary<int, List<int[]>>();
		if(resultPattern.ContainsKey(key))
		{
			resultPattern[key].Add(pattern);
		}
		else
		{
			List<int[]> values = new List<int[]>();
			values.Add(pattern);
			resultPattern.Add(key, values);
		}
	}

	private void ResetGame()
	{
		currentRow = 0;
		totalWin = 0;
		totalWinAmount.text = "0";
		accumulateMultiplier = 0;

		// Every row stays locked until ShowRow unlocks it.
		for(int i=0;i<rowCanvasGroup.Length;i++)
			rowCanvasGroup[i].interactable = false;
	}

	private void FadeInGame()
	{
		gameHolder.gameObject.SetActive(true);
		gameHolder.alpha = 0f;
		CommonFunction.SetAlpha(totalWinAmount, 0f);
		LeanTween.value(gameObject, 0f, 1f, fadeInTime).setOnUpdate((value)=>{
			gameHolder.alpha = value;
			CommonFunction.SetAlpha(totalWinAmount, value);
		});
	}

	private IEnumerator ShowRow(int row)
	{
		//Show door
		for(int i=row*5;i<(row+1)*5;i++)
		{
			// Doors are stored row by row, five each: row 2 covers indices 10 to 14.
			selectionAnimator[i].Play(enableClipName);
		}
		
		audioManager.PlaySfx(showRowClip);

		yield return new WaitForSeconds(showRowTweenTime);

		rowCanvasGroup[row].interactable = true;
	}

	public void DoorOnClick(int index)
	{
		// Ignores doors outside the current row; locking the row right after blocks a second pick
		// while the reveal runs.
		if(index / 5 != currentRow)
			return;

		rowCanvasGroup[currentRow].interactable = false;
		StartCoroutine(DoorClickEnumerator(index));
	}

	private int ClickTypeToDoorType(int clickType)
	{
		// Maps click types to animator door types: 0 to 0, 1 and 2 to 1, 3 to 2.
		if(clickType >= 2)
			return clickType - 1;
		else
			return clickType;
	}

	private string ClickTypeToAmount(int clickType)
	{
		// Type 3 is labelled four times the bet; types 0 to 2 show type times bet, so a type-0
		// door shows 0.
		if(clickType >= 3)
			return (currentTotalBet * 4).ToString(AMOUNT_FORMAT);
		else
			return (clickType * currentTotalBet).ToString(AMOUNT_FORMAT);
	}

	private IEnumerator DoorClickEnumerator(int index)
	{
		// The clicked door gets the pattern's type for this row whichever door was chosen.
		int clickedType = targetPattern[currentRow];
		int[] typeCount = new int[doorTypeCount[currentRow].Length];
		// Works on a copy so the per-row counts stay intact for later rounds. Removing the clicked
		// type leaves four types for the other four doors: a type-1 pick in row 1 turns {1,1,2,1}
		// into the list [0,2,2,3].
		doorTypeCount[currentRow].CopyTo(typeCount, 0);
		typeCount[clickedType]--;
		List<int> typeList = new List<int>();
		for(int i=0;i<typeCount.Length;i++)
		{
			while(typeCount[i] != 0)
			{
				typeList.Add(i);
				typeCount[i]--;
			}
		}
		
		selectionText[index].text = ClickTypeToAmount(clickedType);
		selectionAnimator[index].SetBool(onClickParamName, true);
		selectionAnimator[index].SetInteger(doorTypeParamName, ClickTypeToDoorType(clickedType));

		yield return new WaitForSeconds(0.1f);
		
		audioManager.PlaySfx(clickedType == 0 ? openSealClip : openNormalClip);
		
		yield return new WaitForSeconds(1.4f);
				
		// Type 3 reveals the others enabled unless they are type 0 and pays the row payout after
		// the reveal; other types pay their own value first and reveal the rest disabled.
		if(clickedType == 3)
		{
			audioManager.PlaySfx(openAllClip);
			
			for(int i=currentRow*5;i<(currentRow+1)*5;i++)
			{
				if(i != index)
				{
					int listIndex = UnityEngine.Random.Range(0, typeList.Count);
					int randomType = typeList[listIndex];
					typeList.RemoveAt(listIndex);
					selectionText[i].text = ClickTypeToAmount(randomType);
					selectionAnimator[i].SetInteger(doorTypeParamName, ClickTypeToDoorType(randomType));
					selectionAnimator[i].SetBool(isEnableParamName, randomType != 0);
					selectionAnimator[i].SetBool(onRevealParamName, true);
				}
			}

			yield return new WaitForSeconds(2.3f);
						
			AddTotalWin(totalPayoutInRow[currentRow]);

			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			AddTotalWin(clickedType);
			for(int i=currentRow*5;i<(currentRow+1)*5;i++)
			{
				if(i != index)
				{
					int listIndex = UnityEngine.Random.Range(0, typeList.Count);
					int randomType = typeList[listIndex];
					typeList.RemoveAt(listIndex);
					selectionText[i].text = ClickTypeToAmount(randomType);
					selectionAnimator[i].SetInteger(doorTypeParamName, ClickTypeToDoorType(randomType));
					selectionAnimator[i].SetBool(isEnableParamName, false);
					selectionAnimator[i].SetBool(onRevealParamName, true);
				}
			}

			yield return new WaitForSeconds(1.5f);
		}

		currentRow++;
		// A type-0 door ends the round having added nothing for that row; otherwise the round ends
		// after row index 3.
		if(currentRow >= 4 || clickedType == 0)
		{
			EndBonusGame();
		}
		else
		{
			StartCoroutine(ShowRow(currentRow));
		}
	}

	private void AddTotalWin(int multiplier)
	{
		// Only one count-up runs at a time; the new one starts from whatever value the stopped one
		// reached. With bet 100, winning 1 then 2 counts toward 300.
		if(totalWinCo != null)
			StopCoroutine(totalWinCo);
			
		totalWinCo = StartCoroutine(AddTotalWinEnumerator(multiplier));
	}

	private IEnumerator AddTotalWinEnumerator(int multiplier)
	{
		accumulateMultiplier += multiplier;
		audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
		float timer = 0f;
		float from = totalWin;
		float to = accumulateMultiplier * currentTotalBet;
		while(timer < totalWinTweenTime)
		{
			// Linear step toward the target; the loop can exit short of it, so the lines after it
			// set the exact value.
			totalWin = Convert.ToInt32(from + (to - from) * (timer / totalWinTweenTime));
			totalWinAmount.text = totalWin.ToString(AMOUNT_FORMAT);
			timer += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		audioManager.StopCoinSourceSfx();
		totalWin = Convert.ToInt32(to);
		totalWinAmount.text = totalWin.ToString(AMOUNT_FORMAT);
	}

	public void ChangeLanguage(LanguageData data)
	{
		for(int i=0;i<englishObject.Length;i++)
		{
			// Locales other than EN and CN hide both sets.
			englishObject[i].SetActive(data.localeCode == LocaleCode.EN);
		}
		for(int i=0;i<chineseObject.Length;i++)
		{
			chineseObject[i].SetActive(data.localeCode == LocaleCode.CN);
		}
	}
}
}
