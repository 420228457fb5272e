/*
 * Runs a simpler win celebration popup for another slot room. ShowBigWinContent plays an entry
 * sound and an optional particle, waits bigWinDelayTime, then shows the content, starts the
 * count-up after a further 1.2 s and shows the continue button after 3 s. The count tween's
 * completion calls HideBigWinContent. A button press instead cancels that tween, shows the final
 * amount and closes through ImmidiateCloseBigWin. Both paths end in a 1.5 s delayed reset of
 * spinManager flags, top bar buttons and mode music, with bigWinFinalValue and _bigwinAmountTween
 * linking the show path to the button handler.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom1500 : BaseBigWin, ILanguageManager
    {
        [SerializeField]
        protected GameObject bigWinContent;
        [SerializeField]
        protected GameObject textBigWinAmount;        

        public ParticleSystem tanglongParticle;
        /// <summary>
        /// Seconds between the entry sound and the popup content appearing. Every later step in
        /// ShowBigWinContent is offset by it.
        /// </summary>
        public float bigWinDelayTime;
        public AudioClip enterBigWinSfx;
        public AudioClip coinSfx;
        public AudioClip bigWin15;

        private System.Action finishOnCompleteAction;
        protected SlotAudioCore currentAudioCore;
        private GameAudioManager audioManager;

        private tk2dUIItem bigWinButton;

        public GameObject bigWinContinueBtn;
        private long bigWinFinalValue;

        private LTDescr bigwinAmountTween;
        private int _bigwinAmountTween;

        protected override void Awake()
        {
            base.Awake();
            currentAudioCore = GameObject.FindObjectOfType<SlotAudioCore>();
            // Looked up by type. A missing manager gives null and switches the sound calls to the
            // SoundManager fallbacks.
            audioManager = GameObject.FindObjectOfType<GameAudioManager>();            
            transform.localPosition = Vector3.zero;
            bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            bigWinContinueBtn.SetActive(false);
            // Stopped at start-up so the particle only plays when a big win is shown.
            if(tanglongParticle != null)
            {
                tanglongParticle.Stop();
            }
        }

        void Start()
        {
            LanguageManager.Register(this);
            DisableBigWinContent();            
        }

        /// <summary>
        /// Subscribes on enable and unsubscribes on disable, so re-enabling the object never adds
        /// the handler twice.
        /// </summary>
        void OnEnable()
        {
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
        /// Cancelling the count tween stops its completion call to HideBigWinContent, so the button
        /// route closes once, 1.5 s after showing the final amount.
        /// </summary>
        private void PressBigWinButton()
        {            
            if (audioManager != null && audioManager.clip.popUpBtnClick != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);                
            }
            Debug.Log("Big Win Closed");
            
            LeanTween.cancel(_bigwinAmountTween);
            // The format prints group separators and a single "0" for zero. For example, 250000
            // shows as "250,000" in a culture using commas.
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = bigWinFinalValue.ToString("###,###,###,##0");
            bigWinContinueBtn.SetActive(false);
            LeanTween.delayedCall(gameObject, 1.5f, ImmidiateCloseBigWin);            
        }

        void ImmidiateCloseBigWin()
        {
            HideBigWinContent();
            audioManager.FadeOutBigWinSfx();
        }

        /// <summary>
        /// Example with bigWinDelayTime of 2: content appears at 2 s, the count starts at 3.2 s (1
        /// s plus BigWinTextAnimation's 0.2 s), and the button appears at 5 s.
        /// </summary>
        public virtual void ShowBigWinContent(long targetValue, long initialValue = 0)
        {            
            Debug.Log("Play Room 1500 Big Win Content");

            bigWinFinalValue = targetValue;            

            // Marks the result as still being presented. HideBigWinContent's delayed reset clears
            // it.
            spinManager.inChecking = true;
            SM_TopUIBarManager.Instance.HideAllPopUp();
            if(tanglongParticle != null)
            {
                tanglongParticle.Play();
            }
            if (audioManager != null)
            {
                audioManager.PlaySfx(enterBigWinSfx);
            }
            else
            {
                SoundManager.PlaySFX(enterBigWinSfx);
            }            
            LeanTween.delayedCall(gameObject, bigWinDelayTime, () =>
            {
                bigWinContent.SetActive(true);
                // Applies the current locale each time the content is shown, so the button sprite
                // matches even if the language changed while it was hidden.
                ChangeLanguage(LanguageManager.CurrentLocaleData());
                LeanTween.delayedCall(gameObject, 1f, () =>
                {                    
                    BigWinTextAnimation(targetValue, initialValue);
                });
                LeanTween.delayedCall(gameObject, 3f, ShowBigWinButton);
            });           
        }

        private void ShowBigWinButton()
        {
            bigWinContinueBtn.SetActive(true);
        }

        /// <summary>
        /// Change Button Language Here
        /// </summary>
        /// <param name="data"></param>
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

        private void BigWinTextAnimation(long targetValue, long initialValue)
        {
            // The sound starts with the call, and the amount text follows 0.2 s later.
            PlayBigWinSound();            
            LeanTween.delayedCall(gameObject, 0.2f, ()=> 
            {
                textBigWinAmount.SetActive(true);
                ShowTextBigWinAmount(targetValue, initialValue);
            });            
        }

        void RepeatTweenBigWin()
        {
            
        }

        /// <summary>
        /// Without a GameAudioManager, it lowers SFX volume to 30% of its current level (1.0
        /// becomes 0.3) and plays the bigWin15 clip. ResumeVolumneAfterBigWin is passed as the
        /// callback.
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
        /// Restores SFX volume to 1, not to the level it had before it was lowered.
        /// </summary>
        private void ResumeVolumneAfterBigWin()
        {
            SoundManager.SetVolumeSFX(1f);
        }

        public void EnableCommonAsset(bool active)
        {
            textBigWinAmount.SetActive(active);
        }

        /// <summary>
        /// Disable all object on Big Win Animation
        /// </summary>
        private void DisableBigWinContent()
        {
            StopBigWinAnimation();            
            textBigWinAmount.SetActive(false);
            bigWinContent.SetActive(false);
            spinManager.inBigWin = false;            
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoBigWinEvent(false);
            bigWinContinueBtn.SetActive(false);
        }

        private void StopBigWinAnimation()
        {            
            // Only the amount text needs resetting here, because this popup uses no scale or fade
            // animations.
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
        }

        /// <summary>
        /// The count always runs 16 s, from initial + (target - initial) × 0 to the target. At 8 s
        /// it shows the midpoint, for example 500 of 1000 from 0. It returns that duration.
        /// </summary>
        protected float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
        {
            float timeAllow = 16;
            _bigwinAmountTween = LeanTween.value(bigWinContent, 0f, 1f, timeAllow).setOnUpdate((float modifier)
                => textBigWinAmount.GetComponent<tk2dTextMesh>().text = (((targetValue - initialValue) * (double)modifier)
                + initialValue).ToString("###,###,###,##0")
                ).setOnComplete(HideBigWinContent).id;
            return timeAllow;
        }

        /// <summary>
        /// Fires the winning event at once and leaves the visual and flag reset for 1.5 s later.
        /// </summary>
        private void HideBigWinContent()
        {
            bigWinContinueBtn.SetActive(false);
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoWinning(spinManager.slotdata);
            LeanTween.delayedCall(gameObject, 1.5f, () =>
            {
                StopBigWinAnimation();
                //Enable Button
                SM_TopUIBarManager.EnableSettingButtonAndHelpButton();                
                spinManager.inChecking = false;
                bigWinContent.SetActive(false);                
                ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoBigWinEvent(false);
                EnableCommonAsset(false);
                spinManager.inBigWin = false;                
                PlayCurrentModeBGM(spinManager.currentMode);
                bigWinContinueBtn.SetActive(false);
            });
        }

        /// <summary>
        /// In FREE mode it resumes free-spin music, and in every other mode the default music. It
        /// prefers this scene's GameAudioManager and otherwise uses the SM_AudioManager singleton.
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
