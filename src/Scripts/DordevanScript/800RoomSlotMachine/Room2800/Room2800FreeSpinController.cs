/*
 * Animates the free-spin win counters over a fixed two-second loop and chooses the coin sound
 * effects for this room's free-spin panel, overriding hooks of the base controller. UpdateCoinWin
 * starts two LeanTween value tweens and stores their ids, so CancelCoinLoopTween can stop them
 * early and show the final totals at once. counterForCoinCollectedSfx is set when the looping coin
 * sound starts on asCoinSfx. Whichever runs first, the tween completion or the cancel, plays the
 * collected clip and clears the flag; the one that runs later then stops the coin source instead.
 * Awake fills the language key arrays before calling base.Awake.
 */
using UnityEngine;


namespace ValbeTia.SlotMachine.Controller {
	public class Room2800FreeSpinController : SM_FreeSpinControllerManagerV3 {
		private bool counterForCoinCollectedSfx;
		public AudioClip coinCollectedSfx;

		protected override void UpdateCoinWin () {
			float timeSpent = 0;
			// CoinLoopTime returns 2, so both tweens run for two seconds.
			timeSpent = CoinLoopTime();

			if (audioManager != null) {
				if (audioManager.asCoinSfx != null) {
					counterForCoinCollectedSfx = true;
					audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
				}
				else {
					audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource, false);
				}
			}

			//Animate Current Coin Win
			coinWinTween = LeanTween.value(textFreeSpinWin, 0, 1, timeSpent)
				.setOnUpdate((float amount) => {
				// amount goes from 0 to 1. With a totalWin of 5000, the text shows "2,500" halfway
				// through, and the trailing "0" in the format shows a zero win as "0".
				textFreeSpinWin.GetComponent<EasyFontTextMesh> ().Text = (amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0");
			}).setOnComplete(() => {
				if (audioManager != null) {
					if (audioManager.asCoinSfx != null) {
						if (counterForCoinCollectedSfx) {
							audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx, false);
							counterForCoinCollectedSfx = false;
						}
						else {
							audioManager.StopCoinSourceSfx();
						}
					}
					else {
						audioManager.StopMultiSourceSfx();
					}
				}
			}).id;

			//Animate Total Coins Win
			totalCoinWinTween = LeanTween.value(textFreeSpinTotalWin, 0, 1, timeSpent)
				.setOnUpdate((float modifier) => {
				// Counts up from store_previousAmount. With 10000 before and a totalWin of 5000,
				// the text shows "12,500" halfway through.
				textFreeSpinTotalWin.GetComponent<EasyFontTextMesh> ().Text = ((store_previousAmount) + (modifier * spinManager.slotdata.totalWin)).ToString("###,###,###,##0");
			}).setOnComplete(() => {
				textFreeSpinTotalWin.GetComponent<EasyFontTextMesh> ().Text = freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
			}).id;
		}

		public override float CoinLoopTime () {
			return 2f;
		}

		//----------force Stop upon click------------
		public override void CancelCoinLoopTween () {

			LeanTween.cancel (coinWinTween);
			LeanTween.cancel (totalCoinWinTween);

			//----------cancel sfx-------------------
			if (audioManager != null) {
				if (audioManager.asCoinSfx != null) {
					if (audioManager.asCoinSfx != null) {
						// The collected clip plays only for a non-zero win whose loop sound is
						// still flagged.
						if (spinManager.slotdata.totalWin > 0 && counterForCoinCollectedSfx) {
							audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx, false);
							counterForCoinCollectedSfx = false;
						}
						else {
							audioManager.StopCoinSourceSfx();
						}
					}
					else {
						audioManager.StopMultiSourceSfx();
					}
				}
				else {
					SoundManager.StopSFX();
				}
			}
			//final
			textFreeSpinWin.GetComponent<EasyFontTextMesh> ().Text = spinManager.slotdata.totalWin.ToString("###,###,###,##0");
			textFreeSpinTotalWin.GetComponent<EasyFontTextMesh> ().Text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
		}

		protected override void Awake() {
			freeSpinPanelLangCN = new string[] {
				"TotalBetTxt_CN" , "FreeSpinStart_CN" , "WinTxt_CN" , "FreeSpinTotalWin_CN" , "FreeSpinLeft_CN"
			};

			freeSpinPanelLangEN = new string[] {
				"TotalBetTxt" , "FreeSpinStart" , "WinTxt" , "FreeSpinTotalWin" , "FreeSpinLeft"
			};

			base.Awake();
		}
	}
}
