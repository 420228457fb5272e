/*
 * Runs this room's free-spin win display. It counts the round's win and the running total up over
 * a fixed two seconds, plays coin sounds during and after the count, and swaps language-specific
 * sprites on the start, spin and stop buttons. Start finds the leopard object in the scene, which
 * CancelCoinLoopTween later uses to stop its coin music. UpdateCoinWin and CancelCoinLoopTween
 * share counterForCoinCollectedSfx: the flag is set when the looping coin sound starts on
 * asCoinSfx, and whichever path runs first plays the one-shot collected clip and clears the flag.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Controller
{
    public class Room2400FreeSpinController : SM_FreeSpinControllerManagerV3
    {
        /// <summary>
        /// True while the looping coin sound is playing on asCoinSfx and the collected clip is
        /// still due.
        /// </summary>
        private bool counterForCoinCollectedSfx = false;
        public AudioClip coinCollectedSfx;
        /// <summary>
        /// Set only in ChangeLanguage. The button sprite methods leave sprites unchanged for any
        /// value other than EN or CN.
        /// </summary>
        private LocaleCode currentLanguage;

        private SlotRoom2400Leopard panthera;

        protected override void Start ()
        {
            base.Start ();
            // CancelCoinLoopTween calls into this object without a check, so a SlotRoom2400Leopard
            // must exist in the scene.
            panthera = GameObject.FindObjectOfType<SlotRoom2400Leopard> ();
        }

        protected override void OnEnable ()
        {
            // Attaches the stop button's release handler before base.OnEnable runs. The null check
            // skips this when no stop panel is assigned.
            if (stopSpin != null) {
                stopSpin.transform.Find ("StopButton").GetComponent<tk2dUIItem> ().OnUp += StopButtonUp;
            }

            base.OnEnable ();
        }

        protected override void OnDisable ()
        {
            if (stopSpin != null) {
                stopSpin.transform.Find ("StopButton").GetComponent<tk2dUIItem> ().OnUp -= StopButtonUp;
            }

            base.OnDisable ();
        }

        protected override void UpdateCoinWin ()
        {
            float coinsLoopTime = 0.0f;

            coinsLoopTime = CoinLoopTime ();

            if (audioManager != null) {
                if (audioManager.asCoinSfx != null) {
                    counterForCoinCollectedSfx = true;
                    // With a dedicated coin source, the clip loops there (the third argument is
                    // true) and the flag is set. Without one, the clip plays once on the shared
                    // multi source and the flag stays false.
                    audioManager.PlayCoinSfx (audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
                } else {
                    audioManager.PlayMultiSfx (audioManager.clip.coinSfx, audioManager.asMultiSource, false);
                }
            }

            // Tweens from 0 to 1 over coinsLoopTime and shows amount times totalWin on each
            // update. At 0.5 with a win of 1,000, the text reads 500. The format adds thousands
            // separators and shows 0 for zero.
            coinWinTween = LeanTween.value (textFreeSpinWin, 0, 1, coinsLoopTime).setOnUpdate ((float amount) => 
                textFreeSpinWin.GetComponent<EasyFontTextMesh> ().Text = ((double)amount * spinManager.slotdata.totalWin).ToString ("###,###,###,##0")).setOnComplete (() => {
                // On completion, the collected clip replaces the loop if the flag is still set. If
                // the flag was already cleared, the coin source is just stopped.
                if(audioManager != null) {
                    if (audioManager.asCoinSfx != null) {
                        if (counterForCoinCollectedSfx) {
                            audioManager.PlayCoinSfx (coinCollectedSfx, audioManager.asCoinSfx, false);
                            counterForCoinCollectedSfx = false;
                        } else {
                            audioManager.StopCoinSourceSfx ();
                        }
                    } else {
                        audioManager.StopMultiSourceSfx ();
                    }
                }
            }).id;


            // The total counts from store_previousAmount up by this win. On completion it is set
            // to freeSpinsTotalCoinsWin, so the count ends on the stored total.
            totalCoinWinTween = LeanTween.value (textFreeSpinTotalWin, 0, 1, coinsLoopTime).setOnUpdate ((float modifier) => 
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh> ().Text = (store_previousAmount + (double)modifier * spinManager.slotdata.totalWin).ToString ("###,###,###,##0")).setOnComplete (() => 
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh> ().Text = freeSpinsTotalCoinsWin.ToString ("###,###,###,##0")).id;
        }

        /// <summary>
        /// Fixed count length in seconds, used by both tweens in UpdateCoinWin.
        /// </summary>
        public override float CoinLoopTime ()
        {
            return 2f;
        }

        /// <summary>
        /// Stops both count tweens early, stops the leopard's coin music and fades the background
        /// music, then jumps both texts to their final values.
        /// </summary>
        public override void CancelCoinLoopTween ()
        {
            LeanTween.cancel (coinWinTween);
            LeanTween.cancel (totalCoinWinTween);

            panthera.CancelCoinBgm ();
            WinBgmGameAudioManager.BgmFadeInOutWith (audioManager, false);

            if (audioManager != null) {
                if (audioManager.asCoinSfx != null) {
                    if (audioManager.asCoinSfx != null) {
                        // The collected clip plays only when there is a positive win and its loop
                        // was started. Otherwise the coin source is just stopped.
                        if (spinManager.slotdata.totalWin > 0 && counterForCoinCollectedSfx) {
                            audioManager.PlayCoinSfx (coinCollectedSfx, audioManager.asCoinSfx, false);
                            counterForCoinCollectedSfx = false;
                        } else {
                            audioManager.StopCoinSourceSfx ();
                        }
                    } else {
                        audioManager.StopMultiSourceSfx ();
                    }
                } else {
                    // With no dedicated coin source, all sound effects are stopped through
                    // SoundManager.
                    SoundManager.StopSFX ();
                }
            }
            // The total text here reads slotdata.freeSpinsTotalCoinsWin, while the completed tween
            // reads the controller's own freeSpinsTotalCoinsWin.
            textFreeSpinWin.GetComponent<EasyFontTextMesh> ().Text = spinManager.slotdata.totalWin.ToString ("###,###,###,##0");
            textFreeSpinTotalWin.GetComponent<EasyFontTextMesh> ().Text = (spinManager.slotdata.freeSpinsTotalCoinsWin).ToString ("###,###,###,##0");
        }

        public override void ChangeLanguage (LanguageData data)
        {
            // Stores the locale for the sprite methods below, then lets the base class apply the
            // rest of the language data.
            currentLanguage = data.localeCode;
            base.ChangeLanguage (data);
        }

        /// <summary>
        /// Sets the sprite on the FreeSpinStartImg child. CN names insert "_CN" before "_down".
        /// </summary>
        public void StartButtonDown (bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN) {
                if (pressDown) {
                    freeSpinPressButton.transform.Find ("FreeSpinStartImg").GetComponent<tk2dSprite> ().SetSprite ("FreeSpinStart_down");
                } else {
                    freeSpinPressButton.transform.Find ("FreeSpinStartImg").GetComponent<tk2dSprite> ().SetSprite ("FreeSpinStart");
                }
            } else if (currentLanguage == LocaleCode.CN) {
                if (pressDown) {
                    freeSpinPressButton.transform.Find ("FreeSpinStartImg").GetComponent<tk2dSprite> ().SetSprite ("FreeSpinStart_CN_down");
                } else {
                    freeSpinPressButton.transform.Find ("FreeSpinStartImg").GetComponent<tk2dSprite> ().SetSprite ("FreeSpinStart_CN");
                }
            }
        }

        public void SpinButtonDown (bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN) {
                if (pressDown) {
                    spinBtn.GetComponent<tk2dSprite> ().SetSprite ("SpinBtn_down");
                } else {
                    spinBtn.GetComponent<tk2dSprite> ().SetSprite ("SpinBtn");
                }
            } else if (currentLanguage == LocaleCode.CN) {
                if (pressDown) {
                    spinBtn.GetComponent<tk2dSprite> ().SetSprite ("SpinBtn_CN_down");
                } else {
                    spinBtn.GetComponent<tk2dSprite> ().SetSprite ("SpinBtn_CN");
                }
            }
        }

        /// <summary>
        /// Only restores the released sprite; OnEnable attaches no press-down handler for this
        /// button.
        /// </summary>
        public void StopButtonUp ()
        {
            if (currentLanguage == LocaleCode.EN) {
                stopSpin.transform.Find ("StopButton").GetComponent<tk2dSprite> ().SetSprite ("StopBtn");
            } else if (currentLanguage == LocaleCode.CN) {
                stopSpin.transform.Find ("StopButton").GetComponent<tk2dSprite> ().SetSprite ("StopBtn_CN");
            }
        }
    }
}
