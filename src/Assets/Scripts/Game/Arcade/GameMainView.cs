/*
 * Runs one animated monkey-climbing round and then shows its result. A caller supplies the round
 * through UpdateBetModel, SetPlayerBet and SetGameResult, then calls StartGame. StartGame labels
 * the result slots, plays the start sounds, and schedules the climb, the optional bonus event and
 * the camera zooms on timers. Each monkey climbs through a chain of LeanTween moves, timed by its
 * action pattern, while FixedUpdate keeps a top-three ranking by height and lights the arrow of
 * each slot whose pair is leading. When the second-place monkey finishes its last stage,
 * StopAllMonkey ends the race, EndGame lists the lit slots, and a coroutine hands control back to
 * the bet view.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;

namespace Fenrivia.Arcade
{
	public class GameMainView : MonoBehaviour
	{
		/// <summary>
		/// stageTime[s] is the number of seconds a monkey on this pattern takes to reach
		/// stageYNum[s], so it needs at least as many entries as stageYNum.
		/// </summary>
		[Serializable]
		public class MonkeySpeedPattern
		{
			public float[] stageTime;
		}

		/// <summary>
		/// actionPattern indexes monkeySpeedPattern, and SetMonkeyWinner gives 0 to the winner and
		/// 1 to the second winner. monkeyNum is the number compared with each result slot's
		/// firstNum and secondNum.
		/// </summary>
		[Serializable]
		public class Monkeys{
			public int actionPattern;
			public GameObject monkeyObj;
			public GameObject shadowObj;

			public int monkeyNum;
			public int climbState;
			public bool isWinner;
			public bool isSecondWinner;
			public bool isBonus;
		}

		/// <summary>
		/// The element used is picked by the round's bonus type minus one. delayTime is the number
		/// of whole seconds after StartGame before that bonus animation begins.
		/// </summary>
		[Serializable]
		public class BonusEvent{
			public int bonusType;
			public float bonusYTrigger;
			public int delayTime;
			public GameObject bonusObj;
		}

		/// <summary>
		/// firstNum and secondNum are the two monkey numbers of a slot, and multiplierNum is copied
		/// from the bet model. The arrow stays lit while that pair leads the race.
		/// </summary>
		[Serializable]
		public class ResultComponent{
			public GameObject background;
			public GameObject multiplier;
			public GameObject arrow;
			public int multiplierNum;
			public int firstNum;
			public int secondNum;
		}

		[Header("GameContentUI")]
		[SerializeField] GameObject uiObj;
		[SerializeField] GameObject gameObj;

		[Header("BetView Content")]
		[SerializeField] GameObject betObj;

		[Header("GameView")]
		[SerializeField] float[] stageYNum;
		[SerializeField] float monkeyStartDelay = 2.5f;
		public MonkeySpeedPattern[] monkeySpeedPattern;
		public Monkeys[] monkeys;
		[SerializeField] GameObject cameraObj;
		[SerializeField] float cameraZoomOutTime = 5f;
		[SerializeField] float cameraZoomOutValue = 1.2f;
		/// <summary>
		/// The camera pans to this local y over totalGameTime once the monkeys start.
		/// </summary>
		[SerializeField] float cameraFinalYPos;

		[Header("BonusEvent")]
		public BonusEvent[] bonusEvent;
		public GameObject monkeyBonusPanel, monkeyBonusPanel2, monkeyBonusCharacter, bonusCloud;
		public GameObject eagleCatchCharacter;
		bool isGameOver;

		[Header("Ranking")]
		[SerializeField] List<Monkeys> ranking = new List<Monkeys>();
		[SerializeField] float totalGameTime = 20f;
		/// <summary>
		/// Number of seconds of fast side-bet cycling; the slower cycling that follows lasts one
		/// second less. With the default of 3, that is 3 s at 0.1 s per step, then 2 s at 0.5 s per
		/// step.
		/// </summary>
		public float delaySideBetTimeRound1 = 3f;

		[Header("SideBet")]
		public GameObject sideBetObj;
		public Sprite[] sideBetSprite;
		public int sideBetCount;
		public int sideBetResult = 1;

		[Header("Result")]
		public GameObject[] resultObj;
		/// <summary>
		/// bonusNum is the 1-based index of the monkey hit by the bonus event, with 0 meaning none.
		/// specialWin is a 1-based index into sideBetSprite and specialWinVoiceClip.
		/// </summary>
		int bonusNum = 1, specialWin = 1;
		/// <summary>
		/// A value of 1 runs the monkey bonus, 2 runs the eagle bonus, and any other value runs no
		/// bonus event.
		/// </summary>
		int bonusEventType;
		/// <summary>
		/// Set once the monkey bonus has lifted its monkey; from then on, AdjustArrow accepts any
		/// two of the top three.
		/// </summary>
		bool isCheckBonus;
		public ResultComponent[] resultComponent;
		public Sprite[] playerSelectImage;
		[SerializeField] GameObject startObj;

		ArcadeBetModel betModel = new ArcadeBetModel();

		[Header("Loading Obj")]
		public GameObject loadingObj;

		#region monobehaviour

		/// <summary>
		/// The ranking starts in the inspector order of monkeys, and FixedUpdate sorts it by height
		/// from there.
		/// </summary>
		void Start(){
			for (int i = 0; i < monkeys.Length; i++) {
				ranking.Add (monkeys [i]);
			}
		}
		#endregion

		#region gameplay
		void OnEnable(){
		}

		void OnDisable(){
		}

		/// <summary>
		/// Advances the side-bet sprite by one and wraps past the last one; with four sprites the
		/// order is 0,1,2,3,0. InvokeRepeating calls this method by name, so renaming it breaks
		/// that call.
		/// </summary>
		void LoopTheSideBet(){
			sideBetCount++;

			if (sideBetCount > sideBetSprite.Length - 1) {
				sideBetCount = 0;
			}

			sideBetObj.GetComponent<Image> ().sprite = sideBetSprite [sideBetCount];
		}

		/// <summary>
		/// Same step as LoopTheSideBet but plays a sound on each tick; it is used for the slower
		/// second phase and is also invoked by name.
		/// </summary>
		void LoopTheSideBet2(){
			ArcadeSoundManager.instance.PlayCustomSoundEffect (ArcadeSoundManager.instance.specialLoopClip);

			sideBetCount++;

			if (sideBetCount > sideBetSprite.Length - 1) {
				sideBetCount = 0;
			}

			sideBetObj.GetComponent<Image> ().sprite = sideBetSprite [sideBetCount];
		}

		/// <summary>
		/// Keeps the caller's object. StartGame reads its multiplier array, one entry per result
		/// slot.
		/// </summary>
		public void UpdateBetModel(ArcadeBetModel data){
			betModel = new ArcadeBetModel ();
			betModel = data;
		}

		/// <summary>
		/// Must run before StartGame, which reads the patterns and the bonus type set here. The
		/// winners are 1-based monkey positions, and bonus arguments of 0 mean no bonus event.
		/// </summary>
		public void SetGameResult(int _winner1, int _winner2, int _specialWin, int _bonusNum = 0, int _bonusType = 0){
			specialWin = _specialWin;
			SetMonkeyWinner (_winner1, _winner2);
			bonusNum = _bonusNum;
			bonusEventType = _bonusType;
		}

		/// <summary>
		/// The first winner gets pattern 0, the second gets pattern 1, and every other monkey takes
		/// the next of patterns 2 to 5 in shuffled order. For example, with six monkeys and winners
		/// 3 and 1, monkey 3 gets 0, monkey 1 gets 1, and monkeys 2, 4, 5 and 6 take the four
		/// shuffled values. Only four spare patterns exist, so at most four non-winning monkeys can
		/// be assigned.
		/// </summary>
		public void SetMonkeyWinner(int _winner1, int _winner2){
			int[] number = new int[]{ 2, 3, 4, 5 };
			List<int> newNumber = new List<int>();;
			newNumber = Randomize (number);

			int patternIndex = 0;
			for (int i = 0; i < monkeys.Length; i++) {
				if (i+1 == _winner1) {
					monkeys [i].actionPattern = 0;
				}else if (i+1 == _winner2) {
					monkeys [i].actionPattern = 1;
				} else {
					monkeys [i].actionPattern = newNumber[patternIndex];
					patternIndex++;
				}
			}
		}

		/// <summary>
		/// Draws values from random positions without replacement, so the result holds the same
		/// values in a random order.
		/// </summary>
		public List<int> Randomize(int[] numbers){
			List<int> newNumbers = new List<int>();

			// copy all values over
			List<int> values = new List<int>(numbers);

			// get a random number generator
			System.Random rng = new System.Random();

			// until all values are transferred to the new array
			while (values.Count > 0)
			{
				// pick the next random number
				int r = rng.Next(values.Count);
				// add it to the new array and remove it from this array
				newNumbers.Add(values[r]);
				values.RemoveAt(r);
			}

			return newNumbers;
		}

		/// <summary>
		/// Reset must restore the camera first. The slot labels read betModel and playerBet, so
		/// both must already be set. With the default timings, the monkeys start at 2.5 s, the
		/// camera zooms out at 5 s and zooms back in at 13 s.
		/// </summary>
		public void StartGame(){
			ArcadeSoundManager.instance.SwitchBGM (1);
			ArcadeSoundManager.instance.EnableBGM (true, true);
			Reset ();

			startObj.SetActive (true);
			gameObj.SetActive (true);
			ArcadeSoundManager.instance.PlayCustomSoundEffect (ArcadeSoundManager.instance.readyClip);
			StartCoroutine (DelayTime (1.5f, () => {
				ArcadeSoundManager.instance.PlayCustomSoundEffect (ArcadeSoundManager.instance.goClip);
			}));

			for (int i = 0; i < resultComponent.Length; i++) {
				resultComponent [i].multiplier.GetComponent<Text> ().text = "x" + betModel.multiplier [i].ToString ();
				resultComponent [i].multiplierNum = betModel.multiplier [i];

				// Slots with a positive bet get the selected background, playerSelectImage[1].
				if (playerBet [i] > 0) {
					resultComponent [i].background.GetComponent<Image> ().sprite = playerSelectImage [1];
				} else {
					resultComponent [i].background.GetComponent<Image> ().sprite = playerSelectImage [0];
				}
			}
			uiObj.SetActive (true);
			isGameOver = false;
			isCheckBonus = false;
			// Puts the cloud back at its start position, because the monkey bonus moves it onto a
			// monkey.
			bonusCloud.transform.localPosition = new Vector3 (-0.02f, -0.03f, -10);

			StartCoroutine (DelayTime (monkeyStartDelay, () => {
				StartMonkeyAction(bonusEventType);
				loadingObj.SetActive (false);
			}));

			// The bonus event runs alongside the climb, and its own sequence pauses every tween
			// for a while.
			if(bonusEventType == 1){
				StartCoroutine(DelayTime(bonusEvent[bonusEventType-1].delayTime, () =>{
					StartMonkeyBonusAnimation();
				}));
			} else if (bonusEventType == 2){
				StartCoroutine(DelayTime(bonusEvent[bonusEventType-1].delayTime, () =>{
					StartEagleBonusAnimation();
				}));
			}
				
			// Hides every arrow so none stays lit from the previous round; AdjustArrow relights
			// them as the ranking changes.
			ResetComponent();
			// At cameraZoomOutTime, the start banner hides and the orthographic size grows from 1
			// to cameraZoomOutValue over one second, widening the view.
			LeanTween.delayedCall (cameraObj, cameraZoomOutTime, () => {
				startObj.SetActive (false);
				LeanTween.value(cameraObj, 1.0f, cameraZoomOutValue, 1.0f).setOnUpdate((float f) => {
					cameraObj.GetComponent<Camera>().orthographicSize = f;
				});
			});

			// Eight seconds after the zoom-out starts, the size returns to 1 over half a second.
			LeanTween.delayedCall (cameraObj, cameraZoomOutTime + 8f, () => {
				LeanTween.value(cameraObj, cameraZoomOutValue, 1.0f, 0.5f).setOnUpdate((float f) => {
					cameraObj.GetComponent<Camera>().orthographicSize = f;
				});
			});
		}

		/// <summary>
		/// Calls onComplete once after the given number of seconds. This is a coroutine on this
		/// component, so it stops if the component's object is deactivated.
		/// </summary>
		IEnumerator DelayTime(float time, Action onComplete){
			yield return new WaitForSeconds (time);
			onComplete ();
		}

		/// <summary>
		/// Fills result panels in order, one for each slot whose arrow is lit at this moment, so
		/// resultObj needs as many entries as there are lit slots. Children 1, 2 and 3 of each
		/// panel receive the multiplier and the two monkey numbers.
		/// </summary>
		public void EndGame(){
			ArcadeSoundManager.instance.EnableBGM (false, true);
			ArcadeSoundManager.instance.PlayCustomSoundEffect (ArcadeSoundManager.instance.winClip);

			int resultIndex = 0;
			for (int i = 0; i < resultComponent.Length; i++) {
				if (resultComponent[i].arrow != null && resultComponent[i].arrow.activeInHierarchy) {

					resultObj [resultIndex].SetActive (true);
					resultObj [resultIndex].transform.GetChild (1).GetComponent<TextMeshProUGUI>().text = "x" + resultComponent [i].multiplierNum.ToString ();
					resultObj [resultIndex].transform.GetChild (2).GetComponent<TextMeshProUGUI>().text = resultComponent [i].firstNum.ToString ();
					resultObj [resultIndex].transform.GetChild (3).GetComponent<TextMeshProUGUI>().text = resultComponent [i].secondNum.ToString ();
					resultIndex++;
				}
			}

			StartCoroutine (EndGameIE ());
		}

		/// <summary>
		/// Waits 5 s on the results and shows the loading screen. After another 1.3 s it hands over
		/// to the bet view and puts every monkey back at height 0 with its shadow.
		/// </summary>
		IEnumerator EndGameIE(){
			yield return new WaitForSeconds (5f);
			loadingObj.SetActive (true);
			yield return new WaitForSeconds (1.3f);
			uiObj.SetActive (false);
			betObj.SetActive (true);
			betObj.GetComponent<BetMainView> ().OnDisplayResult ();
			cameraObj.transform.localPosition = new Vector3 (0, 0, -100);

			for (int i = 0; i < monkeys.Length; i++) {
				monkeys [i].monkeyObj.transform.localPosition = new Vector3 (monkeys [i].monkeyObj.transform.localPosition.x, 0, monkeys [i].monkeyObj.transform.localPosition.z);
				monkeys [i].shadowObj.SetActive (true);
			}
			gameObj.SetActive (false);

		}

		public void Reset(){
			cameraObj.transform.localPosition = new Vector3 (0, 0, -100);
			cameraObj.GetComponent<Camera>().orthographicSize = 1f;
			for (int i = 0; i < resultObj.Length; i++) {
				resultObj [i].SetActive (false);
			}
		}

		void ResetComponent(){
			for (int i = 0; i < resultComponent.Length; i++) {
				if (resultComponent [i].arrow != null) {
					resultComponent [i].arrow.SetActive (false);
				}
			}
		}

		/// <summary>
		/// Recomputes every slot's arrow from the current ranking. Normally a slot lights when both
		/// leaders are in its pair: with firstNum 2 and secondNum 5, leaders 5 then 2 light it, but
		/// leaders 5 then 3 do not. After the monkey bonus, any two of the top three in the pair
		/// light the slot.
		/// </summary>
		void AdjustArrow(){
			for (int i = 0; i < resultComponent.Length; i++) {
				if (bonusNum > 0 && isCheckBonus) {
					bool isActive = false;
					if(CheckIsValidWin(ranking [1].monkeyNum, resultComponent [i].firstNum, resultComponent [i].secondNum) && CheckIsValidWin(ranking [0].monkeyNum, resultComponent [i].firstNum, resultComponent [i].secondNum)){
						//1st + 2nd
						isActive = true;
					}
					if(CheckIsValidWin(ranking [2].monkeyNum, resultComponent [i].firstNum, resultComponent [i].secondNum) && CheckIsValidWin(ranking [0].monkeyNum, resultComponent [i].firstNum, resultComponent [i].secondNum)){
						//1st + 3rd
						isActive = true;
					}
					if(CheckIsValidWin(ranking [1].monkeyNum, resultComponent [i].firstNum, resultComponent [i].secondNum) && CheckIsValidWin(ranking [2].monkeyNum, resultComponent [i].firstNum, resultComponent [i].secondNum)){
						//2nd + 3rd
						isActive = true;
					}
					if (resultComponent [i].arrow != null) {
						resultComponent [i].arrow.SetActive (isActive);
					}
				} else {
					if (CheckIsValidWin (ranking [0].monkeyNum, resultComponent [i].firstNum, resultComponent [i].secondNum) && CheckIsValidWin (ranking [1].monkeyNum, resultComponent [i].firstNum, resultComponent [i].secondNum)) {
						if (resultComponent [i].arrow != null) {
							resultComponent [i].arrow.SetActive (true);
						}
					} else {
						if (resultComponent [i].arrow != null) {
							resultComponent [i].arrow.SetActive (false);
						}

					}
				}
			}
		}

		/// <summary>
		/// True when result equals either number of the pair.
		/// </summary>
		bool CheckIsValidWin(int result, int firstNum, int secondNum){
			if(result == firstNum || result == secondNum){
				return true;
			}
			return false;
		}

		/// <summary>
		/// On each physics step, every entry from index 1 is compared against positions 0, 1 and 2
		/// in that order and swapped into the first one it is higher than, and arrows are
		/// recomputed after each swap. Each entry moves at most once per step, so the order can
		/// take several steps to settle.
		/// </summary>
		void FixedUpdate(){
			if (!isGameOver) {
				for (int i = 1; i < ranking.Count; i++) {
					if (ranking [i].monkeyObj.transform.localPosition.y > ranking [0].monkeyObj.transform.localPosition.y) {
						SwapList (i, 0);
						AdjustArrow ();
					} else if (ranking [i].monkeyObj.transform.localPosition.y > ranking [1].monkeyObj.transform.localPosition.y) {
						SwapList (i, 1);
						AdjustArrow ();
					} else if (ranking [i].monkeyObj.transform.localPosition.y > ranking [2].monkeyObj.transform.localPosition.y) {
						SwapList (i, 2);
						AdjustArrow ();
					}
				}
			}
		}

		void SwapList(int newNum, int oldNum){
			Monkeys oldNumber = ranking [oldNum];
			ranking [oldNum] = ranking [newNum];
			ranking [newNum] = oldNumber;
		}

		/// <summary>
		/// Sets the winner flags from the patterns, starts each monkey's climb chain at its current
		/// climbState, and hides its shadow. The side-bet sprite cycles fast, then slow, then
		/// settles on sideBetSprite[specialWin - 1] with its sounds.
		/// </summary>
		public void StartMonkeyAction(int _bonusEvent){
			for (int i = 0; i < monkeys.Length; i++) {
				if(monkeys[i].actionPattern == 0){
					monkeys[i].isWinner = true;
					monkeys[i].isSecondWinner = false;
				} else if(monkeys[i].actionPattern == 1){
					monkeys[i].isWinner = false;
					monkeys[i].isSecondWinner = true;
				}else{
					monkeys [i].isWinner = false;
					monkeys [i].isSecondWinner = false;
				}

				SetMonkeyAction(i, monkeys[i].monkeyObj, monkeys[i].climbState, monkeys[i].actionPattern);
				monkeys [i].shadowObj.SetActive (false);
			}

			InvokeRepeating ("LoopTheSideBet", 0.1f, 0.1f);
			StartCoroutine (DelayTime (delaySideBetTimeRound1, () => {
				CancelInvoke("LoopTheSideBet");
				InvokeRepeating ("LoopTheSideBet2", 0.5f, 0.5f);
				StartCoroutine(DelayTime(delaySideBetTimeRound1-1f, ()=>{
					CancelInvoke("LoopTheSideBet2");
						sideBetObj.GetComponent<Image>().sprite = sideBetSprite[specialWin - 1];
					ArcadeSoundManager.instance.PlayCustomSoundEffect (ArcadeSoundManager.instance.specialWinClip);
					ArcadeSoundManager.instance.PlayCustomSoundEffect (ArcadeSoundManager.instance.specialWinVoiceClip [specialWin - 1]);
				}));
			}));

			LeanTween.moveLocalY (cameraObj, cameraFinalYPos, totalGameTime);
		}

		/// <summary>
		/// Tweens the monkey to stageYNum[climbState] in its pattern's time for that stage, and on
		/// completion recurses to the next stage. After the last stage, a winner plays Win, and the
		/// second winner's arrival ends the race through StopAllMonkey. Cancelling a monkey's
		/// tweens breaks this chain, so that monkey never reaches the end step.
		/// </summary>
		public void SetMonkeyAction(int _num, GameObject monkeyObj, int climbState, int actionPattern){
			GameObject _monkey = monkeyObj;
			int _climbState = climbState;
			int _actionPattern = actionPattern;

			LeanTween.moveLocalY (_monkey, stageYNum [_climbState], monkeySpeedPattern[_actionPattern].stageTime [_climbState]).setOnComplete (() => {
				_climbState++;
				if (_climbState < stageYNum.Length) {
					SetMonkeyAction (_num, _monkey, _climbState, _actionPattern);
				} else {
					if(monkeys[_num].isSecondWinner || monkeys[_num].isWinner){
						_monkey.GetComponent<Animator>().Play("Win");
						if(monkeys[_num].isSecondWinner){
							StopAllMonkey();
						}
					}
				}
			});
		}

		/// <summary>
		/// Pauses every LeanTween tween, including the camera moves, not just the monkeys.
		/// </summary>
		public void PauseAllTween(){
			LeanTween.pauseAll ();
		}

		public void ResumeAllTween(){
			LeanTween.resumeAll ();
		}

		/// <summary>
		/// Cancels every tween on the monkey at this 0-based index, which ends its climb chain.
		/// </summary>
		public void StopSelectedMonkey(int _num){
			LeanTween.cancel (monkeys [_num].monkeyObj);
		}

		/// <summary>
		/// isGameOver is set first so that FixedUpdate stops reordering and the arrows EndGame
		/// reads stay fixed. Every monkey other than the two winners has its tweens cancelled; each
		/// of them plays Lose, except the bonus monkey, which keeps its current animation.
		/// </summary>
		public void StopAllMonkey(){
			isGameOver = true;
			EndGame ();
			for (int i = 0; i < monkeys.Length; i++) {
				if (!monkeys [i].isSecondWinner && !monkeys [i].isWinner) {
					if (bonusNum > 0) {
						if (i != bonusNum - 1) {
							monkeys [i].monkeyObj.GetComponent<Animator> ().Play ("Lose");
						}
					} else {
						monkeys [i].monkeyObj.GetComponent<Animator> ().Play ("Lose");
					}
					LeanTween.cancel (monkeys [i].monkeyObj);
				}
			}
		}

		#region monkey Bonus Animation
		private void StartMonkeyBonusAnimation(){
			bonusEvent [bonusEventType - 1].bonusObj.SetActive (true);
			StartCoroutine (MonkeyBonusAnimation ());
		}

		/// <summary>
		/// One second in, all tweens pause and every monkey plays Win. After 2.3 s more, the panel
		/// grows in and counts 2,3,4,5,6,1 and onward fourteen times at 0.2 s per step before
		/// showing bonusNum. The cloud then flies to monkey bonusNum.
		/// </summary>
		IEnumerator MonkeyBonusAnimation(){
			yield return new WaitForSeconds (1.0f);
			PauseAllTween ();
			for (int i = 0; i < monkeys.Length; i++) {
				monkeys [i].monkeyObj.GetComponent<Animator> ().Play ("Win");
			}
			yield return new WaitForSeconds (2.3f);
			monkeyBonusCharacter.GetComponent<Animator> ().Play ("Hit");
			monkeyBonusPanel.SetActive (true);
			monkeyBonusPanel.transform.localScale = Vector3.zero;
			LeanTween.scale(monkeyBonusPanel, Vector3.one, 1f);
			yield return new WaitForSeconds (1f);
			int number = 1;
			for (int i = 1; i < 15; i++) {
				number++;
				if (number > 6) {
					number = 1;
				}
				monkeyBonusPanel.GetComponentInChildren<TextMeshProUGUI> ().text = number.ToString ();
				yield return new WaitForSeconds (0.2f);
			}
			monkeyBonusPanel.GetComponentInChildren<TextMeshProUGUI> ().text = bonusNum.ToString();
			LeanTween.scale (monkeyBonusPanel.GetComponentInChildren<TextMeshProUGUI> ().gameObject, new Vector2 (1.3f, 1.3f), 1f).setLoopCount (1);
			yield return new WaitForSeconds (1f);
			monkeyBonusPanel.GetComponentInChildren<TextMeshProUGUI> ().transform.localScale = Vector2.one;
			bonusEvent [bonusEventType - 1].bonusObj.GetComponent<Animator> ().Play ("End");
			monkeyBonusCharacter.GetComponent<Animator> ().Play ("FlyAway");
			LeanTween.move(bonusCloud, monkeys[bonusNum-1].monkeyObj.transform, 1f);
			yield return new WaitForSeconds (1f);

			LeanTween.cancel (monkeys [bonusNum - 1].monkeyObj);
			// The bonus monkey's climb is replaced by a 5 s move to 0.01 above the top stage. This
			// puts it higher than any monkey that stops at the top, so the ranking places it
			// first.
			LeanTween.moveLocalY (monkeys [bonusNum - 1].monkeyObj, stageYNum[stageYNum.Length-1] + 0.01f, 5f);
			LeanTween.moveLocalY(bonusCloud, stageYNum[stageYNum.Length-1] + 0.01f, 5f);
			monkeys [bonusNum - 1].monkeyObj.GetComponent<Animator> ().Play ("Wave");

			// From here on, AdjustArrow treats any two of the top three as leading.
			isCheckBonus = true;
			yield return new WaitForSeconds (1f);
			monkeyBonusPanel.SetActive (false);
			bonusEvent [bonusEventType - 1].bonusObj.SetActive (false);
			// The bonus monkey's paused climb was cancelled, so only its new moves continue; the
			// other monkeys go back to Climb.
			ResumeAllTween ();
			for (int i = 0; i < monkeys.Length; i++) {
				if (i != bonusNum - 1) {
					monkeys [i].monkeyObj.GetComponent<Animator> ().Play ("Climb");
				}
			}
		}
		#endregion

		#region Eagle Catch Animation
		private void StartEagleBonusAnimation(){
			bonusEvent [bonusEventType - 1].bonusObj.SetActive (true);
			StartCoroutine (EagleBonusAnimation ());
		}

		/// <summary>
		/// One second in, all tweens pause and every monkey plays Win. After 3.5 s more, the eagle
		/// flies to monkey bonusNum and cancels its climb, and then both drop: the eagle to local y
		/// -1000 and the monkey back to 0. The eagle is then returned to the position saved at the
		/// start.
		/// </summary>
		IEnumerator EagleBonusAnimation(){
			Vector3 ori_Pos = eagleCatchCharacter.transform.localPosition;
			yield return new WaitForSeconds (1.0f);
			PauseAllTween ();
			for (int i = 0; i < monkeys.Length; i++) {
				monkeys [i].monkeyObj.GetComponent<Animator> ().Play ("Win");
			}
			yield return new WaitForSeconds (3.5f);
			eagleCatchCharacter.GetComponent<Animator> ().Play ("Hit");
			// This move targets a world position 0.1 left of and 0.5 above the monkey, at z -2.
			LeanTween.move (eagleCatchCharacter, new Vector3(monkeys [bonusNum - 1].monkeyObj.transform.position.x - 0.1f, monkeys [bonusNum - 1].monkeyObj.transform.position.y + 0.5f, -2), 1.0f);
			LeanTween.cancel (monkeys [bonusNum - 1].monkeyObj);
			yield return new WaitForSeconds (1f);
			LeanTween.moveLocalY (eagleCatchCharacter, -1000f, 0.5f);
			LeanTween.moveLocalY (monkeys [bonusNum - 1].monkeyObj, 0f, 1.0f);
			yield return new WaitForSeconds (1.0f);
			eagleCatchCharacter.transform.localPosition = ori_Pos;
			bonusEvent [bonusEventType - 1].bonusObj.SetActive (false);
			ResumeAllTween ();
			for (int i = 0; i < monkeys.Length; i++) {
				if (i != bonusNum - 1) {
					monkeys [i].monkeyObj.GetComponent<Animator> ().Play ("Climb");
				}
			}
		}
		#endregion

		[Header("Game Bet")]
		public int[] playerBet;
		/// <summary>
		/// Keeps the caller's array. StartGame reads one entry per result slot, so it needs at
		/// least resultComponent.Length entries.
		/// </summary>
		public void SetPlayerBet(int[] _playerbet){
			playerBet = new int[_playerbet.Length];
			playerBet = _playerbet;
		}
		#endregion
	}
}
