using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
/// <summary>
/// A bonus manager that provides a behaviors in room 200.
/// </summary>
public class SM_Room200BonusManager : SM_BaseBonusManager, ILanguageManager
{
	/// <summary>
	/// An array of the distributed bonus amounts
	/// </summary>
	private int[] distributedBonusAmounts;

	/// <summary>
	/// An array of the separate bonus amounts
	/// </summary>
	private int[] seperateBonusAmount = new int[5];

	/// <summary>
	/// The separate bonus amount
	/// </summary>
	public int separateBonusAmount;

	/// <summary>
	/// The bonus amount
	/// </summary>
	private int bonusAmount;

	/// <summary>
	/// An array of positions
	/// </summary>
	private Vector3[] originalPosition = new Vector3[5];

	/// <summary>
	/// The temporary press
	/// </summary>
	private int tempPress;

	/// <summary>
	/// The press count
	/// </summary>
	private int pressCount;

	/// <summary>
	/// The item press disable
	/// </summary>
	private bool itemPressDisable;

	/// <summary>
	/// The rocket item
	/// </summary>
	private tk2dUIItem[] rocketItem = new tk2dUIItem[5];

	/// <summary>
	/// The click handlers of the rocket items
	/// </summary>
	private System.Action[] rocketClickHandlers = new System.Action[5];

	/// <summary>
	/// The in jackpot
	/// </summary>
	private bool inJackpot;

	/// <summary>
	/// The rocket content
	/// </summary>
	public GameObject[] rocketContent;

	/// <summary>
	/// The bonus amount text
	/// </summary>
	public GameObject[] BonusAmountTxt;

	/// <summary>
	/// The content of the fireworks
	/// </summary>
	public GameObject fireworksContent;

	/// <summary>
	/// The text of the fireworks content
	/// </summary>
	public GameObject textFireworksContent;

	/// <summary>
	/// Current/default game background.
	/// </summary>
	public GameObject fadeBackground;

	/// <summary>
	/// The play mode background
	/// </summary>
	public GameObject playModeBackground;

	/// <summary>
	/// The reels content
	/// </summary>
	public GameObject reelsContent;

	/// <summary>
	/// The bonusMode
	/// </summary>
	public GameObject bonusMode;

	/// <summary>
	/// The bonus mode background
	/// </summary>
	public GameObject bonusModeBackground;

	/// <summary>
	/// The total score board
	/// </summary>
	public GameObject totalScoreBoard;

	public GameObject titleDescriptionBonus200;

	public AudioClip defaultBgm;
	public AudioClip bonusBgm;
	public AudioClip rocketLaunchSfx;
	public AudioClip rocketMisSfx;
	public AudioClip rocketExplosiveSfx;
	public AudioClip coinLoopSfx;

	/// <summary>
	/// awake function
	/// </summary>
	private void Awake()
	{
		// Loops over rocketContent but fills five-slot arrays, so the scene needs exactly five
		// rockets; OnEnable and OnDisable index 0 to 4 directly.
		for (int i = 0; i < rocketContent.Length; i++)
		{
			// A for-loop variable is shared across iterations, so each lambda captures its own
			// copy; otherwise every rocket would report the final index.
			int index = i;
			rocketItem[i] = rocketContent[i].GetComponent<tk2dUIItem>();
			// The delegates are stored so OnDisable can remove the same instances; a new lambda
			// there would not match and would stay subscribed.
			rocketClickHandlers[i] = () => { RocketItem(index); };
		}
	}

	/// <summary>
	/// enable function
	/// </summary>
	private void OnEnable()
	{
		// Awake runs before OnEnable, so the handlers already exist here.
		rocketItem[0].OnClick += rocketClickHandlers[0];
		rocketItem[1].OnClick += rocketClickHandlers[1];
		rocketItem[2].OnClick += rocketClickHandlers[2];
		rocketItem[3].OnClick += rocketClickHandlers[3];
		rocketItem[4].OnClick += rocketClickHandlers[4];
	}

	/// <summary>
	/// disable function
	/// </summary>
	private void OnDisable()
	{
		rocketItem[0].OnClick -= rocketClickHandlers[0];
		rocketItem[1].OnClick -= rocketClickHandlers[1];
		rocketItem[2].OnClick -= rocketClickHandlers[2];
		rocketItem[3].OnClick -= rocketClickHandlers[3];
		rocketItem[4].OnClick -= rocketClickHandlers[4];
	}
	
