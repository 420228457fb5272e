/*
 * Adds a win state to the base toast rotation. After the last reel stops, a positive total win
 * switches to WINING. In that mode, win-line, all-lines and winning-symbol events replace the
 * rotating toast with a win message or the symbol panel. A spin with no win in normal play shows
 * the game-over text instead, and Update's GAME_OVER branch later restores the normal list.
 * UpdateLocaleData picks fonts and fills the win and game-over strings from the current language,
 * then hands the message lists to the base.
 */
using UnityEngine;
using UnityEngine.UI;

using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;

using SimpleJSON;

namespace ValbeTia.SlotMachine.Component
{
    /// <summary>
    /// Owns Story toast and way toast ui behavior.
    /// </summary>
    public class SlotGameToastV2 : SlotGameToast
    {
        [SerializeField]
        protected WayToast wayToast;

        public Text[] toastTxt;

        public Font[] fontType;

        /// <summary>
        /// Language keys looked up for the game-over text. A non-empty value for any of them
        /// replaces the text taken from the language data.
        /// </summary>
        public TextFieldObject[] textFieldObject;

        protected override void Start()
        {
            base.Start();
            // Must follow base.Start and run before any winning-symbol event, since ShowWayToast
            // reads the dictionary built here.
            wayToast.SetupSripteDict();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SlotMachineEvent.OnSingleWinLinePlay += IsWinLinePlay;
            SlotMachineEvent.OnAllWinLinePlay += IsAllWinLinePlay;
            SlotMachineEvent.OnWinSymbolPlay += IsWinSymbolPlay;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            SlotMachineEvent.OnSingleWinLinePlay -= IsWinLinePlay;
            SlotMachineEvent.OnAllWinLinePlay -= IsAllWinLinePlay;
            SlotMachineEvent.OnWinSymbolPlay -= IsWinSymbolPlay;
        }

        /// <summary>
        /// Determines whether this instance is win line play.
        /// </summary>
        public virtual void IsAllWinLinePlay()
        {
            // Win messages appear only in WINING mode and are held back while the spin manager
            // reports a big win.
            if (!currentMachine.spinManager.inBigWin && toastMode == ToastMode.WINING)
            {
                toastAttribute.DisableAllToast();
                toastAttribute.ShowAllWinToast(currentMachine.spinManager.slotdata.totalWin);
            }

        }

        /// <summary>
        /// Determines whether this instance is win line play the specified line.
        /// </summary>
        public virtual void IsWinLinePlay(WinningLine line)
        {
            if (!currentMachine.spinManager.inBigWin && toastMode == ToastMode.WINING)
            {
                toastAttribute.DisableAllToast();
                toastAttribute.ShowWinLineToast(line.Line, line.CoinWon);
            }

        }

        /// <summary>
        /// Determines whether this instance is win symbol play the specified symbols.
        /// </summary>
        public virtual void IsWinSymbolPlay(WinningSymbol symbols)
        {
            if (!currentMachine.spinManager.inBigWin && toastMode == ToastMode.WINING)
            {

                toastAttribute.DisableAllToast();
                // Cancels any fade still running on the symbol panel and zeroes it before the new
                // symbol's fade-in starts.
                wayToast.DisableWayToast();
                wayToast.ShowWayToast(symbols);
            }
        }

        /// <summary>
        /// Determines whether this instance is spingning now.
        /// </summary>
        public override void IsSpingningNow(bool starting, int reelIndex)
        {

            // Unlike the base, this runs in every game mode. Spin start always hides the way
            // toast, but the spinning list is shown only in normal play.
            if (starting && reelIndex == 0)
            {
                wayToast.DisableWayToast();
                if (curGameMode == SlotMachineCore.GameMode.NORMAL)
                {
                    toastAttribute.DisableAllToast();
                    StartCoroutine(ChangeToastMode(ToastMode.SPINNING_TOAST, 0.2f));
                }
                else if (curGameMode == SlotMachineCore.GameMode.FREE && toastMode == ToastMode.WINING)
                {
                    // In free play after a win, the free list returns right away without the
                    // coroutine delay, keeping curIndex.
                    toastAttribute.DisableAllToast();
                    toastMode = ToastMode.FREE_TOAST;
                    toastAttribute.ChangeToastWord(toastMode);
                    StartFromPreIndex();
                }
            }
            else if (!starting && (reelIndex == currentMachine.LastCol()))
            {
                // The win total decides the next state. Any win waits in WINING for the win-play
                // events, while a zero win in free play leaves the current toast as is.
                if (currentMachine.spinManager.slotdata.totalWin > 0)
                {
                    toastMode = ToastMode.WINING;
                    toastAttribute.DisableAllToast();
                }
                else
                {
                    if (curGameMode == SlotMachineCore.GameMode.NORMAL)
                    {
                        toastAttribute.DisableAllToast();
                        toastMode = ToastMode.GAME_OVER;
                        toastAttribute.ShowGameOverToast();
                        // Starting the timer at 3 shortens the game-over display. At the default
                        // 10 s interval, Update's GAME_OVER branch restores the normal list after
                        // about 7 s.
                        curTime = 3.0f;
                    }
                }
            }
        }

        /// <summary>
        /// Update the toast UI specific language.
        /// </summary>
        public override void UpdateLocaleData(string normMsg, string freeMsg, string spinningMsg)
        {
            LanguageData langData = LanguageManager.CurrentLocaleData();

            // CN uses fontType[1] and every other locale uses fontType[0], so fontType needs both
            // entries.
            if (langData.localeCode == LocaleCode.CN)
            {
                if (toastTxt != null)
                {
                    foreach (Text tt in toastTxt)
                    {
                        if (tt != null)
                            tt.font = fontType[1];
                    }
                }

            }
            else
            {
                if (toastTxt != null)
                {
                    foreach (Text tt in toastTxt)
                    {
                        if (tt != null)
                            tt.font = fontType[0];
                    }
                }
            }
            toastAttribute.gameOverText = langData.titleToastGameOver;

            JSONNode jsonNode = LanguageManager.GetData(langData.localeCode);

            if (textFieldObject != null)
            {
                foreach (TextFieldObject obj in textFieldObject)
                {
                    // Keys are applied in order, so the last key with a non-empty value decides
                    // the game-over text.
                    if (!string.IsNullOrEmpty(jsonNode[obj.key]))
                    {
                        string text = jsonNode[obj.key];
                        toastAttribute.gameOverText = text;
                    }
                }
            }
            toastAttribute.winLineText = langData.titleToastWinLine;

            toastAttribute.winScatterText = langData.titleToastWinScatter;

            toastAttribute.totalWinText = langData.titleToastTotalWin;

            wayToast.winWord = langData.titleToastWin;

            wayToast.DisableWayToast();

            // Runs last, so ChangeToastWord inside the base sees the new strings and the way toast
            // is already hidden.
            base.UpdateLocaleData(normMsg, freeMsg, spinningMsg);
        }

        [System.Serializable]
        public class TextFieldObject
        {
            public string key;
        }

        
    }
}
