/*
 * Drives one big-win popup with fixed counter timings and a coin sound started on entry.
 * ShowBigWinContent marks the inherited spinManager as checking, plays the coin and enter sounds,
 * and chains LeanTween delayed calls that reveal the content, start a counter from initialValue to
 * targetValue, and show the collect button. When totalWin exceeds 20 times totalBet, the counter
 * lasts 28 seconds instead of 14, and the mega animation, coin burst and sound start at 14. Both
 * the counter's completion and a button press end in HideBigWinContent, which raises the winning
 * event and, 1.5 seconds later, clears flags, hides everything and restores the mode's music.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom3000 : BaseBigWin, ILanguageManager, ICustomBigWin
    {
        [SerializeField] protected GameObject bigWinContent;
        [SerializeField] protected GameObject textBigWinAmount;
        /// <summary>
        /// Seconds from ShowBigWinContent until the content is activated. coinCounterDelay and
        /// buttonShowDelay count from that moment.
        /// </summary>
        [Space(10)] public float bigWinDelayTime = 0f;

        public float coinCounterDelay;
        public float buttonShowDelay;

        public AudioClip enterBigWinSfx;
        public AudioClip coinSfx;

        public GameObject bigWinContinueBtn;
        /// <summary>
        /// Target of the latest ShowBigWinContent. The button handler writes it straight to the
        /// text and compares it with 20 times the bet.
        /// </summary>
        private long bigWinFinalValue = 0;

        [Header("Customization")] public ParticleSystem backCoinParticle;
        public ParticleSystem burstCoinParticle;
        private int _bigwinAmountTween;
        private LTDescr bigwinAmountTween;

        private tk2dUIItem bigWinButton;
        private GameAudioManager audioManager;
        private Action finishOnCompleteAction;
        public string MegaWinAnimationName;
        /// <summary>
        /// Set once the mega phase has started, so the button does not restart the mega animation.
        /// Reset on each ShowBigWinContent.
        /// </summary>
        private bool megaWinIsShow;
        private LTDescr megaWinSoundDelayTween;
        /// <summary>
        /// Id of the delayed call that starts the mega phase. It is cancelled when the button
        /// closes the popup.
        /// </summary>
        private int _megaWinSoundDelayTween;

        protected override void Awake()
        {
            base.Awake();
            audioManager = FindObjectOfType<GameAudioManager>();
            transform.localPosition = Vector3.zero;
            

            // Cached here because Unity runs Awake before the first OnEnable, which needs this
            // component for the click subscription.
            bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            bigWinContinueBtn.SetActive(false);
        }

        private void Start()
        {
            LanguageManager.Register(this);
            // Forces the idle state at startup: text "0", content and button hidden, inBigWin
            // cleared and a big-win-ended event raised.
            DisableBigWinContent();
        }


        private void OnEnable()
        {
            // Adding in OnEnable and removing in OnDisable keeps one handler attached however
            // often the object is toggled.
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

        /// <summary>
        /// Skips the rest of the count and shows the final amount at once. If that amount is at
        /// least 20 times the bet and the mega phase has not begun, the mega animation plays now.
        /// Example: with totalBet 50, a target of 1000 qualifies.
        /// </summary>
        void PressBigWinButton()
        {
            if (audioManager != null && audioManager.clip.popUpBtnClick != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
            }

            Debug.Log("Big Win Closed");

            // The counter's onComplete also calls HideBigWinContent. Cancelling the counter keeps
            // that onComplete from running, so hiding goes through ImmidiateCloseBigWin alone.
            LeanTween.cancel(_bigwinAmountTween);
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = bigWinFinalValue.ToString("###,###,###,##0");
            bigWinContinueBtn.SetActive(false);

            if (!megaWinIsShow && bigWinFinalValue >= spinManager.slotdata.totalBet * 20)
            {
                bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
            }

            StopParticle();
            // The 1.5-second wait keeps the final amount on screen before the teardown begins.
            LeanTween.delayedCall(gameObject, 1.5f, ImmidiateCloseBigWin);
        }

        private void ImmidiateCloseBigWin()
        {
            // Stops a still-pending mega phase from firing after closing has begun.
            LeanTween.cancel(_megaWinSoundDelayTween);
            HideBigWinContent();
        }

        /// <summary>
        /// This method will show the bigwin animation
        /// </summary>
        /// <param name="targetValue">Amount of input value that want to reach</param>
        /// <param name="initialValue">Starting value of the counter, optional value</param>
        public virtual void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            megaWinIsShow = false;
            bigWinFinalValue = targetValue;
            // Remains true until the delayed cleanup in HideBigWinContent clears it.
            spinManager.inChecking = true;
            SM_TopUIBarManager.Instance.HideAllPopUp();

            if (audioManager != null)
            {
                // coinSfx is handed to the audio manager with its asCoinSfx source. The enter
                // sound follows immediately, before bigWinDelayTime elapses.
                audioManager.PlayCoinSfx(coinSfx, audioManager.asCoinSfx, true);
                audioManager.PlaySfx(enterBigWinSfx);
            }
            LeanTween.delayedCall(gameObject, bigWinDelayTime, () =>
            {
                bigWinContent.SetActive(true);

                StopParticle();
                // Refreshes the button sprite for the current locale each time the popup opens.
                ChangeLanguage(LanguageManager.CurrentLocaleData());
                LeanTween.delayedCall(gameObject, coinCounterDelay, () =>
                {
                    BigWinTextAnimation(targetValue, initialValue);
                    audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashSfx, true);
                });
                // Both inner delays count from activation. With coinCounterDelay 1 and
                // buttonShowDelay 2, the counter starts at 1.2 seconds, including
                // BigWinTextAnimation's 0.2, and the button shows at 3.
                LeanTween.delayedCall(gameObject, coinCounterDelay + buttonShowDelay, ShowBigWinButton);
            });
        }


        private void ShowBigWinButton()
        {
            bigWinContinueBtn.SetActive(true);
        }

        public void ChangeLanguage(LanguageData data)
        {
            // The CN locale gets "collect_CN"; every other locale gets "collect".
            if (data.localeCode == LocaleCode.CN)
            {
                bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("collect_CN");
            }
            else
            {
                bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("collect");
            }
        }

        void BigWinTextAnimation(long targetValue, long initialValue)
        {
            PlayBigWinSound();
            backCoinParticle.Play();

            LeanTween.delayedCall(gameObject, 0.2f, () =>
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
            if (audioManager != null
                && audioManager.clip.megaWinSfx != null)
            {
                audioManager.BigWinSfx(audioManager.clip.megaWinSfx);
            }
        }

        public void EnableCommonAsset(bool active)
        {
            textBigWinAmount.SetActive(active);
        }

        private void DisableBigWinContent()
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

        private void StopBigWinAnimation()
        {
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
        }

        private bool IsMegaWin()
        {
            // The test is strict. With totalBet 100, a totalWin of 2001 is mega and 2000 is not.
            return spinManager.slotdata.totalWin > spinManager.slotdata.totalBet * 20;
        }

        /// <summary>
        /// This method will start the numbers increasing in defined duration
        /// </summary>
        /// <param name="targetValue">Amount of input value that want to reach</param>
        /// <param name="initialValue">Starting value of the counter, optional value</param>
        protected float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
        {
            // A plain big win counts for 14 seconds.
            float delayOffset = 14f;
            if (IsMegaWin())
            {
                // A mega win doubles the count to 28 seconds, with the mega phase scheduled at the
                // 14-second mark.
                delayOffset = 28f;
                _megaWinSoundDelayTween = LeanTween.delayedCall(gameObject, 14f, () =>
                {
                    bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
                    burstCoinParticle.Play();
                    megaWinIsShow = true;
                    PlayMegaWinSound();
                }).id;
            }
            
            double showingValue = 0;
            // Tweens a factor from 0 to 1 and interpolates the amount linearly. Example: initial
            // 0, target 80000 and factor 0.5 give 40000, shown as "40,000".
            _bigwinAmountTween = LeanTween.value(bigWinContent, 0, 1, delayOffset).setOnUpdate((float modifier) =>
            {
                showingValue = ((targetValue - initialValue) * (double) modifier) + initialValue;
                // Rounds to whole numbers with the culture's group separator. 1234567.8 shows
                // "1,234,568", and zero shows "0".
                textBigWinAmount.GetComponent<tk2dTextMesh>().text =
                    showingValue.ToString("###,###,###,##0");
            }).setOnComplete(() =>
            {
                // Natural end of the count: particles stop, the button hides, and the popup
                // closes.
                StopParticle();

                bigWinContinueBtn.SetActive(false);
                HideBigWinContent();
            }).id;

            // Counter length in seconds.
            return delayOffset;
        }

        private void HideBigWinContent()
        {
            // Audio fades and the winning event start at once. The remaining teardown runs 1.5
            // seconds later.
            audioManager.FadeOutBigWinSfx();
            audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashFadeSfx, false);

            SlotMachineEvent.DoWinning(spinManager.slotdata);

            LeanTween.delayedCall(gameObject, 1.5f, () =>
            {
                StopBigWinAnimation();
                SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
                // inChecking and inBigWin stay set until after the delay, while the popup is still
                // visible.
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
        /// Prefers the GameAudioManager found in Awake and falls back to the SM_AudioManager
        /// singleton. Free mode enters free-spin music; any other mode enters the default music.
        /// </summary>
        private void PlayCurrentModeBGM(int mode)
        {
            if (audioManager != null)
            {
                if (mode != SlotMachineCore.GameMode.FREE)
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
                if (mode != SlotMachineCore.GameMode.FREE)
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