	/// <summary>
	/// Start function
	/// </summary>
	public override void Start()
	{
		base.Start();
		LanguageManager.Register(this);
	}

	/// <summary>
	/// The rocket press
	/// </summary>
	/// <param name="i">The i.</param>
	private void RocketPress(int i)
	{
		//if press count is more than separate bonus amount
		int bonus = 0;
		// Same as pressCount >= separateBonusAmount. With separateBonusAmount 3, presses 0, 1 and
		// 2 launch and the fourth press fails.
		if (pressCount > separateBonusAmount-1)
		{
			//rocket fails
			StartCoroutine(RocketFail(i));
		}
		else//if press count is less than data bonus amount array
		{
			// Prizes go by press order, not by which rocket was clicked, so any rocket pressed
			// second gets the second share.
			bonus = distributedBonusAmounts[pressCount];
			StartCoroutine(RocketLaunch(i));

			//change text value
			textFireworksContent.GetComponent<EasyFontTextMesh>().Text = bonus.ToString(AMOUNT_FORMAT);
			// Only the clicked rocket's label gets the prize text.
			BonusAmountTxt[i].GetComponent<EasyFontTextMesh>().Text = bonus.ToString(AMOUNT_FORMAT);
			// 获取当前的 bonus 金额
			tempdistributedBonusAmounts = distributedBonusAmounts[pressCount];
		}

		//increment the count press
		pressCount++;
	}

	/// <summary>
	/// Routine of the rocket launch
	/// </summary>
	/// <param name="i">The i.</param>
	private IEnumerator RocketLaunch(int i)
	{
		// play sound
		SoundManager.PlaySFX(this.rocketLaunchSfx);

		GameObject rocketFire = rocketContent[i].transform.Find("RocketFire").gameObject;
		Debug.Log(rocketFire);
		rocketFire.SetActive(true);
		rocketFire.GetComponent<tk2dSpriteAnimator>().Play("RocketFireAnimation");

		// In the Animator path nothing here calls ShowFireworks; it runs only through
		// OnRocketExplodes.
		Animator animator = rocketContent[i].GetComponent<Animator>();
		if (animator != null)
		{
			animator.Play("RocketFire");
		}
		else
		{
			// Without an Animator, the rocket flies to (0, 0.4) and shrinks to zero over 1s, then
			// ShowFireworks runs.
			LeanTween.move(rocketContent[i], new Vector2(0, 0.4f), 1f);
			LeanTween.scale(rocketContent[i], new Vector3(0, 0, 0), 1f).setOnComplete(ShowFireworks);
		}
		
		// Matches the 1s tween so the flame hides as the rocket vanishes.
		yield return new WaitForSeconds(1f);
		rocketFire.SetActive(false);
	}

	/// <summary>
	/// Public entry to ShowFireworks for rockets driven by an Animator.
	/// </summary>
	public void OnRocketExplodes()
	{
		ShowFireworks();
	}

	/// <summary>
	/// Routine of the rocket fail
	/// </summary>
	/// <param name="i">The i.</param>
	private IEnumerator RocketFail(int i)
	{
		// play sound
		SoundManager.PlaySFX(this.rocketMisSfx);

		GameObject rocketFail = rocketContent[i].transform.Find("RocketFail").gameObject;
		rocketFail.SetActive(true);
		rocketFail.GetComponent<tk2dSpriteAnimator>().Play("RocketFailAnimation");
		// ExitBonusMode sets this sprite back per rocket.
		rocketContent[i].transform.GetComponent<tk2dSprite>().SetSprite("failfirecracker");
		
		yield return new WaitForSeconds(1f);
		// A failed press ends the round. itemPressDisable stays true, so no further press is
		// accepted.
		StartCoroutine(GetBonusGameRespondServer());
		rocketFail.SetActive(false);
	}

