/*
 * Drives the free-spin panel for this room. It swaps button sprites between a normal and a pressed
 * look for two spin buttons and a stop button. It counts the per-spin win and the running
 * free-spin total up over a fixed two seconds, and it restyles the panel when the language
 * changes. Sprite names come from two inherited arrays, one per language, indexed the same way,
 * with "_down" appended for the pressed look. A private flag links the count-up's completion with
 * CancelCoinLoopTween, so the coin-collected clip plays once per count-up.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Controller{
    /// <summary>
    /// spinBtn, stopSpin, the language arrays, the tween ids, the win texts, store_previousAmount
    /// and freeSpinsTotalCoinsWin are not declared here and come from the base controller.
    /// </summary>
    public class Room4100FreeSpinController : SM_FreeSpinControllerManagerV3 {

        /// <summary>
        /// Set to true when a coin loop starts on the dedicated coin source. Whichever finishing
        /// path (tween completion or cancel) sees it true plays the collected clip and clears it;
        /// the other path only stops the source.
        /// </summary>
        private bool counterForCoinCollectedSfx = false;
        /// <summary>
        /// Played on the coin source in place of the loop sound when a count-up finishes or is
        /// cancelled while the flag above is set.
        /// </summary>
        public AudioClip coinCollectedSfx;

        LocaleCode currentLanguage;

        /// <summary>
        /// A second spin button that gets the same handlers and always receives the same sprite as
        /// spinBtn.
        /// </summary>
        public tk2dUIItem spinBtn1;
        /// <summary>
        /// Text overlays for the two spin buttons, switched between normal and "_down" sprites
        /// together with the buttons.
        /// </summary>
        public GameObject SpinBtnText;
        public GameObject SpinBtnText1;
        /// <summary>
        /// Text overlay on the stop button, switched together with the stop button sprite.
        /// </summary>
        public GameObject StopBtnText;

        /// <summary>
        /// Both spin buttons share one press handler and one release handler. Using method groups
        /// lets OnDisable remove exactly these subscriptions, so repeated enable/disable cycles do
        /// not stack duplicate handlers.
        /// </summary>
        protected override void OnEnable () {
            base.OnEnable ();
            spinBtn.OnDown += OnSpinBtnDown;
            spinBtn1.OnDown += OnSpinBtnDown;
            spinBtn.OnUp += OnSpinBtnUp;
            spinBtn1.OnUp += OnSpinBtnUp;
        }

        protected override void OnDisable () {
            base.OnDisable ();
            spinBtn.OnDown -= OnSpinBtnDown;
            spinBtn1.OnDown -= OnSpinBtnDown;
            spinBtn.OnUp -= OnSpinBtnUp;
            spinBtn1.OnUp -= OnSpinBtnUp;
        }

        /// <summary>
        /// A press shows the pressed look and a release restores the normal look, both through
        /// SpinButtonDown.
        /// </summary>
        private void OnSpinBtnDown () {
            SpinButtonDown(true);
        }

        private void OnSpinBtnUp () {
            SpinButtonDown(false);
        }

        /// <summary>
        /// Sets the pressed look (pressDown true) or the normal look on both spin buttons and their
        /// texts. The button uses entry 1 and the text uses entry 5 of the active locale's array.
        /// For example, if entry 1 is "X", a press sets "X_down" and a release sets "X" again. Only
        /// EN and CN are handled; under any other locale the sprites stay as they are.
        /// </summary>
        public void SpinButtonDown(bool pressDown)
        {
            if (LanguageManager.Locale == LocaleCode.EN)
            {
                if (pressDown)
                {
                    spinBtn.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangEN [1]+"_down");
                    spinBtn1.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangEN [1]+"_down");
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangEN [5]+"_down");
                    SpinBtnText1.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangEN [5]+"_down");
                }
                else
                {
                    spinBtn.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangEN [1]);
                    spinBtn1.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangEN [1]);
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangEN [5]);
                    SpinBtnText1.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangEN [5]);
                }
            }
            else if (LanguageManager.Locale == LocaleCode.CN)
            {
                if (pressDown)
                {
                    spinBtn.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangCN [1]+"_down");
                    spinBtn1.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangCN [1]+"_down");
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangCN [5]+"_down");
                    SpinBtnText1.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangCN [5]+"_down");
                }
                else
                {
                    spinBtn.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangCN [1]);
                    spinBtn1.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangCN [1]);
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangCN [5]);
                    SpinBtnText1.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangCN [5]);
                }
            }
        }

        /// <summary>
        /// Puts the stop button into its pressed look before the base class carries out the instant
        /// stop.
        /// </summary>
        protected override void StopSpinInstantly()
        {
            StopButtonDown (true);
            base.StopSpinInstantly ();
        }

        /// <summary>
        /// Follows the same pattern as SpinButtonDown for the stop button, found as the child named
        /// "StopButton" under stopSpin (entry 7), and its text (entry 6). Transform.Find returns
        /// null when no child has that name, and the chained GetComponent call would then throw.
        /// </summary>
        public void StopButtonDown(bool pressDown)
        {
            if (LanguageManager.Locale == LocaleCode.EN)
            {
                if (pressDown)
                {
                    stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangEN [7]+"_down");
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangEN [6]+"_down");
                }
                else
                {
                    stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangEN [7]);
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangEN [6]);
                }
            }
            else if (LanguageManager.Locale == LocaleCode.CN)
            {
                if (pressDown)
                {
                    stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangCN [7]+"_down");
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangCN [6]+"_down");
                }
                else
                {
                    stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangCN [7]);
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangCN [6]);
                }
            }
        }


        /// <summary>
        /// Starts two parallel tweens lasting CoinLoopTime seconds. One counts this spin's win from
        /// 0 to totalWin; the other counts the running total up from store_previousAmount by the
        /// same amount. The loop sound starts first: on the dedicated coin source when it exists
        /// (raising the flag), otherwise on the shared multi-source. Both tween ids are kept so
        /// CancelCoinLoopTween can stop them.
        /// </summary>
        protected override void UpdateCoinWin(){

            float timeForScrollUp = 0f;
            timeForScrollUp = CoinLoopTime ();

            if (audioManager != null) {
                if (audioManager.asCoinSfx != null) {
                    counterForCoinCollectedSfx = true;
                    audioManager.PlayCoinSfx (audioManager.clip.coinSfx, audioManager.asCoinSfx, true);
                } else {
                    audioManager.PlayMultiSfx(audioManager.clip.coinSfx, audioManager.asMultiSource, false);
                }
            }
            // At a tween value of 0.5 with a totalWin of 3000, the text shows "1,500". The format
            // groups digits with commas and always keeps at least one digit, so a win of 0 shows
            // as "0".
            coinWinTween = LeanTween.value (textFreeSpinWin, 0f , 1f, timeForScrollUp).setOnUpdate((float amount) =>{
                textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = (((double)amount*spinManager.slotdata.totalWin)).ToString ("###,###,###,##0");
            }).setOnComplete(() =>{
                // On completion, the collected clip is played if the flag is still set; otherwise
                // the coin source is stopped. Without a coin source, the multi-source loop is
                // stopped instead.
                if (audioManager != null) {
                    if (audioManager.asCoinSfx != null) {
                        if(counterForCoinCollectedSfx){
                            audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx, false);
                            counterForCoinCollectedSfx = false;
                        }else{
                            audioManager.StopCoinSourceSfx ();
                        }
                    } else {
                        audioManager.StopMultiSourceSfx ();
                    }
                }
            }).id;

            // The running total starts from the amount stored before this spin, so the two texts
            // rise in step and the total ends higher by exactly this spin's win.
            totalCoinWinTween = LeanTween.value (textFreeSpinTotalWin, 0f , 1f, timeForScrollUp).setOnUpdate((float modifier) =>{
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = ((store_previousAmount + ((double)modifier*spinManager.slotdata.totalWin))).ToString ("###,###,###,##0");
            }).setOnComplete(() =>{
                // On completion the total text is set to freeSpinsTotalCoinsWin instead of the
                // last interpolated frame.
                textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = ((freeSpinsTotalCoinsWin)).ToString ("###,###,###,##0");
            }).id;
        }

        /// <summary>
        /// Free-spin count-ups last 2 seconds no matter how large the win is.
        /// </summary>
        public override float CoinLoopTime(){
            return 2f;
        }
        /// <summary>
        /// Ends both count-ups early, settles the sound and writes the final amounts straight into
        /// the texts. The collected clip plays only if this spin won something and the flag is
        /// still set, so it is not heard a second time after the tween's completion has already
        /// played it.
        /// </summary>
        public override void CancelCoinLoopTween(){
            LeanTween.cancel(coinWinTween);
            LeanTween.cancel (totalCoinWinTween);
            if (audioManager != null) {
                if (audioManager.asCoinSfx != null) {
                    if (audioManager.asCoinSfx != null) {
                        if (spinManager.slotdata.totalWin > 0 && counterForCoinCollectedSfx) {
                            audioManager.PlayCoinSfx(coinCollectedSfx, audioManager.asCoinSfx, false);
                            counterForCoinCollectedSfx = false;
                        }else{
                            audioManager.StopCoinSourceSfx ();
                        }
                    } else {
                        audioManager.StopMultiSourceSfx ();
                    }
                }
                else{
                    // When an audio manager exists but has no coin source, sound effects are
                    // stopped through SoundManager.
                    SoundManager.StopSFX ();
                }
                // The win background-music fade runs whenever an audio manager exists, after the
                // effect sounds have been handled.
                WinBgmGameAudioManager.BgmFadeInOutWith (audioManager, false);
            }
            // Both texts are taken directly from slot data, so they show the final amounts even if
            // the tweens were cancelled on their first frame.
            textFreeSpinWin.GetComponent<EasyFontTextMesh>().Text = ((spinManager.slotdata.totalWin)).ToString ("###,###,###,##0");
            textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = ((spinManager.slotdata.freeSpinsTotalCoinsWin)).ToString ("###,###,###,##0");
        }

        /// <summary>
        /// CN selects the CN sprite set, and every other locale falls back to the EN set, whereas
        /// the press handlers react only to EN and CN. Each freeSpinPanelObject[i] takes entry i of
        /// the chosen array, so that array must be at least as long as freeSpinPanelObject.
        /// Optional pieces are null-checked, and the base handler runs after these sprites are set.
        /// </summary>
        public override void ChangeLanguage(LanguageData data)
        {
            if (data.localeCode == LocaleCode.CN)
            {
                if (spinBtn != null)
                {
                    spinBtn.transform.GetComponent<tk2dSprite> ().SetSprite ("SpinBtn_CN");
                }
                for (int i = 0; i < freeSpinPanelObject.Length; i++)
                {
                    freeSpinPanelObject [i].SetSprite (freeSpinPanelLangCN [i]);

                }
                if (stopSpin != null)
                {
                    stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite> ().SetSprite ("StopBtn_CN");
                }
                if (SpinBtnText != null)
                {
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangCN [5]);
                }
                if (SpinBtnText1 != null)
                {
                    SpinBtnText1.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangCN [5]);
                }
                if (StopBtnText != null)
                {
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangCN [6]);
                }
            }
            else
            {
                if (spinBtn != null)
                {
                    spinBtn.transform.GetComponent<tk2dSprite> ().SetSprite ("SpinBtn");
                }
                for (int i = 0; i < freeSpinPanelObject.Length; i++)
                {
                    freeSpinPanelObject [i].SetSprite (freeSpinPanelLangEN [i]);
                }
                if (stopSpin != null)
                {
                    stopSpin.transform.Find("StopButton").GetComponent<tk2dSprite> ().SetSprite ("StopBtn");
                }
                if (SpinBtnText != null)
                {
                    SpinBtnText.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangEN [5]);
                }
                if (SpinBtnText1 != null)
                {
                    SpinBtnText1.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangEN [5]);
                }
                if (StopBtnText != null)
                {
                    StopBtnText.GetComponent<tk2dSprite>().SetSprite (freeSpinPanelLangEN [6]);
                }
            }
            base.ChangeLanguage(data);
        }
    }
}
