using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Room201LuckyAngler;
using ValbeTia.SlotMachine.Sound;

/// <summary>
/// A bonus manager that provides a behaviors in room 201.
/// </summary>
public class SM_Room201BonusManager : SM_BaseBonusManager, ILanguageManager
{
	/// <summary>
	/// Serializable so the settings can be edited in the inspector.
	/// </summary>
	[System.Serializable]
	public class Room201BonusConfiguration
	{
		/// <summary>
		/// PreparePrizes picks an index from 0 to 4 and copies four or five prizes, so this must
		/// stay at least 5. fishIceBoxes needs as many entries.
		/// </summary>
		public int requiredFishAmount = 5;    // required 5 times of caught fishes to finish the bonus game

		public int caughtFishAmount = 0;        // caught fish amount, once it hits 'requiredFishAmount', bonus game finishes

		public GameObject fishSpawnObject;      // a game object instantiated from a prefab, used to generate an angler fish

		/// <summary>
		/// Index 0 spawns fish that swim right; every other area spawns fish that swim left.
		/// </summary>
		public Transform[] spawnAreas;          // spots to generate fishes, the first one is on the left side

		public Transform fishSwimmingArea;      // the parent for all fishes

		public float fishSwimSpeed = 50f;       // the force applied to an angler fish

		public int numOfWave = 10;

		public IceBox[] fishIceBoxes;               // the reference of ice boxes
	}

	public Room201BonusConfiguration config;

	/// <summary>
	/// The bonus amount
	/// </summary>
	[SerializeField]
	private int bonusAmount;

	/// <summary>
	/// The item press disable
	/// </summary>
	public bool itemPressDisable;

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

	public GameObject titleDescriptionBonus201;

	public AudioClip defaultBgm;
	public AudioClip bonusBgm;
	public AudioClip triggerSfx;

	/// <summary>
	/// Displays the earned money while game is running
	/// </summary>
	private GameObject bonusAmountText;

	[SerializeField]
	private long[] cagedFishPrizes;

	private bool isStopBonusGame;

	private long currentAmountEarned;
	private long temporaryAmountEarned;

	public override void Start() {
		base.Start ();
		LanguageManager.Register(this);
	}

	/// <summary>
	/// Catches the fish
	/// </summary>
	public void CatchAFish()
	{		
		if (itemPressDisable == true)
		{
			// item disabled
			return;
		}

		// lock item
		itemPressDisable = true;
		this.triggerSfx.PlaySfx();

		// Checked before counting, so entering jackpot does not use up a fish. The lock stays set.
		if (this.VerifyJackpotMode())
		{
			// in jackpot mode
			this.isStopBonusGame = true;
			this.CleanUpSpawnFishes();

			return;
		}

		// count up the amount of caught fishes
		int caughtIndex = config.caughtFishAmount++;

		// the amount of caught fishes raches required amount, return
		if (config.caughtFishAmount > config.requiredFishAmount) {
			// caughtIndex holds the count before the increment. Past the required amount it would
			// run off the prize and ice box arrays, so it returns with the lock still set.
			return;
		}

		// Prizes are handed out in catch order, whichever fish was tapped.
		this.UpdateBonusAmountEarned (this.cagedFishPrizes [caughtIndex]);

		// change ice box sprites to one with angler fish, display amount of prize for the caught angler fish.
		config.fishIceBoxes [caughtIndex].DisplayFish (this.cagedFishPrizes[caughtIndex], this.bonusAmount).onComplete = ()=>{
			// Further taps are accepted only after the ice box animation finishes.
			this.itemPressDisable = false;

			// if last angler fish is caught, stop the game
			if (caughtIndex + 1 == config.requiredFishAmount) {
				Debug.Log ("<color=green>now we're about to end game!</color>");
				EndBonusGame(1f);
			}
		};
	}

