/*
 * Extends the line-by-line presenter. On presenting a result, the win-line symbols of reel set 0
 * and the targets of the first scatter entry switch to a configurable start state. On stop, the
 * win-line symbols of every generated line set go to the stop state, which is Idle by default.
 */
namespace ValbeTia.SlotMachine.UnityUI.Line{
	using UnityEngine;
	using UnityEngine.UI;

	using ValbeTia.SlotMachine.UnityUI.Utils;
	using ValbeTia.SlotMachine.UnityUI.Reel;

	public class CustomStartSymbolStatePresentExecutor : LineByLinePresentExecutor {
		[SerializeField]
		private ReelSymbolState startPresentState;
		[SerializeField]
		private ReelSymbolState stopPresentState = ReelSymbolState.Idle;

		protected override void ExecutePresentResult (LineResultPresentExecutor.LinePresentProperties linePresentProperties, LinePresentVariant variant)
		{
			base.ExecutePresentResult (linePresentProperties, variant);
			SetAllWinLineSymbolState(0, startPresentState);
			// Needs at least one scatter entry, and only entry 0 is walked.
			for(int j = 0; j < linePresentProperties.scatterPropertiesSet[0].properties.Length;j++)
			{
				foreach(ReelObjectSymbol item in linePresentProperties.scatterPropertiesSet[0].properties[j].targetObjects){
					item.TriggerState(startPresentState);
				}
			}
		}

		protected override void StopExecutePresentResult ()
		{
			base.StopExecutePresentResult ();
			for(int i = 0; i < generatedLines.Length;i++){
				SetAllWinLineSymbolState(i, stopPresentState);
			}
		}
	}
}
