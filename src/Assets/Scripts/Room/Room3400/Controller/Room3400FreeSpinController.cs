/*
 * Counts the free-spin win and running total up on screen over a computed duration, playing a coin
 * loop sound during the count and a collected sound or silence when it ends or is cut short.
 * UpdateCoinWin starts two LeanTween value tweens and keeps their ids so CancelCoinLoopTween can
 * stop them and set both texts to final values. CoinLoopTime lengthens the count when the Room3400
 * spin manager reports a mystery scatter coin win. counterForCoinCollectedSfx is shared by the
 * completion and cancel paths so the collected clip follows only a started coin loop.
 */
using UnityEngine;
using TMPro;

namespace ValbeTia.SlotMachine.Controller
{
    /// <summary>
    /// Room3400 free spin controller.
    /// </summary>
    public class Room3400FreeSpinController : SM_FreeSpinControllerManagerV3
    {
        /// <summary>
        /// Set only when the dedicated coin source starts the loop, and cleared once the collected
        /// clip has played.
        /// </summary>
        private bool counterForCoinCollectedSfx = false;
        public AudioClip coinCollectedSfx;
        
        


    	/// <summary>
    	/// Base count duration in seconds, to which CoinLoopTime adds scatter time.
    	/// </summary>
    	public float defaultCoinLoopTime = 2f;
        protected override void UpdateCoinWin()
        {
    		float coinLoopTime = 0;

			coinLoopTime = CoinLoopTime ();

            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {
                    counterForCoinCollectedSfx = true;
                    audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
                }
                else
                {
                    audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource);
                }
                    
            }
    			
			// Tweens 0 to 1 over coinLoopTime and scales by this spin's win, so a totalWin of
			// 12000 shows "6,000" halfway through; the format prints zero as "0".
			coinWinTween = LeanTween.value(textFreeSpinWin, 0, 1, coinLoopTime).setOnUpdate(
			(float amount) =>
			{
				textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text =
					(amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0");
			}
			).setOnComplete(() =>
			{
                if (audioManager != null)
                {
                    if (audioManager.asCoinSfx != null)
                    {

                        // Plays the collected clip on the coin source only if the loop was
                        // started, otherwise just stops that source.
                        if (counterForCoinCollectedSfx)
                        {
                            
                            audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx);
                            counterForCoinCollectedSfx = false;
                        }
                        else
                        {
                            audioManager.StopCoinSourceSfx();
                        }
                    }
                    else
                    {
                        audioManager.StopMultiSourceSfx();
                    }
                        
                }
			}).id;

			// Counts from store_previousAmount up by this spin's win; on completion the text is
			// overwritten with freeSpinsTotalCoinsWin.
			totalCoinWinTween = LeanTween.value(textFreeSpinTotalWin, 0, 1, coinLoopTime).setOnUpdate(
				(float modifier) =>
				{
					textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text =
						(store_previousAmount + modifier * spinManager.slotdata.totalWin).ToString("###,###,###,##0");
				}).setOnComplete(() =>
				{
						textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text =
						(freeSpinsTotalCoinsWin).ToString("###,###,###,##0");
						
				}).id;
        }

        public override float CoinLoopTime()
        {
			float coinLoopTime = defaultCoinLoopTime;

			// With a scatter coin win and line wins, kinds 2, 3 and 4 add 3, 4 and 5 seconds and
			// any other kind adds 6; without line wins each adds one second less, so kind 3 alone
			// gives 2 + 3 = 5 seconds.
			if (((Room3400SpinManager)spinManager).MysteriousScatterCoinWin () > 0 && spinManager.slotdata.winLineCount > 0) {
				if (((Room3400SpinManager)spinManager).MysteryScatterKind() == 2) {
					coinLoopTime += 3;
				} else if(((Room3400SpinManager)spinManager).MysteryScatterKind() == 3){
					coinLoopTime += 4;
				}else if(((Room3400SpinManager)spinManager).MysteryScatterKind() == 4){
					coinLoopTime += 5;
				}else{
					coinLoopTime += 6;
				}
			} else if (((Room3400SpinManager)spinManager).MysteriousScatterCoinWin () > 0 && spinManager.slotdata.winLineCount == 0) {
				if (((Room3400SpinManager)spinManager).MysteryScatterKind() == 2) {
					coinLoopTime += 2;
				} else if(((Room3400SpinManager)spinManager).MysteryScatterKind() == 3){
					coinLoopTime += 3;
				}else if(((Room3400SpinManager)spinManager).MysteryScatterKind() == 4){
					coinLoopTime += 4;
				}else{
					coinLoopTime += 5;
				}
			}

			return coinLoopTime;
        }


        public override void CancelCoinLoopTween()
        {
            
            // Both counts are stopped by their stored ids, and the texts are set directly at the
            // end of this method.
            LeanTween.cancel(coinWinTween);
            LeanTween.cancel(totalCoinWinTween);
        	if (audioManager != null)
            {
					if (audioManager.asCoinSfx != null)
					{
		                if (audioManager.asCoinSfx != null)
		                {

		                    // The collected clip plays only when this spin won coins and the coin
		                    // loop had been started.
		                    if (spinManager.slotdata.totalWin > 0 && counterForCoinCollectedSfx)
		                    {
		                        
		                        audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx);
		                        counterForCoinCollectedSfx = false;
		                    }
		                    else
		                    {
		                        audioManager.StopCoinSourceSfx();
		                    }
		                }
		                else
		                {
		                    audioManager.StopMultiSourceSfx();
		                }
					
					}

					else
					{
						SoundManager.StopSFX();
					}
				Sound.WinBgmGameAudioManager.BgmFadeInOutWith(audioManager,false);
			}
			// Shows the final spin win and slotdata's running total in place of whatever partial
			// values the stopped tweens left.
			textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text =
				(spinManager.slotdata.totalWin).ToString("###,###,###,##0");
			textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text =
				(spinManager.slotdata.freeSpinsTotalCoinsWin).ToString("###,###,###,##0");
        }

    }
}
