/*
 * Shows the big-win popup. ShowBigWinContent records the final amount and marks the spin manager
 * as checking. After configurable delays it reveals the content, starts coin particles and sounds,
 * counts the displayed amount up and shows the collect buttons. The counter runs bigWinDuration
 * seconds, extended by megaWinDuration with a switch to the mega animation when the win is mega.
 * Either the counter finishing or a collect press leads to HideBigWinContent, which fades the win
 * audio and 1.5 seconds later clears the big-win flags, raises the display update and restores the
 * mode's background music.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;


namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinV2 : BaseBigWin, ILanguageManager, ICustomBigWin
    {
        [SerializeField] protected GameObject bigWinContent;

        [SerializeField] protected GameObject textBigWinAmount;

        [Space(10)] public float bigWinDelayTime = 0;
        public float bigWinDuration = 12.0f;
        public float megaWinDuration = 12.0f;
        public float coinCounterDelay = 0;
        public float buttonShowDelay = 0;
        public float enterBigWinSoundDelay = 0.2f;

        //SFX
        public AudioClip enterBigWinSfx;
        public AudioClip coinSfx;

        //button
        public GameObject bigWinContinueBtn;

        //big win count
        protected long bigWinFinalValue = 0;

        /// <summary>
        /// Id of the counting tween, kept so PressBigWinButton can cancel it.
        /// </summary>
        protected int _bigwinAmountTween = 0;
        private LTDescr bigwinAmountTween;

        //big win button
        private tk2dUIItem bigWinButton;
        private Button collectButton;

        //audioManager
        protected GameAudioManager audioManager;

        private System.Action finishOnCompleteAction;

        /// <summary>
        /// Set once the mega animation has played during counting, so a collect press does not play
        /// it a second time.
        /// </summary>
        private bool megaWinIsShow = false;
        private LTDescr megaWinSoundDelayTween;
        /// <summary>
        /// Id of the delayed mega switch, cancelled by ImmidiateCloseBigWin.
        /// </summary>
        protected int _megaWinSoundDelayTween = 0;

        [Header("Customization")]
        public ParticleSystem backCoinParticle;
        public string MegaWinAnimationName;

        private PlayControllerManagerV5 playController;
        private FreeSpinControllerV4 freeController;
        private SlotMachineCore currentSlotMachine;
        private ReelSpinManagerV3 spinManagerv3;

        protected override void Awake()
        {
            base.Awake();

            // Scene-wide lookups done once; each field is null when no such object exists in the
            // scene.
            playController = FindObjectOfType<PlayControllerManagerV5>();
            freeController = FindObjectOfType<FreeSpinControllerV4>();
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            spinManagerv3 = FindObjectOfType<ReelSpinManagerV3>();

            audioManager = FindObjectOfType<GameAudioManager>();
            transform.localPosition = Vector3.zero;

            if (bigWinContinueBtn != null)
                bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            if (gameObject.GetComponentInChildren<Button>() != null)
                collectButton = gameObject.GetComponentInChildren<Button>();

            // The continue button stays hidden until ShowBigWinButton runs.
            if (bigWinContinueBtn != null)
                bigWinContinueBtn.SetActive(false);
        }

        protected virtual void Start()
        {
            LanguageManager.Register(this);
            DisableBigWinContent();
        }

        protected virtual void OnEnable()
        {
            if (bigWinButton != null)
                bigWinButton.OnClick += PressBigWinButton;
            if (collectButton != null)
                collectButton.onClick.AddListener(PressBigWinButton);
        }

        protected virtual void OnDisable()
        {
            if (bigWinButton != null)
                bigWinButton.OnClick -= PressBigWinButton;
            // Removes every listener on that button, not only PressBigWinButton.
            if (collectButton != null)
                collectButton.onClick.RemoveAllListeners();
        }

        protected virtual void PressBigWinButton()
        {
            if (audioManager != null && audioManager.clip.popUpBtnClick != null)
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
            Debug.Log("Big Win Closed");
            // Stops the counter and jumps the text straight to the final amount with group
            // separators, e.g. 1234567 shows as 1,234,567 in a culture that uses commas.
            LeanTween.cancel(_bigwinAmountTween);
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "" + bigWinFinalValue.ToString("###,###,###,##0");
            ActiveCollectButton(false);

            // A collect press before the scheduled mega switch still plays the mega animation when
            // the stored amount reaches totalBet times the mega ratio.
            if (!megaWinIsShow && bigWinFinalValue >= (spinManager.slotdata.totalBet * spinManagerv3.IsMegaWinRatio()))
            {
                bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
            }

            StopParticle();
            // The final amount stays on screen for 1.5 s before closing.
            LeanTween.delayedCall(gameObject, 1.5f, () =>
            {
                ImmidiateCloseBigWin();
            });
        }

        protected void ActiveCollectButton(bool isActive = true)
        {
            if (collectButton != null)
            {
                collectButton.gameObject.SetActive(isActive);
            }

            if (bigWinContinueBtn != null)
            {
                bigWinContinueBtn.SetActive(isActive);
            }
        }

        protected void ImmidiateCloseBigWin()
        {
            // Cancels the pending mega switch so its animation and sound cannot start after the
            // popup begins hiding.
            LeanTween.cancel(_megaWinSoundDelayTween);
            HideBigWinContent();
        }

        /// <summary>
        /// Stores the amount that PressBigWinButton will display, sets inChecking (cleared again by
        /// HideBigWinContent), hides top-bar popups and schedules the entry sound after
        /// enterBigWinSoundDelay. The content appears after bigWinDelayTime; counting starts
        /// coinCounterDelay later and the buttons appear buttonShowDelay after that, both timed
        /// from when the content appears.
        /// </summary>
        public virtual void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            megaWinIsShow = false;
            bigWinFinalValue = targetValue;
            spinManager.inChecking = true;
            SM_TopUIBarManager.Instance.HideAllPopUp();
            if (audioManager != null)
                LeanTween.delayedCall(gameObject, enterBigWinSoundDelay, () =>
                {
                    audioManager.PlaySfx(enterBigWinSfx, null, false);
                });
            LeanTween.delayedCall(gameObject, bigWinDelayTime, () =>
           {
               bigWinContent.SetActive(true);
               StopParticle();
               ChangeLanguage(LanguageManager.CurrentLocaleData());

               LeanTween.delayedCall(this.gameObject, coinCounterDelay, () =>
              {
                  BigWinTextAnimation(targetValue, initialValue);
                  audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashSfx, true);
              });
               LeanTween.delayedCall(this.gameObject, coinCounterDelay + buttonShowDelay, ShowBigWinButton);
           });
        }

        protected void ShowBigWinButton()
        {
            ActiveCollectButton();
        }

        public void ChangeLanguage(LanguageData data)
        {
            // Only the continue button's sprite is localized: "collect_CN" for CN, "collect" for
            // every other locale.
            if (data.localeCode == LocaleCode.CN)
            {
                if (bigWinContinueBtn != null)
                    bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("collect_CN");
            }
            else
            {
                if (bigWinContinueBtn != null)
                    bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("collect");
            }
        }

        /// <summary>
        /// The counter starts 0.2 s after the big-win sound and coin particles.
        /// </summary>
        protected virtual void BigWinTextAnimation(long targetValue, long initialValue)
        {
            PlayBigWinSound();
            backCoinParticle.Play();
            LeanTween.delayedCall(gameObject, 0.20f, () => {
                textBigWinAmount.SetActive(true);
                ShowTextBigWinAmount(targetValue, initialValue);
            });
        }

        protected void PlayBigWinSound()
        {
            if (audioManager != null && audioManager.clip.bigWinSfx != null)
                audioManager.BigWinSfx(audioManager.clip.bigWinSfx);
        }

        protected void PlayMegaWinSound()
        {
            if (audioManager != null && audioManager.clip.megaWinSfx != null)
                audioManager.BigWinSfx(audioManager.clip.megaWinSfx);
        }

        public void EnableCommonAsset(bool active)
        {
            textBigWinAmount.SetActive(active);
        }

        protected virtual void DisableBigWinContent()
        {
            StopBigWinAnimation();
            textBigWinAmount.SetActive(false);
            bigWinContent.SetActive(false);
            spinManager.inBigWin = false;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoBigWinEvent(false);
            ActiveCollectButton(false);
        }

        protected void StopParticle()
        {
            backCoinParticle.Stop();
        }

        protected void StopBigWinAnimation()
        {
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
        }

        protected bool IsMegaWin()
        {
            // Strict greater-than test; e.g. with totalBet 100 and a ratio of 20, a totalWin of
            // 2500 is mega but 2000 is not.
            return (spinManager.slotdata.totalWin > (spinManager.slotdata.totalBet * spinManagerv3.IsMegaWinRatio()));
        }

        /// <summary>
        /// Returns the total counting time. For a mega win the counter lasts both durations, 24 s
        /// with the defaults, and the mega animation and sound start after bigWinDuration, 12 s.
        /// </summary>
        protected virtual float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
        {
            float duration = bigWinDuration;
            if ((IsMegaWin()))
            {
                duration = bigWinDuration + megaWinDuration;
                _megaWinSoundDelayTween = LeanTween.delayedCall(gameObject, bigWinDuration, () =>
                {
                    bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
                    megaWinIsShow = true;
                    PlayMegaWinSound();
                }).id;
            }
            double showingValue = 0;
            _bigwinAmountTween = LeanTween.value(bigWinContent, 0, 1.0f, duration).setOnUpdate((modifier) =>
            {
                // Linear interpolation between the two amounts, e.g. from 2000 to 10000 at
                // modifier 0.5 shows 6000.
                showingValue = ((double)(targetValue - initialValue) * modifier) + initialValue;
                textBigWinAmount.GetComponent<tk2dTextMesh>().text = "" + showingValue.ToString("###,###,###,##0");
            }).setOnComplete(() =>
                {
                    StopParticle();
                    ActiveCollectButton(false);
                    HideBigWinContent();
                }).id;

            return (duration);
        }


        /// <summary>
        /// Fades the win sounds at once, then after 1.5 s clears inChecking and inBigWin, fires the
        /// big-win event with false, and starts the coin loop, the winning display update and the
        /// mode's background music in that order.
        /// </summary>
        protected virtual void HideBigWinContent()
        {
            audioManager.FadeOutBigWinSfx();
            audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashFadeSfx, false);
            LeanTween.delayedCall(gameObject, 1.5f, () =>
           {
               StopBigWinAnimation();
               SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

               spinManager.inChecking = false;
               bigWinContent.SetActive(false);
               ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoBigWinEvent(false);
               EnableCommonAsset(false);
               spinManager.inBigWin = false;
               PlayCoinLoop();
               DoDisplayUpdate();
               PlayCurrentModeBGM(spinManager.currentMode);
               ActiveCollectButton(false);
           });
        }

        protected virtual void DoDisplayUpdate()
        {
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoWinning(spinManager.slotdata);
        }

        /// <summary>
        /// Acts only when the slot uses win BGM: fades it in, then fades it out after the coin loop
        /// time, taken from the free-spin controller in free-spin mode and from the play controller
        /// otherwise.
        /// </summary>
        protected virtual void PlayCoinLoop()
        {
            float length = 0;
            if (currentSlotMachine.IsWinBgm())
            {
                WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
                length = spinManager.enterFreeSpinMode ? freeController.CoinLoopTime() : playController.CoinLoopTime();
                LeanTween.delayedCall(gameObject, length, () =>
                {
                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
                });
            }
        }

        /// <summary>
        /// Without a GameAudioManager it falls back to the SM_AudioManager singleton, which gets
        /// only the mode switch and no win BGM change.
        /// </summary>
        private void PlayCurrentModeBGM(int mode)
        {
            if (audioManager != null)
            {
                if (mode != SlotMachineCore.GameMode.FREE)
                {
                    audioManager.EnterDefault();
                    if (currentSlotMachine.IsWinBgm())
                        WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.normalWinBgm, true);
                }
                else
                {
                    audioManager.EnterFreeSpin();
                    if (currentSlotMachine.IsWinBgm())
                        WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.freeWinBgm, true);
                }
            }
            else
            {
                if (mode != SlotMachineCore.GameMode.FREE)
                    SM_AudioManager.Instance.EnterDefault();
                else
                    SM_AudioManager.Instance.EnterFreeSpin();
            }
        }
    }
}