	private void UpdateBonusAmountEarned(long amountEarned) {
		this.temporaryAmountEarned += amountEarned;

		this.bonusAmountText.GetComponent<MeshRenderer> ().enabled = true;

		// The count-up uses the first box's animation length so the counter and box finish
		// together.
		float animationTime = config.fishIceBoxes [0].GetAnimationTime ();
		LeanTween.value (this.bonusAmountText, this.currentAmountEarned, this.temporaryAmountEarned, animationTime).setOnUpdate ((float amount) => {
			this.bonusAmountText.GetComponent<EasyFontTextMesh> ().Text = amount.ToString (AMOUNT_FORMAT);
		});
	}

	/// <summary>
	/// Adds the random fish
	/// </summary>
	private void AddRandomFish()
	{
		// choose random area
		int selectedIndex = Random.Range (0, config.spawnAreas.Length);

		Transform selectedArea = config.spawnAreas [selectedIndex];

		// slightly change the height of a instantiated game object
		float randomYPos = selectedArea.position.y + Random.Range(-0.3f, 0.3f);

		// Keeps the area's x and z and shifts y by up to 0.3 either way.
		Vector3 parentPosition = new Vector3 (selectedArea.position.x, randomYPos, selectedArea.position.z);
		GameObject fish = Instantiate (config.fishSpawnObject, parentPosition, Quaternion.identity);

		// apply randomly chsen scaling
		Transform fishTransform = fish.transform;
		// Width and height are scaled separately, from 0.5 to 1.5, so the fish proportions vary.
		fishTransform.localScale = new Vector3 (
			fishTransform.localScale.x * Random.Range(.5f, 1.5f),
			fishTransform.localScale.y * Random.Range(.5f, 1.5f),
			fishTransform.localScale.z
		);
		// Parented here so CleanUpSpawnFishes can find and destroy it.
		fishTransform.SetParent (config.fishSwimmingArea);

		// left area and right area is determined by selectedIndex, and
		// acorrding to the selected area, decide its world rotation and a force applied to the fish
		if (selectedIndex == 0) {
			// Mirrored so fish from the left area face the way they move.
			fish.transform.Rotate (Vector3.up * 180f);
			// One push at spawn; no further force is applied afterwards.
			fish.GetComponent<Rigidbody2D>().AddForce(Vector2.right * config.fishSwimSpeed);
		} else {
			fish.GetComponent<Rigidbody2D>().AddForce(Vector2.left * config.fishSwimSpeed);
		}
	}

	/// <summary>
	/// Preparing our prizes for fish, put them to boxes.
	/// </summary>
	private void PreparePrizes(bool canFishUpBoot = true) {
		// data will be processed only for 4 fishes, and if there is one is left unprocessed, it'll be treated as an 'UpBoot'.
		int fishPrizeArrayLength = canFishUpBoot ? 4 : 5;

		Debug.Log ("bonus game total amount: " + bonusGameTotalAmount);
		// The default gives four shares. The fifth slot of the fresh array starts at 0.
		GetDistributedBonusArray (this.bonusGameTotalAmount, fishPrizeArrayLength).CopyTo (cagedFishPrizes, 0);

		// Gives 0 to 4. With four shares [a, b, c, d, 0] and index 1, the result is [a, 0, c, d,
		// b]: one empty box, and the total is kept.
		int randomFishBoxNumber = UnityEngine.Random.Range (0, 5);

		// if index is the last one, makes it zero
		if (randomFishBoxNumber == config.requiredFishAmount - 1) {
			this.cagedFishPrizes [randomFishBoxNumber] = 0;
		} else {
			// else, makes another position zero, and move the prize to the last one.
			long tempAmount = this.cagedFishPrizes [randomFishBoxNumber];
			this.cagedFishPrizes [randomFishBoxNumber] = 0;
			this.cagedFishPrizes [config.requiredFishAmount - 1] = tempAmount;
		}
	}

