/*
 * Highlights winning paylines by changing only the alpha of each line's tk2dSprite marker and
 * switching that line's object on or off. DisableAllLines puts every marker back to full opacity
 * and hides every line. ShowCurrentWinLine dims every marker except the chosen line's marker.
 * DisplayAllWinLine dims all markers, then lights each winning line and animates its hit icons.
 * Both the all-lines display and the five-of-a-kind check read totalWinOfAKind from the spin
 * manager's slot data.
 */
using UnityEngine;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Model;
using TMPro;


namespace ValbeTia.SlotMachine {
    public class Room1400LineManager : LineManagerV3 {
        /// <summary>
        /// OnCleanUp runs first. Only alpha changes and RGB is kept, so a marker dimmed to 0.5
        /// returns to 1.
        /// </summary>
        protected override void DisableAllLines () {
            OnCleanUp();
            for (int i = 0; i < reelsSymbols.Length; i++) {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null) {
                    Color resetColor = reelsSymbols [i].GetComponent<tk2dSprite>().color;
                    reelsSymbols [i].GetComponent<tk2dSprite>().color =	new Color (resetColor.r, resetColor.g, resetColor.b, 1);
                }

                if (reelsLine [i] != null) {
                    reelsLine [i].SetActive (false);	
                }

            }
        }

        /// <summary>
        /// The marker at index i keeps its current alpha while every other marker drops to 0.5.
        /// </summary>
        protected override void ShowCurrentWinLine (int i) {
            Debug.Log("Show Current Win Line " + i);
            for (int index = 0; index < reelsSymbols.Length; index++) {
                if (reelsSymbols.Length > 0 && reelsSymbols [index] != null) {
                    if (index != i) {
                        Color resetColor = reelsSymbols [index].GetComponent<tk2dSprite>().color;
                        reelsSymbols[index].GetComponent<tk2dSprite>().color = new Color (resetColor.r, resetColor.g, resetColor.b, 0.5f);
                    }
                }

                if (reelsLine != null && reelsLine.Length > 0) {
                    reelsLine [i].SetActive (true);
                }
            }
        }

        protected override void DisplayAllWinLine (List<WinningLine> winningLineList) {
			// A totalWinOfAKind of zero means there is nothing to show, so no marker is dimmed or
			// lit.
			if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0) {
				return;	
			}
			List<SlotIconManager> hitSymbol = new List<SlotIconManager>();
			Debug.Log ("Total Win line count: " + winLines.Count);

			// Dim number
			for (int i = 0; i < reelsSymbols.Length; i++) {
				if (reelsSymbols.Length > 0 && reelsSymbols [i] != null) {
					Color resetColor = reelsSymbols [i].GetComponent<tk2dSprite>().color;
					reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color (resetColor.r, resetColor.g, resetColor.b, 0.5f);
				}
			}	

			foreach (WinningLine winLine in winningLineList) {
				hitSymbol.Clear ();
				// The line number is used directly as the index into both reelsSymbols and
				// reelsLine, so it must be in range for both.
				int i = winLine.Line;
				// When UseNumberGlow is off, markers stay dimmed and lines stay hidden, and only
				// the icon animation below runs.
				if (UseNumberGlow) {
					if (reelsSymbols.Length > 0 && reelsSymbols[i] != null) {
						Color resetColor = reelsSymbols [i].GetComponent<tk2dSprite>().color;
						reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color (resetColor.r, resetColor.g, resetColor.b, 1);
						reelsLine[i].SetActive(true);
					}
				}

				// This replaces hitSymbol with a new list, so the Clear above only empties the
				// previous line's list.
				hitSymbol = GetHitSymbolsToAnimate (i, winLine.NumberOfSymbol, winLine.Direction);
				AdditionalIconAnimation (hitSymbol, i, true);
			}
        }

       	protected override void AdditionalLineAnimation (int[][] lineReference, WinningLine winningLine) {
			payout.DisplayPayoutAt (lineReference, winningLine);
		}

		public override float CheckFiveOfAKind (List<WinningSymbol> winningSymbolList) {
			// Returns the five-of-a-kind animation time, or 0 when the count is not exactly 5 or
			// no fiveOfKind object is set.
			if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5) {
				if (fiveOfKind != null) {
					return FiveOfKindAnimation ();
				}
			}
			return 0;
		}

		/// <summary>
		/// Overrides the base delay with a fixed 3.1 seconds.
		/// </summary>
		protected override float WinlineShowDelay() {
			return 3.1f;
		}
    }
}
