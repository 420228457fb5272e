/*
 * Runs a big-win popup for a slot room. ShowBigWinContent stores the final amount and compares the
 * win-to-bet ratio with megawinratio to pick the big or mega visuals. It then dims the background,
 * plays an explosion sound and counts the amount text up over 8 or 12 seconds with a LeanTween
 * value tween. A continue button appears after 3 seconds; pressing it cancels the count-up, shows
 * the final value and closes 1.5 seconds later. Either path ends in HideBigWinContent, which fires
 * the winning event and, after 0.5 seconds, resets visuals and spinManager flags and resumes the
 * music for the current mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom1600 : BaseBigWin , ILanguageManager
    {

        /// <summary>
        /// Serializable helper rather than a component, so it needs a host MonoBehaviour to run its
        /// spawning coroutine.
        /// </summary>
        [Serializable]
        public class BurstSprite
        {
            [SerializeField] private float forcePower = 10f;
            [SerializeField] private GameObject[] prefabGemObject;
            [SerializeField] private GameObject spawnPoint;
            /// <summary>
            /// gemVariation caps the random prefab index to [0, gemVariation), so it must not
            /// exceed prefabGemObject.Length; duration is how long gems keep spawning.
            /// </summary>
            public void StartBursting(MonoBehaviour mono, int gemVariation, float duration)
            {
                mono.StartCoroutine(PoppingOutGems(gemVariation, durationSeconds: duration));
            }
            /// <summary>
            /// The sideways force is fixed per gem at ±0.1 × forcePower (±1 with the default 10).
            /// The vertical force tweens from a random 1.5–3.5 down to its negative over 2 seconds,
            /// so the gem rises and then falls. The prefab needs a ConstantForce component.
            /// </summary>
            private void BurstObject(GameObject targetObj)
            {
                var xforce = UnityEngine.Random.Range(-0.1f, 0.1f) * forcePower;
                var yforce = UnityEngine.Random.Range(1.5f, 3.5f);

                LeanTween.value(targetObj, yforce, -yforce, 2)
                    .setOnUpdate((float val) =>
                    {
                        Vector2 f = new Vector2(xforce, val);

                        targetObj.GetComponent<ConstantForce>().force = f;

                    });

                // The gem is destroyed 4 seconds after bursting, 2 seconds after its force tween
                // ends.
                LeanTween.delayedCall(targetObj, 4, () =>
                {
                    Destroy(targetObj);
                });
            }
            /// <summary>
            /// Each tick spawns `repetition` gems, then waits spawnGapDurationSeconds. With the
            /// defaults (3 s, 2 per tick, 0.1 s gap) the loop runs for about 31 ticks, roughly 62
            /// gems; float accumulation in tempDuration can shift the last tick.
            /// </summary>
            private IEnumerator PoppingOutGems(int gemVariation, float durationSeconds = 3, int repetition = 2, float spawnGapDurationSeconds = 0.1f)
            {
                float tempDuration = 0;

                while (tempDuration <= durationSeconds)
                {
                    for (int e = 0; e < repetition; e++)
                    {
                        var newObj = Instantiate(prefabGemObject[UnityEngine.Random.Range(0, gemVariation)], spawnPoint.transform.position, Quaternion.identity);
                        // Parented to the spawn point so spawned gems follow it if it moves.
                        newObj.transform.SetParent(spawnPoint.transform);

                        BurstObject(newObj);
                    }

                    yield return new WaitForSeconds(spawnGapDurationSeconds);
                    tempDuration += spawnGapDurationSeconds;
                }

            }
        }

        [SerializeField] protected BurstSprite burstSprite;

        /// <summary>
        /// Not serialized; Start looks it up by name, and the alpha tweens in ShowBigWinContent and
        /// StopBigWinAnimation depend on it.
        /// </summary>
        protected GameObject fadeBackground;
        [SerializeField] protected GameObject bigWinTitleContent;
        [SerializeField] protected GameObject megabigWinTitleContent;
        [SerializeField] protected GameObject bigWinContent;
        [SerializeField] protected GameObject textBigWinAmount;

        public GameObject bigWinAsset;
        public GameObject megabigWinAsset;
        public GameObject starObject;
        public GameObject particleLoopObject;
        private GameObject pSObjectLoop;

        public GameObject explosionContainer;

        [SerializeField] protected ParticleSystem explosion;



        public AudioClip explosionSfx;
        public AudioClip coinSfx;
        public AudioClip bigWin15;
        private Action finishOnCompleteAction;
        protected SlotAudioCore currentAudioCore;

        private Room1600AudioManager audioManager;
        /// <summary>
        /// Threshold on DetermineMultiplier; at or above it every branch (visuals, sound, count-up
        /// length, pulse) takes the mega path.
        /// </summary>
        public float megawinratio = 20f;
        private tk2dUIItem bigWinButton;
        public GameObject bigWinContinueBtn;

        /// <summary>
        /// Kept so a button press can show the exact final amount after the count-up tween is
        /// cancelled.
        /// </summary>
        private long bigWinFinalValue;
        private LTDescr bigwinAmountTween;
        /// <summary>
        /// Id of the count-up tween, used by PressBigWinButton to cancel it.
        /// </summary>
        private int _bigwinAmountTween;


        /// <summary>
        /// Unity calls Awake before OnEnable, so bigWinButton is already set when OnEnable
        /// subscribes. audioManager may be null, and every use checks for that.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            currentAudioCore = UnityEngine.Object.FindObjectOfType<SlotAudioCore>();
            audioManager = FindObjectOfType<Room1600AudioManager>();
            this.transform.localPosition = Vector3.zero;
            bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            bigWinContinueBtn.SetActive(false);

        }

        /// <summary>
        /// fadeBackground must be found before DisableBigWinContent, because StopBigWinAnimation
        /// tweens its alpha.
        /// </summary>
        private void Start()
        {
            LanguageManager.Register(this);
            fadeBackground = GameObject.Find("Fadebackground");

            DisableBigWinContent();
        }

        /// <summary>
        /// Paired with OnDisable so that re-enabling the object does not add the click handler
        /// twice.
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
        /// Cancelling the count-up stops its onComplete (HideBigWinContent) from firing. The
        /// delayed ImmidiateCloseBigWin then closes the popup exactly once.
        /// </summary>
        private void PressBigWinButton()
        {

            if (audioManager != null)
            {
                if (audioManager.clip.popUpBtnClick != null)
                {
                    audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
                }
            }
            Debug.Log("Big Win Closed");
            LeanTween.cancel(_bigwinAmountTween);
            // The format groups digits and still prints "0" for zero, e.g. 1234567 becomes
            // "1,234,567" with the current culture's separator.
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = bigWinFinalValue.ToString("###,###,###,##0");
            bigWinContinueBtn.SetActive(false);
            LeanTween.delayedCall(this.gameObject, 1.5f, ImmidiateCloseBigWin);
        }

        private void ImmidiateCloseBigWin()
        {
            HideBigWinContent();
            if (audioManager != null)
            {
                audioManager.FadeOutBigWinSfx();
            }
        }

        /// <summary>
        /// initialValue is where the count-up starts. Only the chosen asset is activated; the other
        /// one's scale is reset to 1.
        /// </summary>
        public virtual void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            bigWinFinalValue = targetValue;
            bigWinContent.SetActive(true);


            if (DetermineMultiplier() >= megawinratio)
            {
                megabigWinAsset.SetActive(true);
                bigWinAsset.SetActive(false);
                bigWinAsset.transform.localScale = new Vector3(1f, 1f, 1f);

            }
            else
            {
                megabigWinAsset.SetActive(false);
                bigWinAsset.SetActive(true);
                megabigWinAsset.transform.localScale = new Vector3(1f, 1f, 1f);

            }

            // Held true for the whole popup and cleared only in HideBigWinContent's delayed
            // callback.
            spinManager.inChecking = true;
            SM_TopUIBarManager.Instance.HideAllPopUp();
            // Dims to half alpha over 0.5 s; StopBigWinAnimation fades it back to 0.
            LeanTween.alpha(fadeBackground, 0.5f, 0.5f);
            // Applies the current locale now, because the button sprite must be right even if no
            // language change event arrives during the popup.
            ChangeLanguage(LanguageManager.CurrentLocaleData());


            if (audioManager != null)
            {
                audioManager.PlaySfx(explosionSfx, null, false);
            }
            else
            {
                SoundManager.PlaySFX(explosionSfx, false, 0f, float.MaxValue, float.MaxValue, default(UnityEngine.Vector3), null, SoundDuckingSetting.DoNotDuck, 0f, 1f);

            }
            // The star starts at zero scale (set in StopBigWinAnimation) and grows to full size.
            LeanTween.scale(starObject, Vector3.one, 1f).setEase(LeanTweenType.easeOutCirc);
            BigWinTextAnimation(targetValue, initialValue);
            // Three seconds after opening, which is well before the 8 or 12 second count-up ends.
            LeanTween.delayedCall(this.gameObject, 3f, ShowBigWinButton);
        }

        private void ShowBigWinButton()
        {
            bigWinContinueBtn.SetActive(true);
        }



        /// <summary>
        /// The CN locale gets the "continue_CN" sprite; every other locale gets "continue".
        /// </summary>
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

        /// <summary>
        /// Only the latest instance is tracked in pSObjectLoop, and that is the one
        /// StopBigWinAnimation destroys.
        /// </summary>
        private void PlayParticleEffect(GameObject particleObjInstantiate)
        {
            pSObjectLoop = Instantiate(particleObjInstantiate);
            pSObjectLoop.gameObject.transform.SetParent(explosionContainer.transform);
            pSObjectLoop.transform.localPosition = Vector3.zero;
            pSObjectLoop.GetComponentInChildren<ParticleSystem>().Play();
        }

        /// <summary>
        /// On the mega path the title grows to 0.7 over 0.5 s before the amount appears and counts.
        /// On the big path the amount shows at once, and counting starts after the title overshoots
        /// to 1.1 in 0.3 s. On both paths the title settles to 0.7 at 0.5 s and starts the
        /// repeating pulse.
        /// </summary>
        private void BigWinTextAnimation(long targetValue, long initialValue)
        {
            PlayBigWinSound();

            if (DetermineMultiplier() >= megawinratio)
            {
                megabigWinTitleContent.SetActive(true);
                LeanTween.scale(megabigWinTitleContent, new Vector3(0.7f, 0.7f, 1f), 0.5f)
                .setOnComplete(() =>
                {
                    textBigWinAmount.SetActive(true);
                    ShowTextBigWinAmount(targetValue, initialValue);
                });
                LeanTween.delayedCall(this.gameObject, 0.5f, () =>
                {

                    LeanTween.scale(megabigWinTitleContent, new Vector3(0.7f, 0.7f, 0.7f), 0.5f).setEase(LeanTweenType.easeOutBounce);
                    // Invoked by string name, so renaming RepeatTweenBigWin breaks the pulse
                    // without a compile error. HideBigWinContent's CancelInvoke stops it.
                    InvokeRepeating("RepeatTweenBigWin", 1f, 3f);
                });
            }
            else
            {
                bigWinTitleContent.SetActive(true);
                textBigWinAmount.SetActive(true);
                LeanTween.scale(bigWinTitleContent, new Vector3(1.1f, 1.1f, 1f), 0.3f).setEase(LeanTweenType.easeInBounce)
                .setOnComplete(() =>
                {
                    ShowTextBigWinAmount(targetValue, initialValue);
                });
                LeanTween.delayedCall(this.gameObject, 0.5f, () =>
                {

                    LeanTween.scale(bigWinTitleContent, new Vector3(0.7f, 0.7f, 0.7f), 0.5f).setEase(LeanTweenType.easeOutBounce);
                    InvokeRepeating("RepeatTweenBigWin", 1f, 3f);
                });
            }


        }

        /// <summary>
        /// Punches the active title to scale 1 over 0.5 s, then bounces back to 0.7 over 1 s,
        /// finishing inside the 3 s repeat period.
        /// </summary>
        private void RepeatTweenBigWin()
        {
            if (DetermineMultiplier() >= megawinratio)
            {
                LeanTween.scale(megabigWinTitleContent, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.punch).setOnComplete(() =>
                {
                    LeanTween.scale(megabigWinTitleContent, new Vector3(0.7f, 0.7f, 0.7f), 1f).setEase(LeanTweenType.easeOutBounce);
                });
            }
            else
            {
                LeanTween.scale(bigWinTitleContent, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.punch).setOnComplete(() =>
                {
                    LeanTween.scale(bigWinTitleContent, new Vector3(0.7f, 0.7f, 0.7f), 1f).setEase(LeanTweenType.easeOutBounce);
                });
            }
        }

        /// <summary>
        /// Plays nothing when no Room1600AudioManager exists.
        /// </summary>
        private void PlayBigWinSound()
        {
            if (audioManager != null)
            {
                if (DetermineMultiplier() >= megawinratio)
                {
                    audioManager.MegaBigWinSfx();
                }
                else
                {
                    audioManager.BigWinSfx(audioManager.clip.bigWinSfx);
                }
            }
        }

        public void EnableCommonAsset(bool active)
        {
            textBigWinAmount.SetActive(active);
        }

        /// <summary>
        /// Puts the popup into its hidden state at startup and clears the big-win flag and event.
        /// </summary>
        private void DisableBigWinContent()
        {
            StopBigWinAnimation();
            bigWinTitleContent.SetActive(false);
            textBigWinAmount.SetActive(false);
            bigWinContent.SetActive(false);
            spinManager.inBigWin = false;
            SlotMachineEvent.DoBigWinEvent(false);
            bigWinContinueBtn.SetActive(false);
        }


        /// <summary>
        /// The title and star are set to zero scale so the next showing grows them from nothing.
        /// The amount text is reset to "0" and the background faded out.
        /// </summary>
        private void StopBigWinAnimation()
        {
            bigWinTitleContent.transform.localScale = new Vector3(0, 0, 1f);
            Destroy(pSObjectLoop);
            starObject.transform.localScale = new Vector3(0, 0, 1f);
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
            LeanTween.alpha(fadeBackground, 0f, 0.5f);
        }


        /// <summary>
        /// Interpolates linearly: with initialValue 1000, targetValue 5000 and modifier 0.25, the
        /// text reads 2,000. Returns the chosen duration, 8 s normally or 12 s for mega.
        /// </summary>
        protected float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
        {
            float duration = 8f;
            if (DetermineMultiplier() >= megawinratio)
            {
                duration = 12f;
            }
            _bigwinAmountTween = LeanTween.value(bigWinContent, 0, 1, duration).setOnUpdate((float modifier) =>
                                                          {
                                                              double showingValue = ((double)targetValue - initialValue) * modifier + initialValue;
                                                              textBigWinAmount.GetComponent<tk2dTextMesh>().text = showingValue.ToString("###,###,###,##0");
                                                          }
                                                          ).setOnComplete(HideBigWinContent).id;





            return duration;
        }

        /// <summary>
        /// The winning event fires at once. The reset waits 0.5 s so the background fade and the
        /// final value stay visible briefly.
        /// </summary>
        private void HideBigWinContent()
        {
            bigWinContinueBtn.SetActive(false);
            CancelInvoke("RepeatTweenBigWin");
            SlotMachineEvent.DoWinning(spinManager.slotdata);

            LeanTween.delayedCall(this.gameObject, 0.5f, () =>
            {
                StopBigWinAnimation();
                SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

                // Cleared here, last, after the content is hidden, so spin logic resumes only once
                // the popup is gone.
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
        /// Falls back to the shared SM_AudioManager when there is no room-specific manager.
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


        /// <summary>
        /// Recomputed on every call, so all branches agree only while slotdata stays the same
        /// during the popup. For example, totalWin 25000 and totalBet 1000 give 25, which meets the
        /// default megawinratio of 20.
        /// </summary>
        private float DetermineMultiplier()
        {

            return spinManager.slotdata.totalWin / spinManager.slotdata.totalBet;
        }
    }
}
