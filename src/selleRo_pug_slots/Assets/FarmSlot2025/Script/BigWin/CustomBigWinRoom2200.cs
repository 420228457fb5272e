/*
 * Drives a big-win presentation in three timed stages. ShowBigWinContent plays an entry sound,
 * reveals the panel after bigWinDelayTime, starts a coin particle and an animated count of the
 * win, and brings up a collect button three seconds after the reveal. Either the count's tween
 * completes, or the button cuts it short and closes 1.5 seconds later; both lead to
 * HideBigWinContent. Stored tween ids let the button cancel the count and the pending mega-win
 * switch. spinManager.inChecking is raised while the win shows and cleared, together with
 * inBigWin, in the delayed cleanup.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom2200 : BaseBigWin, ILanguageManager
    {
        #region Inspector
        [SerializeField] protected GameObject bigWinContent;
        [SerializeField] protected GameObject textBigWinAmount;

        public float bigWinDelayTime;
        public AudioClip enterBigWinSfx;
        public AudioClip coinSfx;
        public AudioClip bigWin15;

        #endregion

        #region Private Variables

        private System.Action finishOnCompleteAction = null;
        protected SlotAudioCore currentAudioCore;
        private GameAudioManager audioManager;

        private tk2dUIItem bigWinButton;
        public GameObject bigWinContinueBtn;
        #endregion

        /// <summary>
        /// Win amount being counted to, used to show the total at once when the button is pressed.
        /// </summary>
        long bigWinFinalValue;

        /// <summary>
        /// Count-up tween handle; its id goes into _bigwinAmountTween for LeanTween.cancel.
        /// </summary>
        LTDescr bigwinAmountTween;
        int _bigwinAmountTween; //LeanCancel parameter

        #region Unity Life Cycle

        /// <summary>
        /// Finds the audio managers once and caches the button's tk2dUIItem before OnEnable runs,
        /// which is what allows the click subscription to succeed. The button is hidden until the
        /// count has run three seconds.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            currentAudioCore = FindObjectOfType<SlotAudioCore>();
            audioManager = FindObjectOfType<GameAudioManager>();
            transform.localPosition = Vector3.zero;

            bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            bigWinContinueBtn.SetActive(false);
        }

        void Start()
        {
            // Locale registration lets ChangeLanguage switch the button sprite, and the reset
            // leaves the panel hidden with its text at "0".
            LanguageManager.Register(this);
            DisableBigWinContent();
        }

        /// <summary>
        /// Paired with OnDisable so re-enabling the object never leaves a second click handler
        /// attached.
        /// </summary>
        private void OnEnable()
        {
            if (bigWinButton != null)
                bigWinButton.OnClick += PressBigWinButton;
        }

        void OnDisable()
        {
            if (bigWinButton != null)
                bigWinButton.OnClick -= PressBigWinButton;
        }

        void PressBigWinButton()
        {
            StopParticle();
            if (audioManager != null && audioManager.clip.popUpBtnClick != null)
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);


            Debug.Log("Big Win Closed");
            // Cancelling the count suppresses its onComplete, so HideBigWinContent runs once, from
            // the delayed ImmidiateCloseBigWin.
            LeanTween.cancel(_bigwinAmountTween);
            // Example: 9876543 becomes "9,876,543" under comma grouping, and 0 stays "0".
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = bigWinFinalValue.ToString("###,###,###,##0");
            bigWinContinueBtn.SetActive(false);

            // Catches a skip before the 12 s mega switch. The comparison is inclusive here: with
            // totalBet 200, a final value of 4000 plays the mega animation.
            if (!megaWinIsShow && bigWinFinalValue >= spinManager.slotdata.totalBet * 20)
            {
                bigWinContent.GetComponent<Animator>().Play("Room2200_BigWin(Mega)");
            }


            StopParticle();
            // The 1.5 s pause leaves the full amount and any mega animation visible before
            // closing.
            LeanTween.delayedCall(gameObject, 1.5f, ImmidiateCloseBigWin);
        }
        /// <summary>
        /// Id of the delayed mega-win switch that is cancelled on close.
        /// </summary>
        LTDescr megaWinSoundDelayTween;
        int _megaWinSoundDelayTween;
        /// <summary>
        /// Cancels the pending mega switch so its animation and sound cannot start once the panel
        /// is gone.
        /// </summary>
        void ImmidiateCloseBigWin()
        {
            LeanTween.cancel(_megaWinSoundDelayTween);
            HideBigWinContent();
        }
        #endregion

        #region Big Win Content
        /// <summary>
        /// Timeline with bigWinDelayTime 1: at t=0 the entry sound plays; at t=1 the panel appears
        /// with a localized button; at t=2 the big-win sound and coin-splash loop start; at t=2.2
        /// the count starts; at t=4 the collect button appears. initialValue sets the count's
        /// starting amount.
        /// </summary>
        public virtual void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            // Cleared on every show so the button can still play the mega animation if a previous
            // win already played it.
            megaWinIsShow = false;
            bigWinFinalValue = targetValue;

            spinManager.inChecking = true;

            SM_TopUIBarManager.Instance.HideAllPopUp();

            if (audioManager != null)
                audioManager.PlaySfx(enterBigWinSfx, null, false);
            else
                SoundManager.PlaySFX(enterBigWinSfx);

            LeanTween.delayedCall(gameObject, bigWinDelayTime, () =>
            {
                bigWinContent.SetActive(true);
                // Re-applies the locale each time the panel appears, since the sprite is set only
                // here and on locale changes.
                ChangeLanguage(LanguageManager.CurrentLocaleData());
                LeanTween.delayedCall(gameObject, 1f, () =>
                {
                    BigWinTextAnimation(targetValue, initialValue);
                    audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashSfx, true);
                });
                LeanTween.delayedCall(gameObject, 3f, ShowBigWinButton);
            });

        }

        void ShowBigWinButton()
        {
            bigWinContinueBtn.SetActive(true);
        }

        /// <summary>
        /// The CN locale uses the "collect_CN" sprite, and any other locale uses "collect".
        /// </summary>
        public void ChangeLanguage(ValbeTia.Utils.LanguageData data)
        {
            if (data.localeCode == ValbeTia.Utils.LocaleCode.CN)
            {
                bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("collect_CN");

            }
            else
            {
                bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("collect");

            }
        }

        private void PlayParticleEffect(GameObject particleObjInstantiate)
        {
        }

        /// <summary>
        /// Big-win sound first, then the amount text appears and the count starts 0.2 s later.
        /// </summary>
        private void BigWinTextAnimation(long targetValue, long initialValue)
        {
            PlayBigWinSound();

            LeanTween.delayedCall(gameObject, 0.20f, () =>
            {
                textBigWinAmount.SetActive(true);

                ShowTextBigWinAmount(targetValue, initialValue);
            });
        }

        void RepeatTweenBigWin()
        {
        }

        /// <summary>
        /// The fallback path lowers SFX volume to 30% of its present value while bigWin15 plays and
        /// hands ResumeVolumneAfterBigWin to SoundManager.Play as the callback that sets it to 1.
        /// </summary>
        private void PlayBigWinSound()
        {
            if (audioManager != null)
                audioManager.BigWinSfx(audioManager.clip.bigWinSfx);
            else
            {
                SoundManager.SetVolumeSFX(SoundManager.GetVolumeSFX() * 0.3f);
                SoundManager.Play(bigWin15, true, ResumeVolumneAfterBigWin);
            }
        }

        private void PlayMegaWinSound()
        {
            if (audioManager != null && audioManager.clip.megaWinSfx != null)
                audioManager.BigWinSfx(audioManager.clip.megaWinSfx);
        }

        void ResumeVolumneAfterBigWin()
        {
            SoundManager.SetVolumeSFX(1);
        }

        public void EnableCommonAsset(bool active)
        {
            textBigWinAmount.SetActive(active);
        }

        #endregion

        #region Disable

        /// <summary>
        /// Initial reset run from Start: the text reads "0", the panel and button are hidden,
        /// inBigWin is false, and the big-win event fires with false.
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

        private void StopParticle()
        {
            CoinParticle.Stop();
        }

        private void StopBigWinAnimation()
        {
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
        }

        /// <summary>
        /// Strictly greater than 20 times the bet: with totalBet 100, 2001 counts as mega and 2000
        /// does not.
        /// </summary>
        bool IsMegaWin()
        {
            return spinManager.slotdata.totalWin > spinManager.slotdata.totalBet * 20;
        }
        #endregion

        #region Customization

        [Header("Customization")]
        public ParticleSystem CoinParticle;
        bool megaWinIsShow;
        /// <summary>
        /// Returns 12 s, or 24 s for a mega win. In the mega case, the 12 s mark switches to the
        /// mega animation and sound and lifts the particle to local y 0.9 over 1 s.
        /// </summary>
        protected float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
        {
            float duration = 12;

            CoinParticle.Stop();
            // The particle restarts at the local origin each time, undoing the previous mega lift.
            CoinParticle.transform.localPosition = Vector3.zero;
            CoinParticle.Play();

            if (IsMegaWin())
            {
                duration = 24;
                _megaWinSoundDelayTween = LeanTween.delayedCall(gameObject, 12, () =>
                {
                    bigWinContent.GetComponent<Animator>().Play("Room2200_BigWin(Mega)");
                    megaWinIsShow = true;
                    PlayMegaWinSound();
                    LeanTween.moveLocalY(CoinParticle.gameObject, 0.9f, 1f);
                }).id;
            }

            double showingValue = 0;
            // Example: with initialValue 1000, targetValue 5000 and modifier 0.25, showingValue is
            // 2000 and prints as "2,000". The format rounds away fractions.
            bigwinAmountTween = LeanTween.value(bigWinContent, 0, 1, duration).setOnUpdate((modifier) =>
            {
                //Calculate the current value
                showingValue = (double)(targetValue - initialValue) * modifier + initialValue;

                //Update the UI here
                textBigWinAmount.GetComponent<tk2dTextMesh>().text = showingValue.ToString("###,###,###,##0");

            }).setOnComplete(() =>
            {
                // Natural end of the count. A button press cancels this tween, so only one of the
                // two close paths runs.
                StopParticle();
                bigWinContinueBtn.SetActive(false);
                HideBigWinContent();
            });
            _bigwinAmountTween = bigwinAmountTween.id;

            return duration;
        }

        /// <summary>
        /// Audio fades and DoWinning fires immediately. After 0.5 s the text resets, the top-bar
        /// buttons return, the spin flags clear, the panel hides and the mode music resumes.
        /// </summary>
        void HideBigWinContent()
        {
            audioManager.FadeOutBigWinSfx();
            audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashFadeSfx, false); //bigWin transition sound out

            SlotMachineEvent.DoWinning(spinManager.slotdata);

            LeanTween.delayedCall(gameObject, 0.5f, () =>
            {
                StopBigWinAnimation();

                SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

                spinManager.inChecking = false;
                bigWinContent.SetActive(false);
                SlotMachineEvent.DoBigWinEvent(false);
                EnableCommonAsset(false);
                spinManager.inBigWin = false;
                PlayCurrentModeBGM(spinManager.currentMode);
                bigWinContinueBtn.SetActive(false);

            });
        }
        /// <summary>
        /// FREE mode plays free-spin music and other modes play default music, through
        /// GameAudioManager or else SM_AudioManager.Instance.
        /// </summary>
        void PlayCurrentModeBGM(int mode)
        {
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
