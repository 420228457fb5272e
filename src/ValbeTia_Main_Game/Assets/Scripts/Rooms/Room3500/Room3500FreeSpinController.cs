/*
 * Drives the coin count-up shown during free spins. Two LeanTween value tweens run for the fixed 2
 * seconds of CoinLoopTime: one counts this spin's win up from zero, and the other adds it on top
 * of the stored previous total. counterForCoinCollectedSfx links the looping coin sound started at
 * the beginning with the one-shot collected sound. Whichever of normal completion or an early
 * CancelCoinLoopTween comes first plays that sound, and the other path only stops the source.
 * Cancelling also snaps both texts to the final values from slotdata.
 */
using DG.Tweening;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room3500FreeSpinController : SM_FreeSpinControllerManagerV3
    {
        /// <summary>
        /// Set when the coin loop starts on the dedicated coin source. Whichever of the win tween's
        /// completion or the cancel plays coinCollectedSfx first clears it, so that sound plays at
        /// most once per UpdateCoinWin call.
        /// </summary>
        bool counterForCoinCollectedSfx;
        /// <summary>
        /// One-shot sound played on the coin source when the count-up ends or is cancelled.
        /// </summary>
        public AudioClip coinCollectedSfx;

        protected override void UpdateCoinWin()
        {
            float duration = 0;
            duration = CoinLoopTime();


            // With no dedicated coin source, the sound goes to the shared multi source and the
            // flag stays false.
            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {
                    counterForCoinCollectedSfx = true;
                    audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx);
                }
                else
                {
                    audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource);
                }
            }


            coinWinTween = LeanTween.value(textFreeSpinWin, 0, 1, duration).setOnUpdate((float amount) =>
            {
                // amount runs from 0 to 1, so the text shows that fraction of totalWin. At 0.25 of
                // a 4000 win it reads 1,000. The format groups thousands and prints 0 for a zero
                // value.
                textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = ((double)amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0");

            }).setOnComplete(() =>
            {
                if (audioManager != null)
                {
                    if (audioManager.asCoinSfx != null)
                    {
                        // Plays the collected sound only if the cancel path has not already done
                        // so; otherwise it just stops the coin source.
                        if (counterForCoinCollectedSfx)
                        {
                            audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx, false);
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

            totalCoinWinTween = LeanTween.value(textFreeSpinTotalWin, 0, 1, duration).setOnUpdate((float modifier) =>
            {
                // Adds the animated share of this spin's win to store_previousAmount, the total
                // from before this spin.
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (store_previousAmount + ((double)modifier * spinManager.slotdata.totalWin))
                    .ToString("###,###,###,##0");

            }).setOnComplete(() =>
            {
                // At the end the text comes from freeSpinsTotalCoinsWin, not from the animated
                // sum.
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }).id;
        }

        public override float CoinLoopTime()
        {
            // A fixed 2 seconds for every win, unlike the tiered timing in the play controllers.
            return 2;
        }

        public override void CancelCoinLoopTween()
        {
            // Both ids come from UpdateCoinWin. Cancelled tweens skip their onComplete handlers,
            // so the sound handling below takes their place.
            LeanTween.cancel(coinWinTween);
            LeanTween.cancel(totalCoinWinTween);

            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {

                    if (audioManager.asCoinSfx != null)
                    {
                        // Plays the collected sound only for a non-zero win that has not had it
                        // yet. A zero win just silences the coin source.
                        if (spinManager.slotdata.totalWin > 0 && counterForCoinCollectedSfx)
                        {
                            audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx, false);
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
                    // Without a dedicated coin source, sound effects are stopped through
                    // SoundManager.
                    SoundManager.StopSFX();
                }
                WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
            }
            // Snaps both texts to the final values at once, because the tweens that would have
            // finished the count were cancelled.
            textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.totalWin.ToString("###,###,###,##0");
            textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
        }
        
    }
}
