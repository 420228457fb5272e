/*
 * Animates the free-spin win counters and their coin sounds when a spin's win is shown.
 * UpdateCoinWin starts two tweens over CoinLoopTime seconds: one counts the current spin win up
 * from zero to totalWin, and the other adds the same growing amount on top of store_previousAmount
 * for the running total. When the looping coin sound starts, counterForCoinCollectedSfx is set.
 * Whichever runs first, the tween's completion or CancelCoinLoopTween, plays the collected clip
 * once and clears it. Cancelling stops both tweens and writes the final values straight to the
 * texts.
 */
using UnityEngine;
namespace ValbeTia.SlotMachine.Controller
{
    public class Room2100FreeSpinController : SM_FreeSpinControllerManagerV3
    {

        /// <summary>
        /// Set only when the looping coin sound starts, so the one-shot collected clip replaces it
        /// at most once per loop.
        /// </summary>
        bool counterForCoinCollectedSfx;

        public AudioClip coinCollectedSfx;

        protected override void UpdateCoinWin()
        {
            float count = 0;
            count = CoinLoopTime();

            if (audioManager != null)
            {
                // if has COINS SFX, PLAY COIN SFX
                if (audioManager.asCoinSfx != null)
                {
                    counterForCoinCollectedSfx = true;
                    audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
                }
                // if NO COINS SFX, PLAY LINE WIN SFX
                else
                    audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource, false);
            }

            // The tween runs from 0 to 1 and scales totalWin. With amount 0.5 and totalWin 1000
            // the text shows "500". The format always keeps at least one digit, so 0 shows "0" and
            // 1234567 shows "1,234,567".
            coinWinTween = LeanTween.value(textFreeSpinWin, 0, 1, count).setOnUpdate((float amount) =>
            {
                textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = ((double)amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                if (audioManager != null)
                {
                    if (audioManager.asCoinSfx != null)
                    {
                        if (counterForCoinCollectedSfx)
                        {
                            audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx, false);
                            counterForCoinCollectedSfx = false;
                        }
                        else
                            audioManager.StopCoinSourceSfx();
                    }
                    else
                        audioManager.StopMultiSourceSfx();
                }
            }).id;

            totalCoinWinTween = LeanTween.value(textFreeSpinTotalWin, 0, 1, count).setOnUpdate((float modifier) =>
            {
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (store_previousAmount + ((double)modifier * spinManager.slotdata.totalWin)).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                // The final total comes from freeSpinsTotalCoinsWin rather than the tweened sum.
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }).id;
        }
        public override float CoinLoopTime()
        {
            // This fixed duration is used by both tweens.
            return 2f;
        }
        public override void CancelCoinLoopTween()
        {
            LeanTween.cancel(coinWinTween);
            LeanTween.cancel(totalCoinWinTween);

            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {
                    if (audioManager.asCoinSfx != null)
                    {
                        // The collected clip plays only if there was a win and the loop sound is
                        // still flagged; otherwise the coin source is stopped.
                        if (spinManager.slotdata.totalWin > 0 && counterForCoinCollectedSfx)
                        {
                            audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx, false);
                            counterForCoinCollectedSfx = false;
                        }
                        else
                            audioManager.StopCoinSourceSfx();
                    }
                    else
                        audioManager.StopMultiSourceSfx();
                }
                else
                    SoundManager.StopSFX();
            }
            // These lines set the end values directly, so both texts are correct even when the
            // tweens were cut short.
            textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.totalWin.ToString("###,###,###,##0");
            textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
        }



    }
}
