/*
 * Presenter that, on presenting a result, puts two groups of symbols into a configurable start
 * state: the win-line symbols of each reel set listed in the line properties, and the targets of
 * every scatter entry. On stop, the win-line symbols of every generated line set get the stop
 * state, which is Idle by default.
 */
namespace ValbeTia.SlotMachine.UnityUI.Line{
	using UnityEngine;
	using UnityEngine.UI;

	using ValbeTia.SlotMachine.UnityUI.Utils;
	using ValbeTia.SlotMachine.UnityUI.Reel;

	public class Room7400CustomSymbolStateWinLinePresenter : LineByLinePresentExecutor {
		[SerializeField]
		private ReelSymbolState startPresentState;
		[SerializeField]
        private ReelSymbolState stopPresentState = ReelSymbolState.Idle;

		protected override void ExecutePresentResult (LineResultPresentExecutor.LinePresentProperties linePresentProperties, LinePresentVariant variant)
		{
			base.ExecutePresentResult (linePresentProperties, variant);
			// Uses each entry's own reelSetIndex, so the same reel set may be set more than once.
			for(int i = 0; i < linePresentProperties.linePropertiesSet.Length;i++){
				SetAllWinLineSymbolState(linePresentProperties.linePropertiesSet[i].reelSetIndex, startPresentState);
			}

			for(int i = 0; i < linePresentProperties.scatterPropertiesSet.Length;i++){
				for(int j = 0; j < linePresentProperties.scatterPropertiesSet[i].properties.Length;j++)
				{
					foreach(ReelObjectSymbol item in linePresentProperties.scatterPropertiesSet[i].properties[j].targetObjects){
						item.TriggerState(startPresentState);
					}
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
