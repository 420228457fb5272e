/*
 * Gathers the reel symbol positions reported by a set of scatter presenters and turns each one
 * into a coin that flies from its symbol to one of several destination transforms. Between
 * destination groups it inserts reel-unlock pauses. Token totals read from the game's custom data
 * decide which destination each coin uses and how many unlock pauses are added. The expected order
 * of calls is PostLoginSetup once, then for each result CaptureResultToken, then presenter reports
 * and the presentation trigger, then PostResultReset. The steps run one after another as Unity
 * coroutines, and a presenter's skip callback shortens the waits in every step after it.
 */
namespace ValbeTia.SlotMachine.UnityUI.Room7600{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using System;
	using ValbeTia.SlotMachine.UnityUI.Reel;
	using ValbeTia.SlotMachine.UnityUI.Utils;

	public class Room7600ScatterPresenterManager : MonoBehaviour {
		
		#region variables
		[SerializeField]
		private SlotMachineController smc;
		[SerializeField]
		private Room7600LockReelController lockReelController;
		[SerializeField]
		private Room7600LayoutSwitcher layoutSwitch;

		[SerializeField]
		private Room7600ScatterPresenterV2[] presenters;

		/// <summary>
		/// resultToken is the latest total, and previousToken is the total before the current
		/// result, so their difference is the tokens earned by this result.
		/// </summary>
		private int resultToken;
		private int previousToken;

		/// <summary>
		/// Maps a presenter index to the symbol cells it reported. Only the first report per index
		/// in a result is kept.
		/// </summary>
		private Dictionary<int, List<Vector2Int>> presenterInvolvedSymbolsIndexDictionary = new Dictionary<int, List<Vector2Int>>();

		[SerializeField]
		private GameObject coinOjbectPrefab;

		[SerializeField]
		private Transform[] coinFlyDestinations;

		[SerializeField]
		private float normalCoinFlyDuration = 1;
		[SerializeField]
		private float skipCoinFlyDuration = .5f;

		private bool doingPresentation;
		private bool skipFlag;

		/// <summary>
		/// Flights of the current CoinFly step raise this counter as they finish. The step ends
		/// once it reaches targetCoinFlyCompleteCount.
		/// </summary>
		private int coinFlyCompleteCountTracker;
		private int targetCoinFlyCompleteCount;

		public class PresentData{
			public PresentationType presentType;
			/// <summary>
			/// For CoinFly this holds a List&lt;CoinPresentData&gt;, and for ReelUnlock it holds a
			/// boxed int destination index; PreformSubPresentation casts it back to the same type.
			/// </summary>
			public System.Object parameters;
			public PresentData(PresentationType _presentType, System.Object _parameters){
				this.presentType = _presentType;
				this.parameters = _parameters;
			}
		}

		public class CoinPresentData{
			public Vector2Int targetSymbolIndex;
			public int presenterIndex;
			/// <summary>
			/// Filled in later by SetupCoinPresentDataTarget, not by the constructor.
			/// </summary>
			public int desinationIndex;
			public CoinPresentData(Vector2Int targetSymbolIndex, int presenterIndex){
				this.targetSymbolIndex = targetSymbolIndex;
				this.presenterIndex = presenterIndex;
			}
		}

		public enum PresentationType{
			CoinFly,
			ReelUnlock
		}

		#endregion

		private void Awake(){
			SetupPresenters();
		}

		public void PostLoginSetup(){
			// When customData is null, resultToken keeps its current value. The baseline is then
			// aligned so that nothing counts as earned.
			if(smc.SlotDataHandler.GetGameData.customData != null){
                resultToken = int.Parse(smc.SlotDataHandler.GetGameData.customData["TotalTokenCount"]);
			}
			this.previousToken = this.resultToken;
		}

		public void CaptureResultToken(){
			if(smc.SlotDataHandler.GetGameData.customData != null)
            {
                resultToken = int.Parse(smc.SlotDataHandler.GetGameData.customData["TotalTokenCount"]);
			}
		}
			
		/// <summary>
		/// Moves the baseline forward to the captured total and clears the reports, so the next
		/// result starts with no earned tokens and no presenters.
		/// </summary>
		public void PostResultReset(){
			previousToken = resultToken;
			doingPresentation = false;
			presenterInvolvedSymbolsIndexDictionary.Clear();

			skipFlag = false;
		}

		private void SetupPresenters(){
			for(int i = 0; i < presenters.Length; i++){
				// Copying i gives each lambda its own index instead of sharing the loop variable.
				int indexHolder = i;
				presenters[i].SetupPresent(() =>{
					OnPresenterSkip();
				},(parameters) =>{
					OnPresenterHasValidResult(indexHolder, parameters);
				},() =>{
					OnPresenterDoPresentation();
				});
			}
		}

