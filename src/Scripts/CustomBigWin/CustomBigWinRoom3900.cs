/*
 * Drives the big-win popup for one room. ShowBigWinContent raises the spin manager's checking
 * flag, schedules an entry sound and reveals the content. It then counts the win amount up with a
 * LeanTween, switching to the mega-win animation partway through when the total win passes twenty
 * times the bet. The count ends either on its own or through the continue button, and both routes
 * reach HideBigWinContent, which fades the win audio and, 1.5 seconds later, clears the flags,
 * raises the winning event and restores the mode's music. Tween ids kept in fields let the button
 * cancel the running counter and the pending mega-win switch.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom3900 : BaseBigWin, ILanguageManager, ICustomBigWin
    {
        [SerializeField]
        protected GameObject bigWinContent;
        [SerializeField]
        protected GameObject textBigWinAmount;
        [Space(10f)]
        public float bigWinDelayTime;
        public float coinCounterDelay;
        /// <summary>
        /// Seconds the counter runs for a plain big win; a mega win adds megaWinDuration, so the
        /// defaults give 12 s or 24 s.
        /// </summary>
        public float bigWinDuration = 12f;
        public float megaWinDuration = 12f;
        public float buttonShowDelay;
        public float enterBigWinSoundDelay = 0.2f;
        public AudioClip enterBigWinSfx;
        public AudioClip coinSfx;
        public GameObject bigWinContinueBtn;

        long bigWinFinalValue;

        /// <summary>
        /// Id of the counter tween, kept so PressBigWinButton can cancel it with LeanTween.cancel.
        /// </summary>
        int _bigwinAmountTween;
        LTDescr bigwinAmountTween;

        tk2dUIItem bigWinButton;
        GameAudioManager audioManager;

        System.Action finishOnCompleteAction;

        /// <summary>
        /// Set once the mega-win animation has played for the current win, so a button press
        /// doesn't play it a second time; ShowBigWinContent resets it for each new win.
        /// </summary>
        bool megaWinIsShow;



        LTDescr megaWinSoundDelayTween;
        /// <summary>
        /// Id of the delayed call that switches to the mega-win animation; ImmidiateCloseBigWin
        /// cancels it so it can't fire while the popup is closing.
        /// </summary>
        int _megaWinSoundDelayTween;


        [Header("Customization")]
        public ParticleSystem backCoinParticle;

        public string MegaWinAnimationName;

        Room3900PlayController playController;
        Room3900FreeSpinController freeController;

        /// <summary>
        /// Looks up the room's play, free-spin and audio controllers once, centres the popup on its
        /// parent and hides the continue button until ShowBigWinButton turns it on.
        /// bigWinContinueBtn must be assigned, as GetComponent is called on it directly.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            playController = FindObjectOfType<Room3900PlayController>();
            freeController = FindObjectOfType<Room3900FreeSpinController>();
            audioManager = FindObjectOfType<GameAudioManager>();

            transform.localPosition = Vector3.zero;

            bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            bigWinContinueBtn.SetActive(false);
        }

        /// <summary>
        /// Registers for language changes and puts the popup into its hidden idle state, which also
        /// clears the spin manager's big-win flag.
        /// </summary>
        private void Start()
        {
            ValbeTia.Utils.LanguageManager.Register(this);
            DisableBigWinContent();
        }

        /// <summary>
        /// The click handler is attached on enable and detached on disable, so it stays subscribed
        /// exactly once per enable; bigWinButton is set in Awake, which runs before the first
        /// OnEnable.
        /// </summary>
        private void OnEnable()
        {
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
        /// Skips the rest of the count: cancels the counter tween, writes the final amount at once
        /// and hides the button. If the counter hadn't reached the mega-win stage and the final
        /// value is at least twenty times the total bet (bet 100: 2000 or more), it plays the
        /// mega-win animation. The popup starts closing 1.5 seconds later.
        /// </summary>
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

            if (!megaWinIsShow && bigWinFinalValue >= spinManager.slotdata.totalBet * 20)
            {
                bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
            }

            StopParticle();

            LeanTween.delayedCall(gameObject, 1.5f, ImmidiateCloseBigWin);
        }

        /// <summary>
        /// Cancelling the pending mega-win switch first keeps it from replaying the animation and
        /// mega-win sound while the popup hides.
        /// </summary>
        void ImmidiateCloseBigWin()
        {
            LeanTween.cancel(_megaWinSoundDelayTween);

            HideBigWinContent();
        }

        /// <summary>
        /// Entry point for a win: stores the target for the skip path, sets the checking flag and
        /// closes open popups before anything is shown. The timings nest, so with bigWinDelayTime
        /// 1, coinCounterDelay 0.5 and buttonShowDelay 2, the content appears at 1 s. The count
        /// starts at about 1.7 s, counting the 0.2 s wait in BigWinTextAnimation, and the button
        /// appears at 3.5 s.
        /// </summary>
        public virtual void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            megaWinIsShow = false;
            bigWinFinalValue = targetValue;

            spinManager.inChecking = true;
            SM_TopUIBarManager.Instance.HideAllPopUp();

            if (audioManager != null)
            {
                LeanTween.delayedCall(gameObject, enterBigWinSoundDelay, () =>
                {
                    audioManager.PlaySfx(enterBigWinSfx);
                });

            }

            LeanTween.delayedCall(gameObject, bigWinDelayTime, () =>
            {
                bigWinContent.SetActive(true);
                StopParticle();
                ChangeLanguage(ValbeTia.Utils.LanguageManager.CurrentLocaleData());

                LeanTween.delayedCall(this.gameObject, coinCounterDelay, () =>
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

        /// <summary>
        /// Picks the continue button's sprite by locale: the CN locale gets its own sprite and
        /// every other locale gets the default one.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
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
        /// The big-win sound and coin particles start first; the amount text is shown and the
        /// counter starts 0.2 seconds later.
        /// </summary>
        private void BigWinTextAnimation(long targetValue, long initialValue)
        {
            PlayBigWinSound();

            backCoinParticle.Play();

            LeanTween.delayedCall(gameObject, 0.2f, () =>
            {
                textBigWinAmount.SetActive(true);
                ShowTextBigWinAmount(targetValue, initialValue);
            });
        }

        private void PlayBigWinSound()
        {
            if (audioManager != null){

                audioManager.BigWinSfx(audioManager.clip.bigWinSfx);
            }
        }

        private void PlayMegaWinSound()
        {
            if (audioManager!=null && audioManager.clip.megaWinSfx!=null)
            {
                audioManager.BigWinSfx(audioManager.clip.megaWinSfx);
            }
        }

        public void EnableCommonAsset(bool active)
        {
            textBigWinAmount.SetActive(active);
        }

        /// <summary>
        /// Resets to the idle state used at Start: counter text back to zero, content and button
        /// hidden, big-win flag cleared and the big-win event raised with false.
        /// </summary>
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
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
        }

        /// <summary>
        /// True only when the total win is strictly above twenty times the total bet. For example,
        /// bet 100 needs a win above 2000, and a win of exactly 2000 stays a plain big win.
        /// </summary>
        bool IsMegaWin()
        {
            return spinManager.slotdata.totalWin > spinManager.slotdata.totalBet * 20;
        }

        /// <summary>
        /// Runs the count and returns its length in seconds. The tween goes from 0 to 1, and each
        /// update maps that fraction onto the range: counting from 1000 to 5000, a fraction of 0.5
        /// shows 3000 with group separators. For a mega win the count is lengthened by
        /// megaWinDuration, and the mega-win animation and sound are scheduled at bigWinDuration,
        /// so with the defaults they start halfway through a 24-second count.
        /// </summary>
        protected float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
        {
            float dur = bigWinDuration;

            if (IsMegaWin())
            {
                dur = bigWinDuration + megaWinDuration;
                _megaWinSoundDelayTween = LeanTween.delayedCall(gameObject, bigWinDuration, () =>
                {
                    bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
                    megaWinIsShow = true;
                    PlayMegaWinSound();
                }).id;
            }

            double showingValue = 0;

            // A count that finishes on its own hides the popup straight away, without the extra
            // 1.5-second wait that the button path adds before HideBigWinContent.
            _bigwinAmountTween = LeanTween.value(bigWinContent, 0f, 1f, dur)
                .setOnUpdate(modifier =>
                {
                    showingValue = (double)(targetValue - initialValue) * modifier + initialValue;
                    textBigWinAmount.GetComponent<tk2dTextMesh>().text = showingValue.ToString("###,###,###,##0");
                })
                        .setOnComplete(() =>
                        {
                            StopParticle();
                            bigWinContinueBtn.SetActive(false);
                            HideBigWinContent();
                        }).id;

            return dur;
        }

        /// <summary>
        /// Fades the win audio at once, then after 1.5 seconds resets the popup and hands control
        /// back. The checking and big-win flags are cleared, the winning event is raised with the
        /// spin data and the current mode's music is restored.
        /// </summary>
        private void HideBigWinContent()
        {
            audioManager.FadeOutBigWinSfx();
            audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashFadeSfx, false);

            LeanTween.delayedCall(gameObject, 1.5f, delegate ()
            {
                StopBigWinAnimation();
                SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
                spinManager.inChecking = false;
                bigWinContent.SetActive(false);
                SlotMachineEvent.DoBigWinEvent(false);
                EnableCommonAsset(false);
                spinManager.inBigWin = false;

                WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);

                // The win BGM is faded one way now and back again after the coin loop time of
                // whichever controller matches the mode, free-spin or normal play.
                var targetLoopTime = spinManager.enterFreeSpinMode ? freeController.CoinLoopTime() : playController.CoinLoopTime();
                LeanTween.delayedCall(gameObject, targetLoopTime, () =>
                {
                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
                });

                SlotMachineEvent.DoWinning(spinManager.slotdata);
                PlayCurrentModeBGM(spinManager.currentMode);

                bigWinContinueBtn.SetActive(false);
            });
        }

        /// <summary>
        /// Any mode other than free counts as default play. Without a room audio manager it falls
        /// back to the shared SM_AudioManager, and no win BGM clip is changed.
        /// </summary>
        private void PlayCurrentModeBGM(int mode)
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