	/// <summary>
	/// Starts the lucky angler and spawn fishes
	/// </summary>
	/// <returns>The lucky angler and spawn fishes.</returns>
	private IEnumerator StartLuckyAnglerAndSpawnFishes()
	{
		// grab the amount data from the data packet
		this.bonusGameTotalAmount = this.spinManager.slotdata.bonusAmount;
		// A new array each round, so the slot without a share starts at zero.
		cagedFishPrizes = new long[config.requiredFishAmount];
		this.PreparePrizes ();

		// finding game object to display earned amount of money.
		this.bonusAmountText = GameObject.FindGameObjectWithTag ("Bonus/AmountEarned");
		this.bonusAmountText.GetComponent<MeshRenderer> ().enabled = false;

		this.currentAmountEarned = 0L;
		this.temporaryAmountEarned = 0L;
		config.caughtFishAmount = 0;

		// Starts the counter from 0 and shows it before the first catch.
		this.UpdateBonusAmountEarned (0L);

		this.isStopBonusGame = false;
		// spawn fishes for hovering
		while (config.caughtFishAmount < config.requiredFishAmount && this.isStopBonusGame == false) {
			// A new fish appears every 0.5 to 1s until enough are caught or the game is stopped.
			AddRandomFish ();
			yield return new WaitForSeconds (Random.Range (0.5f, 1f));
		}
	}

	public override IEnumerator EnterBonusMode()
	{
		itemPressDisable = false;
		SM_AudioManager.Instance.EnterBonus();
		this.spinManager.inChecking = false;
		currentMode = spinManager.currentMode;
		this.bonusAmount = spinManager.slotdata.bonusAmount;

		// bonus room UI apply
		SwitchToBonusState(true);

		// Waits 2s after switching views before hiding the loading indicator and spawning fish.
		yield return new WaitForSeconds(2f);
		LoadingIndicatorManager.Hide();

		// start luckyAngler and spawn fishes.
		StartCoroutine (StartLuckyAnglerAndSpawnFishes ());
	}

	public override void ExitBonusMode()
	{
		// The spawn loop sees this on its next check and stops.
		this.isStopBonusGame = true;

		Debug.Log ("Room201-LuckyAngler bonus game exit is called..");
		SoundManager.Play(defaultBgm);

		// stop checking
		this.spinManager.inChecking = false;

		// reset ice boxs
		foreach (IceBox iceBox in config.fishIceBoxes) {
			iceBox.Reset ();
		}

		// clean up object that spawning fish instantiated.
		CleanUpSpawnFishes();

		// reset UI to rresume play mode.
		SwitchToBonusState(false);

		itemPressDisable = false;

		LoadingIndicatorManager.Hide();
		this.spinManager.slotdata.totalWin = 0;
		// Cleared so the next round does not start with this round's amount.
		this.spinManager.slotdata.bonusAmount = 0;
		this.spinManager.ResetDisplay();
		SlotMachineEvent.DoInputDisabled(false);

		// check the next move
		StartCoroutine (SM_ReelSpinManager.Instance.CheckNextMove(false));
	}

	/// <summary>
	/// Children are gathered first and then destroyed; Destroy takes effect at the end of the
	/// frame.
	/// </summary>
	private void CleanUpSpawnFishes() {
		var children = new List<GameObject>();
		foreach (Transform child in config.fishSwimmingArea) {
			children.Add(child.gameObject);
		}
		children.ForEach(child => Destroy(child));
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
	/// Change the language
	/// </summary>
	/// <param name="manager">The manager.</param>
	public void ChangeLanguage(LanguageData manager)
	{
		if (titleDescriptionBonus201 != null)
		{
			// The required catch count is inserted into the localized title's {0}.
			titleDescriptionBonus201.GetComponent<EasyFontTextMesh>().Text = string.Format(manager.titleDescriptionBonus201, config.requiredFishAmount);
		}
	}
}
