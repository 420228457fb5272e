/*
 * Watches a trigger symbol on the reels and turns reels 4, 3 and 2 into single-symbol reels as a
 * token count reaches 10, 20 and 30. The count comes from the game's custom data after login and
 * after each result; at login the lock controller's count wins on a mismatch. Each result is
 * scanned for the trigger symbol, and its positions go to a callback set through SetupPresent. On
 * the Stopped state the presentation callback runs instead of completing, and the outside caller
 * must finish it with SetPresentationCompleted.
 */
namespace ValbeTia.SlotMachine.UnityUI.Room7600{
	using UnityEngine;
	using System.Collections.Generic;
	using ValbeTia.SlotMachine.UnityUI.Reel;
	using ValbeTia.SlotMachine.UnityUI.Utils;
	using System;

	public class Room7600ScatterPresenterV2 : ReelResultPresentExecutor {
		#region variables

		[SerializeField]
		private SlotMachineController smc;
		[SerializeField]
		private Room7600LockReelController lockController;

		[SerializeField]
		private int triggerSymbolID = 211;

		[Header("Insert Reel Properties")]
		[SerializeField]
		private int insertSymbolID = 61;
		[SerializeField]
		private int distributeStrength = 1;

		/// <summary>
		/// Holds only Stopped; built in ExecuteSetup.
		/// </summary>
		private ExecutorState[] involvedState;

		#endregion

		private SymbolsDistributionHandler.ReelProperties[] normalReelPropRef;
		private SymbolsDistributionHandler.ReelProperties[] wildReelProp;

		private int resultTokenCount;

		private bool presentationValidFlag;

		/// <summary>
		/// These must be set through SetupPresent before the presenter handles a result with the
		/// trigger, a Stopped state with a presentation, or a skip.
		/// </summary>
		private Action pmOnSkipCallback;
		private Action<List<Vector2Int>> presentationValidCallback;
		private Action pmDoPresentationCallback;

		protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
		{
			involvedState = new ExecutorState[1]{ ExecutorState.Stopped };
			GetReelSymbolPropertiesToSetup();
			ResetReelsToNormal();
		}

		public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj){
			base.OnAppliedForegroundSymbolGenerated(targetSymbolObj);
			if(targetSymbolObj.Id == triggerSymbolID){
				targetSymbolObj.RegisterCallback(ListenSymbolState);
			}
		}

		/// <summary>
		/// Fires ChangeSprite once when the symbol starts spinning or is destroyed, then
		/// unregisters so later states are ignored.
		/// </summary>
		private void ListenSymbolState(ReelObjectSymbol targetSymbol, ReelSymbolState targetState){
			if(targetState == ReelSymbolState.StartSpin || targetState == ReelSymbolState.Destroyed){
				targetSymbol.FireEvent("ChangeSprite");
				targetSymbol.UnRegisterCallback(ListenSymbolState);
			}
		}

		protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
		{
            if (smc.SlotDataHandler.GetGameData.customData != null)
            {
                // When customData is null, the count keeps its previous value.
                resultTokenCount = int.Parse(smc.SlotDataHandler.GetGameData.customData["TotalTokenCount"]);
            }

			// The lock controller's count overrides the server value.
			if(resultTokenCount != lockController.GetCurrentTokenCount()){
				Debug.LogError("not match, data will be overwrite ... ");
				resultTokenCount = lockController.GetCurrentTokenCount();
			}

            ReelsAllWild(resultTokenCount);
		}

		protected override void ExecuteResult(ResultPresentProperties presentProperties)
		{
			int[][] resultSymbolIds = symbolIds;

			List<Vector2Int> scatterIndex = new List<Vector2Int>();

            resultTokenCount = int.Parse(smc.SlotDataHandler.GetGameData.customData["TotalTokenCount"]);

			// Each position is stored as the outer and inner index into symbolIds.
			for(int i = 0; i < resultSymbolIds.Length; i++){
				for(int j = 0; j < resultSymbolIds[i].Length; j++){
					if(resultSymbolIds[i][j] == triggerSymbolID){
						scatterIndex.Add(new Vector2Int(i,j));
					}
				}
			}

			// Read by IsPresentationValid and by the Stopped branch.
			presentationValidFlag = scatterIndex.Count > 0;
			if(presentationValidFlag){
				presentationValidCallback(scatterIndex);
			}
		}

		protected override bool IsPresentationValid()
		{
			return presentationValidFlag;
		}

		#region implement API
		protected override ExecutorState[] GetInvolvedStates()
		{
			return involvedState;
		}

