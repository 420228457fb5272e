/*
 * Drives one slot-machine round from request to result on the Unity main thread, using coroutines
 * and shared state flags. A spin starts in StartSpining or GetFreeSpinInfo, which locks
 * inSpinning, starts the reel animation and posts a request through a connector. The connector
 * reports back to OnRequestSuccess, which parses the JSON into slotdata and the win lists, stops
 * the reels, presents wins and then hands control to CheckNextMove or CheckFreeSpinNextMove. Those
 * decide on the next step: respin, auto spin, entering free spins or bonus, another free spin, or
 * re-enabling the spin button. Subclasses supply the reel animation and symbol layout through the
 * abstract members and can override timings and hooks.
 */
namespace ValbeTia.SlotMachine {
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using SimpleJSON;
	using UnityEngine;
	using ValbeTia.Net;
	using ValbeTia.SlotMachine.Controller;
	using ValbeTia.SlotMachine.Model;
	using ValbeTia.SlotMachine.Sound;
	using ValbeTia.Utils;
	using Diagnostics = System.Diagnostics;
	using DrataVik.StarterPack.Net;

	public abstract partial class SpinManager : MonoBehaviour, IRequester {

		/// <summary>
		/// Selects which per-reel start method GetReelSymbolsDoAnimation calls; None only logs for
		/// each reel object.
		/// </summary>
		protected enum ReelAnimation { FreeSpin, Bonus, Jackpot, None }
		/// <summary>
		/// Debug switch read by IsBigWin and ResultPresentation: BIG_WIN forces the big-win path
		/// and MULTIPLIER forces RunMultiplier.
		/// </summary>
		public enum DEBUG { NOTHING, BIG_WIN, MULTIPLIER }
		[HeaderAttribute("SlotInformation")]
		public bool isFreeSpinFromLogin;
		/// <summary>
		/// Normal and AutoSpin share Spin's value, so any comparison with Type.Spin also matches
		/// them.
		/// </summary>
		public enum Type { Spin, Respin, FreeSpin, Normal = Spin, AutoSpin = Spin, MainGame = GameConstants.GameMode.NORMAL, BonusGame = GameConstants.GameMode.BONUS, FreeGameSelection = GameConstants.GameMode.PRE_FREE_SPIN }

		[SerializeField]
		public const int minimumMultiplierTrigger = 5;
		[SerializeField]
		public DEBUG testDebug_;

		public DEBUG testDebugValue {
			get {
				return testDebug_;
			}
		}

		public delegate void OnFreeSpinAnimateHandler(bool isShowing, int winIconCode, int totalKindOfWin, int iconPos);
		public static event OnFreeSpinAnimateHandler OnFreeSpinAnimate;

		/// <summary>
		/// Set when a spin or free-spin request starts; GetSpinInfo, GetFreeSpinInfo and
		/// StartSpining return early while it is set, and OnReelStopped waits for it to clear.
		/// </summary>
		public bool inSpinning;
		/// <summary>
		/// Serializes next-move logic: CheckNextMove, CheckFreeSpinNextMove and GetFreeSpinInfo
		/// wait while it is set, and RunMultiplier holds it until its callback runs.
		/// </summary>
		public bool inChecking;
		public bool inJackpot;
		public bool inBigWin;
		public bool enterFreeSpinMode;
		public bool exitFreeSpinMode;
		public bool enterBonusMode;
		public bool exitBonusMode;
		public bool inRespin;

		/// <summary>
		/// Respin count from the server; CheckRespin treats any value above zero as a pending
		/// respin.
		/// </summary>
		public int reSpin;
		/// <summary>
		/// Game mode number from the server, compared against SlotMachineCore.GameMode constants to
		/// route each round.
		/// </summary>
		public int currentMode;
		public SlotData slotdata;

		[SpaceAttribute(10f)]
		protected Diagnostics.Stopwatch sWatch = new Diagnostics.Stopwatch();

		/// <summary>
		/// A server value of "-1" is ignored, so the last valid session id is kept and reused in
		/// later requests.
		/// </summary>
		public string sessionId {
			get {
				return _sessionId;
			}
			set {
				if (value != "-1")
					_sessionId = value;
			}
		}
		/// <summary>
		/// Read once in Awake and parsed with int.Parse wherever a numeric slot id is needed, so it
		/// must hold digits.
		/// </summary>
		protected string GameId { get; set; }

		#region Spin variables
		/// <summary>
		/// Parallel per-line win data in response order; ResetSpinStatus clears them and
		/// VerifyAndUpdateSpinResult copies them into the ReelsLineManager.
		/// </summary>
		protected List<int> coinsWin             = new List<int>();
		protected List<int> line                 = new List<int>();
		protected List<int> numberOfSymbol       = new List<int>();

		[SerializeField]
		List<int> TempSymbolsList = new List<int>();

		/// <summary>
		/// Keyed by the "Reel" number in the response; each entry holds that reel's symbols top to
		/// bottom and is replaced, not merged, on every result.
		/// </summary>
		protected Dictionary<int, List<SymbolData>> masterSymbolsList = new Dictionary<int, List<SymbolData>>();

		/// <summary>
		/// Rebuilt only when the round has a win, so on a losing round it still holds the previous
		/// winning lines.
		/// </summary>
		protected List<WinningLine> winningLineList = new List<WinningLine>();

		public const string KEY_QUICK_SPIN_MODE = "quickSpin";
		/// <summary>
		/// Stored as text in PlayerPrefs with "true" as default; bool.Parse throws a
		/// FormatException if the stored text is neither true nor false. Setting it saves at once
		/// and fires the quick-spin event.
		/// </summary>
		public bool IsQuickSpin {
			get {
				return bool.Parse(PlayerPrefs.GetString (KEY_QUICK_SPIN_MODE, "true"));
			}
			set {
				PlayerPrefs.SetString (KEY_QUICK_SPIN_MODE, value.ToString());
				PlayerPrefs.Save ();
				SlotMachineEvent.DoQuickSpinEvent();
			}
		}
		/// <summary>
		/// Returns 0.2 seconds when overridden or in quick mode, otherwise 0.8 seconds.
		/// </summary>
		public float SpinAnimationTime(bool isOverride=false) {
			if (isOverride)
				return 0.2f;
			else
				return IsQuickSpin ? 0.2f : 0.8f;
		}
		/// <summary>
		/// Win-to-bet factor for a big win; with the default 8 and a total bet of 100, a win of 800
		/// or more counts as big.
		/// </summary>
		private int _bigWinRatio = 8;
		#endregion

		#region variables for Free Spin

		/// <summary>
		/// Set from slotdata.FreeSpinRemains while in free mode and forced to 0 otherwise;
		/// ContinueNextFreeSpin ends the free-spin run when it reaches 0.
		/// </summary>
		protected int remainingFreeSpin;
		/// <summary>
		/// Free spins granted by the latest result; a positive value makes CheckFreeSpinNextMove
		/// show the extra-spin banner first.
		/// </summary>
		protected int addFreeSpins;
		#endregion

		#region getter Functions

		public static event MultiplierAction OnMultiplierEvent;
		public delegate void MultiplierAction(int multiplierValue, float totalCoinsWin, Action onFinishedAction = null);

		public static event BonusSpinAction OnBonusSpin;
		public delegate void BonusSpinAction(GameObject gameObject, bool isAppeared);

		protected SlotFreeSpinConnector slotFreeSpinConnector;
		protected SlotSpinConnector slotSpinConnector;
		protected SlotPreFreeSpinConnector slotPreFreeSpinConnector;
		#endregion

		#region MonoBehaviour Implementation

		/// <summary>
		/// Last status code parsed from a response, returned by StatusConnection.
		/// </summary>
		int status;
		[SerializeField]
		string _sessionId;
		long totalCoins;

		int reel;
		[SerializeField]
		int _autoSpinCount;

		protected int totalWinOfAKind;

		public const float SFX_DELAY = 4.0f;

		//Server D: Respin/Bonus Spin
		[HeaderAttribute("Server D: Respin/BonusSpin")]
		public GameObject respinObject;

		/// <summary>
		/// Win of the current round as reported by the server; it gates win-line parsing, win
		/// presentation and the big-win check.
		/// </summary>
		protected long totalCoinsWin;
		public int totalBonusCount;
		protected int totalFreeSpinIconCount;
		protected ReelsLineManager reelsLineManager;
		protected SlotMachineCore currentSlotMachine;
		protected SlotAudioCore currentAudioCore;

		/// <summary>
		/// Kept so the running reel-stop coroutine can be reached after it is started in
		/// OnReelSpinning.
		/// </summary>
		protected IEnumerator coProcessSlotSelectedIcon;

		/// <summary>
		/// A count of -1 means unlimited: IsAutoSpinAvailable accepts it and UpdateAutoSpinCount
		/// only decrements counts of 1 or more, so it stays -1 until StopAutoSpin.
		/// </summary>
		public const int AUTOSPIN_COUNT_MAX = -1; // reserved for feature-for-negative-use
		/// <summary>
		/// Remembered by ResultPresentation so OnFinishPlayWinLineAnimation can route to the
		/// free-spin or normal next-move check.
		/// </summary>
		protected Type currentSpinType = Type.Spin;

		protected SM_SettingManager settingManager;

#pragma warning disable 414
		public Coroutine coResultPresentation;
#pragma warning restore 414

