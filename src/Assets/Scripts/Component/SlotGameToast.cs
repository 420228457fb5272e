/*
 * Rotates a set of fading text toasts on a slot machine UI, choosing the message list from the
 * machine's game mode and reel activity. Game-mode and reel-status events switch the mode, mostly
 * through the ChangeToastMode coroutine. Update advances one shared index every changeToastTime
 * seconds and wraps it against the length of the current list. ToastAttribute holds the localized
 * message arrays and the toast text objects, and it runs the LeanTween alpha fades. WayToast
 * drives a separate CanvasGroup that shows a winning symbol and its coin total. UpdateLocaleData
 * has to run before any message can show, because it fills the arrays and the per-list counts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;


namespace ValbeTia.SlotMachine.Component
{
    /// <summary>
    /// Toast UI behavior for slot game to show word for each mode.
    /// </summary>
    public class SlotGameToast : MonoBehaviour
    {

        /// <summary>
        /// Seconds each toast stays up before Update moves to the next message. curTime is compared
        /// against this value.
        /// </summary>
        [SerializeField]
        float changeToastTime = 10.0f;

        [SerializeField]
        protected ToastAttribute toastAttribute;

        /// <summary>
        /// Selects which message list Update cycles through and which list ChangeToastWord writes
        /// into the text objects.
        /// </summary>
        protected ToastMode toastMode = ToastMode.NORMAL_TOAST;


        /// <summary>
        /// Number of messages in each list, set by UpdateLocaleData. While these are 0, Update
        /// wraps curIndex back to 0 on every advance.
        /// </summary>
        protected int maxNormalToast = 0;

        protected int maxFreeToast = 0;

        protected int maxSpiningToast = 0;

        /// <summary>
        /// Seconds since the last toast change. DisableToastObjs resets it, so the full interval
        /// starts again.
        /// </summary>
        protected float curTime = 0.0f;

        /// <summary>
        /// One index shared by every mode. On a mode switch, StartFromPreIndex keeps it and only
        /// wraps it to 0 when it runs past the new list's length.
        /// </summary>
        protected int curIndex = 0;

        protected SlotMachineCore currentMachine;

        /// <summary>
        /// Game mode last entered through ChangeGameMode, and reel events are filtered by it. It
        /// keeps the enum's default value until the first mode change arrives.
        /// </summary>
        protected SlotMachineCore.GameMode curGameMode;

        /// <summary>
        /// Guards the first fade-in of toast 0, so later language changes don't trigger it again.
        /// </summary>
        bool started = false;

        /// <summary>
        /// Start this instance.
        /// </summary>
        protected virtual void Start()
        {
            // The reel-stop check in IsSpingningNow calls LastCol on this machine, so a
            // SlotMachineCore must exist in the scene.
            currentMachine = FindObjectOfType<SlotMachineCore>();
            toastMode = ToastMode.NORMAL_TOAST;
            curTime = 0.0f;
            curIndex = 0;
        }

        protected virtual void OnEnable()
        {
            // Paired with the removals in OnDisable, so a disabled toast receives no events.
            SlotMachineEvent.OnGameModeChange += ChangeGameMode;
            SlotMachineEvent.OnReelStatusChange += IsSpingningNow;
        }

        protected virtual void OnDisable()
        {
            SlotMachineEvent.OnGameModeChange -= ChangeGameMode;
            SlotMachineEvent.OnReelStatusChange -= IsSpingningNow;
        }

        void Update()
        {
            // Only NORMAL, FREE and SPINNING modes show a new message. In WINING and NONE the
            // timer and index still advance, but nothing is displayed. Example: with three normal
            // messages and curIndex 2, the next tick makes it 3, which wraps to 0 and fades in
            // toastObj[0].
            curTime += Time.deltaTime;
            if (curTime >= changeToastTime)
            {
                curTime = 0.0f;
                curIndex += 1;
                if (toastMode == ToastMode.NORMAL_TOAST)
                {
                    if (curIndex >= maxNormalToast) curIndex = 0;

                    toastAttribute.ShowNormalToast(curIndex);
                }
                else if (toastMode == ToastMode.FREE_TOAST)
                {
                    if (curIndex >= maxFreeToast) curIndex = 0;

                    toastAttribute.ShowFreeToast(curIndex);
                }
                else if (toastMode == ToastMode.SPINNING_TOAST)
                {
                    if (curIndex >= maxSpiningToast) curIndex = 0;

                    toastAttribute.ShowSpiningToast(curIndex);
                }
                else if (toastMode == ToastMode.GAME_OVER)
                {
                    // GAME_OVER lasts until the timer next elapses. At that point the game-over
                    // text is hidden and the normal list is restored from the current index.
                    toastAttribute.DisableAllToast();
                    toastMode = ToastMode.NORMAL_TOAST;
                    toastAttribute.ChangeToastWord(toastMode);
                    StartFromPreIndex();
                }

            }
        }

        /// <summary>
        /// Changes to next game mode. Either Normal or Free Play.
        /// </summary>
        public void ChangeGameMode(SlotMachineCore.GameMode curMode, SlotMachineCore.GameMode enteringMode)
        {
            // Stored before the toast switch, so reel events that arrive afterward are checked
            // against the new mode.
            curGameMode = enteringMode;
            toastAttribute.DisableAllToast();
            if (enteringMode == SlotMachineCore.GameMode.NORMAL)
            {
                StartCoroutine(ChangeToastMode(ToastMode.NORMAL_TOAST));
            }
            else if (enteringMode == SlotMachineCore.GameMode.FREE)
            {
                StartCoroutine(ChangeToastMode(ToastMode.FREE_TOAST));
            }
            else
            {
                // Any mode other than NORMAL or FREE stops the rotation at once, without the
                // coroutine. Update then shows nothing until another mode is set.
                toastMode = ToastMode.NONE;
            }

        }

        /// <summary>
        /// Determines whether this instance is spingning now.
        /// </summary>
        public virtual void IsSpingningNow(bool starting, int reelIndex)
        {
            // Only in NORMAL mode. When the first reel starts, the spinning list is shown after a
            // 0.2 s delay. When the last column stops, the normal list returns.
            if (curGameMode == SlotMachineCore.GameMode.NORMAL)
            {

                if (starting && reelIndex == 0)
                {
                    toastAttribute.DisableAllToast();
                    StartCoroutine(ChangeToastMode(ToastMode.SPINNING_TOAST, 0.2f));
                }
                else if (!starting && (reelIndex == currentMachine.LastCol()))
                {
                    toastAttribute.DisableAllToast();
                    StartCoroutine(ChangeToastMode(ToastMode.NORMAL_TOAST));
                }
            }
        }

        /// <summary>
        /// Update the toast UI specific language.
        /// </summary>
        public virtual void UpdateLocaleData(string normMsg, string freeMsg, string spinningMsg)
        {
            toastAttribute.UpdateLocaleMsg(normMsg, freeMsg, spinningMsg);

            // Counts come from the freshly split arrays, so each list's length sets where Update
            // wraps curIndex.
            maxNormalToast = toastAttribute.normalToasts.Length;
            maxFreeToast = toastAttribute.freeToasts.Length;
            maxSpiningToast = toastAttribute.spinningToasts.Length;

            // Rewrites the text objects for the current mode, so a language change takes effect
            // without waiting for a mode switch.
            toastAttribute.ChangeToastWord(toastMode);

            if (!started)
            {
                toastAttribute.StartAtIndex(0);
                started = true;
            }
        }

        /// <summary>
        /// Disables the toast objects.
        /// </summary>
        public void DisableToastObjs()
        {
            toastAttribute.DisableAllToast();
            curTime = 0.0f;
        }

        protected IEnumerator ChangeToastMode(ToastMode mode, float time = 0.0f)
        {
            // Waits the given delay, then hides every toast, loads the new mode's words and fades
            // in at the carried-over index. Mode changes from ChangeGameMode and the base
            // IsSpingningNow go through this path.
            yield return new WaitForSeconds(time);
            toastAttribute.DisableAllToast();
            toastMode = mode;
            toastAttribute.ChangeToastWord(toastMode);
            StartFromPreIndex();
        }

        protected void StartFromPreIndex()
        {
            // Clamps curIndex to the active list before fading it in. Example: switching from four
            // normal messages at index 3 to two spinning messages resets it to 0, while index 1
            // would carry over. GAME_OVER, WINING and NONE skip the clamp and start at the
            // unchanged index.
            if (toastMode == ToastMode.NORMAL_TOAST)
            {
                if (curIndex >= maxNormalToast) curIndex = 0;
            }
            else if (toastMode == ToastMode.FREE_TOAST)
            {
                if (curIndex >= maxFreeToast) curIndex = 0;
            }
            else if (toastMode == ToastMode.SPINNING_TOAST)
            {
                if (curIndex >= maxSpiningToast) curIndex = 0;
            }
            toastAttribute.StartAtIndex(curIndex);
        }

        /// <summary>
        /// Toast mode.
        /// </summary>
        public enum ToastMode
        {
            NORMAL_TOAST,
            FREE_TOAST,
            SPINNING_TOAST,
            /// <summary>
            /// Set by SlotGameToastV2 after a spin with a win. Update shows nothing in this mode.
            /// </summary>
            WINING,
            GAME_OVER,
            NONE
        }

        /// <summary>
        /// The toast attribute.
        /// </summary>
        [System.Serializable]
        public class ToastAttribute
        {
            /// <summary>
            /// The normal toasts description.
            /// </summary>
            public string[] normalToasts;
            /// <summary>
            /// The free toasts description.
            /// </summary>
            public string[] freeToasts;
            /// <summary>
            /// The spinning toasts description.
            /// </summary>
            public string[] spinningToasts;
            /// <summary>
            /// The total win label text: "Win".
            /// </summary>
            public string totalWinText;

            /// <summary>
            /// The win line label text: "Win line {0} {1}"
            /// </summary>
            public string winLineText;


            /// <summary>
            /// Format with one placeholder for the amount. ShowWinLineToast uses it when the line
            /// number is -1.
            /// </summary>
            public string winScatterText;
            /// <summary>
            /// The text "Game Over"
            /// </summary>
            public string gameOverText;
            /// <summary>
            /// The toast object.
            /// </summary>
            public GameObject[] toastObj;
            /// <summary>
            /// The color of the word.
            /// </summary>
            public Color wordColor;
            /// <summary>
            /// The language code.
            /// </summary>
            public int langCode;

            /// <summary>
            /// Index of the text object currently faded in. The fade lambdas read this field when
            /// they run, not when they are created.
            /// </summary>
            private int activatingIndex = 0;

            /// <summary>
            /// Holds the one-based line number shown to the player.
            /// </summary>
            private int curWinLine = 0;

            private double curWinAmount = 0;

            /// <summary>
            /// Shows the normal toast.
            /// </summary>
            /// <param name="normalIndex">Normal index.</param>
            public void ShowNormalToast(int normalIndex)
            {
                // Fades the current toast out over 0.2 s. Only once that finishes does it fade the
                // target in and record it as the active one.
                LeanTween.value(toastObj[activatingIndex], 1.0f, 0.0f, 0.2f).setOnUpdate((float value) =>
                {
                    ChangingAlphaValue(toastObj[activatingIndex], value);
                }).setOnComplete(() =>
                {
                    LeanTween.value(toastObj[normalIndex], 0.0f, 1.0f, 0.2f).setOnUpdate((float value) =>
                    {
                        ChangingAlphaValue(toastObj[normalIndex], value);
                    });
                    activatingIndex = normalIndex;
                });

            }

            /// <summary>
            /// Shows the free toast.
            /// </summary>
            /// <param name="freeIndex">Free index.</param>
            public void ShowFreeToast(int freeIndex)
            {
                // Same fade-out then fade-in sequence as ShowNormalToast, applied to the free-play
                // list.
                LeanTween.value(toastObj[activatingIndex], 1.0f, 0.0f, 0.2f).setOnUpdate((float value) =>
                {
                    ChangingAlphaValue(toastObj[activatingIndex], value);
                }).setOnComplete(() =>
                {
                    LeanTween.value(toastObj[freeIndex], 0.0f, 1.0f, 0.2f).setOnUpdate((float value) =>
                    {
                        ChangingAlphaValue(toastObj[freeIndex], value);
                    });
                    activatingIndex = freeIndex;
                });
            }

            /// <summary>
            /// Shows the spining toast.
            /// </summary>
            public void ShowSpiningToast(int spiningIndex)
            {
                // With one spinning message or none, the toast already faded in by
                // StartFromPreIndex is left as it is.
                if (spinningToasts.Length > 1)
                {
                    LeanTween.value(toastObj[activatingIndex], 1.0f, 0.0f, 0.2f).setOnUpdate((float value) =>
                    {
                        ChangingAlphaValue(toastObj[activatingIndex], value);
                    }).setOnComplete(() =>
                    {
                        LeanTween.value(toastObj[spiningIndex], 0.0f, 1.0f, 0.2f).setOnUpdate((float value) =>
                        {
                            ChangingAlphaValue(toastObj[spiningIndex], value);
                        });
                    });
                }
            }


            /// <summary>
            /// Shows the all win toast. Called after all spining reel stopped.
            /// </summary>
            /// <param name="totalWin">Total win coins.</param>
            public void ShowAllWinToast(long totalWin)
            {
                // Writes into the first text object only. The format groups digits, so 1234567
                // reads 1,234,567 and 0 reads 0, with the separator taken from the current
                // culture.
                toastObj[0].GetComponent<Text>().text = totalWinText + totalWin.ToString("###,###,###,##0");
                StartAtIndex(0);
            }

            /// <summary>
            /// Shows the win line toast. called after win line has finish play. 
            /// </summary>
            /// <param name="winLine">Win line.</param>
            /// <param name="winAmount">Win amount.</param>
            public void ShowWinLineToast(int winLine, double winAmount)
            {
                curWinLine = winLine + 1;
                curWinAmount = winAmount;
                if (winLine != -1)
                {
                    toastObj[0].GetComponent<Text>().text = string.Format(winLineText, curWinLine, curWinAmount);
                    StartAtIndex(0);
                }
                else
                {
                    toastObj[0].GetComponent<Text>().text = string.Format(winScatterText, curWinAmount);
                    StartAtIndex(0);
                }

            }

            /// <summary>
            /// Shows the game over toast.
            /// </summary>
            public void ShowGameOverToast()
            {
                toastObj[0].GetComponent<Text>().text = gameOverText;
                StartAtIndex(0);
            }

            /// <summary>
            /// Update the toast with new Lang obj for Specific Language.
            /// </summary>
            /// <param name="normMsg">Norm message.</param>
            /// <param name="freeMsg">Free message.</param>
            /// <param name="spinningMsg">Spinning message.</param>
            public void UpdateLocaleMsg(string normMsg, string freeMsg, string spinningMsg)
            {
                // Each message string holds several toasts separated by "***".
                // StringSplitOptions.None keeps empty segments, so a trailing separator adds an
                // empty toast to the rotation.
                normalToasts = normMsg.Split(new string[] { "***" }, System.StringSplitOptions.None);
                freeToasts = freeMsg.Split(new string[] { "***" }, System.StringSplitOptions.None);
                spinningToasts = spinningMsg.Split(new string[] { "***" }, System.StringSplitOptions.None);
            }

            /// <summary>
            /// Disables all toast.
            /// </summary>
            public void DisableAllToast()
            {
                // Cancels running tweens before zeroing alpha, so a fade in progress does not keep
                // setting alpha after the toast is hidden.
                for (int i = 0; i < toastObj.Length; i++)
                {
                    LeanTween.cancel(toastObj[i]);
                    ChangingAlphaValue(toastObj[i], 0.0f);
                }
            }

            /// <summary>
            /// Starts at an index.
            /// </summary>
            public void StartAtIndex(int index)
            {
                // Indices past the end of toastObj are ignored, and activatingIndex keeps its old
                // value.
                if (index < toastObj.Length)
                {
                    activatingIndex = index;
                    LeanTween.value(toastObj[activatingIndex], 0.0f, 1.0f, 0.2f).setOnUpdate((float value) =>
                    {
                        ChangingAlphaValue(toastObj[activatingIndex], value);
                    });
                }
            }

            /// <summary>
            /// Changes the content within toat component With new content From Other Mode.
            /// </summary>
            public void ChangeToastWord(ToastMode tm)
            {
                // Entry i of the chosen list goes into toastObj[i], so toastObj must hold at least
                // as many objects as the longest list. Objects beyond the list keep their previous
                // text.
                string[] toastSource;

                if (tm == ToastMode.FREE_TOAST)
                {
                    toastSource = freeToasts;

                }
                else if (tm == ToastMode.SPINNING_TOAST)
                {
                    toastSource = spinningToasts;
                }
                else if (tm == ToastMode.NORMAL_TOAST)
                {
                    toastSource = normalToasts;
                }
                else if (tm == ToastMode.GAME_OVER)
                {
                    // GAME_OVER, WINING and NONE use a single entry, which is written to the first
                    // text object only. WINING and NONE write an empty string there.
                    toastSource = new string[] { gameOverText };
                }
                else
                {
                    toastSource = new string[] { "" };
                }

                for (int i = 0; i < toastSource.Length; i++)
                {
                    toastObj[i].GetComponent<Text>().text = toastSource[i];
                }
            }

            void ChangingAlphaValue(GameObject go, float value)
            {
                // Keeps the configured word color and replaces only alpha, which is how every fade
                // here shows or hides a toast.
                go.GetComponent<Text>().color = new Color(wordColor.r, wordColor.g, wordColor.b, value);
            }
        }

        [System.Serializable]
        public class WayToast
        {
            [Header("Container")]
            /// <summary>
            /// The way toast UI instance.
            /// </summary>
            public CanvasGroup wayToast;

            /// <summary>
            /// The symbol UI image.
            /// </summary>
            public Image symbol;

            /// <summary>
            /// The total win label UI Text.
            /// </summary>
            public Text winCoin;

            [Header("Symbol List")]
            /// <summary>
            /// The symbol list.
            /// </summary>
            public Sprite[] symbolList;

            /// <summary>
            /// The win word parse from Lang.
            /// </summary>
            public string winWord;

            /// <summary>
            /// Maps each sprite's name to the sprite, so a symbol is found by the string form of
            /// its value. SetupSripteDict builds it and must run before either ShowWayToast
            /// overload.
            /// </summary>
            Dictionary<string, Sprite> symbolDict;

            /// <summary>
            /// Last symbol passed to ShowWayToast, reused by the parameterless overload.
            /// </summary>
            WinningSymbol winSymbol;
            /// <summary>
            /// Setups the srite dict.
            /// </summary>
            public void SetupSripteDict()
            {
                symbolDict = new Dictionary<string, Sprite>();
                for (int i = 0; i < symbolList.Length; i++)
                {
                    // Dictionary.Add throws on a repeated key, so sprite names in symbolList must
                    // be unique.
                    symbolDict.Add(symbolList[i].name, symbolList[i]);
                }
            }

            /// <summary>
            /// Shows the way toast.
            /// </summary>
            /// <param name="winningSymbol">Winning symbol.</param>
            public void ShowWayToast(WinningSymbol winningSymbol)
            {
                winSymbol = winningSymbol;
                // A symbol with no sprite of the same name shows nothing and leaves the way toast
                // unchanged.
                if (symbolDict.ContainsKey(winSymbol.Symbol.ToString()))
                {
                    symbol.sprite = symbolDict[winSymbol.Symbol.ToString()];
                    winCoin.text = winWord + winSymbol.CoinWon.ToString("###,###,###,##0");

                    LeanTween.value(wayToast.gameObject, 0.0f, 1.0f, 0.2f).setOnUpdate((float value) =>
                    {
                        ChangingAlphaValue(value);
                    });
                }

            }

            /// <summary>
            /// Shows the way toast.
            /// </summary>
            public void ShowWayToast()
            {
                // Shows the stored symbol again. Before any symbol has been shown, it does
                // nothing.
                if (winSymbol != null)
                {
                    if (symbolDict.ContainsKey(winSymbol.Symbol.ToString()))
                    {
                        symbol.sprite = symbolDict[winSymbol.Symbol.ToString()];
                        winCoin.text = winWord + winSymbol.CoinWon.ToString("###,###,###,##0");

                        LeanTween.value(wayToast.gameObject, 0.0f, 1.0f, 0.2f).setOnUpdate((float value) =>
                        {
                            ChangingAlphaValue(value);
                        });
                    }
                }
            }

            /// <summary>
            /// Disables the way toast.
            /// </summary>
            public void DisableWayToast()
            {
                // Cancels any fade-in first, so it cannot raise alpha again after the toast is
                // hidden.
                LeanTween.cancel(wayToast.gameObject);
                ChangingAlphaValue(0.0f);
            }

            void ChangingAlphaValue(float value)
            {
                wayToast.alpha = value;
            }

        }
        
    }

}