		protected override void ExecuteStateChange(ExecutorState targetState)
		{
			switch(targetState){
				case (ExecutorState.Spinning) :
                    StateExecuteCompleted(targetState);
					break;

				case (ExecutorState.Stopping) :
					StateExecuteCompleted(targetState);
					break;
				
				case (ExecutorState.Stopped) :
                    // Reapplied on every stop so the reels match the latest count.
                    ReelsAllWild(resultTokenCount);

					// The presentation runs only while some reel is still locked and a trigger
					// symbol was found; in that case this state stays pending until
					// SetPresentationCompleted.
					if(!lockController.IsAllReelUnlocked()){
						if(presentationValidFlag){
							//do presentation.
							pmDoPresentationCallback();
						}
						else{
							StateExecuteCompleted(targetState);
						}
					}
					else{
						StateExecuteCompleted(targetState);
					}


					break;
			}
		}

		protected override void ExecuteSkip()
		{
			pmOnSkipCallback();
		}
		#endregion

		public void SetupPresent(Action pmOnSkipCallback, Action<List<Vector2Int>> presentationValidCallback, Action pmDoPresentationCallback){
			this.pmOnSkipCallback = pmOnSkipCallback;
			this.presentationValidCallback = presentationValidCallback;
			this.pmDoPresentationCallback = pmDoPresentationCallback;
		}

		public void SetPresentationCompleted(){
			StateExecuteCompleted(ExecutorState.Stopped);
		}

		public ReelController GetReelController(){
			return reelController;
		}

		private void GetReelSymbolPropertiesToSetup(){
			normalReelPropRef = new SymbolsDistributionHandler.ReelProperties[13];
			wildReelProp = new SymbolsDistributionHandler.ReelProperties[13];
			// The 13-slot arrays above are replaced by the handler's arrays; both fields come from
			// the "Normal" set.
			normalReelPropRef = reelController.GetSymbolsDistributionHandler().GetReelPropertieses("Normal");
			wildReelProp = reelController.GetSymbolsDistributionHandler().GetReelPropertieses("Normal");
		}

		/// <summary>
		/// Gives the reel a distribution of only insertSymbolID at distributeStrength, then
		/// regenerates its background symbols.
		/// </summary>
		private void SetReelSymbolProperties(int targetReelIndex){
			SymbolsDistributionHandler.ReelProperties.SymbolProperties sp = new SymbolsDistributionHandler.ReelProperties.SymbolProperties();
			sp.symbolId = insertSymbolID;
			sp.distributeStrength = distributeStrength;

			SymbolsDistributionHandler.ReelProperties.SymbolProperties[] ssp = new SymbolsDistributionHandler.ReelProperties.SymbolProperties[1]{sp};
			wildReelProp[targetReelIndex].SetSymbolProperties(ssp);
			wildReelProp[targetReelIndex].Setup();
			reelController.RefreshGenerateBackgroundSymbol(targetReelIndex);
		}

		/// <summary>
		/// For example, 25 tokens changes reels 4 and 3, and below 10 nothing changes. Reels
		/// already changed are not reverted here.
		/// </summary>
		private void ReelsAllWild(int value){
			if(value < 10){
				return;
			}

			if(value >= 10){
				
				SetReelSymbolProperties(4);
			}

			if(value >= 20){
				SetReelSymbolProperties(3);
			}

			if(value >= 30){
				SetReelSymbolProperties(2);
			}
		}


		/// <summary>
		/// Copies the first 13 symbol entries of reel 0 of the normal set into the target reel, so
		/// reel 0 must hold at least 13 entries.
		/// </summary>
		private void ResetReelSymbolProperties(int reelIndex){
			SymbolsDistributionHandler.ReelProperties.SymbolProperties[] previousPp = new SymbolsDistributionHandler.ReelProperties.SymbolProperties[13];
			for(int i = 0; i < previousPp.Length; i++){
				previousPp[i] = new SymbolsDistributionHandler.ReelProperties.SymbolProperties();
				previousPp[i].symbolId = normalReelPropRef[0].GetSymbolProperties()[i].symbolId;
				previousPp[i].distributeStrength = normalReelPropRef[0].GetSymbolProperties()[i].distributeStrength;
			}
			wildReelProp[reelIndex].SetSymbolProperties(previousPp);
			wildReelProp[reelIndex].Setup();
			reelController.RefreshGenerateBackgroundSymbol(reelIndex);
		}

		/// <summary>
		/// Resets the same three reels that ReelsAllWild can change.
		/// </summary>
		private void ResetReelsToNormal(){
			ResetReelSymbolProperties(2);
			ResetReelSymbolProperties(3);
			ResetReelSymbolProperties(4);
		}
	}
}
