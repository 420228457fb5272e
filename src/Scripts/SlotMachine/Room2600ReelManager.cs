/*
 * Chooses a reel-stop sound for each stopping reel, giving a special cue and a brief pulse
 * animation to special symbols, and sets the depth of tall symbols so they overlap in row order.
 * Four static counters track how many reels have shown each special symbol during a spin. Because
 * they are static they are shared by every instance, and ResetStats must run before a new spin so
 * counting starts from zero.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room2600ReelManager : ReelManagerV3
    {
		public static int scatterCounter;
		public static int jackpotCounter;
		public static int bonusCounter;
		public static int wildCounter;

        public override void PlayReelStopSoundScheme(int reelNumber)
        {
            // The plain stop sound is the fallback whenever no special-symbol rule below picks
            // another clip.
            AudioClip soundToPlay = audioManager.clip.reelStopSfx[0];
            // The else-if chain means only the first matching symbol is considered on a reel, so a
            // reel showing both 5 and 402 counts only toward the jackpot counter.
            if (IsReelContains(5)) {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 2, ReelPattern.R5_24))
                {
                    AnimateSpecialSymbolStop(reelNumber, 5);

                    // The counter runs 1, 2, … as reels stop, so the first qualifying reel uses
                    // clip index 0, the second index 1, giving an escalating sequence.
                    soundToPlay = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
                }

            }else if (IsReelContains(402)) {
                scatterCounter++;
                // Unlike the jackpot and wild branches, the scatter pulse plays whenever the
                // symbol lands, even if no special sound is allowed.
                AnimateSpecialSymbolStop(reelNumber, 402);
                if (CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 3, ReelPattern.R5_12345))
                {
                    soundToPlay = audioManager.clip.reelScatterSFX[0];
                }
            }else if (IsReelContains(21)) {

	            // Wilds on reels 1 and 3, or during free spins, neither count nor get a special
	            // sound.
	            if (reelNumber != 1 && reelNumber != 3 && spinManager.currentMode != ReelSpinManagerType.FREESPIN) {
		            wildCounter++;
		            if (CommonFunction.CheckCanPlaySoundScheme (reelNumber, wildCounter, 2, ReelPattern.R5_24)) {
			            AnimateSpecialSymbolStop (reelNumber, 21);
			            soundToPlay = audioManager.clip.reelWildSFX [0];
		            }

	            }
            }
            audioManager.PlaySfx (soundToPlay, audioManager.asReels[reelNumber], false);
        }

        /// <summary>
        /// Sets each row's z so that symbols 1, 5 and 2 layer in row order. With 3 rows and
        /// coverFromUp, rows 0–2 get z -0.05, -0.10 and -0.15; otherwise the order is reversed.
        /// Symbol 2 is pushed a further -0.3 so it stays in front of the others.
        /// </summary>
        protected override void RepositionHighSymbol(int[] symbolArray, bool coverFromUp) {
			for (int j = 0; j < currentSlotMachine.Rows(); j++)
			{
				SlotIconManager symbol = GetSlotIconManagerOnRow(j);
				if (symbol.Icon == 2) {
					symbol.transform.localPosition = new Vector3(symbol.transform.localPosition.x, symbol.transform.localPosition.y, (coverFromUp ? j+1 : currentSlotMachine.Rows() - j) * -0.05f - 0.3f );
				} else if (symbol.Icon == 1 || symbol.Icon == 5) {
					symbol.transform.localPosition = new Vector3(symbol.transform.localPosition.x, symbol.transform.localPosition.y, (coverFromUp ? j+1 : currentSlotMachine.Rows() - j) * -0.05f);
				}
			}
		}

		public override void ResetStats()
		{
			scatterCounter = 0;
			bonusCounter = 0;
			jackpotCounter = 0;
			wildCounter = 0;
		}

		/// <summary>
		/// Pulses every cell on the given reel that shows the symbol: it grows to 1.5× over 0.2 s,
		/// then ping-pongs back once.
		/// </summary>
		private void AnimateSpecialSymbolStop(int _reelNumber, int symbol) {
			for (int row = 0; row < currentSlotMachine.Rows (); row++)
			{
				SlotIconManager slotIcon = ((ReelSpinManager)spinManager).slotReelsObject [_reelNumber].GetComponent<ReelManager> ().GetSlotIconManagerOnRow (row);
				if (slotIcon.Icon == symbol) {
					LeanTween.scale (slotIcon.gameObject, new Vector3 (1.5f, 1.5f, 1.5f), 0.2f)
							.setLoopPingPong(1);
		
				}
			}
		}
    }
}
