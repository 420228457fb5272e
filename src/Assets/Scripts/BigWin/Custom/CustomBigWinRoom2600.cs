/*
 * Displays a big-win popup that counts a win up to a target amount while a coin particle system
 * plays under a looping coin sound, and ends with a continue button. When the win exceeds twenty
 * times the total bet, it moves to a mega-win animation and lifts the particles. ShowBigWinContent
 * chains LeanTween delayed calls: the content appears after bigWinDelayTime, the counter starts 1
 * second later, and the button appears 3 seconds after the content. Count completion and the
 * button press both end in HideBigWinContent, which switches the coin sound to coinFadeOff and
 * after half a second clears the spinManager flags. The particle starts each run at local y -2.57;
 * the mega stage raises it to -2.22, and the close resets it.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom2600 : BaseBigWin, ILanguageManager
    {
        [SerializeField]
        protected GameObject bigWinContent;
        [SerializeField]
        protected GameObject textBigWinAmount;
        public float bigWinDelayTime;
        public AudioClip enterBigWinSfx;
        public AudioClip coinSfx;
        /// <summary>
        /// Played on the coin sound channel at close, following the coinSfx started in
        /// ShowBigWinContent.
        /// </summary>
        public AudioClip coinFadeOff;
        public AudioClip bigWin15;

        System.Action finishOnCompleteAction;
        protected SlotAudioCore currentAudioCore;
        GameAudioManager audioManager;

        private tk2dUIItem bigWinButton;
        public GameObject bigWinContinueBtn;

        /// <summary>
        /// Amount from the latest ShowBigWinContent call, shown at once when the button skips the
        /// count.
        /// </summary>
        private long bigWinFinalValue;
        private LTDescr bigwinAmountTween;
        /// <summary>
        /// Id of the count tween, cancelled by the button so the counter stops overwriting the
        /// final amount.
        /// </summary>
        private int _bigwinAmountTween;

        protected override void Awake()
        {
            base.Awake();
            currentAudioCore = FindObjectOfType<SlotAudioCore>();
            audioManager = FindObjectOfType<GameAudioManager>();

            // Centres x and y but keeps the authored z, so the popup's depth in the scene is
            // unchanged.
            this.transform.localPosition = new Vector3(0, 0, this.transform.localPosition.z);
            // Cached here because Unity runs Awake before OnEnable, where the click handler is
            // subscribed.
            bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            bigWinContinueBtn.SetActive(false);
        }

        void Start()
        {
            LanguageManager.Register(this);
            // Starts closed: text "0", content and button hidden, inBigWin cleared and
            // DoBigWinEvent(false) raised.
            DisableBigWinContent();
        }

        void OnEnable()
        {
            if (bigWinButton != null)
            {
                // Paired with the removal in OnDisable, so re-enabling never stacks handlers.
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

            // Only when the timed mega stage has not run. The mega animation plays when the final
            // value is at least 20 times the bet (2000 for a bet of 100). For any amount, the
            // particles rise to y -2.22 over 1 second and then stop.
            if (!megaWinIsShow)
            {
                if (bigWinFinalValue >= spinManager.slotdata.totalBet * 20)
                {
                    bigWinContent.GetComponent<Animator>().Play("Room2600_BigWin(Mega)");
                }
                LeanTween.moveLocalY(CoinParticle.gameObject, -2.22f, 1.0f).setOnComplete(() => {
                    StopParticle();
                });
            }

            // Leaves 1.5 seconds for the mega animation and particle rise before closing.
            LeanTween.delayedCall(this.gameObject, 1.5f, ImmidiateCloseBigWin);
        }

        private void ImmidiateCloseBigWin()
        {
            // Stops the pending mega stage from firing during the close.
            LeanTween.cancel(_megaWinSoundDelayTween);
            HideBigWinContent();
        }


        public void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            // Sets spinManager.inChecking, which HideBigWinContent clears after its delay, and
            // resets megaWinIsShow for this run.
            megaWinIsShow = false;
            bigWinFinalValue = targetValue;
            spinManager.inChecking = true;

            SM_TopUIBarManager.Instance.HideAllPopUp();
            // Puts the particles back at their low start position before each run.
            CoinParticle.transform.localPosition = new Vector3(0.0f, -2.57f, 0.13f);
            if (audioManager != null)
            {
                // Starts coinSfx on the asCoinSfx source; HideBigWinContent calls the same method
                // with coinFadeOff and false.
                audioManager.PlayCoinSfx(coinSfx, audioManager.asCoinSfx, true);
                audioManager.PlaySfx(enterBigWinSfx, null, false);
            }
            else
            {
                SoundManager.PlaySFX(enterBigWinSfx);
            }
            // With bigWinDelayTime 1, the content shows at 1 s, the count starts at 2.2 s
            // (including the 0.2 s in BigWinTextAnimation), and the button appears at 4 s.
            LeanTween.delayedCall(this.gameObject, bigWinDelayTime, () =>
            {
                bigWinContent.SetActive(true);
                ChangeLanguage(LanguageManager.CurrentLocaleData());
                LeanTween.delayedCall(this.gameObject, 1.0f, () =>
                {
                    BigWinTextAnimation(targetValue, initialValue);
                    audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashSfx, true);
                });

                LeanTween.delayedCall(this.gameObject, 3.0f, ShowBigWinButton);
            });
        }

        private void ShowBigWinButton()
        {

            bigWinContinueBtn.SetActive(true);
        }

        public void ChangeLanguage(LanguageData data)
        {
            // Any locale other than CN uses the plain "continue" sprite.
            if (data.localeCode == LocaleCode.CN)
            {
                bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("continue_CN");
            }
            else
            {
                bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("continue");
            }
        }

        #region Animations
        [Header("Customization")]
        public ParticleSystem CoinParticle;

        private void PlayParticleEffect(GameObject particleObjInstantiate)
        {

        }

        private void BigWinTextAnimation(long targetValue, long initialValue)
        {
            PlayBigWinSound();
            LeanTween.delayedCall(this.gameObject, 0.2f, () =>
            {
                textBigWinAmount.SetActive(true);
                ShowTextBigWinAmount(targetValue, initialValue);
            });
        }

        void RepeatTweenBigWin()
        {

        }
        void PlayBigWinSound()
        {
            if (audioManager != null)
            {
                audioManager.BigWinSfx(audioManager.clip.bigWinSfx);
                return;
            }

            // Without a GameAudioManager, the SFX volume drops to 30 percent (1.0 becomes 0.3)
            // while bigWin15 plays, and ResumeVolumneAfterBigWin is passed as the callback.
            SoundManager.SetVolumeSFX(SoundManager.GetVolumeSFX() * 0.3f);
            SoundManager.Play(bigWin15, true, ResumeVolumneAfterBigWin);
        }

        void PlayMegaWinSound()
        {
            if (audioManager != null && audioManager.clip.megaWinSfx != null)
            {
                audioManager.BigWinSfx(audioManager.clip.megaWinSfx);
            }
        }

        void ResumeVolumneAfterBigWin()
        {
            // Sets the SFX volume to 1 whatever it was before the big win.
            SoundManager.SetVolumeSFX(1);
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
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoBigWinEvent(false);
            bigWinContinueBtn.SetActive(false);
        }

        void StopParticle()
        {
            CoinParticle.Stop();
        }

        void StopBigWinAnimation()
        {
            // Resets the text so the next run starts from "0".
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
        }

        bool IsMegaWin()
        {
            // Strictly greater and based on slotdata.totalWin: with a bet of 100, 2001 qualifies
            // and 2000 does not.
            return spinManager.slotdata.totalWin > spinManager.slotdata.totalBet * 20;
        }

        LTDescr megaWinSoundDelayTween;
        int _megaWinSoundDelayTween;

        /// <summary>
        /// Set by the timed mega stage so the button path skips its mega animation and particle
        /// rise.
        /// </summary>
        bool megaWinIsShow = false;
        /// <summary>
        /// Returns 12 seconds, or 24 for a mega win, with the mega stage scheduled at 12 seconds.
        /// </summary>
        protected float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
        {
            //Values
            float timing = 12.0f;

            // Stopping before playing restarts the emission from scratch for each count.
            CoinParticle.Stop();
            CoinParticle.Play();

            //Mega win Animation
            if (IsMegaWin())
            {
                timing = 24.0f;
                _megaWinSoundDelayTween = LeanTween.delayedCall(this.gameObject, 12.0f, () =>
                {
                    bigWinContent.GetComponent<Animator>().Play("Room2600_BigWin(Mega)");
                    megaWinIsShow = true;
                    PlayMegaWinSound();
                    // Lifts the particles by 0.35 units, from -2.57 to -2.22, over 1 second.
                    LeanTween.moveLocalY(CoinParticle.gameObject, -2.22f, 1.0f);
                }).id;
            }

            //Value count tween
            double showingValue = 0;
            // Interpolates from initialValue to targetValue as the tween goes from 0 to 1. From 0
            // to 8000, a modifier of 0.5 shows "4,000". Completion stops the particles and closes
            // the popup.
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
            // Shared close path. It swaps the coin loop for coinFadeOff, fades the big-win audio
            // and ends the splash, then raises DoWinning.
            audioManager.PlayCoinSfx(coinFadeOff, audioManager.asCoinSfx, false);
            audioManager.FadeOutBigWinSfx();
            audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashFadeSfx, false);

            ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoWinning(spinManager.slotdata);

            //Show/Close bigwin
            LeanTween.delayedCall(this.gameObject, 0.5f, () =>
            {
                StopBigWinAnimation();
                SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
                spinManager.inChecking = false;
                bigWinContent.SetActive(false);
                ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoBigWinEvent(false);
                EnableCommonAsset(false);
                spinManager.inBigWin = false;
                PlayCurrentModeBGM(spinManager.currentMode);
                bigWinContinueBtn.SetActive(false);
                // Restores the particle start position after the popup is hidden, so the next run
                // begins from the low position.
                CoinParticle.transform.localPosition = new Vector3(0.0f, -2.57f, 0.13f);
            });
        }

        void PlayCurrentModeBGM(int mode)
        {
            // Uses the GameAudioManager when one was found, otherwise the SM_AudioManager
            // singleton. Any mode other than GameMode.FREE gets the default music.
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
