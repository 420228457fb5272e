/*
 * Drives a lobby banner for the active slot game mode: a DragonBones animation that opens and
 * closes on a button press, plus a countdown of the mode's remaining time. DetectAndInitGameMode
 * uses AdaptiveGameManager's 1-based CurrentGameMode to pick matching entries in cgGameMode and
 * modes, shows that canvas group, hooks the button and the animation-complete event, and starts
 * the countdown coroutine. The button, the complete-event handler and a delayed close coroutine
 * share the isClicked flag to track whether the banner is open. When the countdown reaches zero
 * the mode is cleared to -99 and every canvas group is hidden.
 */
using DragonBones;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BriveMex.Language;
using Shell.Stucture;
using Integrate;

namespace BriveMex.GameMode
{
    public class SlotGameGameModeController : MonoBehaviour, ILocaleUpdated
    {
        /// <summary>
        /// Indexed in step with modes: entry i belongs to game mode i + 1.
        /// </summary>
        [SerializeField]
        CanvasGroup[] cgGameMode;

        [SerializeField]
        private Text[] txtDayRemaining;

        [SerializeField]
        private Text[] txtHoursRemaining;

        [SerializeField]
        private Image[] imgDays;

        [SerializeField]
        private GameModeElement[] modes;

        [SerializeField]
        private float nextActionSecs = 5f;

        private UnityEngine.WaitForSeconds waitOneSec = new WaitForSeconds(1f);
        private Button currentBtn;
        private GameModeElement currentMode;
        private Coroutine coCallAction;
        private Coroutine coTimerCountDown;
        private long remainingTime;

        /// <summary>
        /// True means the banner is closed or closing; the first click flips it to false and opens.
        /// </summary>
        private bool isClicked = true;
        void Start()
        {
            // Starts with every mode banner hidden until DetectAndInitGameMode picks one.
            Reset();
            LocalizationManager.Instance.RegisterListener(this);
        }
        /// <summary>
        /// Unhooks the listeners added in DetectAndInitGameMode so a disabled object gets no clicks
        /// or animation events.
        /// </summary>
        private void OnDisable()
        {
            if (currentBtn != null)
            {
                currentBtn.onClick.RemoveListener(ButtonOnClick);
            }
            if(currentMode != null)
            {
                currentMode.GetDBObject().RemoveDBEventListener(EventObject.COMPLETE, AnimationHandler);
            }
        }

        public void DetectAndInitGameMode()
        {
            // -99 marks no active mode; any tournament data also keeps the banner off.
            if(AdaptiveGameManager.Instance.CurrentGameMode == -99 || AdaptiveGameManager.Instance.TournamentRawData != null)
            {
                return;
            }
            // Game modes are numbered from 1, so mode 1 maps to index 0.
            int index = AdaptiveGameManager.Instance.CurrentGameMode - 1;
            Debug.LogError(index);
            if (index >= 0 && cgGameMode[index] != null)
            {
                cgGameMode[index].EnableCanvasGroup(true);
                currentMode = modes[index];
                currentMode.InitMode();
                currentBtn = modes[index].GetButton();
                currentBtn.onClick.AddListener(ButtonOnClick);

                if (currentMode != null)
                {
                    currentMode.GetDBObject().AddDBEventListener(EventObject.COMPLETE, AnimationHandler);
                }

                // Stops an earlier countdown so a second call does not run two timers.
                if (coTimerCountDown != null)
                {
                    StopCoroutine(coTimerCountDown);
                    coTimerCountDown = null;
                }
                coTimerCountDown = StartCoroutine(RemainingTimeCountDownCoroutine());
            }
        }

        public void OnLocaleUpdated(LocaleDataAdapter _localeData)
        {
        }

        private IEnumerator RemainingTimeCountDownCoroutine()
        {
            // Counts down in whole seconds from the value read once here; later changes to the
            // manager's remaining time are not picked up.
            remainingTime = AdaptiveGameManager.Instance.CurrentGameModeRemainingTime;
            int day = 0;
            while (true)
            {
                // Example: 90061 seconds is 1 day 01:01:01, giving valueTime " 01:01:01" (with a
                // leading space) and valueDay "1".
                System.TimeSpan ts = System.TimeSpan.FromSeconds(remainingTime);
                string valueTime = string.Empty;
                valueTime += string.Format(" {0}:{1}:{2}", Mathf.Clamp(ts.Hours, 0, 24).ToString("00"), Mathf.Clamp(ts.Minutes, 0, 60).ToString("00"), Mathf.Clamp(ts.Seconds, 0, 60).ToString("00"));


                string valueDay = string.Empty;
                // Days are clamped to 0–30, so any longer span shows 30.
                valueDay = string.Format("{0}", Mathf.Clamp(ts.Days, 0, 30).ToString("0"));
                day = int.Parse(valueDay);


                for (int index =0;index < txtHoursRemaining.Length;index++)
                {
                    if(txtHoursRemaining[index] != null)
                    {
                        txtHoursRemaining[index].text = valueTime;
                    }
                }

                // Once fewer than one day remains, the day text and day images are hidden and stay
                // hidden, since nothing here turns them back on.
                if (day > 0)
                {
                    for (int index = 0; index < txtDayRemaining.Length; index++)
                    {
                        if (txtDayRemaining[index] != null)
                        {
                            txtDayRemaining[index].text = valueDay;
                        }
                    }
                }
                else
                {
                    for(int index =0; index < txtDayRemaining.Length; index++)
                    {
                        if(txtDayRemaining[index] != null)
                        {
                            txtDayRemaining[index].gameObject.SetActive(false);
                        }
                    }
                    for (int index = 0; index < imgDays.Length; index++)
                    {
                        if(imgDays[index] != null)
                        {
                            imgDays[index].gameObject.SetActive(false);
                        }
                    }
                }

                // The zero value is shown for a frame before the mode is cleared and the banners
                // hidden.
                if (remainingTime < 1)
                {
                    AdaptiveGameManager.Instance.CurrentGameMode = -99;
                    Reset();
                    yield break;
                }
                yield return waitOneSec;
                remainingTime--;
            }
        }

