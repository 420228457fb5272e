/*
 * Shows a jackpot win popup that counts the won amount up from zero and then dismisses itself.
 * ActivateJackpotAnimation is the entry point and runs a timeline of LeanTween delayed calls on
 * this object: fade in the background, then coins and music, then the count-up, then the collect
 * button. The run ends in one of two ways: the count finishes and a 6 second hold follows, or the
 * player clicks collect, which cancels the count and jumps to the final amount. Both ways end in
 * FadeOutJackpot and then ExitJackpotWinAnimation. The tween id, final amount and finish callback
 * are kept in fields so the click path can reach them.
 */
using System;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class Room4200JackpotWinAnimation : MonoBehaviour, ILanguageManager, IJackpotWinAnimation
    {
        /// <summary>
        /// Length in seconds of the count-up tween, returned by DisplayTime for every jackpot type.
        /// At 35 the count runs from 2 s to 37 s after activation.
        /// </summary>
        public float displayCoinLoopTime = 35;

        [SerializeField] public GameObject jackpotWinTxt;

        public GameObject jackpotTitle;
        public GameObject jackpotAmountTxt;
        public GameObject closeButtonObject;
        public GameObject jackpotFadeBG;
        public ParticleSystem backCoinParticle;
        public ParticleSystem frontCoinParticle;
        public AudioClip coinLoopSfx;
        public AudioClip jackpotEndCountSfx;
        public AudioClip jackpotExitSfx;

        /// <summary>
        /// Set by SetCallBackOnExit and invoked from every ExitJackpotWinAnimation call, including
        /// the one made from Awake.
        /// </summary>
        private Action callBackOnExit;
        private long finalJackpotWinAmount;
        /// <summary>
        /// LeanTween id of the count-up tween, kept so SpeedUpJackpotWinAnimation can cancel it. It
        /// is assigned only when the 2 second delayed call runs.
        /// </summary>
        private int jackpotWinAmountTween;
        /// <summary>
        /// Holds the finish action so the click path, through DoHideJackpot, can pass it to
        /// FadeOutJackpot. The normal completion path uses its captured copy instead.
        /// </summary>
        private Action onFinishAnimateAction;

        protected GameAudioManager audioManager;
        protected LocaleCode currentLanguage;
        private SpinManager spinManager;

        void Awake()
        {
            audioManager = FindObjectOfType<GameAudioManager>();
            spinManager = FindObjectOfType<SpinManager>();
            // Hides the popup at startup by deactivating the object, which also triggers
            // OnDisable.
            ExitJackpotWinAnimation();
            closeButtonObject.SetActive(false);
            LanguageManager.Register(this);
        }

        void OnEnable()
        {
            // Handlers are added here and removed in OnDisable, so each activation cycle adds
            // exactly one subscription per event rather than stacking duplicates.
            closeButtonObject.GetComponent<tk2dUIItem>().OnClick += SpeedUpJackpotWinAnimation;
            closeButtonObject.GetComponent<tk2dUIItem>().OnDown += OnCloseButtonDown;
            closeButtonObject.GetComponent<tk2dUIItem>().OnUp += OnCloseButtonUp;
        }

        void OnDisable()
        {
            closeButtonObject.GetComponent<tk2dUIItem>().OnClick -= SpeedUpJackpotWinAnimation;
            closeButtonObject.GetComponent<tk2dUIItem>().OnDown -= OnCloseButtonDown;
            closeButtonObject.GetComponent<tk2dUIItem>().OnUp -= OnCloseButtonUp;
        }

        private void OnCloseButtonDown()
        {
            CloseButtonDown(true);
        }

        private void OnCloseButtonUp()
        {
            CloseButtonDown(false);
        }

        /// <summary>
        /// Swaps the collect button between its pressed and released sprites. Only EN and CN have
        /// sprite pairs, so in any other locale the sprite is left unchanged.
        /// </summary>
        public void CloseButtonDown(bool pressDown)
        {
            if (currentLanguage == LocaleCode.EN)
            {
                if (pressDown)
                {
                    closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_down");
                }
                else
                {
                    closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect");
                }
            }
            else if (currentLanguage == LocaleCode.CN)
            {
                if (pressDown)
                {
                    closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN_down");
                }
                else
                {
                    closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN");
                }
            }
        }

        // user click on screen once during jackpot win animation, just do fast forward
        private void SpeedUpJackpotWinAnimation()
        {
            Debug.Log("Button clicked!!!!!!!!! ");
            if (audioManager != null && audioManager.clip.popUpBtnClick != null)
            {
                audioManager.UIButtonSfx(audioManager.clip.popUpBtnClick);
            }

            // Cancelling the count tween keeps its onComplete from running, so the popup is not
            // faded out a second time after the normal 6 second hold.
            LeanTween.cancel(jackpotWinAmountTween);
            closeButtonObject.SetActive(false);
            // With this format 1234567 shows as "1,234,567", and 0 shows as "0" because of the
            // trailing 0.
            jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = finalJackpotWinAmount.ToString("###,###,###,##0");
            audioManager.StopAudioSourceSFX();
            StopBurstParticle();
            // Keeps the final amount on screen for 1.5 seconds before hiding.
            LeanTween.delayedCall(gameObject, 1.5f, DoHideJackpot);
        }

        private void DoHideJackpot()
        {
            if (jackpotExitSfx != null)
            {
                audioManager.PlaySfx(jackpotExitSfx);
            }

            // Refreshes the total win display before the fade, matching the normal completion
            // path.
            SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
            FadeOutJackpot(onFinishAnimateAction);
        }

        /// <summary>
        /// Timeline from the moment this is called: at 0 s the background fades to 0.5 alpha over
        /// 0.5 s, at 1 s the music and particles start, at 2 s the looping coin sound and the count
        /// begin, and at 6 s the collect button appears. With the default of 35 s the count ends at
        /// 37 s and the fade starts at 43 s.
        /// </summary>
        private void AnimateWIn(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
        {
            onFinishAnimateAction = onFinishedAction;
            finalJackpotWinAmount = totalBonusAmount;
            float displayJackpotAnimationTime = DisplayTime(jackpotType);
            SwitchJackpotSpriteAsset(jackpotType);
            LeanTween.alpha(jackpotFadeBG, 0.5f, 0.5f);
            LeanTween.delayedCall(gameObject, 1.0f, () =>
            {
                audioManager.PlayJackpotWinAnimationBGM();
                backCoinParticle.Play();
                frontCoinParticle.Play();
            });

            LeanTween.delayedCall(gameObject, 2.0f, () =>
            {
                audioManager.PlaySfx(audioManager.clip.coinSfx, null, true);
                jackpotAmountTxt.SetActive(true);
                // The tween drives a modifier from 0 to 1, and the text shows modifier times the
                // total. For 2,000,000 the halfway point shows "1,000,000". The cast to double
                // keeps the product of a float and a long from losing the long's precision.
                jackpotWinAmountTween = (LeanTween.value(jackpotAmountTxt, 0, 1, displayJackpotAnimationTime)
                    )
                    .setOnUpdate((float modifier) =>
                    {
                        jackpotAmountTxt.GetComponent<tk2dTextMesh>().text =
                            ((double)modifier * totalBonusAmount).ToString("###,###,###,##0");
                    }).setOnComplete(() =>
                    {
                        StopBurstParticle();
                        audioManager.StopAudioSourceSFX();
                        // Hides the collect button once counting is done, so it cannot trigger a
                        // second exit during the 6 second hold.
                        closeButtonObject.SetActive(false);
                        Debug.Log("<color=red>Jackpot Win Animation Room 1200</color>");
                        LeanTween.delayedCall(gameObject, 6f, () =>
                        {
                            SM_PlayControllerManager.Instance.UpdateTotalWinTxt(spinManager.slotdata.totalWin);
                            FadeOutJackpot(onFinishedAction);
                        });
                    }).id;
            });
            // Scheduled on its own timer rather than from the count, so with the default timing
            // the button appears 4 seconds into the count.
            LeanTween.delayedCall(gameObject, 6f, ShowJackpotWinButton);
        }

        private void StopBurstParticle()
        {
            backCoinParticle.Stop();
            frontCoinParticle.Stop();
        }

        private void ShowTotalAmount(float value)
        {
            jackpotAmountTxt.GetComponent<tk2dTextMesh>().text = value.ToString("###,###,###,##0");
        }


        private void PlayCoinLoopSfx()
        {
            audioManager.PlaySfx(coinLoopSfx);
        }

        private float DisplayTime(int jackpotType)
        {
            // Ignores jackpotType, so every jackpot tier counts for the same length of time.
            return (displayCoinLoopTime + 0f);
        }

        public void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, Action onFinishedAction = null)
        {
            // Activating first runs OnEnable, which hooks up the button handlers. Stopping the
            // particles clears any emission left from a previous run before the new timeline
            // starts.
            gameObject.SetActive(true);
            StopBurstParticle();
            Handheld.Vibrate();
            SM_TopUIBarManager.Instance.HideAllPopUp();
            AnimateWIn(jackpotType, totalBonusAmount, onFinishedAction);
        }

        private void FadeOutJackpot(Action onFinishedAction = null)
        {
            // Over 0.5 s the background fades to 0 and the popup slides to y = -3 with an
            // ease-in-back curve. The cleanup waits for the slide to complete.
            LeanTween.alpha(jackpotFadeBG, 0f, .5f);
            LeanTween.moveY(gameObject, -3, .5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
            {
                SlotMachineEvent.DoJackpotEvent(false);
                Debug.Log("<color=red>Fade out Jackpot Win Animation</color>");

                //change BGM if it's in slot game scene
                if (AudioManager.IsAvailable)
                {
                    audioManager.StopAudioSourceBGM();
                    audioManager.EnterDefault();
                    Debug.Log("<color=red>Play Back Normal BGM</color>");
                }

                // The popup is reset before the caller's callback runs, so the callback sees it
                // hidden and its position restored.
                ExitJackpotWinAnimation();
                if (onFinishedAction != null)
                {
                    onFinishedAction.Invoke();
                }
            });
        }

        public void SetCallBackOnExit(Action callBackAction)
        {
            callBackOnExit = callBackAction;
        }

        /// <summary>
        /// Undoes everything the run changed. It deactivates the object, hides the amount text, and
        /// puts the local position back to (0, 0, -3) to reverse the slide. It also clears the
        /// background alpha and re-enables the settings and help buttons.
        /// </summary>
        private void ExitJackpotWinAnimation()
        {
            gameObject.SetActive(false);
            jackpotAmountTxt.SetActive(false);
            gameObject.transform.localPosition = new Vector3(0, 0, -3);
            LeanTween.alpha(jackpotFadeBG, 0f, .1f);
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            if (callBackOnExit != null)
            {
                callBackOnExit.Invoke();
            }

            closeButtonObject.SetActive(false);
        }

        private void ShowJackpotWinButton()
        {
            closeButtonObject.SetActive(true);
        }

        public void ChangeLanguage(LanguageData data)
        {
            // Stores the locale for CloseButtonDown. Any locale other than CN gets the English
            // button sprite here.
            currentLanguage = data.localeCode;
            //for close button
            if (data.localeCode == LocaleCode.CN)
            {
                closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect_CN");
            }
            else
            {
                closeButtonObject.GetComponent<tk2dSprite>().SetSprite("collect");
            }
        }

        private void SwitchJackpotSpriteAsset(int jackpotType)
        {
            // Reads LanguageManager.Locale rather than currentLanguage. EN selects the English
            // sprites, and every other locale selects the CN sprites.
            Debug.Log("languageType: " + LanguageManager.Locale);
            if (LanguageManager.Locale == LocaleCode.EN)
            {
                jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwin");
                // Types 0 to 3 map to Grand, Major, Minor and Mini. Any other value keeps whatever
                // title sprite was last set.
                switch (jackpotType)
                {
                    default:
                        return;
                    case 0:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Grand");
                        return;
                    case 1:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Major");
                        return;
                    case 2:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Minor");
                        return;
                    case 3:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("Mini");
                        return;
                }
            }
            else
            {
                jackpotWinTxt.GetComponent<tk2dSprite>().SetSprite("JPwinCN");
                switch (jackpotType)
                {
                    default:
                        return;
                    case 0:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("GrandCN");
                        return;
                    case 1:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MajorCN");
                        return;
                    case 2:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MinorCN");
                        return;
                    case 3:
                        jackpotTitle.GetComponent<tk2dSprite>().SetSprite("MiniCN");
                        return;
                }
            }
        }
    }
}
