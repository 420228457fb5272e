/*
 * Drives a tournament result panel from a loading state to the result and then out. Setup wires
 * the confirm buttons and registers for locale updates, and ShowPanel activates the panel once,
 * shows loading text and starts a timeout. If ApplyData does not arrive first, the timeout reveals
 * the confirm buttons and fires OnTimeOut. ApplyData stops the timeout, fills the name, rank and
 * amount texts through TextHandler, and fires the win or lose event and any rank-specific event. A
 * confirm click disables the buttons, waits a set delay, then calls the callback given to
 * SetExitCallback.
 */
using System;
using System.Collections;
using Integrate;
using Shell.Stucture;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using BriveMex.Language;

namespace ValbeTia.SlotMachine.UnityUI.Tournament
{
    public class TournamentResultPanelController : MonoBehaviour, ILocaleUpdated
    {
        [SerializeField] private TextHandler textHandler;
        [SerializeField] private TriggerEvent triggerEvent;
        [SerializeField] private RawImage[] profileImage;
        [SerializeField] private RankProperties[] rankPropertieses;
        [SerializeField] private Button[] confirmButtons;
        /// <summary>
        /// Seconds between a confirm click and the call to onExitCallback in ExecuteExitPanel.
        /// </summary>
        [SerializeField] private float bostConfirmExitDuration;
        /// <summary>
        /// Seconds after ShowPanel before SetTimeOut runs, unless ApplyData stops the coroutine
        /// first.
        /// </summary>
        [SerializeField] private float postShowPanelTimeoutDuration = 15f;

        private Action onExitCallback;

        /// <summary>
        /// Makes ShowPanel act only once, so repeat calls neither re-fire OnShow nor start a second
        /// timeout.
        /// </summary>
        private bool showed;
        private Coroutine timeOutCoroutine;
        
        /// <summary>
        /// Call before the panel is used: until then confirm clicks do nothing and no locale
        /// reaches TextHandler, which keeps its serialized texts. Registration is skipped when the
        /// localization manager handler is null.
        /// </summary>
        public void Setup()
        {
            for (int i = 0; i < confirmButtons.Length; i++)
            {
                confirmButtons[i].onClick.AddListener(ConfirmButtonClicked);
            }

            if (AdaptiveGameManager.mLocalizationManagerHandler != null)
            {
                AdaptiveGameManager.mLocalizationManagerHandler.RegisterListener(this);
            }
        }

        public void SetExitCallback(Action callback)
        {
            onExitCallback = callback;
        }

        public void ShowPanel()
        {
            Debug.Log("TournamentResultPanelController -> ShowPanel");
            if (showed)
            {
                return;
            }

            // The object is activated before StartCoroutine, since Unity coroutines run only on an
            // active object.
            gameObject.SetActive(true);
            textHandler.SetLoadingText();

            triggerEvent.OnShow.Invoke();
            showed = true;

            // The handle is kept so ApplyData can cancel the timeout once a result arrives.
            timeOutCoroutine = StartCoroutine(ExecuteTimeOut());
        }

        /// <summary>
        /// Lets the player leave without a result by showing every confirm button. ExecuteTimeOut
        /// calls it after postShowPanelTimeoutDuration.
        /// </summary>
        public void SetTimeOut()
        {
            for (int i = 0; i < confirmButtons.Length; i++)
            {
                confirmButtons[i].gameObject.SetActive(true);
            }

            triggerEvent.OnTimeOut.Invoke();
        }

        public void ApplyData(ResultData data)
        {
            // If data arrives before the timeout, OnTimeOut never fires. If it arrives later, the
            // result still shows, but the buttons are already visible.
            if (timeOutCoroutine != null)
            {
                StopCoroutine(timeOutCoroutine);    
            }

            // The shown name comes from the login data, not from data.DisplayName.
            string playerName = AdaptiveGameManager.Instance.loginData.playerName;
            textHandler.SetPanelTexts(playerName, data.HasWon, data.Ranking, data.Amount);
            triggerEvent.OnDisplayDataApplied.Invoke();
            if (data.HasWon)
            {
                triggerEvent.OnPlayerWin.Invoke();
            }
            else
            {
                triggerEvent.OnPlayerNotWin.Invoke();
            }

            // Only the first entry whose winIndex equals the ranking fires, and a ranking with no
            // entry fires nothing. For example, ranking 3 with entries for 1, 2 and 3 fires only
            // the third.
            for (int i = 0; i < rankPropertieses.Length; i++)
            {
                if (rankPropertieses[i].winIndex == data.Ranking)
                {
                    rankPropertieses[i].triggerEvent.Invoke();
                    break;
                }
            }
        }

        public void ApplyProfileImage(Texture targetTexture)
        {
            for (int i = 0; i < profileImage.Length; i++)
            {
                profileImage[i].texture = targetTexture;
            }
        }

        public void OnLocaleUpdated(LocaleDataAdapter localeData)
        {
            textHandler.UpdateLocale(localeData);
        }

        private void ConfirmButtonClicked()
        {
            // The buttons are disabled before the coroutine starts, so repeated clicks cannot
            // queue several exit calls.
            for (int i = 0; i < confirmButtons.Length; i++)
            {
                confirmButtons[i].interactable = false;
            }

            triggerEvent.OnConfirmButtonClicked.Invoke();
            StartCoroutine(ExecuteExitPanel());
        } 

        private IEnumerator ExecuteExitPanel()
        {
            yield return new WaitForSeconds(bostConfirmExitDuration);
            onExitCallback();
        }

