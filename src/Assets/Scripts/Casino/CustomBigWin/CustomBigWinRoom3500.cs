#pragma warning disable 618

using UnityEngine;
using UnityEngine.UI;
using ValbeTia;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom3500 : BaseBigWin, ILanguageManager, ICustomBigWin
    {
        [SerializeField]
        protected GameObject bigWinContent;
        [SerializeField]
        protected GameObject textBigWinAmount;

        /// <summary>
        /// Timings in seconds, used by ShowBigWinContent: the content appears after
        /// bigWinDelayTime, counting starts coinCounterDelay later, and the button shows
        /// coinCounterDelay + buttonShowDelay after the content. bigWinDuration is the length of
        /// the count, and megaWinDuration is added to it for a mega win.
        /// </summary>
        [Space (10)]
        public float bigWinDelayTime;
        public float coinCounterDelay;
        public float buttonShowDelay;
        public float bigWinDuration = 12;
        public float megaWinDuration = 12;

        public AudioClip enterBigWinSfx;
        public AudioClip coinSfx;

        public float enterBigWinSoundDelay = 0.2f;

        public GameObject bigWinContinueBtn;
        /// <summary>
        /// Kept so that the collect button can jump the label straight to the final amount and test
        /// that amount against the mega threshold.
        /// </summary>
        long bigWinFinalValue;

        /// <summary>
        /// LeanTween id of the counting tween, so that PressBigWinButton can cancel it.
        /// </summary>
        int _bigwinAmountTween;
        LTDescr bigwinAmountTween;

        tk2dUIItem bigWinButton;

        GameAudioManager audioManager;

        System.Action finishOnCompleteAction;

        /// <summary>
        /// Read only for CoinLoopTime, which sets how long HideBigWinContent waits before its
        /// second WinBgmGameAudioManager call. freeController is used while
        /// spinManager.enterFreeSpinMode is set.
        /// </summary>
        Room3500PlayController playController;
        Room3500FreeSpinController freeController;

        [Header("Customization")]
        public ParticleSystem backCoinParticle;
        public ParticleSystem burstCoinParticle;
        public string MegaWinAnimationName;

        /// <summary>
        /// Reset by each ShowBigWinContent and set when the delayed mega-win call fires.
        /// PressBigWinButton reads it so that the mega animation is not started a second time.
        /// </summary>
        bool megaWinIsShow = false;
        LTDescr megaWinSoundDelayTween;
        /// <summary>
        /// LeanTween id of the delayed mega-win call, cancelled by ImmidiateCloseBigWin so that a
        /// skipped popup does not start the mega effects afterwards.
        /// </summary>
        int _megaWinSoundDelayTween;

        protected override void Awake()
        {
            base.Awake();

            playController = FindObjectOfType<Room3500PlayController>();
            freeController = FindObjectOfType<Room3500FreeSpinController>();
            audioManager = FindObjectOfType<GameAudioManager>();

            transform.localPosition = Vector3.zero;

            // Fetched here because Unity runs Awake before OnEnable, which subscribes to OnClick.
            // The collect button then stays hidden until ShowBigWinButton.
            bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            bigWinContinueBtn.SetActive(false);
        }

        void Start()
        {
            LanguageManager.Register(this);

            // Starts hidden: the label reads "0", the content and button are inactive, and the
            // big-win flag and event are cleared.
            DisableBigWinContent();
        }

        void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable keeps one handler attached across
            // enable cycles. The null check covers a button without a tk2dUIItem.
            if (bigWinButton != null)
            {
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

        /// <summary>
        /// Skip path: cancels the count, shows the exact final amount at once and hides the button
        /// so it cannot be pressed again, then closes through ImmidiateCloseBigWin after 1.5 s.
        /// </summary>
        void PressBigWinButton()
        {
            if (audioManager != null && audioManager.clip.popUpBtnClick != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
            }

            Debug.Log("Big Win Closed");
            LeanTween.cancel(_bigwinAmountTween);
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = bigWinFinalValue.ToString("###,###,###,##0");
            bigWinContinueBtn.SetActive(false);

            // Plays the mega animation if the skipped count had not reached it. With totalBet 100,
            // any final value of 2000 or more qualifies here.
            if (!megaWinIsShow && bigWinFinalValue >= spinManager.slotdata.totalBet * 20)
            {
                bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
            }

            StopParticle();

            // The 1.5 s wait leaves the final amount, and any mega animation, on screen before the
            // popup closes.
            LeanTween.delayedCall(this.gameObject, 1.5f, ImmidiateCloseBigWin);
        }

        void ImmidiateCloseBigWin()
        {
            LeanTween.cancel(_megaWinSoundDelayTween);

            HideBigWinContent();
        }

        /// <summary>
        /// Nothing is shown until bigWinDelayTime has passed. Example with bigWinDelayTime 1,
        /// coinCounterDelay 0.5 and buttonShowDelay 2: content at 1 s, counting triggered at 1.5 s,
        /// label visible at 1.7 s after BigWinTextAnimation's 0.2 s, button at 3.5 s.
        /// </summary>
        public virtual void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            //Define
            megaWinIsShow = false;

            bigWinFinalValue = targetValue;
            // Stays true until the delayed stage of HideBigWinContent clears it.
            spinManager.inChecking = true;
            SM_TopUIBarManager.Instance.HideAllPopUp();

            //Effect Start//
            if (audioManager != null)
            {
                LeanTween.delayedCall(this.gameObject, enterBigWinSoundDelay, () => audioManager.PlaySfx(enterBigWinSfx));
            }

            LeanTween.delayedCall(this.gameObject, bigWinDelayTime, () =>
            {
                bigWinContent.SetActive(true);

                // The back coins stay off until BigWinTextAnimation starts them with the count.
                StopParticle();

                // Sets the collect sprite for the current locale every time the popup opens.
                ChangeLanguage(LanguageManager.CurrentLocaleData());

                LeanTween.delayedCall(gameObject, coinCounterDelay, () =>
                {
                    BigWinTextAnimation(targetValue, initialValue);

                    audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashSfx, true);   
                });

                LeanTween.delayedCall(this.gameObject, coinCounterDelay + buttonShowDelay, ShowBigWinButton);                
            });            
        }

        void ShowBigWinButton()
        {
            bigWinContinueBtn.SetActive(true);
        }

        public void ChangeLanguage(LanguageData data)
        {
            // The CN locale uses the "collect_CN" sprite; every other locale uses "collect".
            if (data.localeCode == LocaleCode.CN)
            {
                bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("collect_CN");
            }
            else
            {
                bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("collect");
            }
        }

        /// <summary>
        /// Starts the big-win sound and the back coins at once, then reveals the label and begins
        /// the count 0.2 s later.
        /// </summary>
        void BigWinTextAnimation(long targetValue, long initialValue)
        {
            PlayBigWinSound();

            backCoinParticle.Play();

            LeanTween.delayedCall(this.gameObject, 0.2f, () =>
            {
                textBigWinAmount.SetActive(true);
                ShowTextBigWinAmount(targetValue, initialValue);
            });
        }


        private void PlayBigWinSound()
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

        /// <summary>
        /// Only shows or hides the amount label.
        /// </summary>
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
            // Only resets the label text to "0"; it does not cancel any tween.
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
        }

        bool IsMegaWin()
        {
            // Strictly greater than twenty times the bet, and based on
            // spinManager.slotdata.totalWin, not the target value. With totalBet 100, a totalWin
            // of 2001 is a mega win and 2000 is not.
            return spinManager.slotdata.totalWin > spinManager.slotdata.totalBet * 20;
        }

        /// <summary>
        /// Returns the counting time: bigWinDuration alone, or bigWinDuration + megaWinDuration for
        /// a mega win, which is 24 s with the defaults.
        /// </summary>
        protected float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
        {
            float totalDuration = bigWinDuration;

            if (IsMegaWin())
            {
                totalDuration = bigWinDuration + megaWinDuration;
                // Fires when the normal count time ends, part way through the lengthened count.
                // Its id is kept so the call can be cancelled.
                _megaWinSoundDelayTween = LeanTween.delayedCall(gameObject, bigWinDuration, () =>
                {
                    bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
                    burstCoinParticle.Play();

                    megaWinIsShow = true;

                    PlayMegaWinSound();
                }).id;
            }

            double showingValue = 0;
            // LeanTween moves a modifier from 0 to 1 over totalDuration, and each update
            // interpolates linearly. For example, initial 1000, target 5000 and modifier 0.5 give
            // 3000, shown as "3,000".
            _bigwinAmountTween = LeanTween.value(bigWinContent, 0, 1, totalDuration)
                .setOnUpdate((float modifier) =>
                {
                    showingValue = (double)(targetValue - initialValue) * modifier + initialValue;
                    // The "###,###,###,##0" format rounds to a whole number, adds group separators
                    // and shows zero as "0".
                    textBigWinAmount.GetComponent<tk2dTextMesh>().text = showingValue.ToString("###,###,###,##0");
                })
                .setOnComplete(() =>
                {
                    // When the count ends on its own, the popup closes without waiting for the
                    // collect button.
                    StopParticle();
                    bigWinContinueBtn.SetActive(false);
                    HideBigWinContent();
                }).id;

            return totalDuration;
        }

        /// <summary>
        /// Closes in two stages. It fades the big-win and coin-splash audio and raises DoWinning at
        /// once. After 1.5 s it resets the label and flags, hides the content, raises the big-win
        /// event with false and restores the music.
        /// </summary>
        void HideBigWinContent()
        {
            audioManager.FadeOutBigWinSfx();

            audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashFadeSfx, false);

            SlotMachineEvent.DoWinning(spinManager.slotdata);

            LeanTween.delayedCall(this.gameObject, 1.5f, () =>
            {
                StopBigWinAnimation();

                SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

                spinManager.inChecking = false;
                bigWinContent.SetActive(false);
                SlotMachineEvent.DoBigWinEvent(false);
                EnableCommonAsset(false);
                spinManager.inBigWin = false;

                // BgmFadeInOutWith is called with true now, and with false once the active
                // controller's CoinLoopTime has passed.
                WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);

                float duration = spinManager.enterFreeSpinMode ? freeController.CoinLoopTime() : playController.CoinLoopTime();
                LeanTween.delayedCall(this.gameObject, duration, () =>
                {
                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
                });

                SlotMachineEvent.DoWinning(spinManager.slotdata);

                PlayCurrentModeBGM(spinManager.currentMode);
                bigWinContinueBtn.SetActive(false);
            });
        }

        /// <summary>
        /// Non-free modes enter the default state with normalWinBgm, and FREE enters free spin with
        /// freeWinBgm. If no GameAudioManager was found, nothing happens.
        /// </summary>
        void PlayCurrentModeBGM(int mode)
        {
            {
                if (audioManager != null)
                {
                    if (mode != SlotMachineCore.GameMode.FREE)
                    {
                        audioManager.EnterDefault();
                        WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.normalWinBgm);
                    }
                    else
                    {
                        audioManager.EnterFreeSpin();
                        WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.freeWinBgm);
                    }  
                }
            }
        }
    }
}
