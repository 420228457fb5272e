/*
 * Runs a slot machine's big-win popup. ShowBigWinContent dims the background, plays an explosion
 * and looping particles, and scales in a star. After one second it spins the title in and counts
 * the amount text from the initial value to the target over sixteen seconds. HideBigWinContent
 * runs either when that count completes or from the continue button after a 1.5 s delay; it fires
 * the winning event and 1.5 s later resets visuals, spin manager flags and music. Sound uses a
 * GameAudioManager if the scene has one, and static sound managers otherwise.
 */
using UnityEngine;
using System.Collections;
using System;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom1300 : BaseBigWin, ILanguageManager
    {
        /// <summary>
        /// Spawns gem prefabs at a spawn point, each pushed by a ConstantForce whose vertical part
        /// swings from up to down. Coroutines run on the MonoBehaviour passed in, because this
        /// plain serializable class cannot host them.
        /// </summary>
        [System.Serializable]
        public class BurstSprite
        {
            [SerializeField]
            private GameObject[] prefabGemObject;

            [SerializeField]
            private GameObject spawnPoint;

            [SerializeField]
            private float forcePower = 10f;

            public void StartBursting(MonoBehaviour mono, int gemVariation, float duration)
            {
                // Spawns two gems per 0.1 s step. gemVariation is the exclusive upper bound of the
                // random prefab index, so it must not exceed the array length.
                mono.StartCoroutine(PoppingOutGems(gemVariation, duration, 2, 0.1f));
            }

            /// <summary>
            /// Add force to burst out the gem
            /// </summary>
            /// <param name="targetObj"></param>
            void BurstObject(GameObject targetObj)
            {
                // This sideways push is chosen once per gem; with forcePower 10 it lies between -1
                // and 1.
                float xforce = UnityEngine.Random.Range(-0.1f, 0.1f) * forcePower;
                // The vertical range is used unscaled.
                float yforce = UnityEngine.Random.Range(1.5f, 3.5f);

                // Going from +yforce to -yforce over 2 s turns the lift into a pull halfway. For
                // example, 3 drops to 0 after one second and to -3 after two. The prefab must
                // carry a ConstantForce component.
                LeanTween.value(targetObj, yforce, -yforce, 2f)
                    .setOnUpdate((float val) =>
                    {
                        Vector3 forceDir = new Vector3(xforce, val, 0);
                        targetObj.GetComponent<ConstantForce>().force = forceDir;
                    });

                // Each gem is destroyed 4 seconds after it spawns.
                LeanTween.delayedCall(targetObj, 4, () => { Destroy(targetObj); });
            }

            IEnumerator PoppingOutGems(int gemVariation, float durationSeconds = 3f, int repetition = 2, float spawnGapDurationSeconds = 0.1f)
            {
                float tempDuration = 0;
                // Because the test is <=, a 3 s run with 0.1 s steps makes about 31 rounds,
                // roughly 62 gems. Float accumulation may add or drop the last round.
                while (tempDuration <= durationSeconds)
                {
                    for (int i = 0; i < repetition; i++)
                    {
                        GameObject tempGameObj = Instantiate(prefabGemObject[UnityEngine.Random.Range(0, gemVariation)], spawnPoint.transform.position, Quaternion.identity);
                        // The gems are parented under the spawn point and follow its transform.
                        tempGameObj.transform.SetParent(spawnPoint.transform);
                        BurstObject(tempGameObj);
                    }
                    yield return new WaitForSeconds(spawnGapDurationSeconds);
                    tempDuration += spawnGapDurationSeconds;
                }
            }
        }

        [SerializeField]
        protected BurstSprite burstSprite;

        protected GameObject fadeBackground;
        [SerializeField]
        protected GameObject bigWinTitleContent, bigWinContent, textBigWinAmount;
        public GameObject bigWinAsset;
        public GameObject starObject;
        public GameObject particleLoopObject;

        private GameObject pSObjectLoop;

        public GameObject explosionContainer;

        [SerializeField]
        protected ParticleSystem explosion;

        public AudioClip explosionSfx;
        public AudioClip coinSfx;
        public AudioClip bigWin15;

        System.Action finishOnCompleteAction = null;

        protected SlotAudioCore currentAudioCore;

        GameAudioManager audioManager;
        tk2dUIItem bigWinButton;
        public GameObject bigWinContinueBtn;

        /// <summary>
        /// Stored so that the continue button can show the final amount at once.
        /// </summary>
        long bigWinFinalValue;
        LTDescr bigwinAmountTween;
        /// <summary>
        /// Id of the count-up tween, which PressBigWinButton uses to cancel it.
        /// </summary>
        int _bigwinAmountTween;

        protected override void Awake()
        {
            base.Awake();
            currentAudioCore = FindObjectOfType<SlotAudioCore>();
            audioManager = FindObjectOfType<GameAudioManager>();
            transform.localPosition = Vector3.zero;
            // Fetched in Awake, before OnEnable runs, so the click handler can be attached on the
            // first enable.
            bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            bigWinContinueBtn.SetActive(false);
        }

        private void Start()
        {
            LanguageManager.Register(this);
            // Found by name; the fade tweens need a scene object named FadeBackground.
            fadeBackground = GameObject.Find("FadeBackground");
            // Starting hidden zeroes the title and star scales and sets the text to "0", so the
            // first show grows them from nothing.
            DisableBigWinContent();
        }

        private void OnEnable()
        {
            // The handler is wired only when the continue button carries a tk2dUIItem.
            if (bigWinButton != null)
            {
                bigWinButton.OnClick += PressBigWinButton;
            }
        }
        private void OnDisable()
        {
            if (bigWinButton != null)
            {
                // Removing the handler on disable prevents double subscription on the next enable.
                bigWinButton.OnClick -= PressBigWinButton;
            }
        }

        private void PressBigWinButton()
        {
            //---------------------------------------------count up win value and close big win content
            if (audioManager != null && audioManager.clip.popUpBtnClick != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
            }
            Debug.Log("Big Win Closed");
            // Cancelling by id stops the count-up before its onComplete, so the close runs only
            // once, through ImmidiateCloseBigWin.
            LeanTween.cancel(_bigwinAmountTween);
            // The format groups digits with the current culture's separator and keeps one digit
            // minimum, so 250000 shows as "250,000" and 0 as "0".
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = bigWinFinalValue.ToString("###,###,###,##0");
            bigWinContinueBtn.SetActive(false);
            // With the 1.5 s wait inside HideBigWinContent, the popup disappears about 3 s after
            // the press.
            LeanTween.delayedCall(gameObject, 1.5f, ImmidiateCloseBigWin);
        }

        private void ImmidiateCloseBigWin()
        {
            HideBigWinContent();
            if (audioManager != null)
            {
                // The big-win sound fades here only, not when the count-up completes on its own.
                audioManager.FadeOutBigWinSfx();
            }
        }

        public virtual void ShowBigWinContent(long targetValue, long initialValue = 0)
        {
            Debug.Log("Play Room 1300 Big Win Content");
            //-----cache final BigWin value to variable
            bigWinFinalValue = targetValue;

            bigWinContent.SetActive(true);
            // Restores full size, because the pulse ends each cycle at 0.7.
            bigWinAsset.transform.localScale = new Vector3(1, 1, 1);

            // inChecking remains set until the delayed part of HideBigWinContent.
            spinManager.inChecking = true;
            SM_TopUIBarManager.Instance.HideAllPopUp(); // Hide setting button.

            // StopBigWinAnimation fades this background back to 0.
            LeanTween.alpha(fadeBackground, 0.5f, 0.5f);

            // The button sprite is refreshed for the active locale on every show.
            ChangeLanguage(LanguageManager.CurrentLocaleData());

            if (audioManager != null)
            {
                audioManager.PlaySfx(explosionSfx);
            }
            else
            {
                SoundManager.PlaySFX(explosionSfx);
            }

            // A fresh explosion instance is made per show and destroyed after its main duration.
            ParticleSystem pSObject = Instantiate(explosion);
            pSObject.gameObject.transform.SetParent(explosionContainer.transform);
            pSObject.transform.localPosition = Vector3.zero;
            pSObject.Play();

            // The looping particles stay until StopBigWinAnimation destroys them.
            PlayParticleEffect(particleLoopObject);

            LeanTween.delayedCall(gameObject, pSObject.main.duration, () =>
            {
                Destroy(pSObject.gameObject);
            });

            LeanTween.scale(starObject, Vector3.one, 1f).setEase(LeanTweenType.easeOutElastic);

            // Timeline: the title spin starts at 1 s, the count-up runs from 1.5 s to 17.5 s, and
            // the pulse and continue button begin at 3 s.
            LeanTween.delayedCall(gameObject, 1f, () =>
            {
                BigWinTextAnimation(targetValue, initialValue);
            });

            //---------------------------------------activate skip btn after 3 seconds
            LeanTween.delayedCall(gameObject, 3f, ShowBigWinButton);
        }

        private void ShowBigWinButton()
        {
            bigWinContinueBtn.SetActive(true);
        }

        public void ChangeLanguage(LanguageData data)
        {
            // The CN locale gets the continue_CN sprite; every other locale gets continue.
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
            // Stored in a field so that StopBigWinAnimation can destroy it.
            pSObjectLoop = Instantiate(particleObjInstantiate);
            pSObjectLoop.gameObject.transform.SetParent(explosionContainer.transform);
            pSObjectLoop.transform.localPosition = Vector3.zero;
            // Only the first ParticleSystem found under the instance is played explicitly.
            pSObjectLoop.GetComponentInChildren<ParticleSystem>().Play();
        }

        private void BigWinTextAnimation(long targetValue, long initialValue)
        {
            PlayBigWinSound();

            bigWinTitleContent.SetActive(true);
            // Spins the title once over 1 s. Afterwards the asset shrinks to 0.7, and the pulse
            // fires after 1 s and then every 3 s until it is cancelled.
            LeanTween.rotateAround(bigWinTitleContent, Vector3.forward, 360, 1)
                .setOnComplete(() =>
                {
                    LeanTween.scale(bigWinAsset, new Vector3(0.7f, 0.7f, 0.7f), 0.5f).setEase(LeanTweenType.easeInBack);
                    // The method is referenced by its string name, so renaming RepeatTweenBigWin
                    // silently stops the pulse.
                    InvokeRepeating("RepeatTweenBigWin", 1, 3);
                });

            // This scale runs in parallel with the spin, and the amount text shows and starts
            // counting when its 0.5 s complete.
            LeanTween.scale(bigWinTitleContent, new Vector3(1.1f, 1.1f, 1f), 0.5f)
                .setOnComplete(() =>
                {
                    textBigWinAmount.SetActive(true);
                    ShowTextBigWinAmount(targetValue, initialValue);
                });
        }

        private void RepeatTweenBigWin()
        {
            // Each pulse grows for 0.5 s and shrinks for 1 s, so 1.5 s of each 3 s cycle is idle.
            LeanTween.scale(bigWinAsset, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutBack)
                .setOnComplete(() =>
                {
                    LeanTween.scale(bigWinAsset, new Vector3(0.7f, 0.7f, 0.7f), 1f).setEase(LeanTweenType.easeInBack);
                });
        }

        private void PlayBigWinSound()
        {
            if (audioManager != null)
            {
                audioManager.BigWinSfx(audioManager.clip.bigWinSfx);
            }
            else
            {
                // The SFX volume drops to 30% during bigWin15, so 0.5 becomes 0.15. The callback
                // then sets it to 1.
                SoundManager.SetVolumeSFX(SoundManager.GetVolumeSFX() * .3f);
                SoundManager.Play(bigWin15, true, ResumeVolumneAfterBigWin);
            }
        }
        private void ResumeVolumneAfterBigWin()
        {
            SoundManager.SetVolumeSFX(1);
        }

        public void EnableCommonAsset(bool active)
        {
            textBigWinAmount.SetActive(active);
        }

        void DisableBigWinContent()
        {
            // This reset runs at startup and also clears inBigWin and sends the big-win event with
            // false.
            StopBigWinAnimation();

            bigWinTitleContent.SetActive(false);
            textBigWinAmount.SetActive(false);
            bigWinContent.SetActive(false);
            spinManager.inBigWin = false;
            SlotMachineEvent.DoBigWinEvent(false); // Run big win flicker event
            bigWinContinueBtn.SetActive(false);
        }

        void StopBigWinAnimation()
        {
            //---------------------------------------Hide all bigwin content
            bigWinTitleContent.transform.localScale = new Vector3(0, 0, 1);
            Destroy(pSObjectLoop);

            starObject.transform.localScale = new Vector3(0, 0, 1);
            // Clearing the text keeps an old amount from showing on the next popup.
            textBigWinAmount.GetComponent<tk2dTextMesh>().text = "0";
            LeanTween.alpha(fadeBackground, 0, 0.5f);
        }

        protected float ShowTextBigWinAmount(long targetValue, long initialValue = 0)
        {
            // Count-up length in seconds, which is also returned.
            float duration = 16;

            // A 0 to 1 factor is mapped linearly onto the amount. From 0 to 500000, a factor of
            // 0.5 shows 250000 as "250,000".
            _bigwinAmountTween = LeanTween.value(bigWinContent, 0, 1f, duration)
                .setOnUpdate((float modifier) =>
                {
                    // The value is scaled as a double, and the format rounds it to a whole number.
                    textBigWinAmount.GetComponent<tk2dTextMesh>().text = ((((double)(targetValue - initialValue)) * modifier) + initialValue).ToString("###,###,###,##0");
                })
                .setOnComplete(HideBigWinContent).id;

            return duration;
        }

        void HideBigWinContent()
        {
            // The pulse is cancelled before teardown so that no new scale tween starts.
            CancelInvoke("RepeatTweenBigWin");
            bigWinContinueBtn.SetActive(false);

            // The winning event fires immediately, before the delayed reset.
            SlotMachineEvent.DoWinning(spinManager.slotdata);

            // After 1.5 s this reset clears the visuals and the inChecking and inBigWin flags,
            // re-enables the top bar buttons, and restores the music.
            LeanTween.delayedCall(gameObject, 1.5f, () =>
            {
                StopBigWinAnimation();
                SM_TopUIBarManager.EnableSettingButtonAndHelpButton(); // Enable setting button.
                spinManager.inChecking = false;
                bigWinContent.SetActive(false);

                SlotMachineEvent.DoBigWinEvent(false); // Run big win flicker event
                EnableCommonAsset(false);
                spinManager.inBigWin = false;
                PlayCurrentModeBGM(spinManager.currentMode);
                bigWinContinueBtn.SetActive(false);
            });
        }

        void PlayCurrentModeBGM(int mode)
        {
            if (audioManager != null)
            {
                // Free-spin mode gets its own track; any other mode uses the default track.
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
                // Falls back to the SM_AudioManager singleton when there is no GameAudioManager.
                if (mode == SlotMachineCore.GameMode.FREE)
                    SM_AudioManager.Instance.EnterFreeSpin();
                else
                    SM_AudioManager.Instance.EnterDefault();
            }
        }
    }
}