		/// <summary>
		/// Handle of the CheckFreeSpinNextMove coroutine started by PreparedCheckMove.
		/// </summary>
		public Coroutine freeSpinNextMoveCoroutine;

		protected GameAudioManager audioMixerManager;

		protected int freeType;
		protected int subType;
		protected int totalRetrigger;

		/// <summary>
		/// Subclass hooks: StartReelAnimation runs when a request is sent, StopReelAnimation is
		/// awaited once the result arrives, SetIconSymbols receives the flattened symbol grid.
		/// </summary>
		public abstract void PrepareInstantStop(Type spinType);
		protected abstract IEnumerator StopReelAnimation();
		public abstract void StartReelAnimation(Type spinType);
		protected abstract void StartReelWild301Animation();
		public abstract void SetIconSymbols(List<int> SymbolsList, bool isAutoSpin = false);

		/// <summary>
		/// Finds the scene collaborators, then creates the three connectors and registers this
		/// object as their requester so their responses come back to OnRequestSuccess or
		/// OnRequestFailed.
		/// </summary>
		protected virtual void Awake()
		{
			_autoSpinCount = 0;
			settingManager = FindObjectOfType<SM_SettingManager> ();
			reelsLineManager = GetComponent<ReelsLineManager> ();
			currentSlotMachine = FindObjectOfType<SlotMachineCore> ();
			currentAudioCore = FindObjectOfType<SlotAudioCore> ();
			slotSpinConnector = new SlotSpinConnector();
			slotFreeSpinConnector = new SlotFreeSpinConnector ();
			slotPreFreeSpinConnector = new SlotPreFreeSpinConnector ();
			slotSpinConnector.SetRequester(this);
			slotFreeSpinConnector.SetRequester(this);
			slotPreFreeSpinConnector.SetRequester(this);

			// Set bonus spin initialy to hidden
			if (respinObject != null) {
				// Keeps the respin banner hidden until RunBonusSpinAnimation shows it.
				respinObject.SetActive(false);
			}
			// The game id comes from the shared game manager and is sent as SlotId in every
			// request.
			GameId = Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.CurrentGameId;
		}

		/// <summary>
		/// Overridable so a machine can change the big-win threshold used in IsBigWin.
		/// </summary>
		public virtual int BigWinRatio(){
			return _bigWinRatio;
		}

		/// <summary>
		/// Pushes the initial slotdata to the display and refreshes the top bar coin info once the
		/// scene has started.
		/// </summary>
		protected virtual void Start() {
			DispatchUpdateDisplayEvent ();
			if (SM_TopUIBarManager.Instance != null) {
				SM_TopUIBarManager.Instance.TopInfoIntegration ();
			}
			audioMixerManager = FindObjectOfType<GameAudioManager>();
		}

		/** Main Starting point of Reel Animation according spinType */
		void OnReelSpinning(Type spinType) {
			// Flattens the grid row by row: on a 5x3 machine, reel 2 of row 1 lands at index 1*5+2
			// = 7. A reel index missing from masterSymbolsList makes the lookup throw
			// KeyNotFoundException.
			for (int j = 0; j < currentSlotMachine.Rows(); j++) {
				for (int i = 0; i < currentSlotMachine.Cols(); i++) {
					TempSymbolsList.Add(masterSymbolsList[i][j].symbol);
				}
			}
			// TempSymbolsList is emptied by ResetSpinStatus before each request, so it holds only
			// this round's grid here.
			SetIconSymbols(TempSymbolsList, false);

			// The coroutine is stored before starting so other code can reach the running
			// reel-stop sequence.
			coProcessSlotSelectedIcon = PreparingReelStop (spinType);
			StartCoroutine (coProcessSlotSelectedIcon);
		}

		/// <summary>
		/// Waits a mode-dependent time, disables the stop and spin buttons, awaits the subclass
		/// reel stop and only then starts OnReelStopped.
		/// </summary>
		protected virtual IEnumerator PreparingReelStop(Type spinType)
		{
			Debug.Log ("<color=cyan>Prepare Reel Stop!</color>");
			// The reels keep spinning for the duration chosen by GetWaitTimeIfQuickSpin before the
			// stop begins.
			yield return new WaitForSeconds(GetWaitTimeIfQuickSpin());

			//Play//normal
			if (spinType == Type.Spin) {
				SM_PlayControllerManager.DisableSpinButton ();
			}

			//FreeSpin
			if (remainingFreeSpin >= 0) {
				// Runs whenever remainingFreeSpin is not negative, which includes the 0 it is set
				// to outside free mode.
				SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn ();
			}

			// the actual stopping of each reel
			yield return StartCoroutine (StopReelAnimation());
			// Started without waiting; OnReelStopped then waits itself until inSpinning is
			// cleared.
			StartCoroutine (OnReelStopped (spinType));
		}

		/// <summary>
		/// For a slot id of 400 or more with auto spin, or in free mode, quick spin is switched on
		/// and saved, the settings toggle is refreshed and the wait is 1 second. Otherwise the wait
		/// is 1 second with quick spin and 3 seconds without. int.Parse throws if GameId is not
		/// numeric.
		/// </summary>
		protected virtual float GetWaitTimeIfQuickSpin()
		{
			if ((int.Parse(GameId) >= 400 && IsAutoSpinAvailable()) || currentMode == SlotMachineCore.GameMode.FREE) {
				IsQuickSpin = true;
				UpdateQuickSpinState ();
				return 1f; // ensure the last reel will show wild301 always
			} else {
				if (IsQuickSpin)
					return 1f;

				return 3f;
			}
		}
		/// <summary>
		/// Keeps the settings toggle in step when GetWaitTimeIfQuickSpin forces quick spin on.
		/// </summary>
		protected virtual void UpdateQuickSpinState()
		{
			if (settingManager != null) {
				settingManager.UpdateToggleButton (IsQuickSpin, settingManager.toggleQuickSpinObject);
			}
		}

		/**
		 * This is to to Call All Reels Icon to Start Animation,
		 * each Implementation can differentiate against of their object 
		 * so even they have their different length needed to update
		 */
		protected GameObject[] GetReelSymbolsDoAnimation(ReelAnimation reelAnimationType = ReelAnimation.None)
		{
			// The reel objects come from the concrete subclass; a manager that is neither subclass
			// leaves the array null.
			GameObject[] localSlotReelsObject = null;
			if (this is DropDownSpinManager) {
				localSlotReelsObject = ((DropDownSpinManager)this).slotSymbols;
			} else if (this is ReelSpinManager) {
				localSlotReelsObject = ((ReelSpinManager)this).slotReelsObject;
			}

			// Only the free-spin animation raises OnFreeSpinAnimate, once, before the per-reel
			// calls.
			if (reelAnimationType == ReelAnimation.FreeSpin) { //Only when Free Spin Call OnFreeSpinAnimate
				if (SpinManager.OnFreeSpinAnimate != null) {
					SpinManager.OnFreeSpinAnimate (true, 2, 3, 1);
				}
			}

			// Each reel object must carry a BaseReelManager for the FreeSpin, Bonus and Jackpot
			// cases.
			foreach (GameObject obj in localSlotReelsObject) {
				switch (reelAnimationType) {
				case ReelAnimation.FreeSpin:
					obj.GetComponent<BaseReelManager> ().StartFreeSpinsReelAnimation ();
					break;
				case ReelAnimation.Bonus:
					obj.GetComponent<BaseReelManager> ().StartBonusReelAnimation ();
					break;
				case ReelAnimation.Jackpot:
					obj.GetComponent<BaseReelManager> ().StartJackpotReelAnimation ();
					break;
				default:
					Debug.Log ("does nothing here..");
					break;
				}
			}
			return localSlotReelsObject;
		}
			
		/************************* Spin Function *************************/
		/**
		 * Check whether there win line or not of current spin 
		 * If there's winlines will play result spin animation
		 * then continue with WhatNext function,
		 * otherwise will be go to WhatNext normal function
		 */
		public virtual IEnumerator CheckNextMove(bool callFromLogin=false) 
		{
			// Yielding one frame at a time means a second call waits for the running check to
			// finish instead of overlapping it.
			while (inChecking)
				yield return null;
			inChecking = true;

			// In normal mode the subclass hook runs and the play panel is shown after the
			// overridable delay before any further branch is chosen.
			if (currentMode == SlotMachineCore.GameMode.NORMAL) {
				EnterNormalMode ();
				yield return new WaitForSeconds (DelayForEnableSpinButton ());
				SM_PlayControllerManager.Show (true);
			}

			// Feature modes take priority over respins and auto spin; their effect coroutines run
			// on their own and this check finishes without waiting for them.
			if (currentMode == SlotMachineCore.GameMode.FREE || currentMode == SlotMachineCore.GameMode.INIT_FREE) {
				StartCoroutine (EnterFreeSpinEffect (callFromLogin));
			} else if (currentMode == SlotMachineCore.GameMode.BONUS || currentMode == SlotMachineCore.GameMode.BONUS_RESPIN || currentMode == SlotMachineCore.GameMode.JACKPOT) {
				StartCoroutine (EnterBonusGameEffect ());
			} else if (CheckRespin ()) { // RESPIN SPIN from Server result
				inRespin = true;
				yield return new WaitForSeconds (DelayForReSpinTime());
				DoReSpinFunc ();
			} else {
				inRespin = false;
				// For auto spin the pause depends on whether the round paid out, using the
				// machine's resultWaitWin or resultWaitNormal timing.
				if (IsAutoSpinAvailable ()) {
					if (slotdata.totalWin > 0) {
						yield return new WaitForSeconds (currentSlotMachine.customOption.resultWaitWin);
					} else {
						yield return new WaitForSeconds (currentSlotMachine.customOption.resultWaitNormal);
					}
					StartAutoSpinProcess ();
				} else {
					Debug.Log ("No other event, Available for another Spin");
					// Enable PlayController buttons
					SM_PlayControllerManager.ShowSpinButton (0.3f);
				}
			}
			// Released even while a started effect coroutine is still running.
			inChecking = false;
		}