	/// <summary>
	/// The temporary amount
	/// </summary>
	private int tempAmount;
	private int tempdistributedBonusAmounts;
	private int tempTotalAmount;
	/// <summary>
	/// Shows the fireworks
	/// </summary>
	private void ShowFireworks()
	{
		// play sound
		SoundManager.PlaySFX(this.rocketExplosiveSfx);

		fireworksContent.SetActive(true);
		fireworksContent.transform.localScale = new Vector3(1, 1, 1);
		fireworksContent.GetComponent<tk2dSpriteAnimator>().SetFrame(0);
		fireworksContent.GetComponent<tk2dSpriteAnimator>().Play("RocketFireworkAnimation");
		
		LeanTween.scale(textFireworksContent, new Vector3(1.3f, 1.3f, 1), 0.2f).setOnComplete(ScoreAnimation);
		// Example: a running total of 300 and a prize of 200 count the board from 300 to 500.
		tempTotalAmount = tempAmount + tempdistributedBonusAmounts;

		// play sound
		InvokeRepeating("PlayCoinLoop", 0f, 0.08f);

		// The count-up takes 5s, and the coin loop started just above keeps playing until
		// EnableItemClick cancels it.
		LeanTween.value(totalScoreBoard, DisplayScoreValue, tempAmount, tempTotalAmount, 5f).setOnComplete(EnableItemClick);

		// Updated after the tween is set up, so the tween still starts from the previous total.
		tempAmount += tempdistributedBonusAmounts;

		// The fireworks hide after 1s while the score keeps counting for the full 5s.
		StartCoroutine(HideFireworks());
	}

	/// <summary>
	/// Displays the score value
	/// </summary>
	/// <param name="value">score value.</param>
	private void DisplayScoreValue(float value)
	{
		totalScoreBoard.SetActive(true);
		totalScoreBoard.transform.GetComponent<EasyFontTextMesh>().Text = value.ToString(AMOUNT_FORMAT);
	}

	// play sound
	private void PlayCoinLoop()
    {
		SoundManager.PlaySFX(this.coinLoopSfx);
	}

	/// <summary>
	/// Scores the animation
	/// </summary>
	private void ScoreAnimation()
	{
		LeanTween.scale(textFireworksContent, new Vector3(1, 1, 1), 0.01f);
	}

	/// <summary>
	/// Enables the item click
	/// </summary>
	private void EnableItemClick()
	{
		// pressCount reaches 5 only when separateBonusAmount is 5 and all five rockets launched.
		// With fewer shares, the round ends through a failing press in RocketFail.
		if(pressCount != 5)
		{
			CancelInvoke(nameof(PlayCoinLoop));
			itemPressDisable = false;
		} 
        else
        {
            // run bonus
            CancelInvoke(nameof(PlayCoinLoop));
            StartCoroutine(GetBonusGameRespondServer());
        }
	}

	/// <summary>
	/// Hides the fireworks
	/// </summary>
	private IEnumerator HideFireworks()
	{
		yield return new WaitForSeconds(1f);
		LeanTween.scale(fireworksContent, new Vector3(0, 0, 0), 0.1f);
		LeanTween.scale(textFireworksContent, new Vector3(0, 0, 0), 0.1f);
		fireworksContent.SetActive(false);
	}

	/// <summary>
	/// The rocket item
	/// </summary>
	/// <param name="i">The i.</param>
	private void RocketItem(int i)
	{
		// Read on every click, because spinManager can change both values between presses.
		inJackpot = (this.spinManager.inJackpot);
		currentMode = spinManager.currentMode;

		if (itemPressDisable == false)
		{
			ShowLoading(true);
			// Kept so ReEnterBonusMode can replay the press on the same rocket.
			tempPress = i;
			if (currentMode == SlotMachineCore.GameMode.BONUS && inJackpot == false)
			{
				ShowLoading(false);
				// Locked before RocketPress so clicks during the animation are ignored;
				// EnableItemClick releases it.
				itemPressDisable = true;
				RocketPress(i);
			}
			else if (currentMode == SlotMachineCore.GameMode.JACKPOT && inJackpot == false)
			{
				// Set before the request starts so further clicks cannot start a second jackpot
				// request.
				spinManager.inJackpot = true;
				itemPressDisable = true;
				this.StartCoroutine(SM_JackpotManager.Instance.GetJackpotGameRespondServer());
			}		
		}
	}

    /// <summary>
    /// Enter the bonus mode
    /// </summary>
    /// <returns></returns>
    public override System.Collections.IEnumerator EnterBonusMode()
	{
		SM_AudioManager.Instance.EnterBonus();
		this.spinManager.inChecking = false;
		currentMode = spinManager.currentMode;
		SetupBonusRoomProperties();
		SwitchToBonusState(true);
		
		// Taken after the bonus view is active; ExitBonusMode restores these because the launch
		// tween moves and shrinks the rockets.
		for (int i = 0; i < originalPosition.Length; i++)
		{
			originalPosition[i] = rocketContent[i].transform.position;
		}

		yield return new WaitForSeconds(1f);
		LoadingIndicatorManager.Hide();
	}

