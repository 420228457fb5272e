/*
 * Displays a big-win popup that counts a win up from a start value to a target amount, with coin
 * particles, sounds and a continue button. It moves to a mega-win animation when the win exceeds
 * twenty times the total bet. ShowBigWinContent drives a run through chained LeanTween delayed
 * calls: the content appears after bigWinDelayTime, the counter starts coinCounterDelay later, and
 * the button appears after coinCounterDelay plus buttonShowDelay. A run ends either when the count
 * tween completes or when the player presses the button, which cancels the count and jumps to the
 * final value. Both paths meet in HideBigWinContent, which clears the spinManager flags inChecking
 * and inBigWin.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom2400 : BaseBigWin, ILanguageManager, ICustomBigWin
    {
        [SerializeField]
        protected GameObject bigWinContent;
        [SerializeField]
        protected GameObject textBigWinAmount;
        [Space(10)]
        public float bigWinDelayTime;
        public float coinCounterDelay;
        public float buttonShowDelay;

        public AudioClip enterBigWinSfx;
        public AudioClip coinSfx;

        public GameObject bigWinContinueBtn;
        /// <summary>
        /// Amount from the latest ShowBigWinContent call; the button handler writes it straight
        /// into the text, so a skipped count still ends on the full win.
        /// </summary>
        private long bigWinFinalValue;
        /// <summary>
        /// LeanTween id of the running count tween, kept so PressBigWinButton can cancel it and
        /// stop it overwriting the final amount.
        /// </summary>
        private int _bigwinAmountTween;
        private LTDescr bigwinAmountTween;

        private tk2dUIItem bigWinButton;

        //Audio
        GameAudioManager audioManager;
        System.Action finishOnCompleteAction;

        PlayControllerManagerV3 playController;
        SM_FreeSpinControllerManagerV3 freeController;

        /// <summary>
        /// Unity runs Awake before OnEnable on the same object, so bigWinButton is already cached
        /// when OnEnable subscribes the click handler.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            playController = FindObjectOfType<PlayControllerManagerV3>();
            freeController = FindObjectOfType<SM_FreeSpinControllerManagerV3>();
            audioManager = FindObjectOfType<GameAudioManager>();
            this.transform.localPosition = Vector3.zero;
            bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            bigWinContinueBtn.SetActive(false);
        }

        void Start()
        {
            LanguageManager.Register(this);
            // Puts the popup in its closed state at startup: text reset to "0", content and button
            // hidden, and spinManager.inBigWin cleared with a DoBigWinEvent(false) notification.
            DisableBigWinContent();
        }

        void OnEnable()
        {
            if (bigWinButton != null)
            {
                // Added on every enable and removed on every disable, so the handler is attached
                // once however often the object is toggled.
                bigWinButton.OnClick += PressBigWinButton;
            }
        }

        void OnDisable()
        {
            if (bigWinButton != null)
            {
                bigWinButton.OnClick -= PressBigWinButton;
            }
        }

        private void PressBigWinButton()
        {
            if (audioManager != null && audioManager.clip.popUpBtnClick != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
            }

            Debug.Log("Big Win Closed");

            LeanTween.cancel(_bigwinAmountTween);
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = bigWinFinalValue.ToString("###,###,###,##0");
            bigWinContinueBtn.SetActive(false);
            
            // Plays the mega animation here only if the timed mega stage has not run yet. With a
            // total bet of 100, a final value of 2000 or more qualifies.
            if (!megaWinIsShow)
            {
                if (bigWinFinalValue >= spinManager.slotdata.totalBet * 20)
                {
                    bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
                }
            }

            StopParticle();

            // The 1.5 second pause lets the mega animation play before the popup starts closing.
            LeanTween.delayedCall(this.gameObject, 1.5f, ImmidiateCloseBigWin);
        }

        private void ImmidiateCloseBigWin()
        {
            // Cancels the pending mega stage so it cannot fire while the popup is closing.
            LeanTween.cancel(_megaWinSoundDelayTween);
            HideBigWinContent();
        }

        /// <summary>
        /// Starts a run. spinManager.inChecking stays true until the delayed step in
        /// HideBigWinContent clears it, and megaWinIsShow is reset for this run.
        /// </summary>
        public virtual void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            megaWinIsShow = false;
            bigWinFinalValue = targetValue;
            spinManager.inChecking = true;

            SM_TopUIBarManager.Instance.HideAllPopUp();

            if (audioManager != null)
            {
                audioManager.PlaySfx(enterBigWinSfx, null, false);
            }

            // The later delays count from when the content appears. With bigWinDelayTime 1,
            // coinCounterDelay 0.5 and buttonShowDelay 2, the content shows at 1 s, the count
            // starts at 1.7 s after the extra 0.2 s in BigWinTextAnimation, and the button appears
            // at 3.5 s.
            LeanTween.delayedCall(this.gameObject, bigWinDelayTime, () =>
            {
                bigWinContent.SetActive(true);
                StopParticle();
                ChangeLanguage(LanguageManager.CurrentLocaleData());
                LeanTween.delayedCall(this.gameObject, coinCounterDelay, () =>
                {
                    BigWinTextAnimation(targetValue, initialValue);
                    // The coin splash loop started here is faded out in HideBigWinContent.
                    audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashSfx, true);
                });

                LeanTween.delayedCall(this.gameObject, coinCounterDelay + buttonShowDelay, ShowBigWinButton);
            });
        }

        private void ShowBigWinButton()
        {
            bigWinContinueBtn.SetActive(true);
        }

        public void ChangeLanguage(LanguageData data)
        {
            // Any locale other than CN uses the plain "collect" sprite.
            if (data.localeCode == LocaleCode.CN)
            {
                bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("collect_CN");
            }
            else
            {
                bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("collect");
            }
        }

        #region Animations
        [Header("Customization")]
        public ParticleSystem backCoinParticle;
        public ParticleSystem burstCoinParticle;
        /// <summary>
        /// Animator state played on bigWinContent for the mega stage, both by the timed call in
        /// ShowTextBigWinAmount and by the button when the count is skipped.
        /// </summary>
        public string MegaWinAnimationName;

        private void BigWinTextAnimation(long targetValue, long initialValue)
        {
            PlayBigWinSound();
            backCoinParticle.Play();
            LeanTween.delayedCall(this.gameObject, 0.2f, () =>
            {
                textBigWinAmount.SetActive(true);
                ShowTextBigWinAmount(targetValue, initialValue);
            });
        }

        void PlayBigWinSound()
        {
            if (audioManager != null)
            {
                audioManager.BigWinSfx(audioManager.clip.bigWinSfx);
            }
        }

        void PlayMegaWinSound()
        {
            if (audioManager != null && audioManager.clip.megaWinSfx != null)
            {
                audioManager.BigWinSfx(audioManager.clip.megaWinSfx);
            }
        }

        public void EnableCommonAsset(bool active)
        {
            textBigWinAmount.SetActive(active);
        }

        void DisableBigWinContent()
        {
            StopBigWinAnimation();
            textBigWinAmount.SetActive(false);
            bigWinContent.SetActive(false);
            spinManager.inBigWin = false;
            SlotMachineEvent.DoBigWinEvent(false);
            bigWinContinueBtn.SetActive(false);
        }

        void StopParticle()
        {
            backCoinParticle.Stop();
        }

        void StopBigWinAnimation()
        {
            // Resets the text to "0" so the next run does not briefly show the previous amount.
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
        }

        bool IsMegaWin()
        {
            // Strictly greater and based on slotdata.totalWin, not the shown targetValue. With a
            // bet of 100, a win of 2001 qualifies and 2000 does not.
            return spinManager.slotdata.totalWin > spinManager.slotdata.totalBet * 20;
        }

        bool megaWinIsShow = false;
        LTDescr megaWinSoundDelayTween;
        int _megaWinSoundDelayTween;

        /// <summary>
        /// Returns the count duration: 12 seconds normally, or 24 for a mega win, with the mega
        /// stage scheduled halfway through at 12 seconds.
        /// </summary>
        protected float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
        {
            //Values
            float timing = 12.0f;

            //Mega win Animation
            if (IsMegaWin())
            {
                timing = 24.0f;
                _megaWinSoundDelayTween = LeanTween.delayedCall(this.gameObject, 12.0f, () =>
                {
                    bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
                    burstCoinParticle.Play();
                    megaWinIsShow = true;
                    PlayMegaWinSound();
                }).id;
            }

            //Value count tween
            double showingValue = 0;
            // Tweens 0 to 1 over the duration and interpolates between the two values each update.
            // From 0 to 5000, a modifier of 0.5 shows "2,500", and the trailing 0 in the format
            // makes zero show as "0". On completion the popup closes without a button press.
            _bigwinAmountTween = LeanTween.value(bigWinContent, 0f, 1f, timing).setOnUpdate((float modifier) =>
            {
                showingValue = (double)(targetValue - initialValue) * modifier + initialValue;
                textBigWinAmount.GetComponent<tk2dTextMesh>().text = showingValue.ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                //Stop Animation
                StopParticle();
                bigWinContinueBtn.SetActive(false);
                HideBigWinContent();
            }).id;

            return timing;
        }

        private void HideBigWinContent()
        {
            // Shared close path for count completion and the button press. It fades the big-win
            // audio and ends the coin splash before raising DoWinning with the spin data.
            audioManager.FadeOutBigWinSfx();
            audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashFadeSfx, false);
            
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoWinning(spinManager.slotdata);
            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);

            // BgmFadeInOutWith is called with true now and with false after the coin loop time.
            // That time comes from the free-spin controller while enterFreeSpinMode is set, and
            // from the play controller otherwise.
            float winningBreakTime = spinManager.enterFreeSpinMode ? freeController.CoinLoopTime() : playController.CoinLoopTime();
            LeanTween.delayedCall(this.gameObject, winningBreakTime, () =>
            {
                WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
            });

            //Show/Close bigwin
            LeanTween.delayedCall(this.gameObject, 1.5f, () =>
            {
                // The flags are cleared only after this 1.5 second delay, so spinManager treats
                // the big win as running until the popup is gone.
                StopBigWinAnimation();
                SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
                spinManager.inChecking = false;
                bigWinContent.SetActive(false);
                ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoBigWinEvent(false);
                EnableCommonAsset(false);
                spinManager.inBigWin = false;
                PlayCurrentModeBGM(spinManager.currentMode);
                bigWinContinueBtn.SetActive(false);
            });
        }

        void PlayCurrentModeBGM(int mode)
        {
            // Falls back to the SM_AudioManager singleton when Awake found no GameAudioManager.
            // Any mode other than GameMode.FREE gets the default music.
            if (audioManager != null)
            {
                if (mode == SlotMachineCore.GameMode.FREE)
                {
                    audioManager.EnterFreeSpin();
                }
                else
                {
                    audioManager.EnterDefault();
                }
            }
            else
            {
                if (mode == SlotMachineCore.GameMode.FREE)
                {
                    SM_AudioManager.Instance.EnterFreeSpin();
                }
                else
                {
                    SM_AudioManager.Instance.EnterDefault();
                }
            }
        }
        #endregion
    }

}
