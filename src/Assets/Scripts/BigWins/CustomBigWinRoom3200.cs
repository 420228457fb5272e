/*
 * Runs a timed big-win popup for a slot room. ShowBigWinContent plays the entry sounds and reveals
 * the content after bigWinDelayTime. It then starts coin particles and a LeanTween counter that
 * rolls the shown amount from initialValue to targetValue over 12 seconds, or over 24 when the
 * spin's total win exceeds twenty times the total bet, with a mega-win animation and burst
 * particles at the halfway point. The popup closes when the counter finishes or when the continue
 * button is pressed, which skips straight to the final amount. Both routes end in
 * HideBigWinContent, which clears spinManager's inChecking and inBigWin flags and restores the
 * current mode's music after 1.5 seconds.
 */
using System;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Utils;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom3200 : BaseBigWin, ILanguageManager, ICustomBigWin
    {
        #region Inspector Methods
        [SerializeField]
        protected GameObject bigWinContent;

        [SerializeField]
        protected GameObject textBigWinAmount;

        /// <summary>
        /// Seconds from ShowBigWinContent to the content appearing. coinCounterDelay is counted
        /// from that moment, and buttonShowDelay is added on top of it. With values of 1, 0.5 and
        /// 2, the content shows at 1 s, the coins start at 1.5 s, the number at 1.7 s and the
        /// button at 3.5 s.
        /// </summary>
        [Space(10)]
        public float bigWinDelayTime;

        public float coinCounterDelay;

        public float buttonShowDelay;

        public AudioClip enterBigWinSfx;

        public AudioClip coinSfx;

        public GameObject bigWinContinueBtn;

        #endregion

        #region Controller Fields

        /// <summary>
        /// Amount written straight to the text when the count is skipped. It is set at the start of
        /// every ShowBigWinContent.
        /// </summary>
        long bigWinFinalValue;

        /// <summary>
        /// LeanTween id of the running count, kept so PressBigWinButton can cancel it.
        /// </summary>
        private int _bigwinAmountTween;
        private LTDescr bigwinAmountTween;

        tk2dUIItem bigWinButton;
        GameAudioManager audioManager;

        System.Action finishOnCompleteAction;


        #endregion

        #region Custom Bigwin fields

        /// <summary>
        /// Set once the halfway mega-win call has run, so a skip does not play the animation a
        /// second time. It is cleared at each ShowBigWinContent.
        /// </summary>
        bool megaWinIsShow = false;

        private LTDescr megaWinSoundDelayTween;
        /// <summary>
        /// LeanTween id of the delayed mega-win call. It is assigned only when the win is mega.
        /// </summary>
        int _megaWinSoundDelayTween;

        #endregion

        [Header("Customization")]
        public ParticleSystem backCoinParticle;
        public ParticleSystem burstCoinParticle;

        public string MegaWinAnimationName;

        protected override void Awake()
        {
            base.Awake();
            // The audio manager may be absent. Several sound calls check for null, and
            // PlayCurrentModeBGM falls back to SM_AudioManager.
            audioManager = FindObjectOfType<GameAudioManager>();
            transform.localPosition = Vector3.zero;
            // Cached here because Unity calls Awake before OnEnable, so the click handler can be
            // attached on the first enable.
            bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            bigWinContinueBtn.SetActive(false);
        }

        private void Start()
        {
            LanguageManager.Register(this);

            // Starts hidden, with the amount reset to "0" and the big-win flags cleared.
            DisableBigWinContent();
        }

        private void OnEnable()
        {
            // Subscribing on each enable and unsubscribing on each disable keeps exactly one
            // handler attached while the object is active.
            if (bigWinButton != null)
            {
                bigWinButton.OnClick += PressBigWinButton;
            }
        }

        private void OnDisable()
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
            // Stops the count so that the final amount written next stays on screen.
            LeanTween.cancel(_bigwinAmountTween);
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = bigWinFinalValue.ToString("###,###,###,##0");
            bigWinContinueBtn.SetActive(false);

            // On a skip, plays the mega-win animation if the halfway call has not run yet. With a
            // total bet of 100, a final amount of 2,000 or more qualifies.
            if (!megaWinIsShow && bigWinFinalValue >= (spinManager.slotdata.totalBet * 20))
            {
                bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
            }

            StopParticle();

            // Leaves 1.5 s for the final amount to show. With HideBigWinContent's own 1.5 s, the
            // popup is gone 3 s after the press.
            LeanTween.delayedCall(gameObject, 1.5f, ImmidiateCloseBigWin);
        }

        private void ImmidiateCloseBigWin()
        {
            // Cancels the pending halfway call so it cannot replay the mega-win animation or sound
            // while the popup closes.
            LeanTween.cancel(_megaWinSoundDelayTween);
            HideBigWinContent();
        }

        /// <summary>
        /// Shows the big win content.
        /// </summary>
        /// <param name="targetValue">Target value.</param>
        /// <param name="initialValue">Initial value.</param>
        public virtual void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            megaWinIsShow = false;
            bigWinFinalValue = targetValue;
            // Stays true until the delayed block in HideBigWinContent clears it.
            spinManager.inChecking = true;
            SM_TopUIBarManager.Instance.HideAllPopUp();

            if (audioManager != null)
            {
                audioManager.PlayCoinSfx(coinSfx, audioManager.asCoinSfx, true);
                audioManager.PlaySfx(enterBigWinSfx, null, false);
            }

            // Both nested delays start when the content appears, so the button time is measured
            // from that moment and not from this call.
            LeanTween.delayedCall(gameObject, bigWinDelayTime, () =>
            {
                bigWinContent.SetActive(true);
                StopParticle();
                ChangeLanguage(LanguageManager.CurrentLocaleData());

                LeanTween.delayedCall(gameObject, coinCounterDelay, () =>
                {
                    BigWinTextAnimation(targetValue, initialValue);
                    audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashSfx, true);
                });
                LeanTween.delayedCall(gameObject, coinCounterDelay + buttonShowDelay, ShowBigWinButton);
            });
        }

        private void ShowBigWinButton()
        {
            bigWinContinueBtn.SetActive(true);
        }

        public void ChangeLanguage( LanguageData data )
        {
            // The Chinese locale gets the "collect_CN" sprite, and every other locale uses
            // "collect".
            if ( data.localeCode == LocaleCode.CN )
            {
                bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("collect_CN");
            }
            else
            {
                bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("collect");
            }
        }

        /// <summary>
        /// Bigwins the text animation.
        /// </summary>
        private void BigWinTextAnimation(long targetValue, long initialValue)
        {
            PlayBigWinSound();
            backCoinParticle.Play();
            // Sound and particles start 0.2 s before the amount text appears and begins counting.
            LeanTween.delayedCall(gameObject, 0.2f, () =>
            {
                textBigWinAmount.SetActive(true);
                ShowTextBigWinAmount(targetValue, initialValue);
            });
        }

        /// <summary>
        /// Plays the big win sound.
        /// </summary>
        private void PlayBigWinSound()
        {
            if (audioManager != null)
            {
                audioManager.BigWinSfx(audioManager.clip.bigWinSfx);
            }
        }

        /// <summary>
        /// Plays the mega win sound.
        /// </summary>
        private void PlayMegaWinSound()
        {
            if (audioManager != null && audioManager.clip.megaWinSfx != null)
            {
                audioManager.BigWinSfx(audioManager.clip.megaWinSfx);
            }
        }

        /// <summary>
        /// Enable common assets.
        /// </summary>
        public void EnableCommonAsset(bool active)
        {
            textBigWinAmount.SetActive(active);
        }

        /// <summary>
        /// Disable big win content.
        /// </summary>
        private void DisableBigWinContent()
        {
            StopBigWinAnimation();
            textBigWinAmount.SetActive(false);
            bigWinContent.SetActive(false);
            spinManager.inBigWin = false;
            SlotMachineEvent.DoBigWinEvent(false);
            bigWinContinueBtn.SetActive(false);
        }

        /// <summary>
        /// Stops the particle.
        /// </summary>
        private void StopParticle()
        {
            backCoinParticle.Stop();
        }

        /// <summary>
        /// Stop big win animation.
        /// </summary>
        private void StopBigWinAnimation()
        {
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
        }

        private bool IsMegaWin()
        {
            // The test is strictly greater than twenty times the bet: with a total bet of 100, a
            // win of 2,000 is not mega but 2,001 is.
            return (spinManager.slotdata.totalWin > (spinManager.slotdata.totalBet * 20));
        }

        /// <summary>
        /// Show AnimatingTextBigWinAmount
        /// </summary>
        /// <returns>The text big win amount duration.</returns>
        /// <param name="targetValue">Target value.</param>
        /// <param name="initialValue">Initial value.</param>
        protected float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
        {
            // Total counting time, doubled to 24 s for a mega win so that the call at 12 s splits
            // it into a big-win half and a mega-win half.
            float showingDuration = 12.0f;
            if (IsMegaWin())
            {
                showingDuration = 24.0f;

                _megaWinSoundDelayTween = LeanTween.delayedCall(gameObject, (showingDuration * 0.5f), () =>
                 {
                    bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
                     burstCoinParticle.Play();
                     megaWinIsShow = true;
                    /// Show Mega Win sound
                    PlayMegaWinSound();
                }).id;
            }


            double showingValue = 0;
            _bigwinAmountTween = LeanTween.value(bigWinContent, 0.0f, 1.0f, showingDuration)
                .setOnUpdate((float modifier) =>
                {
                    // Interpolates in double precision. Counting from 1,000 to 5,000, a factor of
                    // 0.5 gives 3,000, which the format shows as "3,000"; a value of zero still
                    // shows as "0".
                    showingValue = ((targetValue - initialValue) * (double)modifier) + initialValue;
                    textBigWinAmount.GetComponent<tk2dTextMesh>().text = showingValue.ToString("###,###,###,##0");
                })
                .setOnComplete(() =>
                {
                    // This is the natural end of the count, and it closes the popup without
                    // waiting for the button.
                    StopParticle();
                    bigWinContinueBtn.SetActive(false);
                    HideBigWinContent();
                }).id;

            return showingDuration;
        }

        private void HideBigWinContent()
        {
            audioManager.FadeOutBigWinSfx();
            audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashFadeSfx, false);
            // The winning event fires right away, before the 1.5 s close delay.
            SlotMachineEvent.DoWinning(spinManager.slotdata);

            // After 1.5 s, resets the text to "0", restores the top bar buttons, hides the popup
            // and clears the spin manager's flags.
            LeanTween.delayedCall(gameObject, 1.5f, () =>
            {
                StopBigWinAnimation();
                SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
                spinManager.inChecking = false;
                bigWinContent.SetActive(false);
                SlotMachineEvent.DoBigWinEvent(false);
                EnableCommonAsset(false);
                spinManager.inBigWin = false;
                // Enter In current normal bgm
                PlayCurrentModeBGM(spinManager.currentMode);

                bigWinContinueBtn.SetActive(false);
            });
        }

        /// <summary>
        /// Plays the current mode BGM. Normal Mode is 0 and Freespin Mode is 1.
        /// </summary>
        /// <param name="mode">Mode.</param>
        private void PlayCurrentModeBGM(int mode)
        {
            if (audioManager != null)
            {
                if (mode != (int)SlotMachineMode.FreeSpin)
                {
                    audioManager.EnterDefault();
                }
                else
                {
                    audioManager.EnterFreeSpin();
                }
            }
            else
            {
                // Without a GameAudioManager, the SM_AudioManager singleton switches the music
                // instead.
                if (mode != (int)SlotMachineMode.FreeSpin)
                {
                    SM_AudioManager.Instance.EnterDefault();
                }
                else
                {
                    SM_AudioManager.Instance.EnterFreeSpin();
                }
            }
        }
    }
}
