/*
 * Plays the jackpot celebration. ActivateJackpotAnimation opens the panel and runs AnimateWIn, a
 * chain of LeanTween steps: background dim, crown and banner pop-in, title, then a count-up of the
 * amount. A nested BurstSprite sprays gems at the same time. The run ends six seconds after the
 * count-up, or earlier through the close button, which jumps to the final amount. Both routes
 * refresh the total-win text and call FadeOutJackpot, which slides the panel away, restores BGM,
 * resets every element and then invokes the finish callback.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using System;

namespace ValbeTia.SlotMachine.Component
{
    public class JackpotWinAnimationRoom1300 : MonoBehaviour, ILanguageManager
    {
        [SerializeField]
        BurstSprite burstSprite;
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
        /// Set by SetCallBackOnExit and fired on every reset in ExitJackpotWinAnimation, including
        /// the one from Awake.
        /// </summary>
        System.Action callBackOnExit;
        long finalJackpotWinAmount;
        /// <summary>
        /// LeanTween id of the count-up; that tween targets jackpotAmountTxt, so cancelling by
        /// gameObject alone would not stop it.
        /// </summary>
        int jackpotWinAmountTween;

        /// <summary>
        /// Saved so the skip route through DoHideJackpot hands FadeOutJackpot the same callback as
        /// the natural end.
        /// </summary>
        System.Action onFinishAnimateAction;

        protected GameAudioManager audioManager;
        SpinManager spinManager;

        private void Awake()
        {
            audioManager = FindObjectOfType<GameAudioManager>();
            spinManager = FindObjectOfType<SpinManager>();
            // Resetting at startup hides the panel and shrinks crown, banner and title to zero
            // scale, which the pop-in tweens later grow from.
            ExitJackpotWinAnimation();
            closeButtonObject.SetActive(false);
            LanguageManager.Register(this);
        }

        private void OnEnable()
        {
            closeButtonObject.GetComponent<tk2dUIItem>().OnClick += SpeedUpJackpotWinAnimation;
        }

        private void OnDisable()
        {
            closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= SpeedUpJackpotWinAnimation;
        }

        /// <summary>
        /// Skip route: stops the count-up and every tween or delayed call on this GameObject, shows
        /// the exact final amount, silences the coin sound and hides the panel 1.5 seconds later.
        /// The button is hidden first so it cannot be pressed twice.
        /// </summary>
        void SpeedUpJackpotWinAnimation()
        {
            Debug.Log("Button clicked!!!!!!!!! ");
            if (audioManager != null)
            {
                if (audioManager.clip.popUpBtnClick != null)
                    audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
            }

            // Stopping the count-up keeps its completion handler from queuing the natural
            // fade-out; if that handler already ran, the next line cancels the six-second call it
            // queued on gameObject.
            LeanTween.cancel(jackpotWinAmountTween);
            LeanTween.cancel(gameObject);
            closeButtonObject.SetActive(false);
            jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = finalJackpotWinAmount.ToString("###,###,###,##0");
            audioManager.StopAudioSourceSFX();
            // Queued after the cancel above, so this call, which also targets gameObject,
            // survives.
            LeanTween.delayedCall(gameObject, 1.5f, DoHideJackpot);
        }

        private void DoHideJackpot()
        {
            SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
            audioManager.PlaySfx(jackpotExitSfx);
            FadeOutJackpot(onFinishAnimateAction);
        }

        /// <summary>
        /// Timeline: dim and pop-in over 0 to 0.5 s, title until 1.5 s, count-up for DisplayTime
        /// seconds, then a six-second hold. For Grand, about 1.5 + 35 + 6 = 42.5 s unless skipped.
        /// </summary>
        void AnimateWIn(int jackpotType, long totalBonusAmount, System.Action onFinishedAction = null)
        {
            onFinishAnimateAction = onFinishedAction;
            finalJackpotWinAmount = totalBonusAmount;

            float displayJackpotAnimationTime = DisplayTime(jackpotType);

            SwitchJackpotSpriteAsset(jackpotType);

            LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);

            LeanTween.scale(crown, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutBounce);
            LeanTween.scale(jackpotWinTxt, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutBounce).setOnComplete(() =>
            {
                //show Jackpot Name text
                LeanTween.scale(jackpotTitle, new Vector3(1f, 1f, 1f), 1.0f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                {
                    audioManager.PlayJackpotWinAnimationBGM();
                    audioManager.PlaySfx(audioManager.clip.coinSfx, null, true);

                    //show Jackpot amount text
                    jackpotAmountTxt.SetActive(true);

                    // modifier runs 0 to 1 over the display time and scales the amount in double
                    // precision, e.g. 0.25 of 2,000,000 shows 500,000.
                    jackpotWinAmountTween = LeanTween.value(jackpotAmountTxt, 0f, 1f, displayJackpotAnimationTime).setOnUpdate((float modifier) => {
                        
                        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = (modifier * (double)totalBonusAmount).ToString("###,###,###,##0");
                    }).setOnComplete(() =>
                    {
                        audioManager.StopAudioSourceSFX();

                        Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");

                        // Holds the final amount six seconds before refreshing the total win and
                        // fading out.
                        LeanTween.delayedCall(gameObject, 6f, () => {
                            SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                            FadeOutJackpot(onFinishedAction);
                        }); //display last 6  seconds on jackpot win
                    }).id;
                });
            });

            // By five seconds the count-up, begun near 1.5 s, is normally running and its id
            // stored for a skip.
            LeanTween.delayedCall(gameObject, 5, ShowJackpotWinButton);

            // Gems use the first 2 prefabs and stop 3 seconds before the count-up ends, e.g. after
            // 32 s for Grand.
            burstSprite.StartBursting(this, 2, displayJackpotAnimationTime - 3f);
        }

        void ShowTotalAmount(float value)
        {
            jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
        }

        void PlayCoinLoopSfx()
        {
            audioManager.PlaySfx(coinLoopSfx);
        }

        /// <summary>
        /// Count-up seconds per JackpotAnimationType: Grand 35, Major 25, Minor 20, Mini 15, any
        /// other value 10.
        /// </summary>
        float DisplayTime(int jackpotType)
        {
            float displayTimer = 10f;

            if (jackpotType == (int)ValbeTia.SlotMachine.Component.JackpotAnimationType.Grand)
                displayTimer = 35f;
            else if (jackpotType == (int)ValbeTia.SlotMachine.Component.JackpotAnimationType.Major)
                displayTimer = 25f;
            else if (jackpotType == (int)ValbeTia.SlotMachine.Component.JackpotAnimationType.Minor)
                displayTimer = 20f;
            else if (jackpotType == (int)ValbeTia.SlotMachine.Component.JackpotAnimationType.Mini)
                displayTimer = 15f;
            else
                displayTimer = 10f;

            Debug.Log("Jackpot type: " + jackpotType);
            return displayTimer;
        }

        public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, System.Action onFinishedAction =null)
        {
            jackpotAnimationPanel.SetActive(true);

            Handheld.Vibrate();

            SM_TopUIBarManager.Instance.HideAllPopUp();

            AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
        }

        /// <summary>
        /// Undims and slides the panel to y 3 with ease-in-back over 0.5 s. Only when the slide
        /// completes are the event cleared, BGM restored, elements reset and the callback run.
        /// </summary>
        void FadeOutJackpot(System.Action onFinishedAction = null)
        {
            LeanTween.alpha(jackpotFadeBG, 0f, 0.5f);
            LeanTween.moveY(jackpotAnimationPanel, 3f, 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
            {
                SlotMachineEvent.DoJackpotEvent(false);
                Debug.Log("<color=red>Fade out Jackpot Win Animation</color>");
                if (AudioManager.IsAvailable)
                {
                    audioManager.StopAudioSourceBGM();
                    audioManager.EnterDefault();
                    Debug.Log("<color=red>Play Back Normal BGM</color>");
                }

                // Reset comes first, so callBackOnExit fires before onFinishedAction.
                ExitJackpotWinAnimation();
                onFinishedAction?.Invoke();
            });
        }

        public void SetCallBackOnExit(System.Action callBackAction)
        {
            callBackOnExit = callBackAction;
        }

        void ExitJackpotWinAnimation()
        {
            jackpotAnimationPanel.SetActive(false);
            jackpotAmountTxt.SetActive(false);
            // Undoes the upward slide from FadeOutJackpot so the next run appears in place.
            jackpotAnimationPanel.transform.localPosition = new Vector3(0f, 0f, -3f);

            LeanTween.alpha(jackpotFadeBG, 0f, 0.1f);

            jackpotWinTxt.transform.localScale = new Vector3(0f, 0f, 0f);
            crown.transform.localScale = new Vector3(0f, 0f, 0f);
            jackpotTitle.transform.localScale = new Vector3(0f, 0f, 0f);
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

            if (callBackOnExit != null)
                callBackOnExit();

            closeButtonObject.SetActive(false);
        }

        void ShowJackpotWinButton()
        {
            closeButtonObject.SetActive(true);
        }

        public void ChangeLanguage(LanguageData data)
        {
            if(data.localeCode == LocaleCode.CN)
            {
                closeButtonObject.GetComponent<tk2dSprite>().SetSprite("continue_CN");
            }
            else
            {
                closeButtonObject.GetComponent<tk2dSprite>().SetSprite("continue");
            }
        }

        /// <summary>
        /// Type codes 0 to 3 pick the title; any other code leaves the title sprite from the
        /// previous run.
        /// </summary>
        void SwitchJackpotSpriteAsset(int jackpotType)
        {
            Debug.Log("languageType: " + LanguageManager.Locale);
            // Only EN uses unsuffixed sprites; every other locale gets the CN set.
            if(LanguageManager.Locale == LocaleCode.EN)
            {
                jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwin");
                switch (jackpotType)
                {
                    default:
                        break;
                    case 0://Grand
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Grand");
                        break;
                    case 1://Major
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Major");
                        break;
                    case 2://Minor
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Minor");
                        break;
                    case 3://Mini
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Mini");
                        break;
                }
            }
            else
            {
                jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwinCN");
                switch (jackpotType)
                {
                    default:
                        break;
                    case 0://Grand
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("GrandCN");
                        break;
                    case 1://Major
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MajorCN");
                        break;
                    case 2://Minor
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MinorCN");
                        break;
                    case 3://Mini
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MiniCN");
                        break;
                }
            }
        }

        /// <summary>
        /// Spawns gem prefabs at spawnPoint in waves, pushes each with a ConstantForce that turns
        /// from up to down, and destroys it.
        /// </summary>
        [Serializable]
        public class BurstSprite
        {
            [SerializeField]
            float forcePower = 10.0f;
            
            [SerializeField]
            GameObject[] prefabGemObject;

            [SerializeField]
            GameObject spawnPoint;

            public void StartBursting(MonoBehaviour mono, int gemVariation, float duration)
            {
                mono.StartCoroutine(PoppingOutGems(gemVariation, duration));
            }

            void BurstObject(GameObject targetObj)
            {
                // Horizontal push stays fixed per gem: -0.1 to 0.1 times forcePower, so -1 to 1
                // with the default 10.
                float xforce = UnityEngine.Random.Range(-0.1f, 0.1f) * forcePower;
                float yForcePower = UnityEngine.Random.Range(1.5f, 3.5f);

                // Vertical force tweens from +y to -y over two seconds, e.g. 2.5 to -2.5, so the
                // gem rises then falls; prefabs need a ConstantForce component.
                LeanTween.value(targetObj, yForcePower, -yForcePower, 2f).setOnUpdate((float val) => {
                    Vector3 force = new Vector3(xforce, val, 0.0f);

                    targetObj.GetComponent<ConstantForce>().force = force;
                });

                LeanTween.delayedCall(targetObj, 4, () => {
                    Destroy(targetObj);
                });
            }

            /// <summary>
            /// Each wave spawns repetition gems, then waits; the loop runs while elapsed time is at
            /// most the duration, so 32 s with 0.1 s gaps gives about 321 waves and 642 gems.
            /// </summary>
            IEnumerator PoppingOutGems(int gemVariation, float durationSeconds = 3f, int repetition = 2, float spawnGapDurationSeconds = 0.1f)
            {
                float tempDuration = 0f;
                while (tempDuration <= durationSeconds)
                {
                    //Create multiple object
                    for(int i = 0; i < repetition; ++i)
                    {
                        // Integer Random.Range excludes the upper bound, so gemVariation 2 picks
                        // index 0 or 1; it must not exceed prefabGemObject.Length.
                        var gemObject = Instantiate(prefabGemObject[UnityEngine.Random.Range(0, gemVariation)], spawnPoint.transform.position, Quaternion.identity);

                        gemObject.transform.SetParent(spawnPoint.transform);

                        BurstObject(gemObject);
                    }
                    yield return new WaitForSeconds(spawnGapDurationSeconds);
                    tempDuration += spawnGapDurationSeconds;
                }
            }
        }
    }
}