        private IEnumerator ExecuteTimeOut()
        {
            yield return new WaitForSeconds(postShowPanelTimeoutDuration);
            SetTimeOut();
        }

        #region Data

        [System.Serializable]
        public class TriggerEvent
        {
            public UnityEvent OnShow;
            public UnityEvent OnConfirmButtonClicked;
            public UnityEvent OnDisplayDataApplied;
            public UnityEvent OnPlayerWin;
            public UnityEvent OnPlayerNotWin;
            public UnityEvent OnTimeOut;
        }

        /// <summary>
        /// Holds the panel's labels and fills them from cached locale strings. It falls back to the
        /// serialized label text when a key yields null or empty.
        /// </summary>
        [System.Serializable]
        public class TextHandler
        {
            [SerializeField] private Text loadingText;
            [SerializeField] private Text loadingButtonText;
            [SerializeField] private Text wonTextSection1;
            [SerializeField] private Text wonTextSection2;
            [SerializeField] private Text loseTextSection1;
            [SerializeField] private Text loseTextSection2;
            [SerializeField] private Text loseTextSection3;
            [SerializeField] private Text[] winAmountText;
            [SerializeField] private Text[] nameText;

            /// <summary>
            /// Null until the first OnLocaleUpdated. Until then, SetLoadingText changes nothing and
            /// SetPanelTexts uses only the fallback texts.
            /// </summary>
            private LocaleDataAdapter localeData;

            public void UpdateLocale(LocaleDataAdapter localeData)
            {
                this.localeData = localeData;
            }

            public void SetLoadingText()
            {
                if (this.localeData == null)
                {
                    return;
                }

                string loadingString = this.localeData.GetStringByKey("tournament_sessionEnd");
                string buttonLoadingString = this.localeData.GetStringByKey("tournament_continue");
                if (!string.IsNullOrEmpty(loadingString))
                {
                    loadingText.text = loadingString;
                }

                if (!string.IsNullOrEmpty(buttonLoadingString))
                {
                    loadingButtonText.text = buttonLoadingString;
                }
            }

            /// <summary>
            /// The name is always written. The won or lose label sets follow hasWin, so the labels
            /// of the other outcome keep their current text.
            /// </summary>
            public void SetPanelTexts(string playerName, bool hasWin, int rank, long winAmount)
            {
                string cutName = playerName;
                // Names longer than eight characters are cut and get an ellipsis, e.g.
                // "PlayerOneTwo" (12 chars) becomes "PlayerOn...".
                if (cutName.Length > 8)
                {
                    cutName = cutName.Substring(0, 8) + "...";
                }

                for (int i = 0; i < nameText.Length; i++)
                {
                    nameText[i].text = cutName;
                }

                if (hasWin)
                {
                    string localeWin1 = this.localeData?.GetStringByKey("tournament_won_des1");
                    string localeWin2 = this.localeData?.GetStringByKey("tournament_won_des2");
                
                    if (!string.IsNullOrEmpty(localeWin1))
                    {
                        wonTextSection1.text = string.Format(localeWin1, rank.ToString());
                    }
                    else
                    {
                        // With no localized string, the label's current text is itself used as the
                        // format string, with {0} taking the rank.
                        wonTextSection1.text = string.Format(wonTextSection1.text, rank.ToString());
                    }

                    if (!string.IsNullOrEmpty(localeWin2))
                    {
                        wonTextSection2.text = localeWin2;
                    }

                    for (int i = 0; i < winAmountText.Length; i++)
                    {
                        // The amount is written with plain ToString, without digit grouping.
                        winAmountText[i].text = winAmount.ToString();
                    }
                }
                else
                {
                    string localeLose1 = this.localeData?.GetStringByKey("tournament_lose01");
                    string localeLose2 = this.localeData?.GetStringByKey("tournament_lose02");
                    string localeLose3 = this.localeData?.GetStringByKey("tournament_lose03");
                    if (!string.IsNullOrEmpty(localeLose1))
                    {
                        loseTextSection1.text = localeLose1;
                    }

                    if (!string.IsNullOrEmpty(localeLose2))
                    {
                        loseTextSection2.text = string.Format(this.localeData.GetStringByKey("tournament_lose02"), rank.ToString());
                    }
                    else
                    {
                        // This uses the same fallback as the won case: the serialized text becomes
                        // the format string for the rank.
                        loseTextSection2.text = string.Format(loseTextSection2.text, rank.ToString());
                    }

                    if (!string.IsNullOrEmpty(localeLose3))
                    {
                        loseTextSection3.text = localeLose3;
                    }
                }
            }
        }

        /// <summary>
        /// Immutable carrier for one result, with values set only through the constructor.
        /// </summary>
        public class ResultData
        {
            private string displayName;
            private int ranking;
            private bool hasWon;
            private long amount;

            public string DisplayName
            {
                get { return displayName; }
            }

            public int Ranking
            {
                get { return ranking; }
            }

            public bool HasWon
            {
                get { return hasWon; }
            }

            public long Amount
            {
                get { return amount; }
            }

            public ResultData(string displayName, int ranking, bool hasWon, long amount)
            {
                this.displayName = displayName;
                this.ranking = ranking;
                this.hasWon = hasWon;
                this.amount = amount;
            }
        }

        /// <summary>
        /// Maps a ranking value to a UnityEvent that ApplyData fires when the player's ranking
        /// matches.
        /// </summary>
        [System.Serializable]
        public class RankProperties
        {
            public int winIndex;
            public UnityEvent triggerEvent;
        }

        #endregion
    }
}