		protected virtual bool CheckRespin()
		{
			return (reSpin > 0);
		}

		/// <summary>
		/// Passes the current count, so the chain counts down one per spin; the stop button is
		/// shown only while the balance still covers the bet.
		/// </summary>
		protected void StartAutoSpinProcess()
		{
			StartSpining (_autoSpinCount);
			totalCoins = (long)Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.loginData.coinBalance;
			if (this.slotdata.totalBet <= this.totalCoins) {
				SM_PlayControllerManager.ShowAutoStopButton ();
			}
		}

		/// <summary>
		/// Starts the banner and respin request, and locks the spin and auto-spin buttons so the
		/// player cannot start a second spin meanwhile.
		/// </summary>
		protected virtual void DoReSpinFunc()
		{
			StartCoroutine (RunBonusSpinAnimation ());//Bonus Spin Start

			//Disable Play's UI Button
			SM_PlayControllerManager.DisableSpinButton ();
			SM_PlayControllerManager.DisableAutoSpinButton ();
		}

		protected virtual float DelayForReSpinTime() {
			return 1f;
		}

		protected virtual float DelayForEnableSpinButton() {
			return 0f;
		}

		protected virtual void EnterNormalMode() {
		}

		/// <summary>
		/// Records whether free spins were resumed from login, blocks input, plays the trigger
		/// effects and after FreeSpinTimeDelay hides the play panel, cancels auto spin and opens
		/// the free-spin popup.
		/// </summary>
		protected virtual IEnumerator EnterFreeSpinEffect(bool callFromLogin) {
			this.isFreeSpinFromLogin = callFromLogin;

			StartCoroutine (currentSlotMachine.playController.TempPressEffect ());
			SlotMachineEvent.DoInputDisabled (true);
			if (currentSlotMachine is SlotMachineFrozen) {
				currentAudioCore.RestoreBGMStateAccordingly();
			}

			yield return new WaitForSeconds (0.5f);

			PlayFreeSpinWinSFX ();
			GetReelSymbolsDoAnimation (ReelAnimation.FreeSpin);
			yield return new WaitForSeconds (FreeSpinTimeDelay ());

			SM_PlayControllerManager.Show (false);

			// Auto spin is cancelled so the chain does not continue once free spins begin.
			AutoSpinStopFunction ();

			enterFreeSpinMode = true;
			SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);
			StartCoroutine (PopUpManagerV1.GetInstance ().ShowFreeSpin ());

			Debug.Log ("freespin is active!");
		}

