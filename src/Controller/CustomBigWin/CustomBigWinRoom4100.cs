/*
 * Runs this room's big-win popup. ShowBigWinContent uses LeanTween delayed calls to schedule an
 * entry sound, the popup, a rising counter and a continue button. The popup closes when the
 * counter tween ends, or 1.5 s after a click plus the 1.5 s wait inside HideBigWinContent. The
 * mega-win threshold is the total bet times a ratio read from the ReelSpinManagerV3 instance. The
 * win-music steps run only when the SlotMachineCore reports win music. When no GameAudioManager is
 * found, the mode music falls back to SM_AudioManager.
 */
using UnityEngine;
using System;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;
using static ValbeTia.SlotMachine.SlotMachineCore;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom4100 : BaseBigWin, ILanguageManager, ICustomBigWin
    {
        [SerializeField]
        protected GameObject bigWinContent;
        [SerializeField]
        protected GameObject textBigWinAmount;

        [Space(10)]
        public float bigWinDelayTime;
        public float bigWinDuration = 12f;
        public float megaWinDuration = 12f;
        public float enterBigWinSoundDelay = 0.2f;
        public float coinCounterDelay;
        public float buttonShowDelay;
        public AudioClip enterBigWinSfx;
        public AudioClip coinSfx;

        public GameObject bigWinContinueBtn;
        /// <summary>
        /// The amount being counted to, so that a click can show the full amount at once.
        /// </summary>
        long bigWinFinalValue = 0;

        /// <summary>
        /// Id of the counter tween; cancelling it in PressBigWinButton also skips its OnComplete
        /// close.
        /// </summary>
        int _bigwinAmountTween;
        LTDescr bigwinAmountTween;
        tk2dUIItem bigWinButton;

        GameAudioManager audioManager;
        Action finishOnCompleteAction;
        /// <summary>
        /// Marks that the mega animation has already played, so a click does not play it again.
        /// </summary>
        bool megaWinIsShow = false;
        LTDescr megaWinSoundDelayTween;
        /// <summary>
        /// Id of the pending mega-win switch, cancelled in ImmidiateCloseBigWin.
        /// </summary>
        int _megaWinSoundDelayTween;

        #region Customization
        [Header("Customization")]
        public ParticleSystem backCoinParticle;        
        public string MegaWinAnimationName;
        #endregion

        Room4100PlayController playController;
        Room4100FreeSpinController freeController;
        /// <summary>
        /// Asked through IsWinBgm whether win music is used; both the close and the music reset
        /// check it.
        /// </summary>
        SlotMachineCore currentSlotMachine;
        /// <summary>
        /// Supplies the mega-win ratio used by IsMegaWin and by the click path.
        /// </summary>
        ReelSpinManagerV3 spinManagerv3;
        
        protected override void Awake()
        {
            base.Awake ();
            // The two controllers give the coin loop time used to time the switch back from win
            // music.
            playController = FindObjectOfType<Room4100PlayController>();
            freeController = FindObjectOfType<Room4100FreeSpinController>();
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            spinManagerv3 = FindObjectOfType<ReelSpinManagerV3>();
            audioManager = FindObjectOfType<GameAudioManager>();
            transform.localPosition = Vector3.zero;

            bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            // The button stays hidden until ShowBigWinButton runs.
            bigWinContinueBtn.SetActive(false);
        }

        void Start()
        {
            LanguageManager.Register(this);
            // Starts hidden, with the amount at 0 and the big-win flags cleared.
            DisableBigWinContent();
        }

        void OnEnable()
        {
            // Only the click is wired; pressing the button changes no sprite.
            if(bigWinButton != null)
            {
                bigWinButton.OnClick += PressBigWinButton;
            }
        }

        void OnDisable()
        {
            if(bigWinButton != null)
            {
                bigWinButton.OnClick -= PressBigWinButton;
            }
        }

        void PressBigWinButton()
        {

            if (audioManager != null)
            {
                if (audioManager.clip.popUpBtnClick != null)
                {
                    audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
                }
            }
            Debug.Log("Big Win Closed");
            // Cancelling the counter tween drops its OnComplete, so the delayed close below is the
            // one that runs.
            LeanTween.cancel(_bigwinAmountTween);
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = bigWinFinalValue.ToString("###,###,###,##0");
            bigWinContinueBtn.SetActive(false);

            if (megaWinIsShow == false)
            {
                // Worked number: with a total bet of 100 and a ratio of 15, a final value of 1500
                // or more plays the mega animation here, unless the timed switch already did.
                if (bigWinFinalValue >= spinManager.slotdata.totalBet * spinManagerv3.IsMegaWinRatio())
                    bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
                
            }
            StopParticle();
            LeanTween.delayedCall(gameObject, 1.5f, ImmidiateCloseBigWin);
        }
        
        void ImmidiateCloseBigWin()
        {
            // Stops the pending mega-win switch so it cannot fire after an early close.
            LeanTween.cancel(_megaWinSoundDelayTween);
            HideBigWinContent();
        }

        public virtual void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            megaWinIsShow = false;
            bigWinFinalValue = targetValue;
            // Stays true until the delayed part of HideBigWinContent clears it.
            spinManager.inChecking = true;
            SM_TopUIBarManager.Instance.HideAllPopUp();

            if (audioManager != null)
            {
                LeanTween.delayedCall(gameObject, enterBigWinSoundDelay, () =>
                {
                    audioManager.PlaySfx(enterBigWinSfx);
                });
            }

            // The popup appears at bigWinDelayTime, counting starts coinCounterDelay plus 0.2 s
            // later, and the button shows coinCounterDelay + buttonShowDelay after the popup. For
            // example, values of 1, 0.5 and 2 give counting from 1.7 s and the button at 3.5 s.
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
        void ShowBigWinButton()
        {
            bigWinContinueBtn.SetActive(true);
        }
        /// <summary>
        /// Every locale other than CN gets the plain collect sprite; no locale is stored here.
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
        void BigWinTextAnimation(long targetValue, long initialValue)
        {
            PlayBigWinSound();
            backCoinParticle.Play();
            // The amount appears and starts counting 0.2 s after the coin particles and the sound
            // start.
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
            if (audioManager != null)
            {
                if (audioManager.clip.megaWinSfx != null)
                {
                    audioManager.BigWinSfx(audioManager.clip.megaWinSfx);
                }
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
            // Resets the shown amount for the next popup.
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
        }
        bool IsMegaWin()
        {
            // Strictly greater than the total bet times the ratio, and reads the slot data's total
            // win rather than the counted value.
            return spinManager.slotdata.totalWin > (spinManager.slotdata.totalBet * spinManagerv3.IsMegaWinRatio());
        }
        protected float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
        {
            // On a mega win the count lasts bigWinDuration + megaWinDuration (24 s with the
            // defaults), and the switch fires at bigWinDuration.
            float delayDuration = bigWinDuration;
            if (IsMegaWin())
            {
                delayDuration = bigWinDuration + megaWinDuration;
                // Switches to the mega animation and plays the mega-win sound; no burst particle
                // is played here.
                _megaWinSoundDelayTween = LeanTween.delayedCall(gameObject, bigWinDuration, () => {
                    bigWinContent.GetComponent<Animator>().Play(MegaWinAnimationName);
                    megaWinIsShow = true;
                    PlayMegaWinSound();
                }).id;
            }
            double showingValue = 0;
            _bigwinAmountTween = LeanTween.value(bigWinContent, 0, 1, delayDuration).setOnUpdate((float modifier) =>
            {
                // A linear count from initialValue to targetValue: 1000 to 5000 at modifier 0.25
                // gives 2000, shown as 2,000.
                showingValue = (double)(targetValue - initialValue) * modifier + initialValue;
                textBigWinAmount.GetComponent<tk2dTextMesh>().text = showingValue.ToString("###,###,###,##0");

            }).setOnComplete(() =>
            {
                // Runs only when the count finishes without a click, and closes the popup with no
                // extra wait.
                StopParticle();
                bigWinContinueBtn.SetActive(false);
                HideBigWinContent();
            }).id;
            return delayDuration;
        }
        void HideBigWinContent()
        {

            // The sounds fade at once, while the popup stays up for 1.5 s more.
            audioManager.FadeOutBigWinSfx();
            audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashFadeSfx, false);
            LeanTween.delayedCall(gameObject, 1.5f, () =>
            {
                StopBigWinAnimation();
                SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
                spinManager.inChecking = false;
                bigWinContent.SetActive(false);
                SlotMachineEvent.DoBigWinEvent(false);
                EnableCommonAsset(false);
                spinManager.inBigWin = false;
                // Stays 0 and goes unused when win music is off.
                float delayCoinLoop = 0;

                if(currentSlotMachine.IsWinBgm()){
                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
                    // Takes the free-spin controller's coin loop time in free-spin mode, otherwise
                    // the play controller's; the win music is switched back after that time.
                    delayCoinLoop = spinManager.enterFreeSpinMode ? freeController.CoinLoopTime() : playController.CoinLoopTime();
                    LeanTween.delayedCall(gameObject, delayCoinLoop, () =>
                    {
                        WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
                    });
                }
                // Raised once, after the flags are cleared and the popup is hidden.
                SlotMachineEvent.DoWinning(spinManager.slotdata);
                PlayCurrentModeBGM(spinManager.currentMode);
                bigWinContinueBtn.SetActive(false);
            });
        }

        void PlayCurrentModeBGM(int mode)
        {
            if(audioManager != null){
                if(mode != GameMode.FREE)
                {
                    audioManager.EnterDefault();
                    if (currentSlotMachine.IsWinBgm()) { WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.normalWinBgm); }
                }
                else
                {

                    audioManager.EnterFreeSpin();
                    if (currentSlotMachine.IsWinBgm()) { WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.freeWinBgm); }
                }    
            }
            else
            {
                    // Without a GameAudioManager, the shared SM_AudioManager instance switches the
                    // mode music, and no win track is changed.
                    if(mode != GameMode.FREE)     SM_AudioManager.Instance.EnterDefault();
                    else                               SM_AudioManager.Instance.EnterFreeSpin();
            }
            
        }
    }
}
