/*
 * Counts the free-spin win texts up over a fixed two-second tween while a coin sound plays, then
 * stops the sound and sets the total text to the accumulated free-spin win.
 */
using UnityEngine;
namespace ValbeTia.SlotMachine
{
    public class Room1700FreeSpinController : SM_FreeSpinControllerManagerV3
    {
        protected override void UpdateCoinWin()
        {
            var accelerateDeductSec = 0f;
            // The count-up length comes from CoinLoopTime, which this room fixes at 2 seconds, so
            // the 0f above never takes effect.
            accelerateDeductSec = CoinLoopTime();
            if (audioManager != null)
            {
                // A dedicated coin source plays the clip with the flag true when one is assigned;
                // otherwise the shared multi-source player is used with false, and the completion
                // callback stops whichever was chosen.
                if (audioManager.asCoinSfx != null)
                {
                    audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx,true);
                }
                else
                {
                    audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource,false);
                }
            }
            // Both tweens run a factor from 0 to 1; with totalWin 1000, halfway through the win
            // text reads 500 and the total text reads store_previousAmount plus 500.
            coinWinTween = LeanTween.value(textFreeSpinWin, 0, 1, accelerateDeductSec).setOnUpdate((float amount) => {
                textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = ((double)amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0");
            }).setOnComplete(() => {
                if (audioManager != null)
                {
                    if (audioManager.asCoinSfx != null)
                        audioManager.StopCoinSourceSfx();
                    else
                        audioManager.StopMultiSourceSfx();
                }
            }).id;
            totalCoinWinTween = LeanTween.value(textFreeSpinTotalWin, 0, 1, accelerateDeductSec).setOnUpdate((float modifier) => {
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (store_previousAmount + ((double)modifier * spinManager.slotdata.totalWin)).ToString("###,###,###,##0");
            }).setOnComplete(() => {
                // On completion the total text takes freeSpinsTotalCoinsWin instead of the last
                // interpolated value.
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }).id;
        }

        public override float CoinLoopTime()
        {
            return 2.0f;
        }
    }
}