		public void PlayFreeSpinWinSFX()
		{
			if (audioMixerManager != null) {
				audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.freeSpinSlotSfx);
			} else {
				currentAudioCore.FreeSpinWinSfx();
			}
		}

		protected virtual IEnumerator EnterBonusGameEffect() {
			PlayRestoreBGM ();

			StartCoroutine (currentSlotMachine.playController.TempPressEffect ());
			SlotMachineEvent.DoInputDisabled (true);

			yield return new WaitForSeconds (0.5f);

			PlayBonusWinSFX();
			GetReelSymbolsDoAnimation (ReelAnimation.Bonus);
			yield return new WaitForSeconds (BonusTimeDelay ());

			SM_PlayControllerManager.Show (false);

			AutoSpinStopFunction ();

			enterBonusMode = true;
			PopUpManagerV1.GetInstance().ShowBonus();
			Debug.Log ("bonus is active!");
			SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_BONUS);
		}
		private void PlayBonusWinSFX() {
			if (audioMixerManager != null) {
				audioMixerManager.MiscellaneousSfx (audioMixerManager.clip.bonusSlotSfx);
			} else {
				currentAudioCore.BonusWinSfx ();
			}
		}

		protected virtual float FreeSpinTimeDelay() {
			return 4.0f;
		}

		protected virtual float BonusTimeDelay() {
			return 4.0f;
		}

		/// <summary>
		/// True for a positive count or the unlimited value -1; 0 and any other negative number
		/// mean no auto spin.
		/// </summary>
		public bool IsAutoSpinAvailable()
		{
			bool valueToReturn = false;
			if (_autoSpinCount > 0 || _autoSpinCount == AUTOSPIN_COUNT_MAX)
				valueToReturn = true;
			else
				valueToReturn = false;

			return valueToReturn;
		}

		protected bool HasAWin()
		{
			return (totalCoinsWin > 0);
		}

		/** Recalculate sloteData For Update Display */
		public virtual void DispatchUpdateDisplayEvent() {
			SlotMachineEvent.DoUpdateDisplay (slotdata.CopyFromDataManager(Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance));
		}

		public int AutoSpinCount {
			get {
				return _autoSpinCount;
			}
			set {
				_autoSpinCount = value;
			}
		}

		protected virtual void UpdateLastWinAmount()
		{
			currentSlotMachine.playController.CancelCoinTweenAnimation (slotdata.totalWin);
		}

		/// <summary>
		/// Entry point for normal and auto spins. With autoSpinCount 10 the first spin uses the
		/// auto path and leaves 9; each later StartAutoSpinProcess passes the remaining count until
		/// 1 is used up, giving 10 spins.
		/// </summary>
		public virtual void StartSpining(int autoSpinCount = 0, bool canUpdateAutoSpinCount = true)
		{
			// A call during a running spin is dropped entirely, including the auto-spin count
			// update.
			if (inSpinning)
				return;
			
			// Finishes any running coin tween with the jackpot amount when a jackpot was paid,
			// otherwise with the last win.
			if (slotdata.jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0) {
				currentSlotMachine.playController.CancelCoinTweenAnimation (slotdata.jackpotAmount);
			} else {
				UpdateLastWinAmount ();
			}

			// The passed count replaces the stored one, so calling with 0 ends any auto-spin
			// chain.
			_autoSpinCount = autoSpinCount;

			totalCoins = (long)Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.loginData.coinBalance;
			// When the balance cannot cover the bet, auto spin is cancelled and an error shown,
			// and no request is sent.
			if(slotdata.totalBet > totalCoins){
				AutoSpinStopFunction();

				currentSlotMachine.GetErrorManager().ShowOkMessage(LanguageManager.CurrentLocaleData().error703_InsufficientCoin);
				return;
			}

			currentSpinType = Type.Spin;

			// The auto path waits 0.5 seconds before the request and shows the auto-stop button;
			// the manual path sends at once and disables the auto-spin button.
			if (IsAutoSpinAvailable() && inSpinning == false) {
				Debug.Log ("continue on the autospinning..");
				totalCoins = (long)Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.loginData.coinBalance;
				SM_PlayControllerManager.ShowAutoStopButton ();
				StartCoroutine (GetSpinInfo (Type.Spin, 0.5f));
			} else {
				if (this is DropDownSpinManager) {
					((DropDownSpinManager)this).LoadViewOutside ();
				}
				SM_PlayControllerManager.DisableAutoSpinButton ();
				StartCoroutine (GetSpinInfo (Type.Spin));
			}

			// The decrement happens after the request is started, so the spin just started counts
			// against the remaining auto spins.
			if (canUpdateAutoSpinCount)
				UpdateAutoSpinCount ();
		}

		void UpdateAutoSpinCount()
		{
			// Counts below 1, such as 0 or the unlimited -1, are left unchanged, but the event
			// still fires with the current value.
			if (_autoSpinCount >= 1) {
				_autoSpinCount--;
				Debug.Log ("<color=cyan>remove 1 autospin</color>");
			}
			SlotMachineEvent.DoUpdateAutoSpinCount(_autoSpinCount);
		}

		protected virtual void PlayBGMContinued() {
			if (audioMixerManager != null) {
				audioMixerManager.PlayBGMContinued ();
			} else {
				currentAudioCore.PlayBGMContinued ();
			}
		}

		protected virtual void PlayStartSpinSFX() {
			if (audioMixerManager != null) {
				audioMixerManager.UIButtonSfx (audioMixerManager.clip.startSpinSfx);
			} else {
				currentAudioCore.StartSpinSfx ();
			}
		}

		/** Reset Values of Display */
		public virtual void ResetDisplay()
		{
			SlotMachineEvent.DoResetDisplayEvent();
		}

		/// <summary>
		/// Deducts the bet from the shared balance at once for display; VerifyAndUpdateSpinResult
		/// later overwrites the balance with the server's TotalCoins.
		/// </summary>
		protected virtual void UpdatePlayerBalanceAfterSpin() {
			Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.loginData.coinBalance -= slotdata.totalBet; //This is to Fake coin balance for display purpose,
			// But can be Reverted back if got issue on connection
		}

		/** Request For The Spin */
		protected virtual IEnumerator GetSpinInfo(Type spinType = Type.Spin, float delay=0f)
		{
			// Refuses to run during a spin or in a free, bonus or initial free mode, so a stray
			// call cannot send a second request.
			if (inSpinning || currentMode == SlotMachineCore.GameMode.FREE || currentMode == SlotMachineCore.GameMode.BONUS || currentMode == SlotMachineCore.GameMode.INIT_FREE) {
				yield break;
			}

			// Set before any yield so a second call in the same frame is rejected by the guard.
			inSpinning = true;

			// The stopwatch is started here but not stopped or reset in this class.
			sWatch.Start ();  // measure network latency
			SM_PlayControllerManager.DisableSpinButton(); //Disable Play's UI Button
			ResetDisplay();
			SM_TopUIBarManager.Instance.HideAllPopUp();

			yield return new WaitForSeconds(delay);

			// Clears the previous round's win lists and win-line display before the new result
			// arrives.
			ResetSpinStatus();
			PlayBGMContinued();
			PlayStartSpinSFX();

			// Only a plain spin deducts the bet locally; respins are sent without changing the
			// balance.
			if (spinType == Type.Spin && spinType != Type.Respin) {//not Respin
				UpdatePlayerBalanceAfterSpin ();
			}
			DispatchUpdateDisplayEvent ();
			if (SM_TopUIBarManager.Instance != null) {
				SM_TopUIBarManager.Instance.TopInfoIntegration (); //Update Coins
			}

			// Egghead machines roll the multiplier display between 1 and 3 for normal spins; free
			// spins use 3 to 8 in GetFreeSpinInfo.
			if (this.currentSlotMachine is SlotMachineEgghead) {
				GetMultiplierAccordingToMode (spinType).RollForMultiplier (1.0f, 3.0f);
			}
			// Reels start spinning before the request is sent, so the animation covers the network
			// wait.
			StartReelAnimation (spinType);

			SlotSpinConnector.SpinRequest spinRequest = null;
			SlotSpinConnector.ReSpinRequest reSpinRequest = null;
			// A spin sends the bet settings to the "Spin" endpoint; a respin sends only session,
			// client and slot id to "ReSpin". Any other type leaves the previous parameters in
			// place.
			if (spinType == Type.Spin) {
				slotSpinConnector.SetUrl (Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.GetGameServiceUrl() + "Spin"); 
				spinRequest = new SlotSpinConnector.SpinRequest ();
				spinRequest.ProtocolVersion = currentSlotMachine.protocolVersion;
				spinRequest.SessionId = sessionId;
				spinRequest.Client = (int) Shell.Data.Configuration.Instance.ClientPlatform;
				spinRequest.SlotId = int.Parse(GameId);
				spinRequest.BetValue = slotdata.betValue;
				spinRequest.LineBet = slotdata.lineBet;
				spinRequest.TotalLines = slotdata.totalLines;
				slotSpinConnector.SetParam(spinRequest);
			}
			else if (spinType == Type.Respin) {
				slotSpinConnector.SetUrl (Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.GetGameServiceUrl() + "ReSpin");
				reSpinRequest = new SlotSpinConnector.ReSpinRequest ();
				reSpinRequest.ProtocolVersion = currentSlotMachine.protocolVersion;
				reSpinRequest.SessionId = sessionId;
				reSpinRequest.Client = (int) Shell.Data.Configuration.Instance.ClientPlatform;
				reSpinRequest.SlotId = int.Parse(GameId);
				slotSpinConnector.SetParam(reSpinRequest);
			}

			// The overridable delay runs before the request; the response is handled later through
			// OnRequestSuccess.
			yield return new WaitForSeconds(DelayToHitSpin());
			yield return StartCoroutine (slotSpinConnector.Connect ());
		}

		protected virtual float DelayToHitSpin()
		{
			return 0.0f;
		}

		/// <summary>
		/// Win lines are parsed before the symbol grid; both read the same JSON text.
		/// </summary>
		protected virtual void ProcessResult(string jsonData) {
			ProcessWinLines (jsonData);
			ProcessSpinResult (jsonData);
		}

		/// <summary>
		/// Requires totalCoinsWin to be set from the same response first, because parsing is
		/// skipped entirely on a losing round.
		/// </summary>
		protected virtual void ProcessWinLines( string jsonData ) {
			JSONNode dRawData = JSON.Parse (jsonData);
			JSONArray winningLines = dRawData ["WinningLines"].AsArray;
			if (totalCoinsWin > 0) {
				// totalWinOfAKind is reset here, so it ends as the largest NumberOfSymbol over all
				// lines: lines of 3, 5 and 4 symbols give 5.
				winningLineList.Clear ();
				totalWinOfAKind = 0;
				foreach (JSONNode dat in winningLines) {
					JSONNode _line = dat;
					int _coinsWin = _line ["CoinsWin"].AsInt;
					int _lineNo = _line ["Line"].AsInt;
					int _numberOfSymbol = _line ["NumberOfSymbol"].AsInt;
					// Any value other than -1, including 0 from a missing field, is stored as 1.
					int _direction = _line ["Direction"].AsInt;
					//Default is 1 even no direction in spin result
					if (_direction != -1)
						_direction = 1;

					// These lists are appended without clearing here; ResetSpinStatus must run
					// before each request or old lines add up.
					coinsWin.Add (_coinsWin);
					line.Add (_lineNo);
					numberOfSymbol.Add (_numberOfSymbol);
					totalWinOfAKind = _numberOfSymbol > totalWinOfAKind ? _numberOfSymbol : totalWinOfAKind;

					winningLineList.Add (new WinningLine (_lineNo, _numberOfSymbol, _coinsWin, _direction));
				}
			}
		}

		/// <summary>
		/// Rebuilds each reel's symbol list and counts symbol code 3 into totalBonusCount and code
		/// 2 into totalFreeSpinIconCount across the whole grid.
		/// </summary>
		protected void ProcessSpinResult( string jsonData ) {
			JSONNode dRawData = JSON.Parse (jsonData);
			JSONArray _SpinResult = dRawData ["SpinResult"].AsArray;

			// Both counters restart at zero for every response.
			totalBonusCount = 0;
			totalFreeSpinIconCount = 0;

			foreach (JSONNode data in _SpinResult) {
				JSONNode _reelResult	= data;
				reel						= _reelResult["Reel"].AsInt;
				JSONArray _symbolResult     = _reelResult["Symbols"].AsArray;

				List<SymbolData> symbolCopy = new List<SymbolData> ();
				for (int i = 0; i < _symbolResult.Count; i++) {
					SymbolData symbolCell = new SymbolData ();
					int iconIndex = _symbolResult [i].AsInt;
					if (iconIndex == 3)
						totalBonusCount++;
					else if (iconIndex == 2)
						totalFreeSpinIconCount++;
					symbolCell.symbol = iconIndex;
					symbolCopy.Add (symbolCell);
				}
				// The entry for a reel is replaced by the new list, so reels absent from this
				// response keep their previous symbols.
				masterSymbolsList [reel] = symbolCopy;
			}
		}

		/// <summary>
		/// Success path for the Spin and ReSpin endpoints: copies the header fields into state and
		/// slotdata, parses wins and grid, then validates the status and starts the reel stop.
		/// </summary>
		public virtual void ProcessServerSpinData(string jsonData)
		{
			LogBeautifiedResultFor (jsonData);

			JSONNode dRawData = JSON.Parse (jsonData);
			status = dRawData ["Status"].AsInt;
			// Goes through the sessionId setter, so a "-1" reply keeps the current session.
			sessionId = (string)dRawData ["SessionId"];
			totalCoins = (long)dRawData ["TotalCoins"].AsDouble;
			currentMode = dRawData["CurrentMode"].AsInt;
			slotdata.freeSpinCurrentCount	= dRawData["CurrentFreeSpins"].AsInt;
			slotdata.freeSpinTotalCount		= dRawData["TotalFreeSpins"].AsInt;
			slotdata.bonusAmount			= dRawData["BonusAmount"].AsInt;
			totalCoinsWin = (long)dRawData ["TotalCoinsWin"].AsDouble;
			reSpin = dRawData ["ReSpin"].AsInt;
			slotdata.multiplier = dRawData ["Multiplier"].AsInt;

			// Must run after totalCoinsWin is set above, because ProcessWinLines checks it.
			ProcessResult(jsonData);

			// Always passes Type.Spin, so a respin result is presented as a normal spin.
			VerifyAndUpdateSpinResult (sessionId, status, Type.Spin); 
		}


		//Similar to above, but with dection of free spin request
		protected void ProcessServerCommonData(string jsonData)
		{
			// Parses the same header fields as the spin and free-spin handlers but neither parses
			// the grid nor stops the reels; callers do that themselves.
			JSONNode dRawData = JSON.Parse (jsonData);
			status = dRawData ["Status"].AsInt;
			sessionId = (string)dRawData ["SessionId"];
			totalCoins = (long)dRawData ["TotalCoins"].AsDouble;
			currentMode = dRawData["CurrentMode"].AsInt;
			slotdata.freeSpinCurrentCount = dRawData["CurrentFreeSpins"].AsInt;
			slotdata.freeSpinTotalCount = dRawData["TotalFreeSpins"].AsInt;
			slotdata.bonusAmount = dRawData["BonusAmount"].AsInt;
			totalCoinsWin = (long)dRawData ["TotalCoinsWin"].AsDouble;

			reSpin = dRawData ["ReSpin"].AsInt;
			slotdata.multiplier = dRawData ["Multiplier"].AsInt;

			// AddFreeSpins is read only once free-spin mode has been entered, otherwise the
			// previous value is kept.
			if (enterFreeSpinMode) {
				addFreeSpins = dRawData["AddFreeSpins"].AsInt;
			}
			// remainingFreeSpin is taken from slotdata only in free mode and is 0 in every other
			// mode.
			if (currentMode == SlotMachineCore.GameMode.FREE) {
				remainingFreeSpin = slotdata.FreeSpinRemains;
			} else {
				remainingFreeSpin = 0;
			}
		}

		/// <summary>
		/// On a failed status the error manager takes over and the reels are never told to stop; on
		/// success slotdata and the line manager get this round's values and the stop sequence
		/// begins.
		/// </summary>
		private void VerifyAndUpdateSpinResult(string inputSessionId, int _status, Type spinType)
		{
			sessionId = inputSessionId;
			if (_status != (int)Code.SUCCESS) {
				currentSlotMachine.GetErrorManager ().ErrorCode (_status);
				return;
			}
			// The server balance replaces the locally deducted display balance.
			Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.loginData.coinBalance = totalCoins;
			slotdata.freeSpinAdd = addFreeSpins;
			slotdata.totalWin = totalCoinsWin;

			// Passed through the virtual hook so subclasses can adjust the respin value.
			SyncReSpinData (reSpin);

			if (reSpin > 0) {
				Debug.Log ("<color=orange><b> respin is ====>" + reSpin + "</b></color>");
			}

			slotdata.winLineCount = line.Count;
			slotdata.totalWinOfAKind = totalWinOfAKind;
			// Win data is appended to the ReelsLineManager lists only for a winning round;
			// ResetSpinStatus clears them through ResetWinInfo.
			if (totalCoinsWin > 0) {
				for (int i = 0; i < coinsWin.Count; i++)
					reelsLineManager.CoinsWin.Add (coinsWin [i]);
				for (int i = 0; i < line.Count; i++)
					reelsLineManager.WinLines.Add (line [i]);
				for (int i = 0; i < numberOfSymbol.Count; i++)
					reelsLineManager.NumberOfSymbol.Add (numberOfSymbol [i]);
			}

			OnReelSpinning (spinType);
		}

		/// <summary>
		/// Same updates as VerifyAndUpdateSpinResult without the status check and without starting
		/// the reel stop, for subclasses that drive the reels themselves.
		/// </summary>
		protected virtual void ProcessAndUpdateSpinResult(string inputSessionId, int _status, Type spinType)
		{
			Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.loginData.coinBalance = totalCoins;
			slotdata.freeSpinAdd = addFreeSpins;
			slotdata.totalWin = totalCoinsWin;

			SyncReSpinData (reSpin);

			if (reSpin > 0) {
				Debug.Log ("<color=orange><b> respin is ====>" + reSpin + "</b></color>");
			}

			slotdata.winLineCount = line.Count;
			slotdata.totalWinOfAKind = totalWinOfAKind;
			if (totalCoinsWin > 0) {
				for (int i = 0; i < coinsWin.Count; i++)
					reelsLineManager.CoinsWin.Add (coinsWin [i]);
				for (int i = 0; i < line.Count; i++)
					reelsLineManager.WinLines.Add (line [i]);
				for (int i = 0; i < numberOfSymbol.Count; i++)
					reelsLineManager.NumberOfSymbol.Add (numberOfSymbol [i]);
			}
		}

		protected virtual void SyncReSpinData(int respin) {
			reSpin = respin;
		}

		protected void ResetTotalWin() {
			SlotMachineEvent.DoResetDisplayEvent ();
		}

		/// <summary>
		/// Clears the win display, then waits frame by frame until inSpinning is cleared before
		/// updating the display and presenting the result.
		/// </summary>
		protected virtual IEnumerator OnReelStopped (Type spinType) {
			ResetTotalWin ();
			// Nothing in this method clears inSpinning, so presentation begins only after other
			// code does so.
			while (inSpinning) {
				yield return true;
			}

			DispatchUpdateDisplayEvent ();

			if (currentSlotMachine is SlotRoom203FruitCase) {
				PlaySpecialIconAnimation ();
			}
			// The handle is kept in coResultPresentation.
			coResultPresentation = StartCoroutine (ResultPresentation (spinType));
		}

		/// <summary>
		/// Shows wins, decides big win or multiplier, then either animates win lines one by one
		/// with a completion callback or calls that callback directly.
		/// </summary>
		protected virtual IEnumerator ResultPresentation(Type spinType)
		{
			currentSpinType = spinType;

			// Free spins start the subclass Wild301 animation and refresh the free-spin counters.
			if (spinType == Type.FreeSpin) {
				//Free spin - Wild301 start
				StartReelWild301Animation ();
				SlotMachineEvent.DoUpdateFreeSpinDisplay(slotdata);
			}

			// While any free spins are recorded, input is blocked during presentation.
			if (slotdata.freeSpinTotalCount > 0) {
				SlotMachineEvent.DoInputDisabled(true);
			}
				
			// Waits for the machine's win-line time, which depends on mode and multiplier, before
			// the big-win check.
			if (totalCoinsWin > 0) {
				Debug.Log ("<color=orange>there is a WinLine v(^_^) </color>");
					
				ShowAllWins();
				PlayWinlinesSFX();
				SlotMachineEvent.DoWinning(slotdata);

				// wait for the win lines to finish before showing the big win
				yield return new WaitForSeconds	(currentSlotMachine.WinlineWaitTime(currentMode, slotdata.multiplier));
			}

			// A big win shows its own screen and skips the multiplier step.
			if (IsBigWin (currentMode, totalCoinsWin)) {
				Debug.Log ("BIG WIN");
				inBigWin = true;
				SlotMachineEvent.DoBigWinEvent(true);
				currentSlotMachine.ShowBigWin ();
			} else if (testDebug_ == DEBUG.MULTIPLIER || (currentMode == SlotMachineCore.GameMode.FREE) && currentSlotMachine is SlotMachineEgghead) {
				RunMultiplier();
			}

			// Line-by-line win animation runs only for a plain spin with no respin and no auto
			// spin; every other case moves on at once.
			if (spinType == Type.Spin && reSpin <= 0 && IsAutoSpinAvailable() == false) {
				if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0) {
					//Enable Play's SPIN
					SM_PlayControllerManager.ShowSpinButton(0.3f);
				}
				//Invoke (call) this function when the last winning line animation is finished.
				PlayWinLineAnimation (OnFinishPlayWinLineAnimation);
			} else {
				// Respins, auto spins and free spins continue without the per-line animation.
				OnFinishPlayWinLineAnimation ();
			}
		}
		private void PlayWinlinesSFX() {
			if (audioMixerManager != null) {
			} else {
				currentAudioCore.WinLineSfx();
			}
		}

		/// <summary>
		/// Only acts when a handler is subscribed. With multiplier 3 and a win of 900, handlers get
		/// 300 and the callback restores 900 into slotdata.totalWin; inChecking stays set until
		/// then so the next move waits.
		/// </summary>
		protected void RunMultiplier() {
			if (OnMultiplierEvent != null)
			{
				totalCoinsWin /= slotdata.multiplier;
				inChecking = true;

				OnMultiplierEvent (slotdata.multiplier, totalCoinsWin, delegate {
					inChecking = false;
					totalCoinsWin *= slotdata.multiplier;
					slotdata.totalWin = totalCoinsWin;
				});
			}
		}

		protected virtual float ShowAllWins()
		{
			SlotMachineEvent.DoUpdateAllWinLine();
			return reelsLineManager.ShowAllWinLines(winningLineList);
		}

		/// <summary>
		/// On Egghead free mode the win is divided by the multiplier before comparing, so only the
		/// base win counts; the threshold is totalBet times BigWinRatio.
		/// </summary>
		public virtual bool IsBigWin(int currentMode, long currentCoinWin)
		{ 
			if (currentMode == SlotMachineCore.GameMode.FREE && currentSlotMachine is SlotMachineEgghead) {
				currentCoinWin = currentCoinWin / slotdata.multiplier;
			}
			return testDebug_ == DEBUG.BIG_WIN || currentCoinWin >= slotdata.totalBet * BigWinRatio();
		}

		/// <summary>
		/// Hides the Egghead multiplier after 2 seconds, refreshes the display and routes to the
		/// next-move check for the remembered spin type.
		/// </summary>
		protected virtual void OnFinishPlayWinLineAnimation()
		{
			if (currentSlotMachine is SlotMachineEgghead) {
				SM_PlayControllerManager.GetMultiplier ().ResetHide (2.0f);
			}
			DispatchUpdateDisplayEvent ();
			PreparedCheckMove (currentSpinType);
		}

		private void PlaySpecialIconAnimation() {
			reelsLineManager.AnimationSpecialIconsForAllReels();
		}

		/// <summary>
		/// A null callback means nothing happens; with free spins or a bonus amount present the
		/// callback runs at once without drawing lines.
		/// </summary>
		protected virtual void PlayWinLineAnimation (ReelsLineManager.CallbackFunction callbackFunction)
		{
			if (callbackFunction == null) {
				return;
			}
			if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0) {
				callbackFunction.Invoke ();
				return;
			} 

			//Draw per winline for spin callback
			reelsLineManager.ShowWinLinesWithAnimation (winningLineList, false, callbackFunction);
		}

		protected virtual void StopWinLineAnimation()
		{
			reelsLineManager.ResetLineChecking();
		}

		public void CalTotalBet() {
			//changing coins,lines and betvalue

			SlotMachineEvent.DoUpdateTotalBet(slotdata.totalBet);
			DispatchUpdateDisplayEvent ();
			if (SM_TopUIBarManager.Instance != null) {
				SM_TopUIBarManager.Instance.TopInfoIntegration ();
			}
		}

		/// <summary>
		/// Shows the respin banner for a delay taken from the Dragon machine's sound, 0 otherwise,
		/// hides it, then requests the respin.
		/// </summary>
		protected virtual IEnumerator RunBonusSpinAnimation()
		{
			float delay = 0.0f;
			if (respinObject != null) {
				if (currentSlotMachine is SlotMachineDragon) {
					delay = ((SlotMachineDragon)currentSlotMachine).PlayBonusSpinSfx ();
				}
				ShowBonusSpinAnimation (true);
			}

			yield return new WaitForSeconds (delay);

			ShowBonusSpinAnimation (false);

			// since the respin will occur automatically 
			StartCoroutine (GetSpinInfo (Type.Respin));
		}

		/// <summary>
		/// Subscribers to OnBonusSpin take over the show and hide; without them the banner plays a
		/// tk2dSpriteAnimator clip and its active state follows isAppearing.
		/// </summary>
		private void ShowBonusSpinAnimation(bool isAppearing)
		{
			if (isAppearing) {
				respinObject.SetActive(true);
			}
			if (OnBonusSpin != null) {
				OnBonusSpin.Invoke (respinObject, isAppearing);
			} else {
				if (isAppearing) {
					respinObject.GetComponent<tk2dSpriteAnimator> ().Play ("bonusSpinAnimation1");
				} else {
					respinObject.GetComponent<tk2dSpriteAnimator> ().Play("respinIdle");
				}
				respinObject.SetActive(isAppearing);
			}
		}

		/// <summary>
		/// Clears all per-round win data and the symbol grid buffer; masterSymbolsList is left
		/// alone and overwritten reel by reel.
		/// </summary>
		public virtual void ResetSpinStatus()
		{
			SlotMachineEvent.DoResetPayTable();
			coinsWin.Clear ();
			line.Clear ();
			numberOfSymbol.Clear ();
			TempSymbolsList.Clear ();
			StopWinLineAnimation ();

			reelsLineManager.ResetWinInfo ();
		}

		protected int StatusConnection()
		{
			return status;
		}
			
		/** Disable AutoSpin if any Stop Event (Delegated to other class to process auto spin count using amount) */
		protected void AutoSpinStopFunction()
		{
			// Zeroes the count and shows the auto-spin button again so the player can restart it.
			StopAutoSpin();
			SM_PlayControllerManager.ShowAutoSpinButton();
		}

		public void StopAutoSpin()
		{
			_autoSpinCount = 0;
		}
			
		#endregion

		#region FreeSpin

		public virtual GameObject FadeBackground () {
			return SM_FreeSpinManager.Instance.fadeBackground;
		}

		public virtual GameObject NormalBackground () {
			return SM_FreeSpinManager.Instance.playModeBackground;
		}

		public virtual GameObject FreeSpinBackground () {
			return SM_FreeSpinManager.Instance.freeSpinModeBackground;
		}

		public virtual GameObject ExtraFreeSpinContent () {
			return SM_FreeSpinManager.Instance.extraFreeSpinContent;
		}

		public virtual GameObject TextExtraFreeSpin () {
			return SM_FreeSpinManager.Instance.textExtraFreeSpin;
		}

		public virtual GameObject TitleFreeSpins () {
			return SM_FreeSpinManager.Instance.titleFreeSpins;
		}
			
		/// <summary>
		/// Carries the triggering round's win into totalCoinsWin, clears slotdata.totalWin and both
		/// flags so GetFreeSpinInfo is not blocked, then swaps to free-spin visuals.
		/// </summary>
		public virtual void EnterFreeSpinMode() {
			Debug.Log ("EnterFreeSpinMode");
			PlayEnterFreeSpinAudio ();
			StopWinLineAnimation ();

			totalCoinsWin = slotdata.totalWin;
			totalCoins = (long)Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.loginData.coinBalance;
			remainingFreeSpin = slotdata.FreeSpinRemains;
			slotdata.totalWin = 0; 
			inSpinning = false; 
			inChecking = false;

			ChangeIntoFreeSpin ();
				
			// Announces the switch from normal to free mode to listeners.
			SlotMachineEvent.DoUpdateGameMode (SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.FREE);
		}

		private void PlayEnterFreeSpinAudio(){
			if (audioMixerManager != null) {
				audioMixerManager.EnterFreeSpin();
			} else {
				currentAudioCore.EnterFreeSpin ();
			}
		}

		/// <summary>
		/// Backgrounds are swapped only when normal and free-spin use different objects, since one
		/// shared object would just be switched off.
		/// </summary>
		public virtual void ChangeIntoFreeSpin() {
			if (NormalBackground () != FreeSpinBackground ()) {
				Debug.Log ("Swapping Normal Spin to FreeSpin, due to different sceneries");
				EnableFreeSpinBG (true);
			}
			if (currentSlotMachine.freeSpinPlayController) {
				currentSlotMachine.freeSpinPlayController.ShowPanel (true);
			}
		}

		/// <summary>
		/// Undoes free-spin mode: audio, win lists, background, free-spin panel and totals are
		/// reset and input re-enabled before announcing the return to normal mode.
		/// </summary>
		public virtual void ExitFreeSpinMode() {
			Debug.Log("ExitFreeSpinMode");
			PlayEnterDefaultMode ();

			inChecking = false;

			ResetSpinStatus ();
			if (NormalBackground () != FreeSpinBackground ()) {
				Debug.Log ("Swapping FreeSpin to Normal Spin, due to different sceneries");
				EnableFreeSpinBG (false);
			}

			SM_FreeSpinControllerManager.Instance.ShowPanel (false);
			SM_FreeSpinControllerManager.Instance.FreeSpinButton (true);
			SM_FreeSpinControllerManager.Instance.ShowStopBtn (false);

			//Enable Play's SPIN
			SM_PlayControllerManager.ShowSpinButton(0.3f);

			SM_FreeSpinControllerManager.Instance.freeSpinsTotalCoinsWin = 0;
			slotdata.totalWin = 0;
			slotdata.freeSpinsTotalCoinsWin = 0;
			slotdata.freeSpinCurrentCount = 0;
			slotdata.freeSpinTotalCount = 0;

			SlotMachineEvent.DoInputDisabled(false);

			//Server A.1 Reset Text Value
			ResetDisplay(); 

			SlotMachineEvent.DoUpdateGameMode (SlotMachineCore.GameMode.FREE, SlotMachineCore.GameMode.NORMAL);
		}

		protected virtual void EnableFreeSpinBG(bool enable){
			NormalBackground().SetActive (!enable);
			FreeSpinBackground().SetActive (enable);
		}

		private void PlayEnterDefaultMode(){
			if (audioMixerManager != null) {
				audioMixerManager.EnterDefault();
			} else {
				currentAudioCore.EnterDefault ();
			}
		}

		/** called by SM_FreeSpinControllerManager */
		public virtual void StartFreeSpinInfo()
		{
			// The free-spin button is disabled before the request so it cannot be pressed twice.
			SM_FreeSpinControllerManager.Instance.FreeSpinButton (false);
			StartCoroutine (GetFreeSpinInfo (Type.FreeSpin));
		}

		protected virtual void CleanFreeSpinCoinWin() {
			SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin ();
		}

		/// <summary>
		/// Runs only in free-type modes and when no spin is active. inSpinning is set before
		/// waiting on inChecking, so a pending check finishes first while new spins stay locked
		/// out.
		/// </summary>
		public virtual IEnumerator GetFreeSpinInfo(Type spinType = Type.FreeSpin)
		{
			if (inSpinning || currentMode == SlotMachineCore.GameMode.BONUS || currentMode == SlotMachineCore.GameMode.NORMAL)
				yield break;

			SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn ();

			PlayRestoreBGM ();
			PlayStartSpinSFX ();

			CleanFreeSpinCoinWin();

			inSpinning = true;

			while (inChecking)
				yield return true;
			
			if (this.currentSlotMachine is SlotMachineEgghead) {
				GetMultiplierAccordingToMode (spinType).RollForMultiplier (3.0f, 8.0f);
			}
			ResetSpinStatus ();

			// Announces the count after this spin, one less than FreeSpinRemains.
			SlotMachineEvent.DoFreeSpinCountChanged (slotdata.FreeSpinRemains - 1);

			SM_PlayControllerManager.DisableSpinButton (); //Disable Play's UI Button

			StartReelAnimation (Type.FreeSpin);
			// Request parameters come from the overridable FreeSpinRequestData.
			slotFreeSpinConnector.SetParam(FreeSpinRequestData());

			yield return StartCoroutine (slotFreeSpinConnector.Connect ());
		}
            
		/// <summary>
		/// Free-spin requests carry session, client, protocol and slot id only; the server holds
		/// the bet.
		/// </summary>
		protected virtual SlotFreeSpinConnector.FreeSpinRequest FreeSpinRequestData() {
			return new SlotFreeSpinConnector.FreeSpinRequest () {
				ProtocolVersion = currentSlotMachine.protocolVersion,
				SessionId = sessionId,
				Client = (int) Shell.Data.Configuration.Instance.ClientPlatform,
				SlotId = int.Parse(GameId)
			};
		}

		private void PlayRestoreBGM(){
			if (audioMixerManager != null) {
			} else {
				currentAudioCore.RestoreBGMStateAccordingly();
			}
		}

		/** Verification its information respond to update */
		public virtual void ProcessServerFreeSpinData( string jsonData )
		{
			// Success path for free spins: same header parsing as spins, plus AddFreeSpins always
			// and remainingFreeSpin set by mode, then grid parsing and validation with
			// Type.FreeSpin.
			LogBeautifiedResultFor (jsonData);

			JSONNode dRawData = JSON.Parse (jsonData);
			status = dRawData ["Status"].AsInt;
			sessionId = (string) dRawData["SessionId"];
			totalCoins = (long)dRawData ["TotalCoins"].AsDouble;
			currentMode = dRawData["CurrentMode"].AsInt;
			slotdata.freeSpinCurrentCount = dRawData["CurrentFreeSpins"].AsInt;
			slotdata.freeSpinTotalCount = dRawData["TotalFreeSpins"].AsInt;
			slotdata.bonusAmount = dRawData["BonusAmount"].AsInt;
			totalCoinsWin = (long)dRawData ["TotalCoinsWin"].AsDouble;

			reSpin = dRawData ["ReSpin"].AsInt;
			slotdata.multiplier = dRawData ["Multiplier"].AsInt;

			//FreeSpin Data
			addFreeSpins = dRawData["AddFreeSpins"].AsInt;
			// ReSpin is read a second time with the same value.
			reSpin = dRawData ["ReSpin"].AsInt;

			if (slotdata.multiplier > 1) {
				float prevWin = totalCoinsWin;
				Debug.Log ("<color=red> Recalculated the totalCoinsWin from:" + prevWin + "->" + totalCoinsWin + " due to mulitplier: " + slotdata.multiplier + "</color>");
			}
			Debug.Log ("In FreeSpin Result: CURRENT MODE = " + currentMode);
			// Leaving free mode in this result sets remainingFreeSpin to 0, which ends the run in
			// ContinueNextFreeSpin.
			if (currentMode == SlotMachineCore.GameMode.FREE) {
				remainingFreeSpin = slotdata.FreeSpinRemains;
			} else {
				remainingFreeSpin = 0;
			}

			ProcessResult(jsonData);

			VerifyAndUpdateSpinResult(sessionId, status, Type.FreeSpin);
		}

		#region FreeSpin
		/******************************* FreeSpin *******************************/
		public virtual void PreparedCheckMove(Type currentSpinType = Type.Spin) {
			// Free spins use CheckFreeSpinNextMove and keep its handle; every other type uses
			// CheckNextMove.
			if (currentSpinType == Type.FreeSpin) {
				freeSpinNextMoveCoroutine = this.StartCoroutine (CheckFreeSpinNextMove ());
			} else {
				StartCoroutine (CheckNextMove ());
			}
		}

		/// <summary>
		/// Extra spins start the banner tween chain, which itself calls PrepareNextFreeSpin when
		/// done; otherwise the next free spin is prepared after a win or no-win pause.
		/// </summary>
		protected virtual IEnumerator CheckFreeSpinNextMove() {
			while (inChecking) {
				yield return true;
			}

			inChecking = true;
			if (addFreeSpins > 0) {
				//Free Spin Added Event (Show More Card Effect)
				if (GameId == "4") {
					// Slot id "4" also plays the puke animation, which ContinueNextFreeSpin stops
					// later.
					SM_PukeAnimationManager pukeManager = FindObjectOfType<SM_PukeAnimationManager>();
					StartCoroutine (pukeManager.PlayPukeAnimation ());
				}

				PlayExtraFreeSpinSFX ();
				inChecking = true;
				SM_TopUIBarManager.Instance.HideAllPopUp();

				if (TextExtraFreeSpin () != null) {
					TextExtraFreeSpin ().GetComponent<EasyFontTextMesh> ().Text = "+ " + addFreeSpins;
				}

				// The banner drops in and HideExtraFreeSpin runs when the tween completes, which
				// later triggers the next free spin.
				ShowExtraFreeSpin ();

				if (FadeBackground () != null) {
					LeanTween.alpha (FadeBackground (), 0.5f, 1f);
				}
			}
			else if (remainingFreeSpin >= 0) {
				// The pause uses NextFreeSpinWinDelay after a win and the machine's
				// resultWaitNormal timing otherwise.
				if (slotdata.totalWin > 0) {
					yield return new WaitForSeconds (NextFreeSpinWinDelay());
				} else {
					yield return new WaitForSeconds (currentSlotMachine.customOption.resultWaitNormal);
				}
				PrepareNextFreeSpin();
			} else {
				// A negative remainingFreeSpin skips the pause and prepares the next free spin at
				// once.
				PrepareNextFreeSpin();
			}

			// Cleared even though the banner tween may still be running; the tween chain does not
			// depend on this flag.
			inChecking = false;
		}

		protected virtual float NextFreeSpinWinDelay() {
			return currentSlotMachine.customOption.resultWaitWin;
		}

		protected virtual void PlayExtraFreeSpinSFX() {
			if (audioMixerManager != null) {
				audioMixerManager.PlaySfx(audioMixerManager.clip.retriggerSfx, null, false);
			} else {
				currentAudioCore.ExtraFreeSpinSfx();
			}
		}

		/// <summary>
		/// Tweens the extra-spin content to y 0 over 1 second with a bounce, then hides it.
		/// </summary>
		protected virtual void ShowExtraFreeSpin() {
			LeanTween.moveY(ExtraFreeSpinContent(), 0, 1f).setEase(LeanTweenType.easeInBounce).setOnComplete(HideExtraFreeSpin);
		}

		/// <summary>
		/// Holds the banner for 2+2 = 4 seconds, or 2+4 = 6 seconds for slot id "4", then moves it
		/// to y 3.5 and continues with PrepareNextFreeSpin; the fade background clears on the same
		/// delay.
		/// </summary>
		protected virtual void HideExtraFreeSpin() {
			//Start GetFreeSpinInfo at least after this time
			float BLINK_TIME = 2.0f;
			float baseDelayTime;
			if (GameId == "4") {
				baseDelayTime = BLINK_TIME + 4.0f; //Adding puke defined delayed time
			}
			else {
				baseDelayTime = BLINK_TIME + 2.0f;
			}

			LeanTween.moveY(ExtraFreeSpinContent(), 3.5f, 1f).setDelay(baseDelayTime).setEase(LeanTweenType.easeOutBounce).setOnComplete(PrepareNextFreeSpin);
			if (FadeBackground () != null) {
				LeanTween.alpha (FadeBackground (), 0f, 1f).setDelay(baseDelayTime);
			}
		}

		//============ Prepare Next FreeSpin and fix Timing ============
		protected virtual void PrepareNextFreeSpin() {
			// Unlocks spinning so the GetFreeSpinInfo started by ContinueNextFreeSpin passes its
			// guard.
			inSpinning = false;
			Debug.Log ("FreeSpinInfoIntergration");
			ContinueNextFreeSpin();
			// Fires after ContinueNextFreeSpin, with FreeSpinRemains minus one.
			SlotMachineEvent.DoFreeSpinCountChanged (slotdata.FreeSpinRemains - 1);
		}

		/// <summary>
		/// Free spins use the free-spin panel's multiplier, everything else the play panel's.
		/// </summary>
		protected Multiplier GetMultiplierAccordingToMode(Type spinType) {
			if (spinType == Type.FreeSpin) {
				return SM_FreeSpinControllerManager.GetMultiplier();
			} else {
				return SM_PlayControllerManager.GetMultiplier();
			}
		}

		/// <summary>
		/// While spins remain another free-spin request starts; at zero the free-spin flags flip to
		/// exit, the spin button returns and the free-spin popup is shown.
		/// </summary>
		public virtual void ContinueNextFreeSpin() {
			if (GameId == "4") {
				SM_PukeAnimationManager pukeAnimationManager = FindObjectOfType<SM_PukeAnimationManager>();
				pukeAnimationManager.StopPukeAnimation();
			}
			Debug.Log ("GameId: " + GameId);
			inChecking = false;
			// Any non-zero value continues, including negatives; GetFreeSpinInfo still refuses if
			// the mode is normal or bonus.
			if (remainingFreeSpin != 0) {
				StartCoroutine (GetFreeSpinInfo());
			}
			else if (remainingFreeSpin == 0) {
				inSpinning = false;
				enterFreeSpinMode = false;
				exitFreeSpinMode = true;
				remainingFreeSpin = 0;

				//Enable Play's SPIN
				SM_PlayControllerManager.ShowSpinButton(0.3f);

				StartCoroutine (PopUpManagerV1.GetInstance ().ShowFreeSpin ());
			}
		}
                
		#endregion

		#region

		/// <summary>
		/// Logs the grid row by row; reels are read by array position, not by their "Reel" field.
		/// </summary>
		protected void LogBeautifiedResultFor(string rawJsonData, string parentNodeName="SpinResult") {
			JSONNode dRawData = JSON.Parse (rawJsonData);

			int[,] reelIcons = new int[currentSlotMachine.Cols(), currentSlotMachine.Rows()];
			string log = "";
			for (int r = 0; r < currentSlotMachine.Rows(); r++) {
				for (int c = 0; c < currentSlotMachine.Cols(); c++) {
					reelIcons[c, r] = dRawData[parentNodeName][c]["Symbols"][r].AsInt;
					// Each symbol is zero-padded to six digits, so 3 prints as 000003.
					log += reelIcons [c, r].ToString ("000000");
					log += " | ";
				}
				log += "\n";
			}
			Debug.Log ("<color=lime><b>Beautified Reel Result</b></color>\n" + log);
		}
		#endregion
	

		#region Do server: PreFreeSpin

		/// <summary>
		/// Creates a new connector on every call, replacing the one made in Awake; OnRequestSuccess
		/// compares against the current connector's Id.
		/// </summary>
		public void DoPreFreeSpin(int freeType = 0) {
			SlotPreFreeSpinConnector.Request request = new SlotPreFreeSpinConnector.Request(currentSlotMachine.protocolVersion, sessionId, (int)Shell.Data.Configuration.Instance.ClientPlatform, GameId, freeType);
			slotPreFreeSpinConnector = new SlotPreFreeSpinConnector ();
			slotPreFreeSpinConnector.SetRequester(this);
			slotPreFreeSpinConnector.SetParam(request);
			StartCoroutine (slotPreFreeSpinConnector.Connect ());
		}

		/// <summary>
		/// Base handling only logs the response; subclasses override it.
		/// </summary>
		protected virtual void ProcessPreFreeSpinData( string response )
		{
			Debug.Log ("Received:" + response);
		}

		#endregion
		/* Init */
		public bool InitWithLoginData(string jsonData) {
		// Reads the status for the return value, while ProcessServerLoginData does the full
		// parsing and its own status check.
		JSONNode dRawData = JSON.Parse (jsonData);
		status = dRawData ["Status"].AsInt;
			this.ProcessServerLoginData (jsonData);
			return status == (int)Code.SUCCESS;
		}

		/// <summary>
		/// Applies login data: protocol version first, then on success the session, player info,
		/// balance, bet limits, free-spin counters and bet settings, and finally the ready and
		/// total-bet events.
		/// </summary>
		protected virtual void ProcessServerLoginData(string rawJsonData) {
			JSONNode dRawData 					= JSON.Parse (rawJsonData);

			// The protocol version is stored even when the status is a failure.
			currentSlotMachine.protocolVersion   		= (string)dRawData ["ProtocolVersion"];
			Debug.Log ("Set the protocol to: " + currentSlotMachine.protocolVersion);
			status       								= dRawData ["Status"].AsInt;

			if (status != (int)Code.SUCCESS) {
				Debug.Log ("<color=red>#Login Error!</color>: " + status);
				currentSlotMachine.GetErrorManager().ErrorCode (status);
				return;
			}

			//Login Data
			sessionId              						= (string)dRawData ["SessionId"];
			string username 							= (string)dRawData ["Username"];
			// The username is trimmed to 15 characters and only fills playerName when none is set
			// yet.
			username = TrimStringManager.TrimString(username, 15);
			int betValue           						= dRawData ["BetValue"].AsInt;
			int lineBet            						= dRawData ["LineBet"].AsInt;
			int totalLines         						= dRawData ["TotalLines"].AsInt;
			string currency 						= (string)dRawData ["Currency"];
			float exchangeRate 						= dRawData ["ExchangeRate"].AsFloat;

			// The respin count is updated only when the field exists in the response.
			if (dRawData ["ReSpin"] != null) {
				reSpin									= dRawData ["ReSpin"].AsInt;
				Debug.Log ("<color=orange>There is RESPIN =====>" + reSpin + "</color>"); //Respin from Server's captured
			}
			currentMode 								= dRawData ["CurrentMode"].AsInt;
			slotdata.bonusAmount						= dRawData["BonusAmount"].AsInt;
			//End Login Data

			if (Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.loginData.playerName == null)
				Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.loginData.playerName = username;
			// The server balance, exchange rate and currency replace the shared login values.
			Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.loginData.coinBalance = dRawData ["TotalCoins"].AsDouble;
			Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.loginData.coinRate = exchangeRate;
			Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance.loginData.currency = currency;

			//[START], To have Dynamic Slot BetValue and Line!
			JSONNode betValueLimitData;
			// Bet limits come from the "Mdata" node or the response root, chosen by the machine's
			// readMdataNode setting.
			if (currentSlotMachine.personalizeBetLimit.readMdataNode) {
				betValueLimitData = dRawData ["Mdata"];
			} else {
				betValueLimitData = dRawData;
			}
			currentSlotMachine.personalizeBetLimit.lineBets = CommonFunction.ReadStringArrayToInt ((string)betValueLimitData ["PLB"]);
			currentSlotMachine.personalizeBetLimit.betValues = CommonFunction.ReadStringArrayToInt ((string)betValueLimitData ["PBV"]);
			currentSlotMachine.personalizeBetLimit.systemLineBetMax = (int)betValueLimitData ["SLBMax"];
			currentSlotMachine.personalizeBetLimit.systemBetValueMax = (int)betValueLimitData ["SBVMax"];
			//[END] To have Dynamics Slot BetValue and Line

			//Adaptive to Login freespin
			slotdata.freeSpinTotalCount		= dRawData ["TotalFreeSpins"].AsInt;
			slotdata.freeSpinCurrentCount 	= dRawData ["CurrentFreeSpins"].AsInt; 

			//Make it Initial Data
			slotdata.betValue 				= betValue;
			slotdata.lineBet 				= lineBet;
			slotdata.totalLines				= totalLines;

			//Initialize the Connection
			SlotMachineEvent.DoReady(slotdata.CopyFromDataManager(Shell.Stucture.Singleton<Integrate.AdaptiveGameManager>.Instance));

			//Initialize the Connection 2
			SlotMachineEvent.DoUpdateTotalBet (slotdata.totalBet);

		}

		/// <summary>
		/// Routes a response to its handler by comparing connector ids; non-success statuses from
		/// spin or free spin go to the error manager, and 708 is also logged as an error.
		/// </summary>
		public void OnRequestSuccess(string response, string connectorId) {
			if (connectorId == slotSpinConnector.Id) {
				//Spin Service
				int status = JSON.Parse (response) ["Status"].AsInt;
				if (status == (int)Code.SUCCESS) {
					ProcessServerSpinData (response);
				} else if (status == 708) {//Maintenance
					Debug.LogError ("Error code: " + status);
					currentSlotMachine.GetErrorManager ().ErrorCode (status);
				} else {
					currentSlotMachine.GetErrorManager ().ErrorCode (status);
				}
			}
			else if (connectorId == slotFreeSpinConnector.Id) {
				//FreeSpin Service
				int status = JSON.Parse (response) ["Status"].AsInt;
				if (status == (int)Code.SUCCESS) {
					ProcessServerFreeSpinData (response);
				} else if (status == 708) {//Maintenance
					Debug.LogError ("Error code: " + status);
					currentSlotMachine.GetErrorManager ().ErrorCode (status);
				} else {
					currentSlotMachine.GetErrorManager ().ErrorCode (status);
				}
			}
			// Checked independently of the chain above, so a pre-free-spin response is handled
			// whatever the other matches were.
			if (connectorId == slotPreFreeSpinConnector.Id) {
				Debug.Log ("on success - prefreespinconnector, do something here");
				ProcessPreFreeSpinData (response);
			}
		}

		/// <summary>
		/// Any connector failure shows the message through the error manager regardless of code or
		/// connector.
		/// </summary>
		public void OnRequestFailed(int code, string message, String connectorId) {
			Debug.Log ("Connection Error: " + message);
			if (message != null) {
				// Breaks lines after sentence, colon and semicolon separators: "Timeout: host.
				// Retry" becomes "Timeout:\nhost.\nRetry".
				message = message.Replace (". ", ".\n").Replace (": ", ":\n").Replace ("; ", ";\n");
			}
			currentSlotMachine.GetErrorManager ().ShowWWWErrorMessage (message);
		}

		#endregion

		/// <summary>
		/// One grid cell; ProcessSpinResult fills only symbol, leaving hit at its default.
		/// </summary>
		[Serializable]
		public class SymbolData : ICloneable {
			public int hit;
			public int symbol;

			/// <summary>
			/// hit starts at -1 and symbol at 0.
			/// </summary>
			public SymbolData() {
				hit = -1;
				symbol = 0;
			}

			/// <summary>
			/// Returns a new instance with both fields copied.
			/// </summary>
			public object Clone() {
				return new SymbolData () { hit = hit, symbol = symbol };
			}
		}
	}
}
