/*
 * Marks winning icons with an animated child named "frame" and shows each win's payout at the
 * column where that win starts. Awake replaces the base setup: it hides fiveOfKind, takes
 * SlotMachineCore and ReelSpinManager from the same GameObject, converts the line definitions and
 * builds a Cols by Rows grid of reel objects. ResetWinningSymbols later walks that grid.
 * AdditionalIconAnimation moves winning icons and starts their frames, and
 * StopAllAdditionalIconAnimation and ResetWinningSymbols undo this by restoring positions and
 * hiding frames.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room1500LineManager : LineManagerV3
    {
        [Space(10)]
        public GameObject masterLine;
        public GameObject reelObject;

        /// <summary>
        /// base.Awake is not called, so only this setup runs. The reels grid must exist before
        /// ResetWinningSymbols indexes reels[i][j].
        /// </summary>
        protected override void Awake() {
            if (fiveOfKind != null) {
                fiveOfKind.SetActive(false);
            }
            
            currentSlotMachine = this.GetComponent<SlotMachineCore>();
            reelSpinManager = this.GetComponent<ReelSpinManager>();
            
            // Convert the line definition to Int
            lineReference = currentSlotMachine.LineDefinition();

            // The grid is column-major, reels[col][row], and LinkReelManagerRowsData fills each
            // column through ref.
            reels = new GameObject [currentSlotMachine.Cols()][];
            for(int i=0;i<currentSlotMachine.Cols();i++) {	
                 reels[i] = new GameObject[currentSlotMachine.Rows()];
                LinkReelManagerRowsData(i, ref reels[i]);
            }
        }

        protected override void AdditionalLineAnimation (int[][] lineReference, WinningLine winningLine) {
			Debug.Log("show pay out text");
            int startCol = winningLine.Direction > 0 ? 0 : 4;
			payout.DisplayPayoutAt((int)winningLine.CoinWon, startCol, lineReference[winningLine.Line][startCol]);
		}

        protected override void DisableAllLines() {
            OnCleanUp();
            base.DisableAllLines ();
        }

        public override void ResetWinningSymbols() {
            for (int i = 0; i < currentSlotMachine.Cols(); i++) {
                for (int j = 0; j < currentSlotMachine.Rows(); j++) {
                    // Requires each reel object to have a child named frame.
                    reels[i][j].transform.Find("frame").gameObject.SetActive(false);
                }
            }
        }
        
        protected override float WinlineShowDelay() {
            return 4.0f;
        }

        public override void ResetLineChecking () {
            // Frames are hidden before the base reset runs.
            ResetWinningSymbols();
            base.ResetLineChecking();
        }

        protected override void StopAllAdditionalIconAnimation () {
            // Searches the whole scene, so every SlotIconManager is reset, including icons outside
            // this machine.
            SlotIconManager[] icons = FindObjectsOfType<SlotIconManager>();

            foreach (SlotIconManager icon in icons) {
                icon.transform.localPosition = icon.OriginalPosition;
                Transform frame = icon.transform.Find("frame");
                if (frame != null) {
                    frame.gameObject.SetActive(false);
                }
            }
        }

        protected override void AdditionalIconAnimation (List<SlotIconManager> iconList, int line, bool isDisplayingAll = false) {
            foreach (SlotIconManager icon in iconList) {
                // Shifts the icon by -1 on local z, so it stays off OriginalPosition until
                // StopAllAdditionalIconAnimation puts it back.
                float zDistance = -1f;
                icon.transform.localPosition = icon.OriginalPosition + (Vector3.forward * zDistance);

				// Winning frame only
				if (icon.Icon != 1 || icon.Icon != 4) {
		            Transform frame = icon.transform.Find("frame");
		            // Only icons flagged as winning with an Icon code from 101 to 106 get a frame;
		            // other icons are moved but not framed.
		            if (frame != null && icon.isWinningSymbol && icon.Icon > 100 && icon.Icon < 107) {
		            	frame.gameObject.SetActive(true);
                        tk2dSpriteAnimator animator = frame.GetComponent<tk2dSpriteAnimator>();
                        if (animator != null) {
                            // Resetting before Play restarts the animation from its first frame
                            // even if it is already running.
                            animator.StopAndResetFrame();
                            animator.Play();
                        }
                        
		            }
				}
            }
        }

		public override float CheckFiveOfAKind (List<WinningSymbol> winningSymbolList) {
			if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5) {
				if (fiveOfKind != null) {
					return FiveOfKindAnimation ();
				}
			}
			return 0;
		}

		protected override float FiveOfKindAnimation() {
			float animationTime = 1.2f;
			// Scale and position are reset on each call, and the delayed call hides the banner
			// after the same 1.2 seconds that is returned.
			fiveOfKind.transform.localScale = Vector3.one;
			fiveOfKind.transform.localPosition = Vector3.zero;
			fiveOfKind.SetActive(true);
           	LeanTween.delayedCall(animationTime, () =>
            {
           		fiveOfKind.SetActive(false);
            });
			return animationTime;
		}
    }
}
