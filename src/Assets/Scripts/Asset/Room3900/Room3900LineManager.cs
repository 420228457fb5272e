/*
 * Drives the win presentation for room 3900 on top of LineManagerV3. It moves winning symbols
 * toward negative z and flags them, shows the largest win multiplier with a sound, runs a timed
 * five-of-a-kind banner, and cycles through each win in turn with symbol and line sounds. Server
 * positions count rows from the opposite end of the reel arrays, so each method flips them with
 * Rows() - 1 - row. DisableAllLines and StopAllAdditionalIconAnimation undo what a win display
 * changed.
 */
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Component;
using ValbeTia.Utils;
using TMPro;
using UColor = UnityEngine.Color;
using UnityEngine;
using DG.Tweening;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine {
    public class Room3900LineManager : LineManagerV3 {

		[Space(10)]
		public GameObject[] payLineIdleObject;
		public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// The multiplier banner is hidden in Awake and DisableAllLines and shown by
        /// ShowWinningSymbols.
        /// </summary>
        public GameObject multiplierObj;
        public tk2dTextMesh multiplierText;

        /// <summary>
        /// Restores each symbol sprite to full alpha while keeping its colour, and hides its line
        /// object. reelsLine is indexed with the reelsSymbols count, so it must be at least as
        /// long.
        /// </summary>
        protected override void DisableAllLines() {
            OnCleanUp();
            for (int i = 0; i < reelsSymbols.Length; i++) {
                if (reelsSymbols.Length != 0 && reelsSymbols[i] != null) {
                    UColor color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new UColor(color.r, color.g, color.b, 1.0f);
                }
                if (reelsLine[i] != null) {
                    reelsLine[i].SetActive(false);
                }
            }

            multiplierObj.SetActive(false);
        }

		/// <summary>
		/// All idle line-number objects are turned on and all win line-number objects are turned
		/// off.
		/// </summary>
		void ResetLineNumber() {
			foreach (GameObject g in payLineIdleObject) {
				g.SetActive(true);
			}
			foreach (GameObject g in payLineWinObject) {
				g.SetActive(false);
			}
		}

		protected override void Awake() {
			base.Awake();

			// The five-of-a-kind banner starts hidden at z 60 and only FiveOfKindAnimation shows
			// it.
			fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0,0,60);
            multiplierObj.SetActive(false);

            ResetLineNumber();
		}

        /// <summary>
        /// Places every symbol of every win at z -0.6 and marks it as winning. It then shows the
        /// highest HighestMultiplier over all wins, starting from 1, as text such as x3. It returns
        /// 0, so callers add no wait for this step.
        /// </summary>
        public override float ShowWinningSymbols(List<WinningSymbol> winningSymbolList) {

            int maxMultiplier = 1;

            for (int i = 0; i < winningSymbolList.Count; i++) {
                for (int j = 0; j < winningSymbolList[i].Position.Length; j++) {
                    StringBuilder winLog = new StringBuilder();
                    // Only the first Cols() entries of a position are used, and entry k is the row
                    // on reel k.
                    for (int k = 0; k < Mathf.Min(winningSymbolList[i].Position[j].Length, currentSlotMachine.Cols()); k++) {
                        int row = winningSymbolList[i].Position[j][k];
                        winLog.Append(row);
                        // Flips the row into the reel array index: with three rows, row 0 becomes
                        // index 2 and row 2 becomes index 0.
                        int col = (currentSlotMachine.Rows() - 1) - row;
                        //Offset the Z value.
                        Slot3900SymbolManager symbolMng = reels[k][col].GetComponent<Slot3900SymbolManager>();
                        symbolMng.transform.localPosition = new Vector3(symbolMng.transform.localPosition.x, symbolMng.transform.localPosition.y, -0.6f);
                        symbolMng.isWinningSymbol = true;
                    }
                }
                if (maxMultiplier < winningSymbolList[i].HighestMultiplier) {
                    maxMultiplier = winningSymbolList[i].HighestMultiplier;
                }
            }

            if (maxMultiplier > 0) {
                multiplierObj.SetActive(true);
                multiplierText.text = "x" + maxMultiplier.ToString();
                GameAudioManager.GetInstance<Room3900AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3900AudioManager>().multiplySfx);
            }

            return 0;
        }

		protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine) {
            Debug.Log("show pay out text");

			base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine);
		}

        /// <summary>
        /// For the first win whose TotalWinOfAKind is 5, it records 5 in the slot data and returns
        /// the banner's duration. Without such a win, or without the banner object, it returns 0.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList) {
            for (int i = 0; i < winningSymbolList.Count; i++) {
                if (winningSymbolList[i].TotalWinOfAKind == 5 && fiveOfKind != null) {
					currentSlotMachine.spinManager.slotdata.totalWinOfAKind = 5;
					if (fiveOfKind != null) return FiveOfKindAnimation();
                }
            }

            return 0;
        }

        protected override float WinlineShowDelay() {
            return 2.1f;
        }

        /// <summary>
        /// This is the wait the caller gets back. The banner itself hides after a fixed 2 seconds,
        /// so with the default 2.0 the caller waits 2.5 seconds.
        /// </summary>
        public float fiveOfKindStopTime = 2.0f;
        protected override float FiveOfKindAnimation() {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
            StartCoroutine(StopFiveAnimation(2.0f));
            return fiveOfKindStopTime + 0.5f;
        }

        IEnumerator StopFiveAnimation(float time) {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

		/// <summary>
		/// Skipped during a big win. The z shift adds up on each call until
		/// StopAllAdditionalIconAnimation sets icons back to OriginalPosition.
		/// </summary>
		protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false) {

            if (currentSlotMachine.spinManager.inBigWin) {
                return;
            }

			foreach (var icon in iconList) {
				icon.transform.localPosition += new Vector3(0f, 0f, -0.6f);
			}
		}

		protected override void StopAllAdditionalIconAnimation() {
			// Goes over every SlotIconManager in the scene, not only the ones on this room's
			// reels.
			foreach (var icon in FindObjectsOfType<SlotIconManager>()) {
				icon.transform.localPosition = icon.OriginalPosition;

				Transform frame = icon.transform.Find("WinFrame");
				if (frame != null) frame.gameObject.SetActive(false);

				icon.StopAnimateIcon();
			}
		}

        /// <summary>
        /// Shows each win in turn, waiting delayTime after each one, and repeats the whole list
        /// until the coroutine is stopped. Symbol sounds play only on the first pass, and every
        /// pass ends with the first line sound.
        /// </summary>
        public override IEnumerator ShowWinningSymbolsBySequence(float delayTime, List<WinningSymbol> winningSymbolList) {

            bool isFirstTime = true;


            while (winningSymbolList.Count > 0) { // a spin without a win shows no symbols (the loop never yielded)
                for (int i = 0; i < winningSymbolList.Count; i++) {
                    StopIconAnimate();
                    ShowWinAtPosition(winningSymbolList[i].Position);
					if (winningSymbolList[i].TotalWinOfAKind == 5 && fiveOfKind != null) {
						currentSlotMachine.spinManager.slotdata.totalWinOfAKind = 5;
					}
					if (isFirstTime) {
                        int sfxIndex = -1;
                        // Symbols 201 to 205 map to sound indices 0 to 4, so 203 plays index 2.
                        // Any other win with a wild on its path uses index 5.
                        if (winningSymbolList[i].Symbol > 200 && winningSymbolList[i].Symbol < 206) {
                            sfxIndex = (winningSymbolList[i].Symbol - 201);
                        } else if (HaveWildInWinningSymbol(winningSymbolList[i].Position)) {
                            sfxIndex = 5;
                        }
                        if (sfxIndex != -1) {
                            GameAudioManager.GetInstance<Room3900AudioManager>().PlaySymbolSfx(sfxIndex);
                        }
                    }

                    SlotMachineEvent.DoUpdateWinningSymbol(winningSymbolList[i]);
                    yield return new WaitForSeconds(delayTime);
                }
                AudioClip winline = GameAudioManager.GetInstance<Room3900AudioManager>().clip.lineSfx[0];
                GameAudioManager.GetInstance<Room3900AudioManager>().asWinLine.clip = winline;
                GameAudioManager.GetInstance<Room3900AudioManager>().asWinLine.Play();
                isFirstTime = false;
            }
        }

        /// <summary>
        /// Returns true when any cell on any path holds the wild icon or an icon from 10 to 19.
        /// </summary>
        bool HaveWildInWinningSymbol(int[][] position) {
            for (int i = 0; i < position.Length; i++) {
                StringBuilder winLog = new StringBuilder();
                for (int k = 0; k < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); k++) {
                    int row = position[i][k];
                    winLog.Append(row);
                    int col = (currentSlotMachine.Rows() - 1) - row;
                    if (reels[k][col].GetComponent<SymbolManager>().Icon == (int)HighPartEnum.WILD ||
                        (reels[k][col].GetComponent<SymbolManager>().Icon >= 10 && reels[k][col].GetComponent<SymbolManager>().Icon < 20)) {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