		private void OnPresenterDoPresentation(){
			DoPresentation();
		}

		private void OnPresenterSkip(){
			skipFlag = true;
		}
	
		private void OnPresenterHasValidResult(int index, List<Vector2Int> involvedSymbolIndex){
			if(presenterInvolvedSymbolsIndexDictionary.ContainsKey(index)){
				return;
			}
			presenterInvolvedSymbolsIndexDictionary.Add(index, involvedSymbolIndex);
		}

		private void DoPresentation(){
			// The guard stops a second presenter trigger from starting a parallel presentation
			// while one is already running.
			if(presenterInvolvedSymbolsIndexDictionary.Count <= 0 || doingPresentation){
				return;
			}

			doingPresentation = true;

			List<PresentData> presentDatas = new List<PresentData>();
			List<CoinPresentData> coinPresentDatas = new List<CoinPresentData>();

			foreach(KeyValuePair<int, List<Vector2Int>> pair in presenterInvolvedSymbolsIndexDictionary){
				for(int i = 0; i < pair.Value.Count; i++){
					coinPresentDatas.Add(new CoinPresentData(pair.Value[i], pair.Key));
				}
			}
			SetupCoinPresentDataTarget(coinPresentDatas);

			Dictionary<int, List<CoinPresentData>> priDictionary = CaptureCoinDataDictionaryByDestination(coinPresentDatas);

			float unlockReelCount = CalculateReelUnlock(coinPresentDatas.Count);

			int unlockReelIndex = 0;
			// Each destination group gets a CoinFly step. The first unlockReelCount groups, in the
			// dictionary's enumeration order, are each followed by a ReelUnlock step.
			foreach(KeyValuePair<int, List<CoinPresentData>> pair in priDictionary){
				presentDatas.Add(new PresentData(PresentationType.CoinFly, pair.Value));
				if(unlockReelIndex < unlockReelCount){
					presentDatas.Add(new PresentData(PresentationType.ReelUnlock, pair.Value[0].desinationIndex));
					unlockReelIndex++;
				}
			}

			StartCoroutine(PerformPresentation(presentDatas));
		}

		/// <summary>
		/// Gives each coin, in list order, a consecutive token number ending at resultToken - 1,
		/// and maps every block of 10 numbers to one destination, clamped to the last one. Example:
		/// resultToken 23 with 5 coins gives numbers 18 to 22, so the destinations are 1, 1, 2, 2,
		/// 2.
		/// </summary>
		private void SetupCoinPresentDataTarget(List<CoinPresentData> coinPresentData) {
			int coinPresentDataIndex = 0;
			for (int i = resultToken - coinPresentData.Count; i < resultToken; i++) {
				coinPresentData[coinPresentDataIndex].desinationIndex = (int)Mathf.Floor(i/ 10.0f);
				if(coinPresentData[coinPresentDataIndex].desinationIndex > coinFlyDestinations.Length - 1){
					coinPresentData[coinPresentDataIndex].desinationIndex = coinFlyDestinations.Length -1;
				}
				coinPresentDataIndex++;
			}
		}

		private Dictionary<int, List<CoinPresentData>> CaptureCoinDataDictionaryByDestination(List<CoinPresentData> coinPresentData){
			Dictionary<int, List<CoinPresentData>> returnDictionary = new Dictionary<int, List<CoinPresentData>>();
			for(int i = 0; i < coinPresentData.Count; i++){
				if(returnDictionary.ContainsKey(coinPresentData[i].desinationIndex)){
					returnDictionary[coinPresentData[i].desinationIndex].Add(coinPresentData[i]);
				}else{
					returnDictionary.Add(coinPresentData[i].desinationIndex, new List<CoinPresentData>());
					returnDictionary[coinPresentData[i].desinationIndex].Add(coinPresentData[i]);
				}
			}
			return returnDictionary;
		}

		/// <summary>
		/// Adds the tokens earned this result to the ones digit of the total before these coins,
		/// then divides by 10. Example: resultToken 23, 5 coins and previousToken 18 give rawRemain
		/// 8 and earnTouch 5, so 13 / 10 = 1 unlock.
		/// </summary>
		private float CalculateReelUnlock(int involvedCoinsCount){
			float resultUnlockCount;

			int rawRemain = (this.resultToken - involvedCoinsCount) % 10;
			int earnTouch = this.resultToken - this.previousToken;

			// The division is already integer division, so Floor only turns the result into a
			// float.
			resultUnlockCount = Mathf.Floor((rawRemain+ earnTouch) / 10);

			return resultUnlockCount;
		}