	/// <summary>
	/// Reenter the bonus mode
	/// </summary>
	public override void ReEnterBonusMode()
	{
		currentMode = spinManager.currentMode;
		// Replays the remembered press; pressCount advances again as with a normal click.
		RocketPress(tempPress);
	}

	/// <summary>
	/// Switches to bonus state
	/// </summary>
	/// <param name="isEnable">if set to <c>true</c> [is enable].</param>
	private void SwitchToBonusState(bool isEnable)
	{
		//1. hide controlPanel
		SM_PlayControllerManager.Instance.ShowPanel(!isEnable);
		
		//2. hide play mode backGround
		playModeBackground.SetActive(!isEnable);
		
		//3. hide current reels and jackpot content
		reelsContent.SetActive(!isEnable);

		//4. show bonus mode
		bonusMode.SetActive(isEnable);
		//5. bonus mode background
		bonusModeBackground.SetActive(isEnable);
	}

	/// <summary>
	/// Routine when exit bonus
	/// </summary>
	public override void ExitBonusMode()
	{
		SoundManager.Play(defaultBgm);

		// stop checking
		this.spinManager.inChecking = false;
		SwitchToBonusState(false);

		for (int i = 0; i < seperateBonusAmount.Length; i++)
		{
			seperateBonusAmount[i] = 0;
		}

		for (int i = 0; i < originalPosition.Length; i++)
		{
			// Returns the fail effect to its idle clip for the next round.
			rocketContent[i].transform.Find("RocketFail").gameObject.GetComponent<tk2dSpriteAnimator>().Play("RocketFailIdle");
			rocketContent[i].transform.position = originalPosition[i];
			rocketContent[i].transform.localScale = new Vector3(1, 1, 1);

			Animator animator = rocketContent[i].GetComponent<Animator>();
			if (animator != null && animator.isActiveAndEnabled)
			{
				animator.SetTrigger("reset");
			}

			BonusAmountTxt[i].transform.localScale = new Vector3(0, 0, 0);
		}

		// Restores the mirrored 01, 02, 03, 02, 01 layout, replacing any "failfirecracker"
		// sprites.
		rocketContent[0].transform.GetComponent<tk2dSprite>().SetSprite("bonusRocket01");
		rocketContent[1].transform.GetComponent<tk2dSprite>().SetSprite("bonusRocket02");
		rocketContent[2].transform.GetComponent<tk2dSprite>().SetSprite("bonusRocket03");
		rocketContent[3].transform.GetComponent<tk2dSprite>().SetSprite("bonusRocket02");
		rocketContent[4].transform.GetComponent<tk2dSprite>().SetSprite("bonusRocket01");

		// Press count and running totals start at zero, or the next round would index the wrong
		// share and count up from the old total.
		pressCount = 0;

		tempAmount = 0;
		tempdistributedBonusAmounts = 0;
		tempTotalAmount = 0;

		itemPressDisable = false;

		totalScoreBoard.SetActive(false);

		LoadingIndicatorManager.Hide();
		// Cleared so the next SetupBonusRoomProperties does not reuse this round's amount.
		spinManager.slotdata.totalWin = 0;
		spinManager.slotdata.bonusAmount = 0;
		SlotMachineEvent.DoInputDisabled(false);
		spinManager.ResetDisplay();
	}

	/// <summary>
	/// Setups the bonus room properties
	/// </summary>
	private void SetupBonusRoomProperties()
	{
		bonusAmount = spinManager.slotdata.bonusAmount; // 获取Server端 传进来的BonusAmount
		// The integer Random.Range excludes its maximum, so this gives 1 to 5 rockets that can
		// launch.
		separateBonusAmount = UnityEngine.Random.Range(1, 6); // 获取1-5之间 随机数
		// Splits the server amount into separateBonusAmount shares, read in press order by
		// RocketPress.
		distributedBonusAmounts = GetDistributedBonusArray(bonusAmount, separateBonusAmount);
	}

	/// <summary>
	/// Change the language
	/// </summary>
	/// <param name="manager">The manager.</param>
	public void ChangeLanguage(LanguageData manager)
	{
		// The title object is optional.
		if (titleDescriptionBonus200 != null)
		{
			titleDescriptionBonus200.GetComponent<EasyFontTextMesh>().Text = manager.titleDescriptionBonus200;
		}
	}
}
