using System;
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// Base of the jackpot games (flip three, pick one, wheel): takes the spin result's jackpot type and amount,
    /// prepares the board with the JackpotHandler, checks the player's picks for the win, shows the win through the
    /// jackpot animation (an IJackpotWinAnimation) and hands back to the slot with the done action.
    /// A JackpotGameManager, the type under which the rooms hold their jackpot game.
    /// </summary>
    public abstract class JackpotGameManagerV2 : JackpotGameManager, ILanguageManager
    {
        /// <summary>
        /// Default number of places on the board when a subclass passes no size of its own;
        /// PickOneJackpotGame uses 12 instead.
        /// </summary>
        public const int SELECTION_SIZE = 9;

        /// <summary>
        /// The upper-case names share values with the mixed-case ones, so an int from the handler
        /// casts to the same member under either spelling.
        /// </summary>
        public enum CollectableType
        {
            Grand = 0,
            Major = 1,
            Minor = 2,
            Mini = 3,
            GRAND = Grand,
            MAJOR = Major,
            MINOR = Minor,
            MINI = Mini
        }

        [Serializable]
        public class LanguageGameObject
        {
            public GameObject englishGO;
            public GameObject chineseGO;
        }

        [Header("Jackpot Game V2")]
        public AudioClip jackpotIntroSfx;
        //seconds between the winning pick and the win sound and animation
        public float winSoundPlayDelay = 1f;
        //seconds the win sound plays before the game goes on
        public float winSoundPlayDuration = 2f;
        public LanguageGameObject[] languageGameObject;

        protected bool winIsShowed;
        protected SpinManager spinManager;

        protected override void Awake()
        {
            base.Awake();
            spinManager = FindObjectOfType<SpinManager>();
            LanguageManager.Register(this);
        }

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            //no jackpot in this result: straight back to the slot
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                if (onFinishedAction != null)
                    onFinishedAction();
                return;
            }

            // Stored before the board is prepared; PrepareJackpotGame stores jackpotType again and
            // resets winIsShowed through ResetGame, so a new round can win again.
            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            onCompleteAction = onFinishedAction;

            if (jackpotIntroSfx != null && audioManager != null)
                audioManager.PlaySfx(jackpotIntroSfx);

            if (jackpotBackground != null)
                jackpotBackground.SetActive(true);
            if (jackpotGame != null)
                jackpotGame.SetActive(true);

            PrepareJackpotGame(jackpotType);
            PlayJackpotBGM();
        }

        //chances: places on the board; maxChoice: picks of the jackpot's type that win it
        protected override void PrepareJackpotGame(int jackpotType, int chances = SELECTION_SIZE, int maxChoice = 3)
        {
            this.jackpotType = jackpotType;
            jackpotHandler = new JackpotHandler();
            jackpotHandler.GenerateGame(jackpotType, chances, maxChoice);

            ResetGame();
        }

        //called after each revealed pick
        protected virtual void CheckJackpotWin()
        {
            // Later picks can still satisfy isWin, so winIsShowed keeps ShowJackpotWin from
            // starting more than once per round.
            if (winIsShowed || !jackpotHandler.isWin())
                return;

            winIsShowed = true;
            StartCoroutine(ShowJackpotWin());
        }

        protected virtual IEnumerator ShowJackpotWin()
        {
            yield return new WaitForSeconds(winSoundPlayDelay);

            if (jackpotAnimation != null)
                jackpotAnimation.SetActive(true);

            DoJackpotWinHandler();
        }

        //called when a new round of the game starts
        protected virtual void ResetGame()
        {
            winIsShowed = false;
        }

        public virtual void ChangeLanguage(LanguageData data)
        {
            if (languageGameObject == null)
                return;

            foreach (LanguageGameObject item in languageGameObject)
            {
                // Any locale other than CN shows the English objects.
                bool chinese = data.localeCode == LocaleCode.CN;
                if (item.englishGO != null)
                    item.englishGO.SetActive(!chinese);
                if (item.chineseGO != null)
                    item.chineseGO.SetActive(chinese);
            }
        }
    }
}
