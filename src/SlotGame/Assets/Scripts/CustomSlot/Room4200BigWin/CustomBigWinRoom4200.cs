/*
 * Runs a big-win popup whose coin counter climbs from a start value to the win and switches to a
 * mega-win animation partway through when the win passes the mega threshold. ShowBigWinContent
 * starts a chain of LeanTween delayed calls that reveal the panel, start the counter and then show
 * the continue button. The popup closes when the count-up tween completes or when the button is
 * pressed, and both paths end in HideBigWinContent. That method resets the spin-manager flags,
 * fires the big-win and winning events and restores the mode's music. The tween ids,
 * bigWinFinalValue and megaWinIsShow carry state between these paths.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom4200 : BaseBigWin, ILanguageManager, ICustomBigWin
	{
        [SerializeField] protected GameObject bigWinContent;
        [SerializeField] protected GameObject textBigWinAmount;

		public float bigWinDuration = 12f;
		public float megaWinDuration = 12f;
        [Space(10)]
        public float bigWinDelayTime = 0;
        public float coinCounterDelay = 0;
        public float buttonShowDelay = 0;
        public float enterBigWinSoundDelay = 0.2f;
        public AudioClip enterBigWinSfx;
        public AudioClip coinSfx;
        public GameObject bigWinContinueBtn;

        /// <summary>
        /// Target amount of the current popup. A skip uses it to jump the counter straight to the
        /// final value.
        /// </summary>
        long bigWinFinalValue;
        /// <summary>
        /// Id of the running count-up tween. PressBigWinButton cancels by this id so no later
        /// update overwrites the final amount it writes.
        /// </summary>
        int _bigwinAmountTween = default(int);
        LTDescr bigwinAmountTween;
        tk2dUIItem bigWinButton;
        GameAudioManager audioManager;
        System.Action finishOnCompleteAction;
        /// <summary>
        /// Set when the delayed mega-win switch fires. A skip reads it so it does not start the
        /// mega animation a second time.
        /// </summary>
        bool megaWinIsShow = default(bool);

        LTDescr megaWinSoundDelayTween;
        /// <summary>
        /// Id of the delayed mega-win switch. A skip cancels it so the mega animation and sound
        /// cannot fire after the popup has started to close.
        /// </summary>
        int _megaWinSoundDelayTween = default(int);


        [Header("Customization")]
        public ParticleSystem backCoinParticle;
        public string MegaWinAnimationName = "Mega Win";

        PlayControllerManagerV5 playController;
        FreeSpinControllerV4 freeController;
        SlotMachineCore currentSlotMachine;
        ReelSpinManagerV3 spinManagerv3;

        protected override void Awake()
        {
            base.Awake();
         
            playController = FindObjectOfType<PlayControllerManagerV5>();
            freeController = FindObjectOfType<FreeSpinControllerV4>();
            spinManagerv3 = FindObjectOfType<ReelSpinManagerV3>();
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();

            audioManager = FindObjectOfType<GameAudioManager>();

            // Re-centres the popup on its parent, whatever position it was placed at.
            transform.localPosition = Vector3.zero;
            bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            // The button stays hidden until ShowBigWinButton runs during a show sequence.
            bigWinContinueBtn.SetActive(false);
        }

        void Start()
        {

            // Registers for locale changes, then puts the popup into its closed state: panel
            // hidden, counter at "0", inBigWin cleared and the big-win event sent with false.
            LanguageManager.Register(this);
            DisableBigWinContent();
        }

        void OnEnable()
        {
            // Unity runs Awake before the first OnEnable, so bigWinButton is already looked up
            // here. It is null only when the button object has no tk2dUIItem.
            if (bigWinButton != null)
                bigWinButton.OnClick += PressBigWinButton;
        }

        void OnDisable()
        {
            // Removing the handler on disable stops repeated enable cycles from subscribing it
            // more than once.
            if (bigWinButton != null)
                bigWinButton.OnClick -= PressBigWinButton;
        }

        /// <summary>
        /// Skip handler. It stops the count-up, writes the exact final amount and leaves it on
        /// screen for 1.5 s before the close path starts.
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
            // Starts the mega animation on a skip made before the delayed switch fired, if the
            // final value is at least totalBet times the mega ratio. For example, bet 100 with
            // ratio 50 gives 5000, so a 5000 win qualifies here.
            if (!megaWinIsShow && bigWinFinalValue >= spinManager.slotdata.totalBet * spinManagerv3.IsMegaWinRatio())
            {
                bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
            }
            StopParticle();

            LeanTween.delayedCall(gameObject, 1.5f, ImmidiateCloseBigWin);
        }
        /// <summary>
        /// Cancels the pending mega switch, which could otherwise still fire up to bigWinDuration
        /// after the counter began, and then runs the shared close path.
        /// </summary>
        void ImmidiateCloseBigWin()
        {
            LeanTween.cancel(_megaWinSoundDelayTween);
            HideBigWinContent();
        }

        /// <summary>
        /// Entry point that marks inChecking, clears top-bar pop-ups and queues the reveal. Example
        /// with bigWinDelayTime 1, coinCounterDelay 0.5 and buttonShowDelay 2, all counted from
        /// this call: panel at 1 s, sound and particles at 1.5 s, digits from 1.7 s, button at 3.5
        /// s. The enter sound runs on its own enterBigWinSoundDelay timer.
        /// </summary>
        public virtual void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            // Cleared on each show so the mega state of an earlier popup does not suppress this
            // popup's skip-time mega check.
            megaWinIsShow = false;

            bigWinFinalValue = targetValue;
            spinManager.inChecking = true;
            SM_TopUIBarManager.Instance.HideAllPopUp();
            if (audioManager != null)
            {
                LeanTween.delayedCall(gameObject, enterBigWinSoundDelay, delegate { audioManager.PlaySfx(enterBigWinSfx, null); });
            }

            LeanTween.delayedCall(gameObject, bigWinDelayTime, delegate
            {
                bigWinContent.SetActive(true);
                StopParticle();
                // Refreshes the button sprite on each reveal so it matches the locale current at
                // that moment.
                ChangeLanguage(LanguageManager.CurrentLocaleData());
                
                LeanTween.delayedCall(gameObject, coinCounterDelay, delegate
                {   
                    BigWinTextAnimation(targetValue, initialValue);
                    audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashSfx,true);
                });

                // Both nested delays count from the reveal, so the button appears buttonShowDelay
                // after the counter call, not after the counter's own 0.2 s text delay.
                LeanTween.delayedCall(gameObject, coinCounterDelay+buttonShowDelay, ShowBigWinButton);
                
            });
        }

        void ShowBigWinButton()
        {
            bigWinContinueBtn.SetActive(true);
        }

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
        /// The big-win sound and coin particles start at once. The digits appear 0.2 s later, when
        /// the count-up tween begins.
        /// </summary>
        void BigWinTextAnimation(long targetValue, long initialValue)
        {
            PlayBigWinSound();
            backCoinParticle.Play();
            LeanTween.delayedCall(gameObject, 0.2f, delegate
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

        #region Event Funtion

        public void EnableCommonAsset(bool active)
        {
            textBigWinAmount.SetActive(active);
        }

        #endregion

        void DisableBigWinContent()
        {
            StopBigWinAnimation();
            textBigWinAmount.SetActive(false);
            bigWinContent.SetActive(false);

            spinManager.inBigWin = false;//cHANGE NORMAL STATE
            SlotMachineEvent.DoBigWinEvent(false);//CHANGE NORMAL STATE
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
        /// The test is strictly greater than totalBet times the ratio. With bet 100 and ratio 50, a
        /// 5000 win stays a big win and 5001 is mega. It reads totalWin from slot data, not the
        /// value passed to the counter.
        /// </summary>
        bool IsMegaWin()
        {
            return (spinManager.slotdata.totalWin > spinManager.slotdata.totalBet * spinManagerv3.IsMegaWinRatio());
        }

        /// <summary>
        /// Returns the counter length: bigWinDuration, or bigWinDuration plus megaWinDuration for a
        /// mega win. For example, 12 + 12 = 24 s, with the mega animation and sound scheduled at
        /// the 12 s mark.
        /// </summary>
        protected float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
        {
            float totalDelay = bigWinDuration;

            if(IsMegaWin())
            {
                totalDelay = bigWinDuration + megaWinDuration;
                _megaWinSoundDelayTween = LeanTween.delayedCall(gameObject, bigWinDuration, delegate {
                    bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
                    megaWinIsShow = true; // detect is it trigger or not
                    PlayMegaWinSound();
                }).id;
            }


            double showingValue = 0;

            _bigwinAmountTween = LeanTween.value(bigWinContent, 0, 1, totalDelay).setOnUpdate(delegate(float modifier)
                {
                    // Linear step from initialValue to targetValue. For example, 0 to 1,000,000 at
                    // modifier 0.25 shows 250,000; the format groups thousands with commas and
                    // prints 0 for zero.
                    showingValue = (double)(targetValue - initialValue) * modifier + initialValue;
                    textBigWinAmount.GetComponent<tk2dTextMesh>().text = showingValue.ToString("###,###,###,##0");

                }).setOnComplete(delegate
                {
                        // When the count-up ends on its own, the popup closes without a button
                        // press.
                        StopParticle();
                        bigWinContinueBtn.SetActive(false);
                        HideBigWinContent();

                    }).id;

            return totalDelay;
        }

        /// <summary>
        /// Fades the big-win and coin-splash sounds at once. After 1.5 s it resets the counter and
        /// panel, lowers inChecking and inBigWin, fires the big-win-off and winning events, and
        /// restarts the current mode's music.
        /// </summary>
        void HideBigWinContent()
        {
            audioManager.FadeOutBigWinSfx();
            audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashFadeSfx, false);

            LeanTween.delayedCall(gameObject, 1.5f, delegate
            {
                StopBigWinAnimation();

                SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
                spinManager.inChecking = false;
                bigWinContent.SetActive(false);

                SlotMachineEvent.DoBigWinEvent(false);
                EnableCommonAsset(false);
                spinManager.inBigWin = false;
                float totalDelay = 0;
                // With win music on, the fade is called with true and again with false once the
                // active controller's coin loop time has passed. The free-spin controller is used
                // while enterFreeSpinMode is set, the play controller otherwise.
                if (currentSlotMachine.IsWinBgm())
                {
                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
                    totalDelay = spinManager.enterFreeSpinMode ? freeController.CoinLoopTime() : playController.CoinLoopTime();
                    LeanTween.delayedCall(gameObject, totalDelay, delegate
                    {
                        WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
                    });
                }
                SlotMachineEvent.DoWinning(spinManager.slotdata);
                PlayCurrentModeBGM(spinManager.currentMode); // cHANGE NORMAL STATE
                bigWinContinueBtn.SetActive(false);



            });
        }

        /// <summary>
        /// Chooses default or free-spin music by mode. It uses the GameAudioManager found in Awake
        /// if there is one and the SM_AudioManager singleton otherwise; only the GameAudioManager
        /// branch also switches in win music.
        /// </summary>
        void PlayCurrentModeBGM(int mode)
        {
            if (audioManager != null)
            {
                if(mode != SlotMachineCore.GameMode.FREE)
                {
                    audioManager.EnterDefault();
                    if(currentSlotMachine.IsWinBgm())
                    WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.normalWinBgm, true);
                }
                else
                {
                    audioManager.EnterFreeSpin();
                    if (currentSlotMachine.IsWinBgm())
                    WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.freeWinBgm, true);
                }
            }
            else // not in ref yet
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
