/*
 * Picks each reel's stop sound and fills the off-screen reel positions for one slot room, on top
 * of ReelManagerV3. The three static counters are shared by every reel instance. Each stopping
 * reel that holds symbol 5 or 2 raises a tally, and later reels compare that tally with their own
 * index. ResetStats has to clear the counters before the next spin.
 */
using System;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room1400ReelManager : ReelManagerV3 {
		/// <summary>
		/// Static, so every reel in the room reads and writes the same counts during one spin.
		/// </summary>
		public static int scatterCounter = 0;
		public static int jackpotCounter = 0;
		public static int bonusCounter = 0;

		protected override void Awake () {
			base.Awake ();
			repositionSymbolArray = new int[] { 1, 2, 5, 201, 202, 203, 204, 205 };
			coverFromUp= true;	
		}

		public override void PlayReelStopSoundScheme(int reelNumber) {
			AudioClip soundToPlay = audioManager.clip.reelStopSfx[0];
			if (IsReelContains(5)) {
				jackpotCounter++;
				// The counter is raised before the test. If reels stop in index order, reel 0 with
				// symbol 5 gives count 1 and 0 < 1 plays the jackpot clip. If reel 1 lacks it and
				// reel 2 has it, count 2 and 2 < 2 fails, so a plain stop sound plays.
				if (reelNumber < (jackpotCounter)) {
					soundToPlay = audioManager.clip.reelJackpotSFX[0];
				}
			} else if (IsReelContains(2)) {
				scatterCounter++;
				Debug.Log("Scatter Counter : " + scatterCounter);
				if (scatterCounter > reelNumber) {
					// Reels 3 and 4 keep the plain clip even when the scatter count qualifies; the
					// clip index is scatterCounter - 1.
					if (reelNumber != 3 && reelNumber != 4) {
						soundToPlay = audioManager.clip.reelScatterSFX[scatterCounter - 1];
					}
				}
			} 
			audioManager.PlaySfx(soundToPlay, audioManager.asReels[reelNumber]);	
		}
		
		public override void ResetStats() {
			scatterCounter = 0;
			bonusCounter = 0;
			jackpotCounter = 0;
		}

		protected override float FadeOutBgmTime() {
			return 7f;
		}

		protected override void RandomizeNonVisibleIcons() {
			int totalFreeSpinLeft = spinManager.slotdata.freeSpinTotalCount;
			
			int randomResult = UnityEngine.Random.Range(0,3);
			
			int scatterStopIndex = 7;
			int endScatterStopIndex = 4;
			int icon = 201;
			// exception for reel01
			if (!this.gameObject.name.Equals("Reel01") && randomResult == 1) {
				icon = 1;
				endScatterStopIndex = 7;
				scatterStopIndex = 12;
			}
			
			int[] additionalIcon = new int[]{icon};
			int[] fillIconPool;
			// The upper bound is exclusive. With 3 rows, 20 positions and scatterStopIndex 7, the
			// run's lower edge falls in 3..12.
			int endPartIndex = UnityEngine.Random.Range(currentSlotMachine.Rows(), (slotReels.Length - scatterStopIndex));
			int startPartIndex;
			if (spinManager.currentMode == (int)SpinManager.Type.Spin) {
				// normal mode
				startPartIndex = endPartIndex+UnityEngine.Random.Range(2,4);
				fillIconPool = randomSlotIconPool;
			}
			else {
				// free spin mode
				startPartIndex = endPartIndex+UnityEngine.Random.Range(endScatterStopIndex,scatterStopIndex);
				fillIconPool = randomFSIconPool;
			}
			
			for (int i = currentSlotMachine.Rows(); i < slotReels.Length; i++) {
				// A roll of 0 inserts no run at all. Otherwise positions strictly between
				// endPartIndex and startPartIndex get the single icon. Normal mode adds 2–3, so
				// the run is 1–2 positions long.
				if ((randomResult !=0) && (i < startPartIndex && i>endPartIndex) ) {
					slotReels [i].GetComponent<SlotIconManager>().RandomizeIcon(additionalIcon);
				} else {
					slotReels [i].GetComponent<SlotIconManager>().RandomizeIcon(fillIconPool);
				}
			}
		}
    }        
}
