/*
 * Runs the win count-up during free spins. UpdateCoinWin starts two tweens of equal length: one
 * counts the current win up from 0, the other counts the running total up from
 * store_previousAmount. It also picks a looping coin source or a multi source for the coin sound.
 * The counterForCoinCollectedSfx flag links the start of the count to its end: the completion
 * callback or CancelCoinLoopTween, whichever runs first, plays coinCollectedSfx once and clears
 * the flag. Cancelling also sets both texts to their final values and fades the background music
 * back.
 */
namespace ValbeTia.SlotMachine.Controller
{
    using ValbeTia.SlotMachine.Sound;
    using UnityEngine;

    public class Room3900FreeSpinController : SM_FreeSpinControllerManagerV3
    {
        // value to for trick the coin sfx
        private bool counterForCoinCollectedSfx = false;
        /// <summary>
        /// Played on the looping coin source when a count-up that started with that loop ends or is
        /// cancelled.
        /// </summary>
        public AudioClip coinCollectedSfx;

        protected override void UpdateCoinWin()
        {
            float coinLoopTime = 0.0f;

            // Here CoinLoopTime always returns 2 s, so every free-spin win counts for the same
            // time.
            coinLoopTime = CoinLoopTime();

            // the audioManager can be NULL, so we need check  the audioManager before access the member inside
            // this one is for main coin roll
            if (audioManager != null)
            {
                // The looping path sets the flag so the end of the count can replace the loop with
                // the collected clip; the multi-source path leaves the flag unset.
                if (audioManager.asCoinSfx != null)
                {
                    // use coin loop update
                    counterForCoinCollectedSfx = true;

                    audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
                }
                else
                {
                    audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource, false);
                }
            }

            // The tween ids are stored so CancelCoinLoopTween can stop both count-ups.
            coinWinTween = LeanTween.value(textFreeSpinWin, 0, 1, coinLoopTime).setOnUpdate(
                (float amount) =>
                {
                    // amount runs from 0 to 1, so with a totalWin of 3000 the text reads "1,500"
                    // halfway through; the format groups thousands and shows "0" for zero.
                    textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = ((double)amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0");
                }).setOnComplete(() =>
                {
                    if (audioManager != null)
                    {
                        if (audioManager.asCoinSfx != null)
                        {
                            if (counterForCoinCollectedSfx == true)
                            {
                                audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx);
                                // Clearing the flag here keeps a later cancel from playing the
                                // clip a second time.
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

            // this can be for total wins
            totalCoinWinTween = LeanTween.value(textFreeSpinTotalWin, 0, 1, coinLoopTime).setOnUpdate(
        (float modifier) =>
        {
            // Shows the previous total plus a growing share of this win.
            textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (store_previousAmount + ((double)modifier * spinManager.slotdata.totalWin)).ToString("###,###,###,##0");
        }).setOnComplete(() =>
        {
            // On completion the text becomes freeSpinsTotalCoinsWin, so it ends on the stored
            // total, not on the last interpolated value.
            textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
        }).id;

        }

        public override float CoinLoopTime()
        {
            return 2.0f;
        }

        public override void CancelCoinLoopTween()
        {
            // Both count-ups are stopped before the texts are set below, so no later tween update
            // overwrites the final values.
            LeanTween.cancel(coinWinTween);
            LeanTween.cancel(totalCoinWinTween);

            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {
                    if (audioManager.asCoinSfx != null)
                    {
                        // The collected clip plays only when there was a win and the loop was
                        // started; otherwise the coin source is just stopped.
                        if (spinManager.slotdata.totalWin > 0 && counterForCoinCollectedSfx == true)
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

                // fade back the bgm
                WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
            }
            // Both texts are set to totalWin and freeSpinsTotalCoinsWin, so a cancelled count
            // still shows the final amounts.
            textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.totalWin.ToString("###,###,###,##0");
            textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
        }
    }
}
