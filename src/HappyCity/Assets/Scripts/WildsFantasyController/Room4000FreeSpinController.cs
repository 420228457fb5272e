/*
 * Runs the free-spin panel for one slot room. It swaps the two spin buttons and the stop button
 * between normal and "_down" sprites for the current locale, and it counts the win displays up
 * over a fixed two-second tween with coin sounds. It also relabels the panel when the language
 * changes. Sprite names come from the freeSpinPanelLangEN and freeSpinPanelLangCN arrays: index 1
 * is the spin button, 5 the spin text, 6 the stop text and 7 the stop button body. UpdateCoinWin
 * starts the count-up and sets a flag. Either its tween completion or CancelCoinLoopTween later
 * consumes that flag.
 */
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room4000FreeSpinController : SM_FreeSpinControllerManagerV3
    {
        /// <summary>
        /// Set when UpdateCoinWin starts the looping coin sound on asCoinSfx. It is cleared once
        /// coinCollectedSfx has played, so that clip plays at most once per count-up.
        /// </summary>
        private bool counterForCoinCollectedSfx = false;
        public AudioClip coinCollectedSfx;
        LocaleCode currentLanguage = LocaleCode.US;
        public tk2dUIItem spinBtn1;
        public GameObject SpinBtnText;
        public GameObject SpinBtnText1;
        public GameObject StopBtnText;
        /// <summary>
        /// The handlers are kept in fields so OnDisable can unsubscribe the exact delegate
        /// instances that were added. A fresh lambda there would not match and would leave the
        /// buttons subscribed.
        /// </summary>
        private System.Action spinDownHandler, spinUpHandler;

        protected override void OnEnable()
        {
            base.OnEnable();
            // The assignment inside += stores the lambda and subscribes it in one step. spinBtn1
            // then reuses the same delegate, so pressing either button updates both.
            spinBtn.OnDown += spinDownHandler = () => SpinButtonDown(true);
            spinBtn1.OnDown += spinDownHandler;
            spinBtn.OnUp += spinUpHandler = () => SpinButtonDown(false);
            spinBtn1.OnUp += spinUpHandler;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            spinBtn.OnDown -= spinDownHandler;
            spinBtn1.OnDown -= spinDownHandler;
            spinBtn.OnUp -= spinUpHandler;
            spinBtn1.OnUp -= spinUpHandler;
        }

        /// <summary>
        /// Both spin buttons and both spin text sprites always change together. For example, if
        /// freeSpinPanelLangEN[1] is "Spin", a press shows "Spin_down" and a release shows "Spin"
        /// again. Locales other than US and CN leave every sprite unchanged.
        /// </summary>
        public void SpinButtonDown(bool pressDown)
        {
            if (LanguageManager.Locale == LocaleCode.US)
            {
                if (pressDown)
                {
                    spinBtn.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[1] + "_down");
                    spinBtn1.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[1] + "_down");
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[5] + "_down");
                    SpinBtnText1.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[5] + "_down");
                }
                else
                {
                    spinBtn.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[1]);
                    spinBtn1.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[1]);
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[5]);
                    SpinBtnText1.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[5]);
                }
            }
            else if (LanguageManager.Locale == LocaleCode.CN)
            {
                if (pressDown)
                {
                    spinBtn.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[1] + "_down");
                    spinBtn1.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[1] + "_down");
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[5] + "_down");
                    SpinBtnText1.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[5] + "_down");
                }
                else
                {
                    spinBtn.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[1]);
                    spinBtn1.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[1]);
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[5]);
                    SpinBtnText1.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[5]);
                }
            }
        }


        /// <summary>
        /// The stop button is switched to its pressed sprite before the base stop runs.
        /// </summary>
        protected override void StopSpinInstantly()
        {
            StopButtonDown(true);
            base.StopSpinInstantly();
        }

        /// <summary>
        /// The stop button body is the child named "StopButton" under stopSpin and uses index 7.
        /// Its text sprite uses index 6. As in SpinButtonDown, only US and CN are handled.
        /// </summary>
        public void StopButtonDown(bool pressDown)
        {
            if (LanguageManager.Locale == LocaleCode.US)
            {
                if (pressDown)
                {
                    stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[7] + "_down");
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[6] + "_down");
                }
                else
                {
                    stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[7]);
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[6]);
                }
            }
            else if (LanguageManager.Locale == LocaleCode.CN)
            {
                if (pressDown)
                {
                    stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[7] + "_down");
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[6] + "_down");
                }
                else
                {
                    stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[7]);
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[6]);
                }
            }
        }

        protected override void UpdateCoinWin()
        {
            // The duration is shared by both tweens below, so the two counters finish together.
            float loopTime = 0;
            loopTime = CoinLoopTime();

            // With a dedicated coin source, the coin clip plays through asCoinSfx and the flag is
            // set. Otherwise it plays once on the multi source and the flag stays false.
            if (audioManager != null)
            {
                if(audioManager.asCoinSfx != null)
                {
                    counterForCoinCollectedSfx = true;
                    audioManager.PlayCoinSfx(audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
                }
                else
                {
                    audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource, false);
                }
            }

            // amount runs from 0 to 1 over loopTime, and the text shows that fraction of totalWin.
            // For example, with totalWin 5000, amount 0.5 shows "2,500". The format adds thousands
            // separators and prints "0" for zero.
            coinWinTween = LeanTween.value(textFreeSpinWin, 0, 1, loopTime).setOnUpdate((float amount) => {
                textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = ((double)amount * spinManager.slotdata.totalWin).ToString("###,###,###,##0");
            }).setOnComplete(() => {
                if (audioManager != null)
                    if (audioManager.asCoinSfx != null)
                    {
                        // True only if this count-up started the coin sound and
                        // CancelCoinLoopTween has not already played the collected clip.
                        if (counterForCoinCollectedSfx == true)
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
            }).id;
            // The running total starts from store_previousAmount and adds the same fraction of
            // totalWin. On completion it is overwritten with freeSpinsTotalCoinsWin.
            totalCoinWinTween = LeanTween.value(textFreeSpinTotalWin, 0, 1, loopTime).setOnUpdate((float modifier) => {
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (store_previousAmount + ((double)modifier * spinManager.slotdata.totalWin)).ToString("###,###,###,##0");
            }).setOnComplete(() => {
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }).id;
        }


        /// <summary>
        /// A fixed two seconds, whatever the size of the win.
        /// </summary>
        public override float CoinLoopTime()
        {
            return 2.0f;
        }

        /// <summary>
        /// Skips the count-up. Both tweens are cancelled by their stored ids, and then the texts
        /// are set directly to their final values from slotdata.
        /// </summary>
        public override void CancelCoinLoopTween()
        {
            LeanTween.cancel(coinWinTween);
            LeanTween.cancel(totalCoinWinTween);
            if (audioManager != null)
            {
                if (audioManager.asCoinSfx != null)
                {
                    // The collected clip plays only when there was a win and the flag is still
                    // set. Otherwise the coin source is just stopped.
                    if (spinManager.slotdata.totalWin > 0 && counterForCoinCollectedSfx == true)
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
                    SoundManager.StopSFX();
                }
                ValbeTia.SlotMachine.Sound.WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
            }
            // These final writes are what the panel shows after a skip, since the tweens never
            // reach their last frames.
            textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.totalWin.ToString("###,###,###,##0");
            textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = spinManager.slotdata.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
        }

        /// <summary>
        /// Any locale other than CN falls back to the English sprites. The button sprites are set
        /// by fixed names ("SpinBtn", "StopBtn" and their "_CN" forms). The panel objects take the
        /// entry at the same index from the language array.
        /// </summary>
        public override void ChangeLanguage(LanguageData data)
        {
            if (data.localeCode == LocaleCode.CN)
            {
                if (spinBtn != null) spinBtn.transform.GetComponent<tk2dSprite>().SetSprite("SpinBtn_CN");
                // The language array must have at least freeSpinPanelObject.Length entries, or
                // this loop indexes past its end.
                for (int i = 0; i < freeSpinPanelObject.Length; i++)
                {
                    freeSpinPanelObject[i].SetSprite(freeSpinPanelLangCN[i]);
                }
                if (stopSpin != null) stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite("StopBtn_CN");
                // The spin and stop text sprites get their released form here, which resets any
                // pressed state after the change.
                if (SpinBtnText != null) SpinBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[5]);
                if (SpinBtnText1 != null) SpinBtnText1.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[5]);
                if (StopBtnText != null) StopBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangCN[6]);
            }
            else
            {
                if (spinBtn != null) spinBtn.transform.GetComponent<tk2dSprite>().SetSprite("SpinBtn");
                for (int i = 0; i < freeSpinPanelObject.Length; i++)
                {
                    freeSpinPanelObject[i].SetSprite(freeSpinPanelLangEN[i]);
                }
                if (stopSpin != null) stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite("StopBtn");
                if (SpinBtnText != null) SpinBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[5]);
                if (SpinBtnText1 != null) SpinBtnText1.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[5]);
                if (StopBtnText != null) StopBtnText.GetComponent<tk2dSprite>().SetSprite(freeSpinPanelLangEN[6]);
            }

            // The base handling runs after the room-specific sprites have been set.
            base.ChangeLanguage(data);
        }

    }
}
