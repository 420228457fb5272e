/*
 * Customizes how wins are shown. Each winning icon is pushed one unit along the negative forward
 * axis and its "frame" child is switched on, and each winning line shows its payout at that line's
 * third reference entry. Disabling lines, resetting line checking and stopping icon animation all
 * switch frames off, and stopping also restores original positions. A spin-data count of five
 * starts a tween on fiveOfKind that grows it, then after 1.5 seconds shrinks it and hides the
 * particle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;


namespace ValbeTia.SlotMachine
{
	public class LemonLineManager : LineManagerV2 
	{
		public GameObject masterLine;
		public GameObject reelObject;
		public GameObject fiveOfKind_Particle;

		protected override void Awake ()
		{
			base.Awake ();
			// Keeps the particle hidden until FiveOfKindAnimation switches it on.
			fiveOfKind_Particle.SetActive (false);
		}
			
		protected override void AdditionalLineAnimation (int[][] lineReference, WinningLine winningLine)
		{
			// Row lineReference[winningLine.Line] holds that line's positions, and index 2 picks
			// its third entry as the payout anchor.
			payout.DisplayPayoutAt(lineReference[winningLine.Line][2], (int)winningLine.CoinWon, null);
		}

		protected override void DisableAllLines ()
		{
			OnCleanUp ();
			base.DisableAllLines ();
		}
		public override void ResetWinningSymbols ()
		{
			// Reels are indexed column first, then row.
			for (int i = 0; i < currentSlotMachine.Cols (); i++) {
				for (int j = 0; j < currentSlotMachine.Rows (); j++) {
					reels [i] [j].transform.Find("frame").gameObject.SetActive (false);
				}
			}

		}

		protected override float WinlineShowDelay ()
		{
			return 3.5f;
		}


		public override void ResetLineChecking ()
		{
			ResetWinningSymbols ();
			base.ResetLineChecking ();
		}

		protected override void StopAllAdditionalIconAnimation ()
		{
			foreach(SlotIconManager slotIcon in FindObjectsOfType<SlotIconManager>())
			{
				slotIcon.transform.localPosition = slotIcon.OriginalPosition;
				Transform frameObj = slotIcon.transform.Find ("frame");
				if(frameObj != null)
					frameObj.gameObject.SetActive (false);
			}
		}

		protected override void AdditionalIconAnimation (List<SlotIconManager> iconList, int line, bool isDisplayingAll=false)
		{
			foreach(SlotIconManager slotIcon in iconList)
			{
				float displacement = -1;
						slotIcon.transform.localPosition = slotIcon.OriginalPosition + Vector3.forward * displacement;
						// Icons with id 1 or 801301 are still moved but get no frame.
						if (slotIcon.Icon != 1 && slotIcon.Icon != 801301) {
							Transform frameObj = slotIcon.transform.Find ("frame");
							if (frameObj != null) {
								frameObj.gameObject.SetActive (true);
							}
						}
					
			}
		}

		public override float CheckFiveOfAKind (List<WinningSymbol> winningSymbolList)
		{
			// The decision comes from the spin data's totalWinOfAKind, not from winningSymbolList.
			if ((currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5) && (fiveOfKind != null)) {
				return FiveOfKindAnimation ();
			}
				return 0f;
		}
		protected override float FiveOfKindAnimation ()
		{
			fiveOfKind_Particle.SetActive (true);
			LeanTween.scale (fiveOfKind, new Vector3 (.25f, .25f, .25f), 0.5f).setEase (LeanTweenType.easeSpring);
			LeanTween.delayedCall (1.5f, () => {
				LeanTween.scale (fiveOfKind, Vector3.zero, 0.5f).setEase (LeanTweenType.easeSpring);
				fiveOfKind_Particle.SetActive (false);
			});
			// Two seconds covers the 1.5 second delay plus the 0.5 second shrink tween.
			return 2f;
		}
	}
}