		private IEnumerator PerformPresentation(List<PresentData> presentDatas){
            for (int i = 0; i < presentDatas.Count; i++){
                // Yielding the nested enumerator makes each step finish before the next one
                // begins.
                yield return PreformSubPresentation(presentDatas[i]);
            }

			foreach(KeyValuePair<int,List<Vector2Int>> pair in presenterInvolvedSymbolsIndexDictionary){
				presenters[pair.Key].SetPresentationCompleted();
			}

		}

		private IEnumerator PreformSubPresentation(PresentData presentData){
			PresentationType type = presentData.presentType;
			switch(type){
				case (PresentationType.CoinFly):
					List<CoinPresentData> coinsToFly = (List<CoinPresentData>)presentData.parameters;
					coinFlyCompleteCountTracker = 0;
					targetCoinFlyCompleteCount = coinsToFly.Count;
					for(int i = 0; i < coinsToFly.Count; i++){
						// When every reel is already unlocked, the step ends at once. The coins
						// left over are not flown, and the step does not wait for flights already
						// started.
						if(lockReelController.IsAllReelUnlocked()){
							yield break;
						}
						ReelObjectSymbol symbol = presenters[coinsToFly[i].presenterIndex].GetReelController().GetSymbolObject(coinsToFly[i].targetSymbolIndex.x,coinsToFly[i].targetSymbolIndex.y);
						Vector3 flyPos = symbol.transform.position;
						// Despite its name, this is the destination position, which is passed to
						// ExecuteFlyCoin as the end point.
						Vector3 startLocalPos = coinFlyDestinations[coinsToFly[i].desinationIndex].position;
						symbol.FireEvent("ChangeSprite");
						StartCoroutine(ExecuteFlyCoin(flyPos, startLocalPos, () =>{
							coinFlyCompleteCountTracker++;
						}));

						// While skipping, all coins are launched in the same frame instead of one
						// every normalCoinFlyDuration.
						if(!skipFlag)
						{
							yield return new WaitForSeconds(normalCoinFlyDuration);
						}
					}
					yield return new WaitUntil(IsAllCoinFlyCompleted);
				break;

				case (PresentationType.ReelUnlock):

						float waitTime = 1.25f;
						
						// The value is a destination index, and it picks the pause: 0 waits 6
						// seconds, 1 waits 4 seconds, and any other index waits 1.25 seconds.
						int totalUnlockCount = (int)presentData.parameters;

						if(totalUnlockCount == 0){waitTime = 6;}
                        else if (totalUnlockCount == 1) {waitTime = 4;}
						yield return new WaitForSeconds(waitTime);
					break;
			}
		}

		private IEnumerator ExecuteFlyCoin(Vector3 startPos, Vector3 endPos, Action callback){

			GameObject coinObject = GenerateCoinObject(startPos);
			// skipFlag is read at launch, so a coin already in flight keeps the duration it
			// started with.
			float coinFlyDuration = skipFlag ? skipCoinFlyDuration : normalCoinFlyDuration;

			PlayCoinAnimation(coinObject, skipFlag);

			LeanTweenMotionHelper helper = coinObject.GetComponent<LeanTweenMotionHelper>();
			helper.SetDuration(coinFlyDuration);
			helper.TweenMoveWorldPos(endPos);

			yield return new WaitForSeconds(coinFlyDuration);

            Destroy(coinObject);
			// The lock reel state is updated once per landed coin, before the completion counter
			// is raised.
			lockReelController.UpdateLockReel();
			callback.Invoke();

		}


		private bool IsAllCoinFlyCompleted(){
			return coinFlyCompleteCountTracker >= targetCoinFlyCompleteCount;
		}


		private GameObject GenerateCoinObject(Vector3 spawnPos){
			GameObject coinObject = Instantiate(coinOjbectPrefab);
			// The coin is parented first, and then its scale, rotation and world position are set,
			// so the parent's transform does not change where the coin spawns.
			coinObject.transform.SetParent(transform);
			coinObject.transform.localScale = Vector3.one;
			coinObject.transform.rotation = Quaternion.identity;
			coinObject.transform.position = spawnPos;
			return coinObject;
		}

		private Vector3 GetCoinFlyDestination(int destinationIndex){
			// destinationIndex must be a valid index into coinFlyDestinations.
			return coinFlyDestinations[destinationIndex].position;
		}

		private void PlayCoinAnimation(GameObject coinObject, bool isSkip){
			string key = "PlayAnimation";
			// Skipping switches the coin's animation to the fast trigger key, to match the shorter
			// flight duration.
			if(isSkip){
				key = "PlayAnimationFast";
			}
			coinObject.GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey(key);

		}


	}
}
