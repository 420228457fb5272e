/*
 * Runs a one-pick box bonus: the first box pressed in Bonus mode plays its rune animation, every
 * value sprite is set to one medal tier, and after three seconds the result goes to the server. A
 * press in Grand mode instead saves the box and starts the jackpot request, and ReEnterBonusMode
 * replays that press afterwards. isBonusSelected limits each entry to a single pick.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

public class SM_Room06BonusManager : SM_BaseBonusManager, ILanguageManager
{
	public GameObject bonusMode;

	public GameObject[] bonusBoxes;

	public GameObject[] bonusValues;

	/// <summary>
	/// Set on the first valid pick and cleared on entry, so later presses start nothing.
	/// </summary>
	private bool isBonusSelected;

	private const string runeHigh = "medal03";

	private const string runeMedium = "medal02";

	private const string runeLow = "medal01";

	private const string rune = "runeMV0001";

	private const int betMaxMultiplier = 300;
	public GameObject titleDescriptionBonusSix;

	public override void Start()
	{
		base.Start();
		LanguageManager.Register(this);
	}

	private int tempPress;
	public override IEnumerator EnterBonusMode()
	{
		SM_AudioManager.Instance.EnterBonus();
		SM_PlayControllerManager.Instance.ShowPanel(false);
		isBonusSelected = false;
		SwitchToBonusState(true);
		yield return new WaitForSeconds(1f);
		LoadingIndicatorManager.Hide();
		yield return null;
	}

	public override void ReEnterBonusMode()
	{
		BoxPress(tempPress);
	}

	public override void ExitBonusMode()
	{
		SM_AudioManager.Instance.EnterDefault();
		SwitchToBonusState(false);
		reset();
		spinManager.slotdata.totalWin = 0L;
		spinManager.slotdata.bonusAmount = 0;
		SlotMachineEvent.DoInputDisabled(false);
		spinManager.ResetDisplay();
		StartCoroutine(SM_ReelSpinManager.Instance.CheckNextMove(false));
	}

	/// <summary>
	/// Turns every box back to the plain rune sprite for the next bonus.
	/// </summary>
	private void reset()
	{
		foreach (GameObject gameObject in bonusBoxes)
		{
			gameObject.GetComponent<tk2dSprite>().SetSprite(rune);
		}
		LoadingIndicatorManager.Hide();
	}

	private void SwitchToBonusState(bool isEnable)
	{
		SM_PlayControllerManager.Instance.ShowPanel(!isEnable);
		bonusMode.SetActive(isEnable);
		spinManager.inChecking = false;
	}

	private void OnEnable()
	{
		for (int i = 0; i < bonusBoxes.Length; i++)
		{
			// Copies the loop index so that each handler keeps its own box number instead of the
			// loop's final value.
			int currentIndex = i;
			bonusBoxes[i].GetComponent<tk2dUIItem>().OnClick += delegate
			{
				BoxPress(currentIndex);
			};
		}
	}

	/// <summary>
	/// A free press outside a jackpot shows the loading indicator, and the Bonus branch hides it
	/// again at once.
	/// </summary>
	private void BoxPress(int boxNumber)
	{
		bool inJackpot = spinManager.inJackpot;
		currentMode = spinManager.currentMode;
		if (!isBonusSelected && !inJackpot)
		{
			ShowLoading();
		}
		if (!isBonusSelected && currentMode == (int)SlotMachineConstant.GameMode.Bonus && !inJackpot)
		{
			ShowLoading(false);
			isBonusSelected = true;
			Debug.Log("current number press is: " + boxNumber);
			tk2dSpriteAnimator component = bonusBoxes[boxNumber].GetComponent<tk2dSpriteAnimator>();
			Debug.Log("sprite animator: " + component);
			component.Play("Rune-Animate");
			DisplayWinningResultForBox(boxNumber);
			StartCoroutine(UpdateServerEndBonusGame());
			SM_AudioManager.Instance.CoinSfx();
		}
		else if (currentMode == (int)SlotMachineConstant.GameMode.Grand && !inJackpot)
		{
			tempPress = boxNumber;
			isBonusSelected = false;
			spinManager.inJackpot = true;
			StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());
		}
	}

	/// <summary>
	/// The three-second wait lets the rune animation and the medals show before the server is told
	/// the bonus is over.
	/// </summary>
	private IEnumerator UpdateServerEndBonusGame()
	{
		LoadingIndicatorManager.Hide();
		yield return new WaitForSeconds(3f);
		StartCoroutine(GetBonusGameRespondServer(0f));
		LoadingIndicatorManager.Hide();
	}

	/// <summary>
	/// Every value gets the same medal, chosen from the total bonus, so the pressed box does not
	/// change which medal is shown.
	/// </summary>
	private void DisplayWinningResultForBox(int boxNum)
	{
		Debug.Log("Display result");
		foreach (GameObject gameObject in bonusValues)
		{
			gameObject.GetComponent<tk2dSprite>().SetSprite(getMedalType());
		}
	}

	/// <summary>
	/// Rates the bonus against 300 times the bet: above 0.6 is high, above 0.4 is medium, otherwise
	/// low. Example: a bonus of 2000 on a bet of 10 gives 200 / 300, about 0.67, so the high medal.
	/// </summary>
	private string getMedalType()
	{
		float bonusRatio = spinManager.slotdata.bonusAmount / spinManager.slotdata.totalBet / 300f;
		Debug.Log("aaaa" + bonusRatio);
		if (bonusRatio > 0.6)
		{
			return runeHigh;
		}
		if (bonusRatio > 0.4)
		{
			return runeMedium;
		}
		return runeLow;
	}

	public void ChangeLanguage(LanguageData manager)
	{
		if (titleDescriptionBonusSix != null)
		{
			titleDescriptionBonusSix.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonusSix;
		}
	}
}
