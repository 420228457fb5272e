/*
 * Runs a timed big-win celebration overlay. ShowBigWinContent stores the final amount, sets
 * spinManager.inChecking, dims the shared FadeBackground, plays an explosion and a looping
 * particle, then schedules the title animation and count-up at 1 s and the continue button at 3 s.
 * The 8 s count-up calls HideBigWinContent when it completes. Pressing the button cancels the
 * count-up, shows the final figure and closes after 1.5 s. HideBigWinContent raises the winning
 * event, then 2.5 s later resets the visuals, clears the spin manager flags and restores the music
 * for the current mode. Sound goes through GameAudioManager when one exists, otherwise through
 * SoundManager and SM_AudioManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine;
using tk2dRuntime.TileMap;
using tk2dConsole;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;


namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom1000 : BaseBigWin, ILanguageManager
    {
        /// <summary>
        /// A serializable helper, not a MonoBehaviour, so StartBursting needs a host behaviour to
        /// run its coroutine. It spawns gem prefabs at spawnPoint and moves them by driving each
        /// one's ConstantForce.
        /// </summary>
        [System.Serializable]
        public class BurstSprite
        {
            [SerializeField]
            private float forcePower = 10f;
            [SerializeField]
            private GameObject[] prefabGemObject;
            [SerializeField]
            private GameObject spawnPoint;

            /// <summary>
            /// gemVariation is the exclusive upper bound of the prefab index, so it must be between
            /// 1 and prefabGemObject.Length; a larger value makes the indexer throw.
            /// </summary>
            public void StartBursting(MonoBehaviour mono, int gemVariation, float duration)
            {
                mono.StartCoroutine(PoppingOutGems(gemVariation, duration));
            }

            /// <summary>
            /// The sideways force is ±0.1 × forcePower, so ±1 with the default 10. A 2 s tween
            /// sweeps the vertical force from +yforce to −yforce, so each gem rises and then falls.
            /// Every prefab needs a ConstantForce component, and each gem is destroyed after 4 s.
            /// </summary>
            void BurstObject(GameObject targetObj)
            {                
                float xforce = UnityEngine.Random.Range(-0.1f, 0.1f) * forcePower;
                float yforce = UnityEngine.Random.Range(1.5f, 3.5f);

                LeanTween.value(targetObj, yforce, -yforce, 2f).setOnUpdate((float val) =>
                {
                    var tempForce = new Vector3(xforce, val, 0);
                    targetObj.GetComponent<ConstantForce>().force = tempForce;
                });
                LeanTween.delayedCall(targetObj, 4f, () =>
                {
                    Destroy(targetObj);
                });
            }

            /// <summary>
            /// Elapsed time is summed from the nominal gap, not measured. The test is &lt;= and
            /// starts at 0, so with the defaults of 3 s and 0.1 s it runs about 31 batches of two
            /// gems each.
            /// </summary>
            IEnumerator PoppingOutGems(int gemVariation, float durationSeconds = 3f, int repetition = 2, float spawnGapDurationSeconds = 0.1f)
            {
                float tempDuration = 0f;

                while (tempDuration <= durationSeconds)
                {
                    for (int i = 0; i < repetition; i++)
                    {
                        var gem = Instantiate(prefabGemObject[UnityEngine.Random.Range(0,gemVariation)], spawnPoint.transform.position, Quaternion.identity);
                        gem.transform.SetParent(spawnPoint.transform);
                        BurstObject(gem);
                    }

                    yield return new WaitForSeconds(spawnGapDurationSeconds);
                    tempDuration += spawnGapDurationSeconds;
                }
            }
        }


        [SerializeField]
        protected BurstSprite burstSprite;
        /// <summary>
        /// Found by name in Start rather than serialized. Its alpha tweens to 0.5 on show and back
        /// to 0 in StopBigWinAnimation.
        /// </summary>
        protected GameObject fadeBackground;

        [SerializeField]
        protected GameObject bigWinTitleContent;
        [SerializeField]
        protected GameObject bigWinContent;
        [SerializeField]
        protected GameObject textBigWinAmount;
        public GameObject bigWinAsset;
        public GameObject starObject;

        public GameObject particleLoopObject;
        /// <summary>
        /// The looping particle instance created on each show. StopBigWinAnimation destroys it.
        /// </summary>
        GameObject pSObjectLoop;

        public GameObject explosionContainer;
        [SerializeField]
        protected ParticleSystem explosion;
        public AudioClip explosionSfx;
        public AudioClip coinSfx;
        public AudioClip bigWin15;

        System.Action finishOnCompleteAction;

        protected SlotAudioCore currentAudioCore;
        GameAudioManager audioManager;

        tk2dUIItem bigWinButton;

        public GameObject bigWinContinueBtn;
        /// <summary>
        /// Stored so the continue button can jump the counter straight to the final figure.
        /// </summary>
        private float bigWinFinalValue;

        private LTDescr bigwinAmountTween;
        /// <summary>
        /// The LeanTween id of the running count-up, which PressBigWinButton uses to cancel it.
        /// </summary>
        private int _bigwinAmountTween;

        protected override void Awake()
        {
            base.Awake();

            // Either lookup returns null when the scene has no such object. The sound calls below
            // branch on audioManager for that case.
            currentAudioCore = FindObjectOfType<SlotAudioCore>();
            audioManager = FindObjectOfType<GameAudioManager>();
            transform.localPosition = Vector3.zero;

            // Cached in Awake, which runs before OnEnable on the same object, so the click handler
            // can subscribe. The button stays hidden until ShowBigWinButton.
            bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            bigWinContinueBtn.SetActive(false);

        }

        private void Start()
        {
            // Registers for locale changes, then hides everything and clears the big-win state
            // before the first show.
            LanguageManager.Register(this);

            fadeBackground = GameObject.Find("FadeBackground");
            DisableBigWinContent();
        }

        private void OnEnable()
        {
            // Adding here and removing in OnDisable keeps a single handler attached while the
            // object is active.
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
        /// This is the skip path. Cancelling the tween by id also stops its onComplete, so
        /// HideBigWinContent only runs once, through the delayed call. The format groups thousands
        /// and keeps a leading 0, so 1234567 becomes "1,234,567" with the culture's separator.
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
            LeanTween.delayedCall(this.gameObject, 1.5f, ImmidiateCloseBigWin);

        }

        /// <summary>
        /// Reuses the normal hide sequence, then fades out the big-win sound effect.
        /// </summary>
        private void ImmidiateCloseBigWin()
        {
            HideBigWinContent();
            audioManager.FadeOutBigWinSfx();
        }

        /// <summary>
        /// The timeline runs as follows. At 0 s the explosion plays and the star grows. At 1 s the
        /// title spins and scales, and about 0.5 s later the 8 s count-up starts. At 3 s the button
        /// appears. Without a click, hiding begins near 9.5 s and the teardown runs at about 12 s.
        /// </summary>
        public virtual void ShowBigWinContent(float targetValue, float initialValue = 0.00f)
        {
            Debug.Log("Play Room 1000 Big Win Content");
            bigWinFinalValue = targetValue;
            bigWinContent.SetActive(true);
            bigWinAsset.transform.localScale = new Vector3(1f, 1f, 1f);
            // Set true here and cleared only in HideBigWinContent's delayed step.
            spinManager.inChecking = true;

            SM_TopUIBarManager.Instance.HideAllPopUp();

            // Fade background
            LeanTween.alpha(fadeBackground, 0.5f, 0.5f);

            // show content

            ChangeLanguage(LanguageManager.CurrentLocaleData());

            if (audioManager != null)
            {
                audioManager.PlaySfx(explosionSfx);
            }
            else
            {
                SoundManager.PlaySFX(explosionSfx);
            }

            // A one-shot explosion, destroyed after main.duration once it has played through.
            var pSObject = Instantiate(explosion);
            pSObject.gameObject.transform.SetParent(explosionContainer.transform);
            pSObject.transform.localPosition = Vector3.zero;
            pSObject.Play();

            PlayParticleEffect(particleLoopObject);

            LeanTween.delayedCall(this.gameObject, pSObject.main.duration, () =>
            {
                Destroy(pSObject.gameObject);
            });

            // The star grows from the zero scale left by StopBigWinAnimation, and the elastic ease
            // overshoots before it settles.
            LeanTween.scale(starObject, Vector3.one, 1f).setEase(LeanTweenType.easeOutElastic);
            LeanTween.delayedCall(this.gameObject, 1f, () =>
            {
                BigWinTextAnimation(targetValue, initialValue);
            });
            LeanTween.delayedCall(this.gameObject, 3f, ShowBigWinButton);

        }

        void ShowBigWinButton()
        {
            bigWinContinueBtn.SetActive(true);
        }

        /// <summary>
        /// Called through the LanguageManager registration and again on every show. The CN locale
        /// gets the "continueCN" sprite; every other locale gets "continue".
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            
            if(data.localeCode == LocaleCode.CN) 
            {
                bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("continueCN");
            } 
            else 
            {
                bigWinContinueBtn.GetComponent<tk2dSprite>().SetSprite("continue");
            }
        }


        /// <summary>
        /// The ParticleSystem is looked up in the children, so the prefab must carry one somewhere
        /// in its hierarchy.
        /// </summary>
        void PlayParticleEffect(GameObject particleObjInstantiate)
        {
            pSObjectLoop = Instantiate(particleObjInstantiate);
            pSObjectLoop.gameObject.transform.SetParent(explosionContainer.transform);
            pSObjectLoop.transform.localPosition = Vector3.zero;
            pSObjectLoop.GetComponentInChildren<ParticleSystem>().Play();
        }

        /// <summary>
        /// Two tweens on the title run in parallel. The 0.5 s scale to 1.1 finishes first and
        /// starts the count-up. The 1 s spin then shrinks bigWinAsset to 0.7 and starts a pulse
        /// every 3 s, after a 1 s delay.
        /// </summary>
        private void BigWinTextAnimation(float targetValue, float initialValue)
        {
            PlayBigWinSound();
            bigWinTitleContent.SetActive(true);
            LeanTween.rotateAround(bigWinTitleContent, Vector3.forward, 360f, 1f).setOnComplete(() =>
            {
                LeanTween.scale(bigWinAsset, new Vector3(0.7f, 0.7f, 0.7f), 0.5f).setEase(LeanTweenType.easeInBack);
                InvokeRepeating("RepeatTweenBigWin", 1f, 3f);
            });

            LeanTween.scale(bigWinTitleContent, new Vector3(1.1f, 1.1f, 1f), 0.5f).setOnComplete(() =>
            {
                textBigWinAmount.SetActive(true);
                ShowTextBigWinAmount(targetValue, initialValue);
            });
        }

        /// <summary>
        /// One pulse is 0.5 s up to 1 and 1 s back down to 0.7, 1.5 s in total, so it fits within
        /// the 3 s repeat. The method is invoked by string name, so renaming it silently breaks
        /// InvokeRepeating and CancelInvoke.
        /// </summary>
        void RepeatTweenBigWin()
        {
            LeanTween.scale(bigWinAsset, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
            {
                LeanTween.scale(bigWinAsset, new Vector3(0.7f, 0.7f, 0.7f), 1f).setEase(LeanTweenType.easeInBack);
            });
        }

        // MARK: SFX Handler
        void PlayBigWinSound()
        {
            // Without GameAudioManager, SFX volume drops to 30% of its current level and the
            // callback later sets it to 1. For example, 0.8 becomes 0.24 and then 1.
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
        /// Restores to full volume (1), not to the level in effect before the drop.
        /// </summary>
        void ResumeVolumneAfterBigWin()
        {
            SoundManager.SetVolumeSFX(1f);
        }

        public void EnableCommonAsset(bool active)
        {
            textBigWinAmount.SetActive(active);
        }

        /// <summary>
        /// Puts the overlay in its hidden state, clears inBigWin and broadcasts that no big win is
        /// active.
        /// </summary>
        void DisableBigWinContent()
        {
            StopBigWinAnimation();
            bigWinTitleContent.SetActive(false);
            textBigWinAmount.SetActive(false);
            bigWinContent.SetActive(false);

            spinManager.inBigWin = false;
            SlotMachineEvent.DoBigWinEvent(false);

            bigWinContinueBtn.SetActive(false);

        }

        // MARK: Animations 

        void StopBigWinAnimation()
        {
            // The zero scale hides the title and the star so the next show can grow them again.
            // The text resets to "0" and the overlay fades out.
            bigWinTitleContent.transform.localScale = new Vector3(0f, 0f, 1f);

            Destroy(pSObjectLoop);
            starObject.transform.localScale = new Vector3(0f, 0f, 1f);
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";

            LeanTween.alpha(fadeBackground, 0f, 0.5f);
        }



        /// <summary>
        /// Counts from initialValue to targetValue over 8 s. Each update truncates to a whole
        /// number, so 2500.75 displays as "2,500". The tween id is kept for cancelling, and
        /// completion calls HideBigWinContent. The method returns the duration in seconds.
        /// </summary>
        protected float ShowTextBigWinAmount(float targetValue, float initialValue = 0.00f)
        {
            float delayBigWinAnimationInSeconds = 8f;
            _bigwinAmountTween = LeanTween.value(bigWinContent, initialValue, targetValue, delayBigWinAnimationInSeconds).setOnUpdate((float val) =>
            {
                long wholeNumber = (long)val;
                textBigWinAmount.GetComponent<tk2dTextMesh>().text = wholeNumber.ToString("###,###,###,##0");
            }).setOnComplete(HideBigWinContent).id;

            return delayBigWinAnimationInSeconds;
        }

        /// <summary>
        /// The winning event fires at once, and the visual teardown follows 2.5 s later. Both the
        /// automatic finish and the button reach this method, so the delayed block is the single
        /// place where inChecking and inBigWin are cleared.
        /// </summary>
        private void HideBigWinContent()
        {
            CancelInvoke("RepeatTweenBigWin");
            bigWinContinueBtn.SetActive(false);

            SlotMachineEvent.DoWinning(spinManager.slotdata);

            LeanTween.delayedCall(this.gameObject, 2.5f, () =>
            {
                StopBigWinAnimation();
                SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
                spinManager.inChecking = false;

                // Finish showing content

                bigWinContent.SetActive(false);
                SlotMachineEvent.DoBigWinEvent(false);
                EnableCommonAsset(false);

                spinManager.inBigWin = false;

                PlayCurrentModeBGM(spinManager.currentMode);


                bigWinContinueBtn.SetActive(false);

            });
        }
        /// <summary>
        /// FreeSpin mode gets the free-spin music; every other mode gets the default music. The
        /// call uses SM_AudioManager when no GameAudioManager was found.
        /// </summary>
        private void PlayCurrentModeBGM(int mode)
        {
            if (audioManager != null)
            {
                if (mode == ReelSpinManager.MODE.FreeSpin)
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
                if (mode == ReelSpinManager.MODE.FreeSpin)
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
