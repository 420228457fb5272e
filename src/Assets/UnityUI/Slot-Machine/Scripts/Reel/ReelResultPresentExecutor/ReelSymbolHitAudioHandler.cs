/*
 * Plays a per-reel symbol-hit sound when a symbol whose ID is in RelevantSymbolID reaches the
 * targeted state. Matching symbols get the state callback registered as they are generated. The
 * callback plays the sound once per reel per result, at reduced volume after a skip.
 * m_RelevantReelIndex records which reels have already played and is reset on each result.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.Audio;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.ResultPresent
{
	public class ReelSymbolHitAudioHandler : ReelResultPresentExecutor
	{


		public SlotMachineAudioController AudioController;
		public string AudioParameter = "FreeSpin";
		public float AudioVolumeOnSkip = 0.3f;
		/// <summary>
		/// IDs are matched exactly against each generated symbol's Id.
		/// </summary>
		public int[] RelevantSymbolID = new int[]{ 2 };
		[SerializeField]
		private ReelSymbolState m_TargetedSymbolState = ReelSymbolState.OnReveal;

		/// <summary>
		/// Maps each reel index to whether its sound has already played this round.
		/// </summary>
		private Dictionary<int, bool> m_RelevantReelIndex = new Dictionary<int, bool>();


		[SerializeField]
		private bool bSkipped;
		[SerializeField]
		private bool bShouldPresent;

		#region [ ReelResultPresentExecutor's implementation ]
		protected override void ExecuteResult(ResultPresentProperties presentProperties)
		{
			bSkipped = false;
			bShouldPresent = false;
			ResetRelevantIndex();
		}

		protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
		{
			bSkipped = false;
			bShouldPresent = false;

			for(int iCount = 0; iCount < reelController.GetReelObjects().Length; iCount++)
			{
				// Keys are added rather than assigned, so this runs once per instance; later
				// rounds reset values through ResetRelevantIndex.
				m_RelevantReelIndex.Add(iCount, false);
			}

		}

		protected override void ExecutePostLoginExecution(Reel.ReelResultData.ReelData resultdata)
		{
		}

		protected override void ExecuteSkip() => bSkipped = true;

		protected override void ExecuteStateChange(ExecutorState targetState)
		{
			// Completes immediately, since playback is driven by symbol callbacks rather than
			// executor state.
			StateExecuteCompleted(targetState);
		}

		protected override ReelResultPresentExecutor.ExecutorState[] GetInvolvedStates()
		{
			return new ReelResultPresentExecutor.ExecutorState[] {
				 ExecutorState.Stopped
			};
		}

		protected override bool IsPresentationValid()
		{
			return bShouldPresent;
		}

		public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
		{
			// bShouldPresent reflects only the most recently generated symbol; a relevant symbol
			// followed by a non-relevant one leaves it false.
			bShouldPresent = IsValidSymbolID(ref targetSymbolObj);

			if (!bShouldPresent)
				return;

			// Only matching symbols get the callback, so others never trigger a sound.
			targetSymbolObj.RegisterCallback(OnStateChange);
		}

		#endregion


		private void Awake()
		{
			// Falls back to a scene search when no controller is assigned in the inspector.
			if (AudioController == null)
				AudioController = FindObjectOfType<SlotMachineAudioController>();
		}

		public bool IsValidSymbolID(ref ReelObjectSymbol SymbolObj)
		{
			bool bValid = false;

			foreach (int RelevantID in RelevantSymbolID)
			{
				// Stops at the first match; an empty RelevantSymbolID array yields false.
				bValid |= SymbolObj.Id == RelevantID;
				if (bValid)
					break;
			}

			return bValid;
		}

		public void ResetRelevantIndex()
		{
			for (int iCount =0; iCount < reelController.GetReelObjects().Length; iCount++)
			{
				m_RelevantReelIndex[iCount] = false;
			}
		}

		private void OnStateChange(ReelObjectSymbol SymbolObject, ReelSymbolState SymbolState)
		{
			if (m_TargetedSymbolState != SymbolState)
				return;

			// ResultIndex.x holds the reel index used as the once-per-reel key.
			int ReelIndex = (int)SymbolObject.ResultIndex.x;
			PlayAudio(ReelIndex);
		}

		private void PlayAudio(int ReelIndex)
		{
			// Two relevant symbols revealed on the same reel play only one sound, because the
			// first sets the flag.
			if (m_RelevantReelIndex[ReelIndex])
				return;

			// After a skip the volume drops to AudioVolumeOnSkip, 0.3 by default.
			float AudioVolume = bSkipped ? AudioVolumeOnSkip : 1.0f;
			m_RelevantReelIndex[ReelIndex] = true;
			// With the defaults, reel 1 produces the parameter "FreeSpin>1".
			AudioController.PlayAudio(AudioEntity.SymbolHit, AudioParameter + ">" + ReelIndex, AudioVolume, false, false);
		}
	}
}
