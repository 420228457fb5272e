/*
 * Runs a bonus round shown as a map of opponent buttons, with one battle per button. On entry it
 * picks how many battles the player will win, splits the slot's bonus amount over those wins, and
 * unlocks one map button at a time. Each click starts a chain of LeanTween callbacks (panel fade,
 * VS fade, approach, fight effects, last hit) that ends in CheckBattleResult, which shows the
 * payout and after 3 seconds calls BackToMap. BackToMap either unlocks the next button or ends the
 * round. curGame, winGame and distributedBonusAmount are the state shared by every stage of the
 * chain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

public class Room900BonusGame : SM_BaseBonusManager, ILanguageManager
{

	/// <summary>
	/// Holds the sprites for one character. Index 0 is the sprite shown before a fight, index 1 is
	/// given to the winner of a battle and index 2 to the loser, so each list needs at least three
	/// entries.
	/// </summary>
	[System.Serializable]
	public class SpriteArray
	{
		public Sprite[] spriteList;
	}

	/// <summary>
	/// Holds the clips used during the round. fight is indexed by curGame - 1, so it needs one clip
	/// per battle, which is maxGame clips.
	/// </summary>
	[System.Serializable]
	public class Sound
	{
		public AudioClip startGame;
		public AudioClip proceedNextFight;
		public AudioClip vsWin;
		public AudioClip vsLose;
		public AudioClip[] fight;
	}

	//============================ Sprite Array========================
	[SerializeField] public SpriteArray[] character;
	//============================ Sprite Array========================

	//============================ Sound =========================
	public Sound bonusGameSound;
	//============================ Sound =========================

	#region gameobject&variable
	public Sprite[] bonusGameTitleImage;
	public Sprite[] startTitleImage;
	public Sprite[] battleWinTitleImage;
	public Sprite[] battleLoseTitleImage;
	public string[] totalWinWordTxt;

    [Header("Battle Panel")]
	public GameObject battlePanel;
	public GameObject mainChar;
	public GameObject opponentChar;
	public GameObject txtVS;
	public GameObject clashEffect;
	public GameObject charAppearEffect;
	public GameObject clashContainer;
	public GameObject winCharParent;
	public GameObject loseCharParent;
	public Text winAmountDisplay;
	public GameObject battleWinTitle;
	public GameObject battleLoseTitle;
	public Image lastHitEffect_L;
	public Image lastHitEffect_R;
	public Image lastHitDimBg;
	public GameObject[] battleWinEffect;
	public Image[] fightLightEffect;
	public CanvasGroup[] bangEffect;

	[Header("Map Panel")]
	public GameObject[] mapBtn;
	public GameObject[] buttonWinEffect;
	public Sprite[] statusImage;
	public GameObject mapPanel;
	public GameObject charImage;
	public Text bonusCoinEarnDisplay;
	public Image bonusGameTitle;
	public Image startTitle;
	public Text totalWinWord;

	/// <summary>
	/// Sets the number of map buttons and battles. mapBtn, the character opponents (indices
	/// 1..maxGame) and buttonWinEffect (indices 1..maxGame) are all sized against it.
	/// </summary>
	private int maxGame = 3;

	private Vector3 defaultMainPos;
	private Vector3 defaultOpponentPos;
	private Vector3 startingPoint;
    #endregion

	private int curGame;
	/// <summary>
	/// Holds the count of battles the player wins. Battle n is won exactly when n &lt;= winGame.
	/// For example, with winGame 2, battles 1 and 2 are won and battle 3 is lost.
	/// </summary>
	private int winGame = 1;
    private int bonusAmount;
	private int curBonusCoinEarn;
	/// <summary>
	/// Holds the payout for each won battle, indexed by battle number minus one and filled once per
	/// round in SetupBonusGame.
	/// </summary>
	private int[] distributedBonusAmount;
	private SpriteUtility su;
	/// <summary>
	/// Collects the particle objects that PlayParticleEffect creates during battles.
	/// </summary>
	private List<GameObject> objToDelete;

	protected SlotAudioCore currentAudioCore;
    

	/// <summary>
	/// Caches the battle characters' and the map marker's starting local positions, so
	/// ResetCharacterPos and SetupBonusGame can undo the tween offsets after every fight.
	/// </summary>
	void Awake()
	{
		su = new SpriteUtility();
		objToDelete = new List<GameObject>();

		mainChar.GetComponent<Image>().overrideSprite = character[0].spriteList[0];

		defaultMainPos = mainChar.transform.localPosition;
		defaultOpponentPos = opponentChar.transform.localPosition;
		startingPoint = charImage.transform.localPosition;
	}

	public override void Start()
	{
		base.Start();
		LanguageManager.Register(this);
		LanguageManager.Register(this);

		// Each listener captures a literal index, so BtnClick receives the button's own position
		// in mapBtn as the tween target.
		mapBtn[0].GetComponent<Button>().onClick.AddListener(delegate { BtnClick(0); });
		mapBtn[1].GetComponent<Button>().onClick.AddListener(delegate { BtnClick(1); });
		mapBtn[2].GetComponent<Button>().onClick.AddListener(delegate { BtnClick(2); });
	}


	/// <summary>
	/// Prepares the round state before fading the panel in over one second. The loading indicator
	/// is hidden only after that fade has finished.
	/// </summary>
	public override IEnumerator EnterBonusMode()
	{
		SoundManager.Play(SM_AudioManager.Instance.bonusBgm, true, null);
		SetupBonusGame();
		
		SM_PlayControllerManager.Show (false);
        LeanTween.value(this.gameObject, BonusGamePanelAlpha, 0f, 1f, 1f);
        GetComponent<CanvasGroup>().interactable = true;
        GetComponent<CanvasGroup>().blocksRaycasts = true;
        yield return new WaitForSeconds(1f);
        LoadingIndicatorManager.Hide();
        SoundManager.SetVolumeMusic(1f);
		
	}

	/// <summary>
	/// Tears down the round. It cancels the looping rotate tweens on the marker and the loss
	/// markers, fades both panels out, disables their raycasts, and hands the play controls and
	/// input back to the slot.
	/// </summary>
	public override void ExitBonusMode() {
		
        SM_AudioManager.Instance.EnterDefault();

        spinManager.inChecking = false;
		
       

		
		LeanTween.cancel(buttonWinEffect[0]);
		buttonWinEffect[0].SetActive(false);
		// buttonWinEffect[0] is the marker placed on a won fight, and entries 1..maxGame are the
		// per-battle loss markers enabled in CheckBattleResult. That layout is why this loop
		// offsets the index by one.
		for (int i = 0; i < maxGame; i++)
        {
			LeanTween.cancel(buttonWinEffect[i+1]);
			buttonWinEffect[i+1].SetActive(false);
		}
		

		// The characters are returned to their default positions only after the battle panel has
		// faded out, so the jump is not visible.
		LeanTween.value(battlePanel, BattlePanelAlpha, 1f, 0f, 1f).setOnComplete(() => 
		{
			ResetCharacterPos();
		});
		battlePanel.GetComponent<CanvasGroup>().interactable = false;
		battlePanel.GetComponent<CanvasGroup>().blocksRaycasts = false;

		LeanTween.value(this.gameObject, BonusGamePanelAlpha, 1f, 0f, 1f);
		GetComponent<CanvasGroup>().interactable = false;
		GetComponent<CanvasGroup>().blocksRaycasts = false;

		SM_PlayControllerManager.Show (true);
		
		// Clears the pending bonus so it is not paid again on the next trigger.
		spinManager.slotdata.bonusAmount = 0;

		//remove input disable
		SlotMachineEvent.DoInputDisabled(false);


	}

	/// <summary>
	/// Maps the locale to a sprite index, EN to 0 and CN to 1. Any other locale falls back to 0.
	/// Each title sprite array therefore needs at least two entries.
	/// </summary>
	public void ChangeLanguage(LanguageData data)
	{
		int index = 0;

		switch (data.localeCode)
		{
			case LocaleCode.EN:
				index = 0;
				break;
			case LocaleCode.CN:
				index = 1;
				break;
		}

		bonusGameTitle.overrideSprite = bonusGameTitleImage[index];
		startTitle.overrideSprite = startTitleImage[index];
		battleWinTitle.GetComponent<Image>().overrideSprite = battleWinTitleImage[index];
		battleLoseTitle.GetComponent<Image>().overrideSprite = battleLoseTitleImage[index];
		totalWinWord.text = data.room900BonusTotalWin;


	}

	void SetupBonusGame()
	{
		curBonusCoinEarn = 0;
		curGame = 0;
		charImage.transform.localPosition = startingPoint;
		charImage.GetComponent<Image>().overrideSprite = character[0].spriteList[0];
		buttonWinEffect[0].SetActive(false);

		// Random.Range with integers excludes its upper bound, so with maxGame 3 this picks 1, 2
		// or 3. The player therefore always wins at least the first battle.
		winGame = UnityEngine.Random.Range(1, maxGame + 1);
        bonusAmount = spinManager.slotdata.bonusAmount;
		
		Debug.Log("Bonus Game Win Coin Amount : " + bonusAmount);
        distributedBonusAmount = GetDistributedBonusArray(bonusAmount, winGame);

        Debug.Log("Win Game Number - " + winGame);

        

		bonusCoinEarnDisplay.text = curBonusCoinEarn.ToString(AMOUNT_FORMAT);
		winAmountDisplay.text = " ";

		// Locks every button and resets it to its opponent's pre-fight sprite. Only the first
		// button is unlocked afterwards, so the battles must be played in order.
		for (int i = 0; i < maxGame; i++)
		{
			mapBtn[i].GetComponent<Button>().enabled = false;

			mapBtn[i].GetComponent<Image>().overrideSprite = character[i + 1].spriteList[0];
			mapBtn[i].transform.Find("CoinWin").GetComponent<Text>().text = "";
			mapBtn[i].transform.Find("Status").GetComponent<Image>().overrideSprite = statusImage[0];
		}
		mapBtn[0].transform.Find("Status").gameObject.SetActive(false);
		mapBtn[0].GetComponent<Button>().enabled = true;


		battlePanel.GetComponent<CanvasGroup>().alpha = 0f;
		battlePanel.GetComponent<CanvasGroup>().interactable = false;
		battlePanel.GetComponent<CanvasGroup>().blocksRaycasts = false;
	}

	void ResetCharacterPos()
	{
		mainChar.transform.localPosition = defaultMainPos;
		opponentChar.transform.localPosition = defaultOpponentPos;
	}

	/// <summary>
	/// Starts the next battle. Only one button is enabled at a time, so after the increment, i
	/// equals curGame - 1. The click moves the marker to the button, locks it, sets up the two
	/// fighters, and opens the battle panel once the one-second move is done.
	/// </summary>
	public void BtnClick(int i)
	{
		SoundManager.PlaySFX(bonusGameSound.proceedNextFight);

		// Makes curGame the one-based battle number. The opponent sprite, the fight clip, the
		// result check and BackToMap all derive their indices from this value.
		curGame = curGame + 1;

		Debug.Log("btn is click");

		LeanTween.moveLocalX(charImage.transform.gameObject, mapBtn[i].transform.localPosition.x, 1f).setEase(LeanTweenType.easeOutQuint);
		LeanTween.moveLocalY(charImage.transform.gameObject, mapBtn[i].transform.localPosition.y, 1f).setEase(LeanTweenType.easeOutQuint);
		mapBtn[i].GetComponent<Button>().enabled = false;


		LeanTween.cancel(buttonWinEffect[0]);
		buttonWinEffect[0].SetActive(false);
		buttonWinEffect[0].transform.localEulerAngles = Vector3.zero;

		charImage.GetComponent<Image>().overrideSprite = character[0].spriteList[0];
		mainChar.GetComponent<Image>().overrideSprite = character[0].spriteList[0];
		opponentChar.GetComponent<Image>().overrideSprite = character[curGame].spriteList[0];

		ResetCharacterPos();

		LeanTween.delayedCall(mapBtn[i], 1f, () =>
		{
			ActiveBattlePanel(0, 1, true);
		});

	}

	/// <summary>
	/// Fades the battle panel between the given alphas. The reset of titles, effects and tints runs
	/// only when the fade completes. When the panel is opening, the VS fade starts 1.5 seconds
	/// after the call, which is half a second after the panel is fully shown.
	/// </summary>
	void ActiveBattlePanel(float panelAlphaValueFrom, float panelAlphaValueTo, bool activate)
	{
		LeanTween.value(battlePanel, BattlePanelAlpha, panelAlphaValueFrom, panelAlphaValueTo, 1f).setOnComplete(() =>
		{
			winAmountDisplay.text = " ";
			winAmountDisplay.gameObject.SetActive(activate);

			LeanTween.cancel(battleWinEffect[0]);
			LeanTween.cancel(battleWinEffect[1]);

			battleWinTitle.SetActive(false);
			battleLoseTitle.SetActive(false);
			battleWinEffect[0].SetActive(false);
			battleWinEffect[1].SetActive(false);

			battleWinEffect[0].transform.localEulerAngles = Vector3.zero;
			battleWinEffect[1].transform.localEulerAngles = Vector3.zero;

			mainChar.GetComponent<Image>().color = Color.white;
			opponentChar.GetComponent<Image>().color = Color.white;
		});
		battlePanel.GetComponent<CanvasGroup>().interactable = activate;
		battlePanel.GetComponent<CanvasGroup>().blocksRaycasts = activate;


		if (activate == true) {
			LeanTween.delayedCall (txtVS, 1.5f, AlphaTxt);
		}

	}

	void RestoreTxtVS()
	{
		txtVS.GetComponent<Text>().color = new Color(txtVS.GetComponent<Text>().color.r, txtVS.GetComponent<Text>().color.g, txtVS.GetComponent<Text>().color.b, 1f);
	}

	void BattlePanelAlpha(float val)
	{
		battlePanel.GetComponent<CanvasGroup>().alpha = val;
	}

	void BonusGamePanelAlpha(float val)
	{
		GetComponent<CanvasGroup>().alpha = val;
	}

	/// <summary>
	/// Changes the alpha on txtVS's Image component and leaves its RGB as it is.
	/// </summary>
	void TxtVSlAlpha(float val)
	{
		txtVS.GetComponent<Image>().color = new Color(txtVS.GetComponent<Image>().color.r, txtVS.GetComponent<Image>().color.g, txtVS.GetComponent<Image>().color.b, val);
	}

	/// <summary>
	/// Fades the VS graphic out over one second, then moves the fighters together.
	/// </summary>
	void AlphaTxt()
	{
		Debug.Log("AlphaTxt");
		LeanTween.value(battlePanel, TxtVSlAlpha, 1f, 0f, 1f).setOnComplete(MoveCharacter); ;
	}

	void ShowTotalAmount(float value)
	{
		winAmountDisplay.text = value.ToString(AMOUNT_FORMAT);
	}

	/// <summary>
	/// Fades the bang CanvasGroup from 0 to 1 over 0.08 seconds. The single ping-pong loop brings
	/// it back to 0, so each bang flashes for about 0.16 seconds.
	/// </summary>
	void ShowBangEffect(int index)
	{
		LeanTween.value(bangEffect[index].gameObject, 0, 1, 0.08f).setOnUpdate((float value) => {
			bangEffect[index].alpha = value;
		}).setLoopPingPong(1);
	}

	/// <summary>
	/// Slides the fighters to x = -55 and 55 over 0.2 seconds. When the opponent arrives, the fight
	/// clip plays and the first fight effect fires. The second exchange follows 0.5 seconds later
	/// and the deciding hit 1.3 seconds later.
	/// </summary>
	void MoveCharacter()
	{
		LeanTween.moveLocalX(mainChar.transform.gameObject, -55, 0.2f).setOnComplete(() => {
			LeanTween.rotateAroundLocal(mainChar, new Vector3(mainChar.transform.localRotation.x, mainChar.transform.localRotation.y, 10), 30, 0.1f).setLoopPingPong(1);
		});
		LeanTween.moveLocalX(opponentChar.transform.gameObject, 55, 0.2f).setOnComplete(() => {

			SoundManager.PlaySFX(bonusGameSound.fight[curGame - 1]);

			FightEffect();
			LeanTween.delayedCall(.5f, StartFight);
			LeanTween.delayedCall(1.3f, LastHitEffect);
		});
	}

	/// <summary>
	/// Closes the battle panel and removes any objects left in clashContainer.
	/// </summary>
	void BackToMap()
	{
		
		ActiveBattlePanel(1, 0, false);

		foreach (Transform child in clashContainer.transform)
		{
			Destroy(child.gameObject);
		}

		// Advances only while the battle just fought was a win and buttons remain. mapBtn[curGame]
		// is the next button because curGame is one-based. For example, with winGame 1 the second
		// button opens, battle 2 is lost, and the round ends. So min(winGame + 1, maxGame) battles
		// are played.
		if (curGame <= winGame && curGame < maxGame)
		{
			mapBtn[curGame].GetComponent<Button>().enabled = true;
			mapBtn[curGame].transform.Find("Status").gameObject.SetActive(false);
		}

		else 
		{
			Debug.Log("End Game");
			EndBonusGame(3f);
		}

	}

	void StartFight()
	{
		LeanTween.moveLocalX(mainChar.transform.gameObject, -65, 0.1f).setLoopPingPong(1);
		LeanTween.moveLocalX(opponentChar.transform.gameObject, 65, 0.1f).setLoopPingPong(1).setOnComplete(() => {
			FightEffect();
		});
	}

	/// <summary>
	/// Settles the battle. The winner is placed under winCharParent and the loser under
	/// loseCharParent, and the winner dashes 500 units off screen. It then reappears at -55 (the
	/// player) or 55 (the opponent) with a particle burst. When its fade-in finishes,
	/// CheckBattleResult runs.
	/// </summary>
	void LastHitEffect()
	{

		bool win;
		Image tempLastHitEffect;
		GameObject tempWinChar;
		int direction;


		// Uses the same rule that BackToMap uses to decide whether to continue, so the visual
		// result and the flow stay consistent.
		if (curGame <= winGame)
		{
			win = true;
			tempWinChar = mainChar;
			direction = 1;
			mainChar.transform.SetParent(winCharParent.transform);
			opponentChar.transform.SetParent(loseCharParent.transform);
			tempLastHitEffect = lastHitEffect_L;
		}

		else
		{
			win = false;
			tempWinChar = opponentChar;
			direction = -1;
			mainChar.transform.SetParent(loseCharParent.transform);
			opponentChar.transform.SetParent(winCharParent.transform);
			tempLastHitEffect = lastHitEffect_R;
		}

		LeanTween.moveLocalX(mainChar.transform.gameObject, -65, 0.1f);
		LeanTween.moveLocalX(opponentChar.transform.gameObject, 65, 0.1f).setOnComplete(() => {
			LeanTween.delayedCall(0.1f, () =>
			{
				if (win)
				{
					mainChar.GetComponent<Image>().overrideSprite = character[0].spriteList[1];
					opponentChar.GetComponent<Image>().overrideSprite = character[curGame].spriteList[2];
					opponentChar.GetComponent<Image>().color = Color.gray;
				}

				else
				{
					mainChar.GetComponent<Image>().overrideSprite = character[0].spriteList[2];
					opponentChar.GetComponent<Image>().overrideSprite = character[curGame].spriteList[1];
					mainChar.GetComponent<Image>().color = Color.gray;
				}
			});


			su.SetTransparency(lastHitDimBg, 0.85f, 0.1f, null);

			LeanTween.value(tempLastHitEffect.gameObject, 0, 1, 0.15f).setOnUpdate((float value) => {
				tempLastHitEffect.fillAmount = value;
			});

			// direction is 1 for the player and -1 for the opponent. The winner therefore leaves
			// toward the loser's side, to x = 500 or x = -500.
			LeanTween.moveLocalX(tempWinChar, 500 * direction, 0.2f).setOnComplete(() => {

				su.SetTransparency(tempWinChar.GetComponent<Image>(), 1f, 0f, null);
				su.SetTransparency(lastHitDimBg, 0f, 0.5f, null);
				su.SetTransparency(tempLastHitEffect, 0f, 0.5f, () => {
					tempWinChar.transform.localPosition = new Vector3(-55 * direction, 0, 0);
					tempLastHitEffect.fillAmount = 0;
					su.SetTransparency(tempLastHitEffect, 1f, 0.5f, null);

					PlayParticleEffect(charAppearEffect, tempWinChar);

					su.SetTransparency(tempWinChar.GetComponent<Image>(), 1f, 0.5f, () => {
						CheckBattleResult(win);
					});

				});
			});
		});
	}


	/// <summary>
	/// Plays one clash: both fighters wobble, one randomly chosen light flashes at scale 5 and then
	/// returns to scale 1, and five bangs fire 0.05 seconds apart. bangEffect therefore needs at
	/// least five entries.
	/// </summary>
	void FightEffect()
	{
		LeanTween.rotateAroundLocal(opponentChar, new Vector3(opponentChar.transform.localRotation.x, opponentChar.transform.localRotation.y, 10), 30, 0.1f).setLoopPingPong(1); ;
		LeanTween.rotateAroundLocal(mainChar, new Vector3(mainChar.transform.localRotation.x, mainChar.transform.localRotation.y, 10), 30, 0.1f).setLoopPingPong(1);

		int tempIndex = UnityEngine.Random.Range(0, fightLightEffect.Length);

		LeanTween.scale(fightLightEffect[tempIndex].gameObject, new Vector3(5, 5, 5), 0.1f);
		su.SetTransparency(fightLightEffect[tempIndex], 1, 0.1f, () => {
			su.SetTransparency(fightLightEffect[tempIndex], 0, 0.1f, () => {
				fightLightEffect[tempIndex].transform.localScale = new Vector3(1, 1, 1);
			});
		});

		ShowBangEffect(0);
		LeanTween.delayedCall(0.05f, () =>
		{
			ShowBangEffect(1);
		});
		LeanTween.delayedCall(0.1f, () =>
		{
			ShowBangEffect(2);
		});
		LeanTween.delayedCall(0.15f, () =>
		{
			ShowBangEffect(3);
		});
		LeanTween.delayedCall(0.2f, () =>
		{
			ShowBangEffect(4);
		});
	}

	/// <summary>
	/// Marks the current button as won or lost. On a win it moves the marker effect onto the map
	/// marker, counts the winAmountDisplay text up from 0 to this battle's share over 1.5 seconds,
	/// and adds that share to the running total. It returns to the map 3 seconds later in either
	/// case.
	/// </summary>
	void CheckBattleResult(bool win)
	{
		mapBtn[curGame - 1].transform.Find("Status").gameObject.SetActive(true);

		if (win)
		{
			SoundManager.PlaySFX(bonusGameSound.vsWin);

			Debug.Log("Win");
			charImage.GetComponent<Image>().overrideSprite = character[0].spriteList[1];

			mapBtn[curGame - 1].GetComponent<Image>().overrideSprite = character[curGame].spriteList[2];
			mapBtn[curGame - 1].transform.Find("Status").GetComponent<Image>().overrideSprite = statusImage[2];

			battleWinTitle.SetActive(true);

			buttonWinEffect[0].transform.localPosition = charImage.transform.localPosition;

			battleWinEffect[0].SetActive(true);
			buttonWinEffect[0].SetActive(true);

			LeanTween.rotateZ(buttonWinEffect[0], 180, 2).setLoopPingPong();
			LeanTween.rotateZ(battleWinEffect[0].gameObject, 180, 2).setLoopPingPong();

			// Only wins read distributedBonusAmount, and a win requires curGame <= winGame. The
			// array therefore needs only winGame entries.
			LeanTween.value(winAmountDisplay.gameObject, ShowTotalAmount, 0, distributedBonusAmount[curGame - 1], 1.5f);
			curBonusCoinEarn += distributedBonusAmount[curGame - 1];

			mapBtn[curGame - 1].transform.Find("CoinWin").GetComponent<Text>().text = distributedBonusAmount[curGame - 1].ToString(AMOUNT_FORMAT);
			bonusCoinEarnDisplay.text = curBonusCoinEarn.ToString(AMOUNT_FORMAT);
		}

		else
		{
			SoundManager.PlaySFX(bonusGameSound.vsLose);


			charImage.GetComponent<Image>().overrideSprite = character[0].spriteList[2];

			mapBtn[curGame - 1].GetComponent<Image>().overrideSprite = character[curGame].spriteList[1];
			mapBtn[curGame - 1].transform.Find("Status").GetComponent<Image>().overrideSprite = statusImage[1];

			battleWinEffect[1].SetActive(true);
			// Enables the loss marker belonging to this button (indices 1..maxGame), which
			// ExitBonusMode later cancels and hides.
			buttonWinEffect[curGame].SetActive(true);

			battleLoseTitle.SetActive(true);

			LeanTween.rotateZ(battleWinEffect[1].gameObject, 180, 2).setLoopPingPong();

			LeanTween.rotateZ(buttonWinEffect[curGame], 180, 2).setLoopPingPong();
			Debug.Log("Lose");
		}

		LeanTween.delayedCall(3f, BackToMap);
	}

	/// <summary>
	/// Creates a copy of the effect parented under the character, at its centre and unit scale. It
	/// plays the first ParticleSystem found in its children and records the copy in objToDelete.
	/// </summary>
	private void PlayParticleEffect(GameObject particleObjInstantiate, GameObject parentGameObject)
	{
		GameObject particleObject = Instantiate(particleObjInstantiate);
		particleObject.gameObject.transform.SetParent(parentGameObject.transform);
		particleObject.transform.localPosition = Vector3.zero;
		particleObject.transform.localScale = Vector3.one;
		particleObject.GetComponentInChildren<ParticleSystem>().Play();
		objToDelete.Add(particleObject);
	}
}
