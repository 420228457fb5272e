/*
 * Shows the generated win lines of each reel set by running a configured sequence of timed
 * actions. HandleGeneratedLines picks the action list that matches the variant and starts one
 * coroutine per reel set. Each coroutine runs its actions in order and waits on every nested
 * coroutine. When every reel set has finished its list, PresentCompleted is raised and all tracked
 * coroutines are stopped. Stopping the presentation stops them too, because every started
 * coroutine goes into one list that ClearCoroutines halts together.
 */
namespace ValbeTia.SlotMachine.UnityUI.Line{
	using UnityEngine;
	using UnityEngine.UI;
	using System.Collections;
	using System.Collections.Generic;
	using System;

	using ValbeTia.SlotMachine.UnityUI.Utils;

	public class LineByLinePresentExecutor : LineRendererPresentExecutor {

		[SerializeField]
		private float lineAliveTime;
		[SerializeField]
		private float showNextLineInterval;

		/// <summary>
		/// One list of renderers per reel set, indexed by reel set and then by line; kept from the
		/// last HandleGeneratedLines call.
		/// </summary>
		private List<LineRenderer>[] generatedLineRenderers;

		[SerializeField]
		private ActionGroupVriant[] actionPropertieses;

		private List<GenericActionListExecutor.ActionProperties> actionList;

		public enum ActionIdentifier{
			ShowAllLine,
			WaitForInterval,
			ShowLineOneByOneOnce,
			ShowLineOneByeOneLooping,
			ShowAllLineCompleteCycle,
			WaitForAliveTime
		}

		[System.Serializable]
		public class ActionGroupVriant{
			public LinePresentVariant variantKey;
			public ActionIdentifier[] actionIdentifiers;
		}

		private List<Coroutine> executingCoroutine;

		//track 
		private int executedReelSetCount;
		/// <summary>
		/// Compared with executedReelSetCount, the number of reel sets started; both are reset for
		/// each new set of lines.
		/// </summary>
		private int reelSetActionCompletedCount;

		protected override void Awake ()
		{
			base.Awake ();
			executingCoroutine = new List<Coroutine>();
		}

		protected override void HandleGeneratedLines (List<LineRenderer>[] generatedLineRenderers, LinePresentVariant variant)
		{
			this.generatedLineRenderers = generatedLineRenderers;
			this.reelSetActionCompletedCount = 0;
			this.executedReelSetCount = generatedLineRenderers.Length;

			// Stops any previous run first, so old sequences cannot toggle the new lines or report
			// completion.
			ClearCoroutines();

			ActionGroupVriant actionProperties = GetActionProperties(variant);

			for(int i = 0; i < generatedLineRenderers.Length; i++){
				this.executingCoroutine.Add(StartCoroutine(ExecuteAction(i, actionProperties)));
			}

		}

		protected override void StopExecutePresentResult ()
		{
			base.StopExecutePresentResult ();
			ClearCoroutines();
		}

		private void SetIndividualLineActiveAction(int reelSetIndex, int targetedIndex, bool toActive){
			SetLineActive(reelSetIndex, targetedIndex, toActive);
		}

		private void SetAllLineActiveAction(int reelSetIndex, bool toActive){
			SetAllGeneratedLinesActive(reelSetIndex, toActive);
		}

		private ActionGroupVriant GetActionProperties(LinePresentVariant targetVariant){
			for(int i = 0; i < actionPropertieses.Length;i++){
				if(actionPropertieses[i].variantKey == targetVariant){
					return actionPropertieses[i];
				}
			}
			// Returns null when no entry matches; ExecuteAction reads the group's identifiers, so
			// every variant that is presented needs an entry.
			return null;
		}

