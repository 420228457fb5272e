/*
 * Plays a jackpot win sequence for the safari slot room. ActivateJackpotAnimation shows the panel
 * and hands off to AnimateWIn, which starts the jackpot BGM and chains scale tweens for the crown,
 * win text and tier title. It then counts the amount text up while BurstSprite sprays gem objects.
 * Either six seconds after the count or through the close button, FadeOutJackpot slides the panel
 * out. ExitJackpotWinAnimation then resets the visuals and clears the slot's jackpot flag.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using System;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine.Component
{
    public class JackpotWinAnimationRoom1400 : MonoBehaviour, ILanguageManager
    {

        [SerializeField]
        private BurstSprite burstSprite;

        /// <summary>
        /// Serialized helper without its own MonoBehaviour; its coroutine runs on the caller's
        /// component and stops if that GameObject is deactivated or destroyed.
        /// </summary>
        [Serializable]
        public class BurstSprite
        {
            [SerializeField]
            private GameObject[] prefabGemObject;
            [SerializeField]
            private GameObject spawnPoint;
            /// <summary>
            /// Only the horizontal force uses this; the default 10 gives a range of -1 to 1.
            /// </summary>
            [SerializeField]
            private float forcePower = 10.0f;

            public void StartBursting(MonoBehaviour mono, int gemVariation, float duration)
            {
                mono.StartCoroutine(this.PoppingOutGems(gemVariation, duration));
            }

            /// <summary>
            /// Gems need a ConstantForce component. The vertical force tweens from +yforce to
            /// -yforce over 2 s: yforce 3.0 pushes up at first, is 0 at 1 s and pulls down with
            /// -3.0 at 2 s.
            /// </summary>
            private void BurstObject(GameObject targetObj)
            {
                var xforce = UnityEngine.Random.Range(-0.1f, 0.1f) * forcePower;
                var yforce = UnityEngine.Random.Range(1.5f, 3.5f);

                LeanTween.value(targetObj, yforce, -yforce, 2).setOnUpdate((float val) =>
                {
                    Vector3 force = new Vector3(xforce, val, 0);
                    targetObj.GetComponent<ConstantForce>().force = force;
                });

                // Bound to the gem, so skipping the panel's tweens does not stop this cleanup
                // after 4 s.
                LeanTween.delayedCall(targetObj, 4f, () =>
                {
                    GameObject.Destroy(targetObj);
                });
            }

            /// <summary>
            /// Spawns repetition gems per round and adds each requested gap to the total, not the
            /// real wait. A 22 s duration (tier 1) gives about 221 rounds and roughly 440 gems,
            /// subject to float rounding.
            /// </summary>
            private IEnumerator PoppingOutGems(int gemVariation, float durationSeconds = 3f, int repetition = 2, float spawnGapDurationSeconds = 0.1f)
            {
                float tempDuration = 0.0f;

                // The <= test still runs one round at duration 0.
                while (tempDuration <= durationSeconds)
                {
                    for (int i = 0; i < repetition; ++i)
                    {
                        GameObject gemPrefab = prefabGemObject[UnityEngine.Random.Range(0, gemVariation)];
                        GameObject gemObject = UnityEngine.Object.Instantiate(gemPrefab, spawnPoint.transform.position, Quaternion.identity);
                        gemObject.transform.SetParent(spawnPoint.transform);
                        this.BurstObject(gemObject);
                    }
                    yield return new WaitForSeconds(spawnGapDurationSeconds);

                    tempDuration += spawnGapDurationSeconds;
                }
            }
        }

        public GameObject jackpotAnimationPanel;
        public GameObject crown;
        public GameObject jackpotWinTxt;
        public GameObject jackpotTitle;
        public GameObject jackpotAmountTxt;
        public GameObject closeButtonObject;

        public GameObject jackpotFadeBG;

        public AudioClip coinLoopSfx;
        public AudioClip jackpotEndCountSfx;
        public AudioClip jackpotExitSfx;

        /// <summary>
        /// Invoked on each reset and kept afterwards.
        /// </summary>
        Action callBackOnExit;

        /// <summary>
        /// Lets the close button show the final amount without the tween.
        /// </summary>
        long finalJackpotWinAmount = 0;

        /// <summary>
        /// Count-up tween id; set only when the title tween completes, so before that it holds an
        /// earlier id or 0.
        /// </summary>
        private int jackpotWinAmountTween;

        /// <summary>
        /// Copy of the per-win callback for the close-button path.
        /// </summary>
        Action onFinishAnimateAction;

        protected GameAudioManager audioManager;

        private SpinManager spinManager;

        /// <summary>
        /// Serialized, but Awake replaces it with the FindObjectOfType result.
        /// </summary>
        [SerializeField]
        private SlotRoom1400Safari safariSlot;

        private void Awake()
        {
            audioManager = GameObject.FindObjectOfType<GameAudioManager>();
            spinManager = GameObject.FindObjectOfType<SpinManager>();

            // Must be found before the reset below, which writes safariSlot.inJackpotMode.
            safariSlot = FindObjectOfType<SlotRoom1400Safari>();
            ExitJackpotWinAnimation();
            closeButtonObject.SetActive(false);
            LanguageManager.Register(this);
        }

        private void OnEnable()
        {
            // Paired with OnDisable so the handler is attached once while enabled.
            closeButtonObject.GetComponent<tk2dUIItem>().OnClick += SpeedUpJackpotWinAnimation;
        }

        private void OnDisable()
        {
            closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= SpeedUpJackpotWinAnimation;
        }

        private void SpeedUpJackpotWinAnimation()
        {
            Debug.Log("Button clicked!!!!!!!!! ");

            if (audioManager != null && audioManager.clip.popUpBtnClick != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
            }

            // Cancelling first keeps the update callback from replacing the final amount below.
            LeanTween.cancel(jackpotWinAmountTween);
            closeButtonObject.SetActive(false);
            jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = finalJackpotWinAmount.ToString("###,###,###,##0");

            //EXIT JACKPOT ANIMATION
            audioManager.StopAudioSourceSFX();
            // Removes the 5 s button reveal and the 6 s auto fade-out that target this object, so
            // the panel fades out only once, through DoHideJackpot.
            LeanTween.cancel(gameObject);
            LeanTween.delayedCall(gameObject, 1.5f, DoHideJackpot);
        }

        void DoHideJackpot()
        {
            audioManager.PlaySfx(jackpotExitSfx, null, false);
            FadeOutJackpot(onFinishAnimateAction);
        }

        /// <summary>
        /// Unlike the headline tweens, the jackpot BGM starts immediately. For tier 3 the title
        /// settles at 1.5 s and the count runs 15 s, ending near 16.5 s. The fade-out follows 6 s
        /// later, and gems spawn for 12 s.
        /// </summary>
        void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
        {
            onFinishAnimateAction = onFinishedAction;
            finalJackpotWinAmount = totalBonusAmount;
            float displayJackpotAnimationTime = DisplayTime(jackpotType);
            SwitchJackpotSpriteAsset(jackpotType);

            audioManager.PlayJackpotWinAnimationBGM();
            LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);
            LeanTween.scale(crown, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutBounce);
            LeanTween.scale(jackpotWinTxt, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutBounce)
                .setOnComplete(() =>
                {
                    LeanTween.scale(jackpotTitle, new Vector3(1, 1, 1), 1f).setEase(LeanTweenType.easeOutElastic)
                        .setOnComplete(() =>
                        {
                            // The coin loop goes through the manager's multi source.
                            audioManager.PlayMultiSfx(coinLoopSfx, audioManager.asMultiSource, false);
                            jackpotAmountTxt.SetActive(true);
                            // A 0-to-1 factor scales the long total in double: 0.5 × 2,000,000
                            // shows "1,000,000".
                            jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0.0f, 1.0f, displayJackpotAnimationTime).setOnUpdate((float modifier) =>
                            {
                                jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = ((double)modifier * totalBonusAmount).ToString("###,###,###,##0");
                            }).setOnComplete(() =>
                            {
                                audioManager.StopAudioSourceSFX();
                                Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");

                                LeanTween.delayedCall(this.gameObject, 6.0f, () =>
                                {
                                    SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                                    FadeOutJackpot(onFinishedAction);
                                });
                            }).id;
                        });
                });

            // Tied to this object so the close button can cancel it.
            LeanTween.delayedCall(gameObject, 5.0f, ShowJackpotWinButton);

            //Burst Sprite
            burstSprite.StartBursting(this, 2, displayJackpotAnimationTime - 3.0f);
        }

        private void ShowTotalAmount(float value)
        {
            jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
        }

        private void PlayCoinLoopSfx()
        {
            audioManager.PlaySfx(coinLoopSfx, null, false);
        }

        /// <summary>
        /// Seconds of count-up per tier: 0→35, 1→25, 2→20, 3→15, other values→10.
        /// </summary>
        float DisplayTime(int jackpotType)
        {
            float tempElapsedTime = 10f;

            if (jackpotType == 0)
            {
                tempElapsedTime = 35f;
            }
            else if (jackpotType == 1)
            {
                tempElapsedTime = 25f;
            }
            else if (jackpotType == 2)
            {
                tempElapsedTime = 20f;
            }
            else if (jackpotType == 3)
            {
                tempElapsedTime = 15f;
            }
            else
            {
                tempElapsedTime = 10f;
            }

            Debug.Log("Jackpot type: " + jackpotType);
            return tempElapsedTime;
        }

        /// <summary>
        /// The panel is activated before the tweens that animate its children.
        /// </summary>
        public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
        {
            jackpotAnimationPanel.SetActive(true);

            Handheld.Vibrate();

            SM_TopUIBarManager.Instance.HideAllPopUp();

            AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
        }

        private void FadeOutJackpot(Action onFinishedAction = null)
        {
            LeanTween.alpha(jackpotFadeBG, 0.0f, 0.5f);
            // The callback runs only after the event, the optional BGM change and the reset.
            LeanTween.moveY(jackpotAnimationPanel, 3.0f, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
            {
                SlotMachineEvent.DoJackpotEvent(false);

                Debug.Log("<color=red>Fade out Jackpot Win Animation</color>");

                if (AudioManager.IsAvailable)
                {
                    audioManager.StopAudioSourceBGM();
                    audioManager.EnterDefault();
                    Debug.Log("<color=red>Play Back Normal BGM</color>");
                }

                ExitJackpotWinAnimation();
                if (onFinishedAction != null)
                {
                    onFinishedAction();
                }
            });
        }

        public void SetCallBackOnExit(Action callBackAction)
        {
            callBackOnExit = callBackAction;
        }

        /// <summary>
        /// Clears the slot's jackpot flag on every reset, including the first from Awake. It also
        /// puts the panel back at local (0, 0, -3) and the headline objects at zero scale for the
        /// next AnimateWIn.
        /// </summary>
        private void ExitJackpotWinAnimation()
        {
            safariSlot.inJackpotMode = false;
            jackpotAnimationPanel.SetActive(false);
            jackpotAmountTxt.SetActive(false);
            jackpotAnimationPanel.transform.localPosition = new Vector3(0.0f, 0.0f, -3.0f);
            LeanTween.alpha(jackpotFadeBG, 0.0f, 0.1f);
            jackpotWinTxt.transform.localScale = new Vector3(0, 0, 0);
            crown.transform.localScale = new Vector3(0, 0, 0);
            jackpotTitle.transform.localScale = new Vector3(0, 0, 0);
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            if (callBackOnExit != null)
            {
                callBackOnExit();
            }
            closeButtonObject.SetActive(false);
        }

        private void ShowJackpotWinButton()
        {
            closeButtonObject.SetActive(true);
        }

        /// <summary>
        /// Any locale other than CN uses the default button sprite.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            if (data.localeCode == LocaleCode.CN)
            {
                closeButtonObject.GetComponent<tk2dSprite>().SetSprite("continue_CN");
                return;
            }
            closeButtonObject.GetComponent<tk2dSprite>().SetSprite("continue");
            return;
        }

        /// <summary>
        /// For tiers outside 0 to 3 the title sprite is left unchanged. Non-EN locales all receive
        /// the CN sprites.
        /// </summary>
        void SwitchJackpotSpriteAsset(int jackpotType)
        {
            string EnglishJackpotWinSpriteName = null, CJKJackpotWinSpriteName = null;

            switch (jackpotType)
            {
                case 0:
                    EnglishJackpotWinSpriteName = "Grand";
                    CJKJackpotWinSpriteName = "GrandCN";
                    break;

                case 1:
                    EnglishJackpotWinSpriteName = "Major";
                    CJKJackpotWinSpriteName = "MajorCN";
                    break;

                case 2:
                    EnglishJackpotWinSpriteName = "Minor";
                    CJKJackpotWinSpriteName = "MinorCN";
                    break;

                case 3:
                    EnglishJackpotWinSpriteName = "Mini";
                    CJKJackpotWinSpriteName = "MiniCN";
                    break;
            }

            Debug.Log("languageType: " + LanguageManager.Locale);
            if (LanguageManager.Locale == LocaleCode.EN)
            {
                jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwin");
                if (EnglishJackpotWinSpriteName != null)
                {
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite(EnglishJackpotWinSpriteName);
                }
            }
            else
            {
                jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwinCN");
                if (CJKJackpotWinSpriteName != null)
                {
                    jackpotTitle.GetComponent<tk2dSprite>().SetSprite(CJKJackpotWinSpriteName);
                }
            }
        }
    }
}
