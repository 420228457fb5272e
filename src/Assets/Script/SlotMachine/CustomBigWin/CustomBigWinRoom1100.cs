/*
 * Runs a timed big-win celebration overlay. ShowBigWinContent stores the final amount, sets
 * spinManager.inChecking, dims the shared FadeBackground and plays an explosion. It times a
 * special sound effect to half the explosion clip's length. After 1 s the title scales in and a 12
 * s count-up starts, and the continue button appears at 3 s. When the count-up completes, or 0.5 s
 * after the button is pressed, HideBigWinContent raises the winning event. 1.5 s later it resets
 * the visuals, clears the spin manager flags and switches to the music for the current mode.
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
    public class CustomBigWinRoom1100 : BaseBigWin, ILanguageManager
    {
        /// <summary>
        /// A serializable helper, not a MonoBehaviour, so StartBursting needs a host behaviour to
        /// run its coroutine. It spawns gem prefabs at spawnPoint and drives each one's
        /// ConstantForce.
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
            /// gemVariation is the exclusive upper bound of the prefab index and must not exceed
            /// prefabGemObject.Length.
            /// </summary>
            public void StartBursting(MonoBehaviour mono, int gemVariation, float duration)
            {
                mono.StartCoroutine(PoppingOutGems(gemVariation, duration));
            }

            /// <summary>
            /// With the default forcePower of 10, the sideways force is ±1. A 2 s tween turns the
            /// upward force into an equal downward one, so the gem arcs back down. Each gem is
            /// destroyed after 4 s.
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
            /// Time is summed from the nominal gap, and the loop uses &lt;= starting from 0. With 3
            /// s and 0.1 s it spawns about 31 batches of two gems.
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
        /// Found by name in Start. Its alpha tweens to 0.5 on show and back to 0 in
        /// StopBigWinAnimation.
        /// </summary>
        protected GameObject fadeBackground;

        [SerializeField]
        protected GameObject bigWinTitleContent;
        [SerializeField]
        protected GameObject bigWinContent;
        [SerializeField]
        protected GameObject textBigWinAmount;
        public GameObject bigWinAsset;

        public GameObject explosionContainer;
        [SerializeField]
        protected ParticleSystem explosion;
        public AudioClip explosionSfx;
        public AudioClip coinSfx;
        public AudioClip bigWinSpecialSfx;
        public AudioClip bigWin15;
        public AudioClip bigWin25;

        System.Action finishOnCompleteAction;

        protected SlotAudioCore currentAudioCore;
        /// <summary>
        /// Looked up in Start, so it is not set during Awake. HideBigWinContent checks it for null;
        /// the other callers use it directly.
        /// </summary>
        GameAudioManager gameAudioManager;

        tk2dUIItem bigWinButton;

        public GameObject bigWinContinueBtn;
        /// <summary>
        /// Kept so the continue button can show the final figure at once.
        /// </summary>
        private float bigWinFinalValue;

        private LTDescr bigwinAmountTween;
        /// <summary>
        /// The LeanTween id of the count-up, used to cancel it on skip.
        /// </summary>
        private int _bigwinAmountTween;

        protected override void Awake()
        {
            base.Awake();

            currentAudioCore = FindObjectOfType<SlotAudioCore>();
            transform.localPosition = Vector3.zero;
            bigWinFinalValue = 0;

            // Cached in Awake so OnEnable can subscribe the click handler. The button is hidden
            // until the 3 s mark of a show.
            bigWinButton = bigWinContinueBtn.GetComponent<tk2dUIItem>();
            bigWinContinueBtn.SetActive(false);


        }

        /// <summary>
        /// Resets to the hidden state first, then registers for locale changes and finds the audio
        /// manager.
        /// </summary>
        private void Start()
        {
            fadeBackground = GameObject.Find("FadeBackground");
            DisableBigWinContent();

            LanguageManager.Register(this);

            gameAudioManager = FindObjectOfType<GameAudioManager>();

        }

        /// <summary>
        /// Pairs with OnDisable so a single click handler is attached while the object is active.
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
        /// Cancelling by id also drops the count-up's onComplete, so the hide sequence runs once,
        /// via the 0.5 s delayed call. The format groups thousands, for example 1234567 becomes
        /// "1,234,567".
        /// </summary>
        private void PressBigWinButton()
        {
            Debug.Log("Big Win Closed");

            LeanTween.cancel(_bigwinAmountTween);
            textBigWinAmount.GetComponent<EasyFontTextMesh>().Text = bigWinFinalValue.ToString("###,###,###,##0");

            bigWinContinueBtn.SetActive(false);

            LeanTween.delayedCall(this.gameObject, 0.5f, ImmidiateCloseBigWin);
        }

        /// <summary>
        /// Shares the normal hide sequence with the automatic finish, then schedules the end of the
        /// big-win audio source.
        /// </summary>
        private void ImmidiateCloseBigWin()
        {
            HideBigWinContent();
            Debug.Log("big win button is click!");
            gameAudioManager.asBigWin.SetScheduledEndTime(1);
        }

        /// <summary>
        /// Shows the big win on this timeline. The explosion plays at 0 s and the special effect at
        /// half the explosion clip's length. At 1 s the big-win sound and title scale start. At 1.5
        /// s the asset shrinks to 0.5 and the 12 s count starts, and at 3 s the button appears.
        /// Left alone, hiding begins near 13.5 s.
        /// </summary>
        public virtual void ShowBigWinContent(float targetValue, float initialValue = 0.00f)
        {
            bigWinFinalValue = targetValue;
            bigWinContent.SetActive(true);
            bigWinAsset.transform.localScale = new Vector3(1f, 1f, 1f);
            spinManager.inChecking = true;

            SM_TopUIBarManager.Instance.HideAllPopUp();

            // Fade background
            LeanTween.alpha(fadeBackground, 0.5f, 0.5f);

            // show content

            ChangeLanguage(LanguageManager.CurrentLocaleData());


            // The return value is used as the clip length in seconds, so a 2 s explosion puts the
            // special effect at 1 s.
            var sfxLength = gameAudioManager.PlaySfx(explosionSfx);
            StartCoroutine(PlaySpecialSfx(sfxLength*0.5f));

            var pSObject = Instantiate(explosion);
            pSObject.gameObject.transform.SetParent(explosionContainer.transform);
            pSObject.transform.localPosition = Vector3.zero;
            pSObject.Play();
            Debug.Log("particle burst duration" + pSObject.main.duration);

            LeanTween.delayedCall(this.gameObject, pSObject.main.duration, () =>
            {
                Destroy(pSObject.gameObject);
            });

            LeanTween.delayedCall(this.gameObject, 1f, () =>
            {
                PlayBigWinSound();

                bigWinTitleContent.SetActive(true);
                LeanTween.scale(bigWinTitleContent, new Vector3(1.1f, 1.1f, 1f), 0.5f).setOnComplete(() =>
                {
                    textBigWinAmount.SetActive(true);
                    LeanTween.scale(bigWinAsset, new Vector3(0.5f, 0.5f, 0.5f), 0.5f);
                    ShowTextBigWinAmount(targetValue, initialValue);
                });
            });
            LeanTween.delayedCall(this.gameObject, 3f, ShowBigWinButton);

        }

        /// <summary>
        /// Runs on this MonoBehaviour, so the special effect is skipped if the object is
        /// deactivated before the wait ends.
        /// </summary>
        IEnumerator PlaySpecialSfx(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            gameAudioManager.PlaySfx(bigWinSpecialSfx);
        }

        void ShowBigWinButton()
        {
            bigWinContinueBtn.SetActive(true);
        }

        /// <summary>
        /// Writes the locale's titleContinue string into the button's "TitleContinue" child, which
        /// must exist with an EasyFontTextMesh component.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            if (bigWinContinueBtn != null)
            {
                var bigWinContinueLabel = bigWinContinueBtn.transform.Find("TitleContinue");
                bigWinContinueLabel.GetComponent<EasyFontTextMesh>().Text = data.titleContinue;
            }
        }


        // MARK: SFX Handler
        void PlayBigWinSound()
        {
            gameAudioManager.BigWinSfx(gameAudioManager.clip.bigWinSfx);
        }

        void PlayCoinLoop()
        {
            gameAudioManager.PlaySfx(coinSfx);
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
            // The zero scale lets the next show grow the title from nothing. The amount text
            // resets to "0" and the overlay fades out.
            bigWinTitleContent.transform.localScale = new Vector3(0f, 0f, 1f);

            textBigWinAmount.GetComponent<EasyFontTextMesh>().Text = "0";

            LeanTween.alpha(fadeBackground, 0f, 0.5f);
        }



        /// <summary>
        /// Counts from initialValue to targetValue over 12 s. Each update truncates to a whole
        /// number, so 999.9 shows "999". Completion calls HideBigWinContent, and the method returns
        /// the duration in seconds.
        /// </summary>
        protected float ShowTextBigWinAmount(float targetValue, float initialValue = 0.00f)
        {
            float delayBigWinAnimationInSeconds = 12f;
            _bigwinAmountTween = LeanTween.value(bigWinContent, initialValue, targetValue, delayBigWinAnimationInSeconds).setOnUpdate((float val) =>
            {
                long wholeNumber = (long)val;
                textBigWinAmount.GetComponent<EasyFontTextMesh>().Text = wholeNumber.ToString("###,###,###,##0");
            }).setOnComplete(HideBigWinContent).id;

            return delayBigWinAnimationInSeconds;
        }

        /// <summary>
        /// The winning event fires immediately, and the teardown follows 1.5 s later. Both the skip
        /// and the automatic finish end up here, so this is where inChecking and inBigWin return to
        /// false.
        /// </summary>
        private void HideBigWinContent()
        {
            bigWinContinueBtn.SetActive(false);
            SlotMachineEvent.DoWinning(spinManager.slotdata);

            LeanTween.delayedCall(this.gameObject, 1.5f, () =>
            {
                StopBigWinAnimation();
                SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
                spinManager.inChecking = false;

                // Finish showing content

                bigWinContent.SetActive(false);
                SlotMachineEvent.DoBigWinEvent(false);
                EnableCommonAsset(false);

                spinManager.inBigWin = false;

                // FreeSpin mode gets the free-spin music, and any other mode gets the default.
                // Nothing plays when no GameAudioManager was found.
                if (spinManager.currentMode == ReelSpinManager.MODE.FreeSpin)
                {
                    if (gameAudioManager != null)
                    {
                        gameAudioManager.EnterFreeSpin();
                    }
                }
                else
                {
                    if (gameAudioManager != null)
                    {
                        gameAudioManager.EnterDefault();
                    }
                }
                bigWinContinueBtn.SetActive(false);

            });
        }
    }
}
