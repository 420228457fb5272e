/*
 * Runs a big-win popup with an Animator and coin particles. ShowBigWinContent plays an entry sound
 * and, after bigWinDelayTime, activates the content. One second later it starts the big-win sound,
 * a coin splash and the amount count-up; the continue button appears 3 seconds after activation.
 * The count-up lasts 8 seconds, or 20 when the win exceeds 20 times the bet, in which case a timer
 * switches the Animator to its mega state at 8 seconds. Tween completion and the button both stop
 * the particles and end in HideBigWinContent, which fades the audio, fires the winning event and
 * resets flags after 0.5 seconds.
 */
using System;
using UnityEngine;
using ValbeTia;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom1700 : BaseBigWin, ILanguageManager
    {

        [SerializeField] protected GameObject bigWinContent;
        [SerializeField] protected GameObject textBigWinAmount;
        public float bigWinDelayTime;
        public AudioClip enterBigWinSfx;
        public AudioClip coinSfx;
        public AudioClip bigWin15;
        private Action finishOnCompleteAction;
        protected SlotAudioCore currentAudioCore;

        private GameAudioManager audioManager;
        private tk2dUIItem bigWinButton;
        public GameObject bigWinContinueBtn;

        private long bigWinFinalValue;
        private LTDescr bigwinAmountTween;
        private int _bigwinAmountTween;
        /// <summary>
        /// The back particle stops first and the front one 40/60 s later (see StopParticle).
        /// </summary>
        [Header("Customization")]
        public ParticleSystem backCoinParticle;
        public ParticleSystem frontCoinParticle;

        /// <summary>
        /// Reset in ShowBigWinContent and set by the 8 s mega timer. PressBigWinButton uses it to
        /// play the mega animation only if the timer has not already done so.
        /// </summary>
        private bool megaWinIsShow;
        private LTDescr megaWinSoundDelayTween;
        /// <summary>
        /// Id of the delayed mega switch, cancelled in ImmidiateCloseBigWin so it cannot fire after
        /// the popup closes.
        /// </summary>
        private int _megaWinSoundDelayTween;
        /// <summary>
        /// Runs before OnEnable, so bigWinButton is set before the click handler is subscribed.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            currentAudioCore = UnityEngine.Object.FindObjectOfType<SlotAudioCore>();
            audioManager = FindObjectOfType<GameAudioManager>();
            this.transform.localPosition = Vector3.zero;
            bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            bigWinContinueBtn.SetActive(false);

        }

        private void Start()
        {
            LanguageManager.Register(this);

            // Sets the initial hidden state and clears the big-win flag and event.
            DisableBigWinContent();
        }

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
        /// If the final amount is at least 20 times the bet and the mega state hasn't played yet,
        /// it plays now so a skip still shows it. The count-up is cancelled so its completion
        /// callback does not also close the popup.
        /// </summary>
        private void PressBigWinButton()
        {
            StopParticle();
            if (audioManager != null)
            {
                if (audioManager.clip.popUpBtnClick != null)
                {
                    audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
                }
            }
            Debug.Log("Big Win Closed");
            LeanTween.cancel(_bigwinAmountTween);
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = bigWinFinalValue.ToString("###,###,###,##0");
            bigWinContinueBtn.SetActive(false);
            if (!megaWinIsShow && bigWinFinalValue >= spinManager.slotdata.totalBet * 20)
            {
                bigWinContent.GetComponent<Animator>().Play("Room1700_BigWin(Mega)");
            }
            StopParticle();
            LeanTween.delayedCall(this.gameObject, 1.5f, ImmidiateCloseBigWin);
        }

        /// <summary>
        /// Cancels the pending mega switch first; otherwise it could play the mega animation and
        /// sound after the content is hidden.
        /// </summary>
        private void ImmidiateCloseBigWin()
        {
            LeanTween.cancel(_megaWinSoundDelayTween);
            HideBigWinContent();
        }

        /// <summary>
        /// Timeline from the call: the entry sound plays at 0. The content appears at
        /// bigWinDelayTime. Counting and the coin splash start 1 s later, and the button appears 3
        /// s after the content.
        /// </summary>
        public virtual void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            Debug.Log("Play Room 1500 Big Win Content");
            megaWinIsShow = false;
            bigWinFinalValue = targetValue;

            spinManager.inChecking = true;
            SM_TopUIBarManager.Instance.HideAllPopUp();

            if (audioManager != null)
            {
                audioManager.PlaySfx(enterBigWinSfx, null, false);
            }
            else
            {
                SoundManager.PlaySFX(enterBigWinSfx, false, 0f, float.MaxValue, float.MaxValue, default(UnityEngine.Vector3), null, SoundDuckingSetting.DoNotDuck, 0f, 1f);

            }

            LeanTween.delayedCall(this.gameObject, bigWinDelayTime, () =>
            {

                bigWinContent.SetActive(true);
                ChangeLanguage(LanguageManager.CurrentLocaleData());
                LeanTween.delayedCall(gameObject, 1f, () => {
                    BigWinTextAnimation(targetValue, initialValue);
                    if (audioManager != null)
                    {
                        // Replaced in HideBigWinContent by bigMegaCoinSplashFadeSfx with the flag
                        // false.
                        audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashSfx, true);
                    }
                });
                
                LeanTween.delayedCall(this.gameObject, 3f, ShowBigWinButton);
            });

            
        }

        private void ShowBigWinButton()
        {
            bigWinContinueBtn.SetActive(true);
        }



        public void ChangeLanguage(LanguageData data)
        {
            if (data.localeCode == LocaleCode.CN)
            {
                bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("continue_CN");
            }
            else
            {
                bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("continue");

            }
        }

        private void PlayParticleEffect(GameObject particleObjInstantiate)
        {
        }

        /// <summary>
        /// The sound starts at once and the amount appears 0.2 s later.
        /// </summary>
        private void BigWinTextAnimation(long targetValue, long initialValue)
        {
            PlayBigWinSound();
            LeanTween.delayedCall(this.gameObject, .2f, ()=> {
                textBigWinAmount.SetActive(true);
                ShowTextBigWinAmount(targetValue, initialValue);
            });

            
        }

        private void RepeatTweenBigWin()
        {
        }

        /// <summary>
        /// Without a GameAudioManager, SFX volume drops to 30% (0.8 becomes 0.24) while bigWin15
        /// plays. The completion callback then sets it to 1.
        /// </summary>
        private void PlayBigWinSound()
        {
            if (audioManager != null)
            {
                audioManager.BigWinSfx(audioManager.clip.bigWinSfx);

            }
            else
            {
                SoundManager.SetVolumeSFX(SoundManager.GetVolumeSFX() * 0.3f);
                SoundManager.Play(bigWin15, true, ResumeVolumneAfterBigWin);
            }
        }


        /// <summary>
        /// Plays only when a GameAudioManager exists and has a mega clip assigned.
        /// </summary>
        private void PlayMegaWinSound()
        {
            if (audioManager != null)
            {
                if (audioManager.clip.megaWinSfx != null)
                {
                    audioManager.BigWinSfx(audioManager.clip.megaWinSfx);
                }
            }
        }

        private void ResumeVolumneAfterBigWin()
        {
            SoundManager.SetVolumeSFX(1f);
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

        /// <summary>
        /// Staggered so the front coins stop 40/60 of a second after the back ones.
        /// </summary>
        private void StopParticle()
        {
            backCoinParticle.Stop();
            LeanTween.delayedCall(this.gameObject, 40f / 60f, () =>
            {
                frontCoinParticle.Stop();
            });
        }

        private void StopBigWinAnimation()
        {
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
        }

        /// <summary>
        /// Strictly greater: with totalBet 500, a totalWin of 10001 is mega and 10000 is not.
        /// </summary>
        private bool IsMegaWin()
        {
            return (spinManager.slotdata.totalWin > spinManager.slotdata.totalBet * 20);
        }
        /// <summary>
        /// For a mega win the count runs for 20 s while the animation turns mega at 8 s. With
        /// initialValue 0 and targetValue 40000, the text shows 20,000 at 10 s.
        /// </summary>
        protected float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
        {
            float duration = 8;

            if (IsMegaWin())
            {

                duration = 8 + 12;
                _megaWinSoundDelayTween = LeanTween.delayedCall(gameObject, 8f, ()=> {
                    bigWinContent.GetComponent<Animator>().Play("Room1700_BigWin(Mega)");
                    megaWinIsShow = true;
                    PlayMegaWinSound();
                }).id;
            }

            double showingValue = 0;
            _bigwinAmountTween = LeanTween.value(bigWinContent, 0, 1, duration).setOnUpdate((float modifier) =>
                                                          {
                                                              showingValue = ((double)targetValue - initialValue) * modifier + initialValue;
                                                              textBigWinAmount.GetComponent<tk2dTextMesh>().text = showingValue.ToString("###,###,###,##0");
                                                          }
                                                          ).setOnComplete(()=> {
                                                              StopParticle();
                                                              bigWinContinueBtn.SetActive(false);
                                                              HideBigWinContent();
                                                          }).id;




            return duration;
        }

        /// <summary>
        /// Reached from tween completion or, 1.5 s after a button press, through
        /// ImmidiateCloseBigWin. The audio fades and the winning event fires at once; the reset
        /// waits 0.5 s.
        /// </summary>
        private void HideBigWinContent()
        {
            if (audioManager != null)
            {
                audioManager.FadeOutBigWinSfx();
                audioManager.EnvironmentSfx(audioManager.clip.bigMegaCoinSplashFadeSfx, false);
            }
            SlotMachineEvent.DoWinning(spinManager.slotdata);

            LeanTween.delayedCall(this.gameObject, 0.5f, () =>
            {

                StopBigWinAnimation();
                SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

                // spinManager.inChecking was set in ShowBigWinContent and is cleared only here,
                // after the content is hidden.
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
        /// Falls back to SM_AudioManager when there is no GameAudioManager.
        /// </summary>
        private void PlayCurrentModeBGM(int mode)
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
    }
}
