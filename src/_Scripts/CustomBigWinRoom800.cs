/*
 * Runs the same big-win show as the room 700 class: backdrop fade, explosion and looping
 * particles, a spinning and pulsing title, a count-up of the amount, and a timed teardown. The
 * difference is that its sounds go through a GameAudioManager when one is in the scene, and fall
 * back to SoundManager and SM_AudioManager when none is found. Start hides the content, and
 * ShowBigWinContent starts a chain of LeanTween callbacks through BigWinTextAnimation,
 * ShowTextBigWinAmount and HideBigWinContent, which ends in PlayCurrentModeBGM. The count-up
 * always lasts 8s, whatever the amount.
 */
using System;
using System.Collections;
using UnityEngine;

using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom800 : BaseBigWin
    {
        /// <summary>
        /// Serializable so the Inspector can fill its fields; since it is not a MonoBehaviour, it
        /// needs a host behaviour to run its coroutine.
        /// </summary>
        [Serializable]
        public class BurstSprite
        {
            /// <summary>
            /// Each prefab needs a ConstantForce component, because BurstObject sets that force on
            /// every tween frame.
            /// </summary>
            [SerializeField] private GameObject[] prefabGemObject;
            [SerializeField] private GameObject spawnPoint;
            [SerializeField] float forcePower = 10f;

            public void StartBursting(MonoBehaviour mono, int gemVariation, float duration)
            {
                // The coroutine runs on the host and stops with the host's GameObject; the
                // repetition and gap keep their defaults of 2 gems and 0.1s.
                mono.StartCoroutine(PoppingOutGems(gemVariation, duration));
            }

            void BurstObject(GameObject targetObj)
            {
                // The sideways force is fixed per gem; with forcePower 10 it lies between -1 and
                // 1.
                float xforce = UnityEngine.Random.Range(-0.1f, 0.1f) * forcePower;
                float dynamicForcePower = UnityEngine.Random.Range(1.5f, 3.5f);

                // The vertical force runs from +d to -d over 2s, with d between 1.5 and 3.5, so
                // gems rise and then fall; with d = 3 the force is 0 at the 1s midpoint.
                LeanTween.value(targetObj, dynamicForcePower, -dynamicForcePower, 2f).setOnUpdate((float val) =>
                {
                    Vector3 yforce = new Vector3(xforce, val, 0);
                    ConstantForce c = targetObj.GetComponent(typeof(ConstantForce)) as ConstantForce;
                    c.force = yforce;
                });
                // Removes each gem 4s after its spawn, which is 2s after its force stops changing.
                LeanTween.delayedCall(targetObj, 4f, () =>
                {
                    Destroy(targetObj);
                });
            }

            /// <summary>
            /// Counts elapsed time as the sum of the gaps, not as clock time; with a 3s duration
            /// and 0.1s gaps, that gives about 30 passes of two gems each.
            /// </summary>
            IEnumerator PoppingOutGems(int gemVariation, float durationSeconds = 3.0f, int repetition = 2, float spawnGapDurationSeconds = 0.1f)
            {
                float tempDuration = 0f;

                while (tempDuration <= durationSeconds)
                {
                    for (int i = 0; i < repetition; i++)
                    {
                        // The int Random.Range excludes the upper bound, so gemVariation must be
                        // at least 1 and no larger than the prefab array.
                        GameObject gem = Instantiate(prefabGemObject[UnityEngine.Random.Range(0, gemVariation)], spawnPoint.transform.position, Quaternion.identity);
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
        /// Not serialized; Start finds it by name, and every fade uses it afterwards.
        /// </summary>
        protected GameObject fadeBackground;
        
        [SerializeField] protected GameObject bigWinTitleContent;
        [SerializeField] protected GameObject bigWinContent;
        [SerializeField] protected GameObject textBigWinAmount;

        public GameObject bigWinAsset, starObject, particleLoopObject;
        /// <summary>
        /// The looping particle instance from the current show, which StopBigWinAnimation destroys.
        /// </summary>
        GameObject pSObjectLoop;
       
        public GameObject explosionContainer;
        [SerializeField] protected ParticleSystem explosion;
        public AudioClip explosionSfx, coinSfx, bigWin15;

        Action finishOnCompleteAction;
        protected SlotAudioCore currentAudioCore;

        /// <summary>
        /// Optional: if none is in the scene, every sound call in this class falls back to
        /// SoundManager or SM_AudioManager.
        /// </summary>
        GameAudioManager audioManager;

          protected override void Awake()
                {
                    base.Awake();
                    currentAudioCore = FindObjectOfType(typeof(SlotAudioCore)) as SlotAudioCore;
                    // Looked up once; later branches test this field, not the scene.
                    audioManager = FindObjectOfType(typeof(GameAudioManager)) as GameAudioManager;
                    //</--- sometimes, CustomBigwinRoom* or bigwinController somehow lost some component, so this please set for a 0,0,0 position
                    transform.localPosition = Vector3.zero;
                }
                /// <summary>
                /// Finds the backdrop before DisableBigWinContent fades it, then hides everything
                /// in its initial state.
                /// </summary>
                private void Start()
                {
                    fadeBackground = GameObject.Find("FadeBackground");
                    DisableBigWinContent();
                }
                /// <summary>
                /// The translate logic to  show up target bigWin based on a targetValue
                /// </summary>
                /// <param name="targetValue"> The Exact Target total win that it should have</param>
                /// <param name="initialValue"> The initial Value that you may start, this default to 0,
                /// thus mostly you wont touch this! ) </param>
                public virtual void ShowBigWinContent(float targetValue, float initialValue = 0)
                {
                    bigWinContent.SetActive(true);
                    // Undoes the 0.7 scale left by the previous show's pulse.
                    bigWinAsset.transform.localScale = new Vector3(1, 1, 1);

                    // BGM is restored and music volume set only when AudioManager reports that it
                    // is not available.
                    if (!AudioManager.IsAvailable)
                    {
                        currentAudioCore.RestoreBGMStateAccordingly(true);
                        SoundManager.SetVolumeMusic(100);
                    }

                    spinManager.inChecking = true;
                    SM_TopUIBarManager.Instance.HideAllPopUp();
                    LeanTween.alpha(fadeBackground, .5f, .5f);

                    // The explosion sound goes through the GameAudioManager when it exists, and
                    // through SoundManager otherwise.
                    if (audioManager != null)
                    {
                     audioManager.PlaySfx(explosionSfx);
                    }
                    else{ 
                    //Below section are hardcoded sfx may change in the future but it seem to be fixed for every room700!
                     SoundManager.PlaySFX(explosionSfx);
                    }



                    // Each show gets its own one-shot explosion, parented at the container's
                    // origin and destroyed once its main duration has passed.
                    ParticleSystem pSObject = Instantiate(explosion);
                    pSObject.gameObject.transform.SetParent(explosionContainer.transform);
                    pSObject.transform.localPosition = Vector3.zero;
                    pSObject.Play();
                    PlayParticleEffect(particleLoopObject);
                    LeanTween.delayedCall(gameObject, pSObject.main.duration, () =>
                    {
                        Destroy(pSObject.gameObject);
                    });

                    // The star grows from zero to full scale over 1s, and the text animation
                    // starts at the same moment it ends.
                    LeanTween.scale(starObject, Vector3.one, 1f).setEase(LeanTweenType.easeOutElastic);
                    LeanTween.delayedCall(gameObject, 1f, () =>
                    {
                        BigWinTextAnimation(targetValue, initialValue);
                    });
                }
                void PlayParticleEffect(GameObject particleObjInstantiate)
                {
                    pSObjectLoop = Instantiate(particleObjInstantiate);
                    pSObjectLoop.gameObject.transform.SetParent(explosionContainer.transform);
                    pSObjectLoop.transform.localPosition = Vector3.zero;
                    pSObjectLoop.GetComponentInChildren<ParticleSystem>().Play();
                }

                /// <summary>
                /// The 0.5s title grow ends by starting the count-up, and the parallel 1s turn ends
                /// by shrinking the asset and starting the pulse, so the two overlap.
                /// </summary>
                void BigWinTextAnimation(float targetValue, float initialValue)
                {
                    PlayBigWinSound();

                    bigWinTitleContent.SetActive(true);
                    LeanTween.rotateAround(bigWinTitleContent, Vector3.forward, 360f, 1f).setOnComplete(() => {
                        LeanTween.scale(bigWinAsset, new Vector3(0.7f, 0.7f, 0.7f), 0.5f).setEase(LeanTweenType.easeInBack);
                        // RepeatTweenBigWin is invoked by its name string every 3s, starting after
                        // 1s, until HideBigWinContent cancels it by the same string.
                        InvokeRepeating("RepeatTweenBigWin", 1f, 3f);
                    });
                    LeanTween.scale(bigWinTitleContent, new Vector3(1.1f, 1.1f, 1f), .5f).setOnComplete(() => {
                        textBigWinAmount.SetActive(true);
                        ShowTextBigWinAmount(targetValue, initialValue);
                    });
                }
                /// <summary>
                /// Each pulse grows to full size over 0.5s and shrinks back to 0.7 over 1s, so it
                /// is idle for half of each 3s period.
                /// </summary>
                void RepeatTweenBigWin()
                {
                    LeanTween.scale(bigWinAsset, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                    {
                        LeanTween.scale(bigWinAsset, new Vector3(0.7f, 0.7f, 0.7f), 1f).setEase(LeanTweenType.easeInBack);
                    });
                }
                /// <summary>
                /// Used only by the fallback path, to restore the SFX volume after the clip.
                /// </summary>
                float sfxVolumeBeforeBigWin = 1f;

                void PlayBigWinSound()
                {
                    if (audioManager != null){
                        // With a GameAudioManager, the clip comes from its clip set, and this
                        // class neither ducks nor restores the volume.
                        audioManager.BigWinSfx(audioManager.clip.bigWinSfx);
                    }
                    else{
                        // Fallback path: the current SFX volume is saved and cut to 30%, for
                        // example 1 to 0.3, and ResumeVolumneAfterBigWin restores it when bigWin15
                        // finishes.
                        sfxVolumeBeforeBigWin = SoundManager.GetVolumeSFX();
                        SoundManager.SetVolumeSFX(sfxVolumeBeforeBigWin * .3f);
                        SoundManager.Play(bigWin15, true, ResumeVolumneAfterBigWin);
                    }
                    
                }
                void ResumeVolumneAfterBigWin()
                { SoundManager.SetVolumeSFX(sfxVolumeBeforeBigWin); }

                /// <summary>
                /// This is for SpecialCaseBigWin By Special Perm
                /// </summary>
                /// <param name="active">Specifically make it visibility true or false  </param>
                public void EnableCommonAsset(bool active)
                {   
                    // Shows or hides only the amount text.
                    textBigWinAmount.SetActive(active);
                }

                /// <summary>
                /// Returns the screen to its hidden resting state and raises the big-win event with
                /// false; Start calls it.
                /// </summary>
                void DisableBigWinContent()
                {
                    StopBigWinAnimation();
                    bigWinTitleContent.SetActive(false);
                    textBigWinAmount.SetActive(false);
                    bigWinContent.SetActive(false);
                    spinManager.inBigWin = false;
                    SlotMachineEvent.DoBigWinEvent(false);
                }

                void StopBigWinAnimation()
                {
                    // Zero scales are where the next show's title and star tweens start.
                    bigWinTitleContent.transform.localScale = new Vector3(0f, 0f, 1f);
                    Destroy(pSObjectLoop);
                    starObject.transform.localScale = new Vector3(0f, 0f, 1f);
                    // Resets the text so the next show does not flash the previous amount.
                    textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
                    LeanTween.alpha(fadeBackground, 0f, .5f);

                }

                /// <summary>
                /// The main logic to translate how the totalwin will be incrementing up until it translated the target value
                /// </summary>
                /// <param name="targetValue"> The Exact Target total win that it should have</param>
                /// <param name="initialValue"> The initial Value that you may start, this default to 0,
                /// thus mostly you wont touch this! ) </param>
                protected float ShowTextBigWinAmount(float targetValue, float initialValue = 0)
                {

                    // Fixed length: the count-up always takes 8s, whether the win is 500 or
                    // 5,000,000.
                    var duration = 8f;

                    LeanTween.value(bigWinContent, initialValue, targetValue, duration).setOnUpdate((float val) =>
                    {
                        // Truncates the tweened float, so 999.7 shows as 999 and the formatted
                        // text has group separators, for example 1,500,000.
                        long v = (long)val;
                        textBigWinAmount.GetComponent<tk2dTextMesh>().text = v.ToString("###,###,###,##0");
                    }).setOnComplete(HideBigWinContent);
                    // The value is returned for callers; BigWinTextAnimation ignores it.
                    return duration;
                }

                void HideBigWinContent()
                {
                    // The pulse is cancelled before the 2.5s hold, so the asset stays still while
                    // the final amount shows.
                    CancelInvoke("RepeatTweenBigWin");

                    LeanTween.delayedCall(gameObject, 2.5f, () => {

                        StopBigWinAnimation();
                        SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
                        spinManager.inChecking = false;
                        bigWinContent.SetActive(false);
                        SlotMachineEvent.DoBigWinEvent(false);
                        EnableCommonAsset(false);
                        spinManager.inBigWin = false;
                        // Done last, after the flags are cleared and the content is hidden.
                        PlayCurrentModeBGM(spinManager.currentMode);
                    });

                }

                /// <summary>
                /// Picks default or free-spin music, through the GameAudioManager when one exists
                /// and through SM_AudioManager otherwise.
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