		private IEnumerator ExecuteAction(int reelSetIndex, ActionGroupVriant variantProp){
			for(int i = 0; i < variantProp.actionIdentifiers.Length; i++){
				Coroutine coroutine = null;
				if(variantProp.actionIdentifiers[i] == ActionIdentifier.ShowAllLine){
					coroutine = StartCoroutine(ShowAllLineCo(reelSetIndex));
				}
				else if(variantProp.actionIdentifiers[i] == ActionIdentifier.ShowAllLineCompleteCycle){
					coroutine = StartCoroutine(ShowAllLineCompleteCycleCo(reelSetIndex));
				}
				else if(variantProp.actionIdentifiers[i] == ActionIdentifier.ShowLineOneByeOneLooping){
					coroutine = StartCoroutine(ShowLineOneByOneLoopingCo(reelSetIndex));
				}
				else if(variantProp.actionIdentifiers[i] == ActionIdentifier.ShowLineOneByOneOnce){
					coroutine = StartCoroutine(ShowLineOneByOneOnceCo(reelSetIndex));
				}
				else if(variantProp.actionIdentifiers[i] == ActionIdentifier.WaitForAliveTime){
					coroutine = StartCoroutine(WaitForAliveTimeCo());
				}
				else if(variantProp.actionIdentifiers[i] == ActionIdentifier.WaitForInterval){
					coroutine = StartCoroutine(WaitForIntervalCo());
				}
				executingCoroutine.Add(coroutine);
				// Yielding the nested coroutine suspends until it ends. ShowLineOneByeOneLooping
				// never ends, so actions after it never run and this reel set never counts as
				// completed.
				yield return coroutine;
			}
			OnReelSetActionCompleted();
		}

		private void OnReelSetActionCompleted(){
			reelSetActionCompletedCount++;
			// With 3 reel sets, the third finished sequence raises PresentCompleted; with zero
			// reel sets no sequence starts, so nothing is raised.
			if(reelSetActionCompletedCount >= executedReelSetCount){
				PresentCompleted();
				ClearCoroutines();
			}
		}

        private void ClearCoroutines(){
            for(int i = 0; i < executingCoroutine.Count; i++){
                if(executingCoroutine[i] != null){
					StopCoroutine(executingCoroutine[i]);
				}
            }
            executingCoroutine.Clear();
        }

		#region  executor API

		private IEnumerator WaitForIntervalCo(){
			yield return new WaitForSeconds(showNextLineInterval);
		}

		private IEnumerator WaitForAliveTimeCo(){
			yield return new WaitForSeconds(lineAliveTime);
		}

		/// <summary>
		/// Turns scatter highlights off first. Each line then shows for lineAliveTime and hides,
		/// followed by showNextLineInterval; for example, 3 lines at 2s and 0.5s take 7.5s.
		/// </summary>
		private IEnumerator ShowLineOneByOneOnceCo(int reelSetIndex){
			SetAllWiningScatterHighlight(reelSetIndex, false);
			for(int i = 0; i < generatedLineRenderers[reelSetIndex].Count ;i++){
				SetIndividualLineActiveAction(reelSetIndex, i, true);
				yield return new WaitForSeconds(lineAliveTime);
				SetIndividualLineActiveAction(reelSetIndex, i, false);
				yield return new WaitForSeconds(showNextLineInterval);
			}
		}

		private IEnumerator ShowLineOneByOneLoopingCo(int reelSetIndex){
			SetAllWiningScatterHighlight(reelSetIndex, false);
			// Without lines, the while loop below would never yield and would freeze the frame.
			if(this.generatedLineRenderers == null || this.generatedLineRenderers.Length == 0 || this.generatedLineRenderers[reelSetIndex].Count == 0){
				yield break;
			}
			while(true){
				for(int i = 0; i < generatedLineRenderers[reelSetIndex].Count ;i++){
					SetIndividualLineActiveAction(reelSetIndex, i, true);
					yield return new WaitForSeconds(lineAliveTime);
					SetIndividualLineActiveAction(reelSetIndex, i, false);
					yield return new WaitForSeconds(showNextLineInterval);
				}
			}
		}

		/// <summary>
		/// Shows all lines and scatter highlights for lineAliveTime, then hides both.
		/// </summary>
		private IEnumerator ShowAllLineCompleteCycleCo(int reelSetIndex){
			SetAllLineActiveAction(reelSetIndex, true);
			SetAllWiningScatterHighlight(reelSetIndex, true);
			yield return new WaitForSeconds(lineAliveTime);
			SetAllLineActiveAction(reelSetIndex, false);
			SetAllWiningScatterHighlight(reelSetIndex, false);
		}

		/// <summary>
		/// Finishes after one frame and leaves the lines and highlights shown.
		/// </summary>
		private IEnumerator ShowAllLineCo(int reelSetIndex){
			SetAllLineActiveAction(reelSetIndex, true);
			SetAllWiningScatterHighlight(reelSetIndex, true);
			yield return null;
		}

		#endregion
	}
}
