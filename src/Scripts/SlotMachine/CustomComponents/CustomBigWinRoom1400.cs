/*
 * Runs a win celebration popup for a slot room. ShowBigWinContent dims a background, picks a big
 * or mega presentation by comparing the spin's win-to-bet ratio with megawinratio, grows a star
 * and a title, then counts the amount text up on a timed tween while a repeating pulse scales the
 * chosen asset. The tween finishing, or a press on the continue button (shown after 3 s), leads to
 * HideBigWinContent. That method fires the winning event, ducks music for the coin fields, and
 * after 1.5 s resets scales, the spinManager flags and the mode music. bigWinFinalValue and
 * _bigwinAmountTween carry state from the show path to the button handler, and the nested
 * BurstSprite spawns gem prefabs pushed by physics force.
 */
using UnityEngine;
using System.Collections;
using System;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom1400 : BaseBigWin,ILanguageManager
    {
        /// <summary>
        /// Serializable helper configured in the Inspector. It needs a host MonoBehaviour to run
        /// its spawning coroutine.
        /// </summary>
        [Serializable]
        public class BurstSprite
        {
            [SerializeField]
            private GameObject[] prefabGemObject;
            [SerializeField]
            private GameObject spawnPoint;
            [SerializeField]
            private float forcePower = 10f;

            /// <summary>
            /// Delegates to the coroutine on the given MonoBehaviour, because this plain class
            /// cannot start coroutines itself. repetition and spawnGapDurationSeconds keep their
            /// defaults of 2 and 0.1 s.
            /// </summary>
            public void StartBursting(MonoBehaviour mono, int gemVariation, float duration)
            {
                mono.StartCoroutine(PoppingOutGems(gemVariation, duration));
            }

            // Bursting Gem
            private void BurstObject(GameObject targetObj)
            {
                // Sideways force scales with forcePower. With the default 10 it falls between -1
                // and 1, so gems drift a little left or right.
                float xforce = UnityEngine.Random.Range(-0.1f, 0.1f) * forcePower;
                float ypower = UnityEngine.Random.Range(1.5f, 3.5f);

                // Tweens the vertical force from +ypower down to -ypower over 2 s, so each gem is
                // first pushed up and then pulled down, like a fountain. For example, ypower 2.5
                // gives forces from 2.5 down through 0 at 1 s to -2.5.
                LeanTween.value(targetObj, ypower, -ypower, 2)
                .setOnUpdate((float val) =>
                {
                    Vector3 v = new Vector3(xforce, val, 0);
                    // The prefab must carry a ConstantForce component, which is looked up on every
                    // tween update.
                    targetObj.GetComponent<ConstantForce>().force = v;
                });
                // Destroys the gem after 4 s, twice the force tween's length, so the falling phase
                // has time to carry it away.
                LeanTween.delayedCall(targetObj, 4f, () => GameObject.Destroy(targetObj));
            }

            /// <summary>
            /// Spawns a batch of gems, waits the gap, and repeats until the accumulated time passes
            /// durationSeconds. With 3 s, two gems per batch and 0.1 s gaps, that is roughly thirty
            /// batches. Time is summed from the gap values, not measured, so frame delays stretch
            /// the real duration.
            /// </summary>
            IEnumerator PoppingOutGems(int gemVariation, float durationSeconds = 3f, int repetition = 2, float spawnGapDurationSeconds = 0.1f)
            {
                float tempDuration = 0;
                while (tempDuration <= durationSeconds)
                {
                    for (int i = 0; i < repetition; i++)
                    {
                        // Random.Range with int arguments excludes the upper bound, so
                        // gemVariation picks from prefab indexes 0 to gemVariation - 1. It must
                        // not exceed the array length.
                        GameObject tempGameObject = UnityEngine.Object.Instantiate(prefabGemObject[UnityEngine.Random.Range(0, gemVariation)], spawnPoint.transform.position, Quaternion.identity);
                        // Parenting to the spawn point makes the gems move with it and keeps them
                        // grouped in the hierarchy.
                        tempGameObject.transform.SetParent(spawnPoint.transform);
                        BurstObject(tempGameObject);
                    }
                    yield return new WaitForSeconds(spawnGapDurationSeconds);
                    tempDuration += spawnGapDurationSeconds;
                }
            }
        }
        [SerializeField]
        protected BurstSprite burstSprite;

        /// <summary>
        /// Not serialized. Start finds it by the scene name "FadeBackground", and the alpha tweens
        /// in show and stop depend on it.
        /// </summary>
        protected GameObject fadeBackground;
        [SerializeField]
        protected GameObject bigWinTitleContent;
        [SerializeField]
        protected GameObject megabigWinTitleContent;
        [SerializeField]
        protected GameObject bigWinContent;
        [SerializeField]
        protected GameObject textBigWinAmount;        
        public GameObject bigWinAsset;
        public GameObject megabigWinAsset;
        public GameObject starObject;
        public GameObject particleLoopObject;
        private GameObject pSObjectLoop;        
        public GameObject explosionContainer;
        [SerializeField]
        protected ParticleSystem explosion;
        /// <summary>
        /// Win-to-bet ratio at or above which the mega presentation, mega sound and longer 12 s
        /// count are used.
        /// </summary>
        public float megawinratio = 20f;
        public AudioClip explosionSfx;
        public AudioClip coinSfx;
        public AudioClip bigWin15;

        private Action finishOnCompleteAction;
        protected SlotAudioCore currentAudioCore;
        private Room1400AudioManager audioManager;

        private tk2dUIItem bigWinButton;

        public GameObject bigWinContinueBtn;
        /// <summary>
        /// Target amount saved by ShowBigWinContent, so a button press can jump the counter
        /// straight to the end.
        /// </summary>
        private long bigWinFinalValue;

        private LTDescr bigwinAmountTween;
        /// <summary>
        /// LeanTween id of the running count tween, kept so PressBigWinButton can cancel it.
        /// </summary>
        private int _bigwinAmountTween;

        PlayControllerManagerV2 playController;
        Room1400FreeSpinController freeController;

        /// <summary>
        /// Caches scene singletons by type. FindObjectOfType returns null when none exists, which
        /// the audioManager checks below rely on.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            playController = GameObject.FindObjectOfType<PlayControllerManagerV2>();
            freeController = GameObject.FindObjectOfType<Room1400FreeSpinController>();
            currentAudioCore = GameObject.FindObjectOfType<SlotAudioCore>();
            audioManager = GameObject.FindObjectOfType<Room1400AudioManager>();
            transform.localPosition = Vector3.zero;
            // bigWinContinueBtn must be assigned in the Inspector. Its tk2dUIItem is cached here
            // so OnEnable, which runs after Awake, can subscribe.
            bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            bigWinContinueBtn.SetActive(false);
        }

        void Start()
        {
            LanguageManager.Register(this);
            fadeBackground = GameObject.Find("FadeBackground");
            // Must come after the FadeBackground lookup, because it goes through
            // StopBigWinAnimation, which tweens that object's alpha.
            DisableBigWinContent();
        }

        /// <summary>
        /// The handler is added on enable and removed on disable, so toggling the object never
        /// stacks duplicate subscriptions.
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
        /// Skips the count-up. Cancelling the tween also prevents its own completion call to
        /// HideBigWinContent, so the close runs once, through ImmidiateCloseBigWin.
        /// </summary>
        private void PressBigWinButton()
        {
                if(audioManager != null && audioManager.clip.popUpBtnClick != null)
                {
                    audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
                }
                Debug.Log("Big Win Closed");
                LeanTween.cancel(_bigwinAmountTween);
                // The format string adds group separators, and its final 0 prints "0" for a zero
                // amount. For example, 1234567 shows as "1,234,567" in a culture using commas.
                textBigWinAmount.GetComponent<tk2dTextMesh>().text = bigWinFinalValue.ToString("###,###,###,##0");
                bigWinContinueBtn.SetActive(false);
                // Holds the final amount on screen for 1.5 s before closing.
                LeanTween.delayedCall(gameObject, 1.5f, ImmidiateCloseBigWin);
        }

        /// <summary>
        /// Hides the popup and fades out the big-win sound. This is the button route, which also
        /// gives HideBigWinContent's own 1.5 s delay.
        /// </summary>
        void ImmidiateCloseBigWin()
        {
            HideBigWinContent();
            audioManager.FadeOutBigWinSfx();
        }

        /// <summary>
        /// Timeline from the call: background fade and star at 0 s, title and count animation at 1
        /// s, continue button at 3 s. initialValue lets the counter start from an amount already
        /// shown.
        /// </summary>
        public virtual void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            Debug.Log("Play Room 1000 Big Win Content");

            bigWinFinalValue = targetValue;

            bigWinContent.SetActive(true);
            // Example: a total win of 2000 on a bet of 100 gives 20, which reaches the default
            // threshold and shows the mega asset.
            if(DetermineMultiplier() >= megawinratio)
            {
                megabigWinAsset.SetActive(true);
                bigWinAsset.SetActive(false);
                // Resets the hidden asset to full scale, undoing any shrink a pulse left from an
                // earlier show.
                bigWinAsset.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            else
            {
                megabigWinAsset.SetActive(false);
                bigWinAsset.SetActive(true);
                megabigWinAsset.transform.localScale = new Vector3(1f, 1f, 1f);
            }

            // Flags that the spin result is still being presented. HideBigWinContent clears it at
            // the end.
            spinManager.inChecking = true;
            SM_TopUIBarManager.Instance.HideAllPopUp();
            // Fades the backdrop to half alpha over 0.5 s. StopBigWinAnimation fades it back to 0.
            LeanTween.alpha(fadeBackground,0.5f, 0.5f);
            ChangeLanguage(LanguageManager.CurrentLocaleData());
            if(audioManager != null)
            {
                audioManager.PlaySfx(explosionSfx);
            }
            else
            {
                SoundManager.PlaySFX(explosionSfx);
            }

            // The star starts at zero scale, from StopBigWinAnimation, so this tween grows it with
            // an elastic overshoot.
            LeanTween.scale(starObject, Vector3.one, 1f).setEase(LeanTweenType.easeOutElastic);
            LeanTween.delayedCall(gameObject, 1f, () => 
            {
                BigWinTextAnimation(targetValue, initialValue);
            });

            LeanTween.delayedCall(gameObject, 3f, ShowBigWinButton);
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
            // Swaps the continue button sprite to the CN variant for that locale, and uses the
            // default sprite for every other locale.
            if(data.localeCode == LocaleCode.CN)
            {
                bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("continue_CN");
            }
            else
            {
                bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("continue");
            }
        }

        /// <summary>
        /// Instantiates the effect under explosionContainer at its origin. It keeps the instance in
        /// pSObjectLoop so StopBigWinAnimation can destroy it.
        /// </summary>
        private void PlayParticleEffect(GameObject particleObjInstantiate)
        {
            pSObjectLoop = Instantiate(particleObjInstantiate);
            pSObjectLoop.gameObject.transform.SetParent(explosionContainer.transform);
            pSObjectLoop.transform.localPosition = Vector3.zero;
            pSObjectLoop.GetComponentInChildren<ParticleSystem>().Play();
        }

        /// <summary>
        /// Plays the win sound, then animates the title. Both branches set the amount text active
        /// and start the count only when the title's 0.5 s grow finishes, and both start the asset
        /// pulse.
        /// </summary>
        private void BigWinTextAnimation(long targetValue, long initialValue)
        {
            PlayBigWinSound();
            GameObject tempObj = bigWinTitleContent;
            GameObject _tempAssest = bigWinAsset;

            if (DetermineMultiplier() >= megawinratio)
            {
                tempObj = megabigWinTitleContent;
                _tempAssest = megabigWinAsset;

                tempObj.SetActive(true);

                // Mega path: the pulse starts 1 s after the grow ends and repeats every 3 s.
                LeanTween.scale(tempObj, new Vector3(1.1f, 1.1f, 1f), 0.5f).setOnComplete(() =>
                {
                    textBigWinAmount.SetActive(true);

                        InvokeRepeating("RepeatTweenBigWin", 1f, 3f);

                    ShowTextBigWinAmount (targetValue, initialValue);
                });                
            }
            else
            {
                tempObj.SetActive(true);
                // The spin and the grow below run at the same time on the same title. After the 1
                // s spin, the asset shrinks to 0.7 and the pulse begins.
                LeanTween.rotateAround(tempObj, Vector3.forward, 360f, 1f).setOnComplete(() =>
                {
                    LeanTween.scale(_tempAssest, new Vector3(0.7f, 0.7f, 0.7f), 0.5f).setEase(LeanTweenType.easeInBack);
                    InvokeRepeating("RepeatTweenBigWin", 1f, 3f);
                });
                LeanTween.scale(tempObj, new Vector3(1.1f, 1.1f, 1f), 0.5f).setOnComplete(() =>
                {
                    textBigWinAmount.SetActive(true);
                    ShowTextBigWinAmount(targetValue, initialValue);
                });
            }
        }

        /// <summary>
        /// Called by name through InvokeRepeating, so renaming it silently stops the pulse. Each
        /// pulse takes 1.5 s (0.5 s up to full size, 1 s back down to 0.8 or 0.7), which fits
        /// inside the 3 s repeat interval.
        /// </summary>
        void RepeatTweenBigWin()
        {
            if (DetermineMultiplier() >= megawinratio)
            {
                LeanTween.scale(megabigWinAsset, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutBack).setOnComplete(
                    () =>
                    {
                        LeanTween.scale(megabigWinAsset, new Vector3(0.8f, 0.8f, 0.8f), 1f).setEase(LeanTweenType.easeInBack);
                    });               
            }
            else
            {
                LeanTween.scale(bigWinAsset, new Vector3(1f, 1f, 1f), 0.5f)
                    .setEase(LeanTweenType.easeOutBack).setOnComplete(
                    () =>
                    {
                        LeanTween.scale(bigWinAsset, new Vector3(0.7f, 0.7f, 0.7f), 1f).setEase(LeanTweenType.easeInBack);
                    });                 
            }
        }

        /// <summary>
        /// Plays no sound when no Room1400AudioManager is in the scene.
        /// </summary>
        private void PlayBigWinSound()
        {
            if(audioManager != null)
            {
                if(DetermineMultiplier() >= megawinratio)
                {
                    audioManager.MegaBigWinSfx();
                }
                else
                {
                    audioManager.BigWinSfx(audioManager.clip.bigWinSfx);
                }
            }
        }

        /// <summary>
        /// Sets SFX volume to 1, not to any level saved earlier.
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
            // Runs from Start to put the popup in its hidden state. It also raises the big-win
            // event with false and clears inBigWin.
            StopBigWinAnimation();
            bigWinTitleContent.SetActive(false);
            textBigWinAmount.SetActive(false);
            bigWinContent.SetActive(false);
            spinManager.inBigWin = false;
            ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoBigWinEvent(false);
            bigWinContinueBtn.SetActive(false);
        }

        private void StopBigWinAnimation()
        {
            // Collapsing title and star to zero scale lets the next show grow them from nothing.
            bigWinTitleContent.transform.localScale = new Vector3(0f, 0f, 1f);
            // Destroy on a null reference does nothing in Unity, so this is harmless before any
            // particle was spawned.
            Destroy(pSObjectLoop);
            starObject.transform.localScale = new Vector3(0f, 0f, 1f);
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";        
            LeanTween.alpha(fadeBackground, 0f, 0.5f);
        }        

        /// <summary>
        /// The count runs 8 s, or 12 s for a mega win, and the duration is returned. When the tween
        /// completes it calls HideBigWinContent.
        /// </summary>
        protected float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
        {
            float timeAllow = 8f;
            if (DetermineMultiplier() >= megawinratio)
            {
                timeAllow = 12;
            }
            // The tween drives a 0 to 1 modifier, and the text shows initial + (target - initial)
            // × modifier. For example, initial 0 and target 5000 show 2500 at modifier 0.5.
            _bigwinAmountTween = LeanTween.value(bigWinContent, 0f, 1f, timeAllow).setOnUpdate((float modifier)
                => textBigWinAmount.GetComponent<tk2dTextMesh>().text = (((targetValue - initialValue) * (double)modifier)
                + initialValue).ToString("###,###,###,##0")
                ).setOnComplete(HideBigWinContent).id;
            return timeAllow;
        }

        /// <summary>
        /// Reached from the count tween's completion or from the button path. It stops the pulse
        /// and announces the win at once, and leaves the final reset 1.5 s later.
        /// </summary>
        private void HideBigWinContent()
        {
            CancelInvoke("RepeatTweenBigWin");
            bigWinContinueBtn.SetActive(false);
            SlotMachineEvent.DoWinning(spinManager.slotdata);
            //For Coin Fields
            ValbeTia.SlotMachine.Sound.WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
            
            // Music stays ducked for the coin-field loop, whose length comes from the free-spin
            // controller in free-spin mode and from the play controller otherwise.
            float delayingForCoinFields = (spinManager.enterFreeSpinMode) ?
                freeController.CoinLoopTime() :
                playController.CoinLoopTime();
            LeanTween.delayedCall(gameObject, delayingForCoinFields, ()=> 
            {
                ValbeTia.SlotMachine.Sound.WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
            });
            //End of For Coin Fields

            LeanTween.delayedCall(gameObject, 1.5f, () =>
            {
                // Undoes the show: collapses scales, re-enables the top bar buttons, clears both
                // spinManager flags, hides content and the amount text, and resumes the music for
                // the current mode.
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
        /// In FREE mode it enters free-spin music, and in every other mode it enters the default
        /// music. It uses the room's audio manager when present, otherwise the shared
        /// SM_AudioManager instance.
        /// </summary>
        private void PlayCurrentModeBGM(int mode)
        {
            if(audioManager != null)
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

        /// <summary>
        /// Ratio of the spin's total win to its total bet, read fresh each call. The show,
        /// animation, pulse, sound and count-length choices all compare it with megawinratio.
        /// </summary>
        float DetermineMultiplier()
        {
            return (spinManager.slotdata.totalWin / spinManager.slotdata.totalBet);
        }
    }
}