        /// <summary>
        /// Toggles open and closed. Closing cancels the pending automatic close so PlayClose is not
        /// run a second time later.
        /// </summary>
        private void ButtonOnClick()
        {
            isClicked = !isClicked;
            if (isClicked)
            {
                if(coCallAction != null)
                {
                    StopCoroutine(coCallAction);
                }
                currentMode.PlayClose();
            }
            else
            {
                currentMode.PlayOpen();
            }
          
        }

        private void Reset()
        {
            for(int index = 0;index < cgGameMode.Length;index++)
            {
                if (cgGameMode[index] != null)
                {
                    cgGameMode[index].EnableCanvasGroup(false);
                }
            }
        }

        /// <summary>
        /// Runs the action after nextActionSecs and marks the banner closed, so the next click
        /// opens it again.
        /// </summary>
        IEnumerator PlayNextAction(System.Action nexAction)
        {
            yield return new WaitForSeconds(nextActionSecs);

            nexAction();
            isClicked = true;
        }

        /// <summary>
        /// Chains the animations: when the open clip finishes, the open loop plays and a close is
        /// scheduled nextActionSecs later; when the close clip finishes, the close loop plays.
        /// </summary>
        void AnimationHandler(string eventName, EventObject _onTriggerEvent)
        {
            EventObject curEvent = _onTriggerEvent;
            if (eventName == EventObject.COMPLETE)
            {
                // Matches by clip name, so open and close must hold different names.
                if (curEvent.animationState.name == currentMode.open)
                {
                    currentMode.PlayOpenLoop();

                    if (coCallAction != null)
                    {
                        StopCoroutine(coCallAction);
                    }
                    coCallAction = StartCoroutine(PlayNextAction(currentMode.PlayClose));
                }
                else if (curEvent.animationState.name == currentMode.close)
                {
                    currentMode.PlayCloseLoop();
                }

            }
        }



        /// <summary>
        /// One mode's banner: its armature, button, the four clip names and the language-specific
        /// objects.
        /// </summary>
        [System.Serializable]
        public class GameModeElement
        {
            [SerializeField]
            private UnityArmatureComponent dbGameMode;

            [SerializeField]
            private Button btnMode;

            public string open;
            public string openLoop;
            public string close;
            public string closeLoop;

            [SerializeField]
            private GameObject[] objCN;

            [SerializeField]
            private GameObject[] objEN;

            public void PlayOpen()
            {
                // Play count 1 runs the clip once so a COMPLETE event follows; the loop clips use
                // -1 and repeat.
                dbGameMode.animation.Play(open, 1);
                CheckLanguage();
            }
            public void PlayOpenLoop()
            {
                dbGameMode.animation.Play(openLoop, -1);
                CheckLanguage();
            }
            public void PlayClose()
            {
                dbGameMode.animation.Play(close, 1);
                CheckLanguage();
            }
            public void PlayCloseLoop()
            {
                dbGameMode.animation.Play(closeLoop, -1);
                CheckLanguage();
            }

            /// <summary>
            /// A new banner starts in its closed, looping state.
            /// </summary>
            public void InitMode()
            {
                PlayCloseLoop();
            }

            public UnityArmatureComponent GetDBObject()
            {
                return dbGameMode;
            }

            public Button GetButton()
            {
                return btnMode;
            }

            /// <summary>
            /// Hides the objects of the language not in use: CN locale hides objEN, any other
            /// locale hides objCN. It never re-enables them, so after a locale change both sets may
            /// end up hidden.
            /// </summary>
            private void CheckLanguage()
            {
                if(LocalizationManager.Instance.CurrentLocale == LocaleType.CN)
                {
                    for (int index =0;index< objEN.Length;index++)
                    {
                        objEN[index].SetActive(false);
                    }
                    return;
                }
                for (int index = 0; index < objCN.Length; index++)
                {
                    objCN[index].SetActive(false);
                }
            }
        }
    }
}
