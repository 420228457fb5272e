/*
 * Drives a room's free-spin panel: it slides the panel into or out of view and counts up the win
 * shown for the current spin and the running free-spin total. UpdateCoinWin picks one of two
 * sounds, depending on whether a coin audio source exists. It then starts two LeanTween value
 * tweens that share the CoinLoopTime duration. Their ids go into coinWinTween and
 * totalCoinWinTween so code that knows those ids can cancel them.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room1600FreeSpinController : SM_FreeSpinControllerManagerV3
    {
        public override void ShowPanel(bool boolean)
        {
            SetCurrentActivePanelController(this, boolean);
            // Clears any move still running on the panel, so that quick show/hide toggles do not
            // leave two tweens pulling against each other.
            LeanTween.cancel(this.gameObject);
            // Showing moves the panel to local Y 0 and hiding moves it back to defaultPositionY,
            // each over one second.
            LeanTween.moveLocalY(this.gameObject, boolean ? 0 : defaultPositionY, 1f).setEase(LeanTweenType.linear);
        }

        protected override void UpdateCoinWin()
        {
            float count = 0;
            count = CoinLoopTime();

            if (audioManager != null)
            {
                // if has COINS SFX, PLAY COIN SFX
                if (audioManager.asCoinSfx != null)
                    audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
                // if NO COINS SFX, PLAY LINE WIN SFX
                else
                    audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource, false);
            }

            // The tween value runs from 0 to 1 over count seconds and scales totalWin. For
            // example, with totalWin 5000, a value of 0.5 shows "2,500", and the format shows "0"
            // when the win is zero.
            coinWinTween = LeanTween.value(textFreeSpinWin, 0, 1, count).setOnUpdate((float amount) =>
            {
                textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = ((double)amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                // Stops the same source that was started above, using the same asCoinSfx test.
                if (audioManager != null)
                {
                    if (audioManager.asCoinSfx != null)
                        audioManager.StopCoinSourceSfx();
                    else
                        audioManager.StopMultiSourceSfx();
                }
            }).id;

            totalCoinWinTween = LeanTween.value(textFreeSpinTotalWin, 0, 1, count).setOnUpdate((float modifier) =>
            {
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (store_previousAmount + ((double)modifier * spinManager.slotdata.totalWin)).ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                // On completion the text is set to freeSpinsTotalCoinsWin rather than left at
                // store_previousAmount plus totalWin.
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }).id;

        }
    }
}
