/*
 * Runs a pick game in which every block the player flips reveals a jackpot type drawn from
 * jackpotHandler and fills that type's next medal on the status bar. OnEnable subscribes one click
 * delegate per block to RevealASelection, and OnDisable removes the same delegates.
 * InitializeJackpot passes a missing jackpot or a non-positive amount to the base class; otherwise
 * it stores the jackpot, resets the blocks and medals in PrepareJackpotGame, starts the music and
 * shows the game. Each flip starts VerifyIfWinJackpotGame once the reveal and medal times have
 * passed, and subclasses change the look by overriding the sprite getters.
 */
using System;
using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// Flip-three jackpot game of the tk2d rooms (600, 800): the player flips blocks, each shows a jackpot type
    /// dealt by the JackpotHandler and fills a medal of that type on the status bar (three a type, grand first);
    /// the third medal of the server's jackpot shows the win.
    /// </summary>
    public class Room400FlipThreeJackpotGame : JackpotGameManager, ILanguageManager
    {
        /// <summary>
        /// A medal sits at index type * MEDALS_PER_TYPE + filled in statusProgressObjects, so the
        /// second minor medal (type 2, filled 1) is at index 7.
        /// </summary>
        public const int MEDALS_PER_TYPE = 3;

        [Serializable]
        public class Localization
        {
            [Header("Sprites")]
            public Sprite[] imageRecordBar;
            public Sprite[] imageGameTitle;

            [Header("Objects")]
            public GameObject recordBar;
            public GameObject gameTitle;
        }

        public AudioClip iceBreaksfx;
        public AudioClip revealIceBlockSfx;

        [Header("JackpotGame")]
        [SerializeField]
        protected GameObject[] selectionObjects;

        //the medals of the status bar: grand, major, minor, mini, MEDALS_PER_TYPE each
        [SerializeField]
        protected GameObject[] statusProgressObjects;

        [Header("Effect")]
        [SerializeField]
        protected ParticleSystem particle;

        /// <summary>
        /// There is one flag per block, rebuilt by PrepareJackpotGame, which must run before any
        /// click reaches RevealASelection.
        /// </summary>
        protected bool[] selectionClickedArray;
        /// <summary>
        /// This is set once the clicked count reaches the handler's totalClickNeeded, and it then
        /// blocks every later flip.
        /// </summary>
        protected bool disableAllBlockClick;
        protected SpriteUtility spriteUtil = new SpriteUtility();

        /// <summary>
        /// The delegates are kept so that OnDisable removes the same instances it added; a new
        /// lambda would not match and would stay subscribed.
        /// </summary>
        private Action[] clickActions;

        protected override void Awake()
        {
            base.Awake();
            LanguageManager.Register(this);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            clickActions = new Action[selectionObjects.Length];
            for (int i = 0; i < selectionObjects.Length; i++)
            {
                // The copy gives each lambda its own index; capturing i would hand every block the
                // loop's final value.
                int index = i;
                clickActions[i] = () => RevealASelection(index);
                tk2dUIItem item = selectionObjects[i].GetComponent<tk2dUIItem>();
                if (item != null)
                    item.OnClick += clickActions[i];
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            // The null check covers an OnDisable that comes before any OnEnable has built the
            // delegates.
            for (int i = 0; clickActions != null && i < selectionObjects.Length; i++)
            {
                tk2dUIItem item = selectionObjects[i].GetComponent<tk2dUIItem>();
                if (item != null)
                    item.OnClick -= clickActions[i];
            }
        }

        protected virtual void PrepareJackpotGame(int jackpotType)
        {
            // Calls the three-argument overload with the block count and the medals per type.
            PrepareJackpotGame(jackpotType, selectionObjects.Length, MEDALS_PER_TYPE);
            selectionClickedArray = new bool[selectionObjects.Length];
            disableAllBlockClick = false;

            // skipAnimation resets every block to its unselected sprite at once.
            foreach (GameObject selection in selectionObjects)
                SetResultWithAnimation(selection, GetUnselectedSprite(), true);
            foreach (GameObject medal in statusProgressObjects)
                ResetStatusSprite(medal);
        }

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // With no jackpot type or nothing to win, the base class handles the call and no game
            // is prepared.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                base.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
                return;
            }

            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            onCompleteAction = onFinishedAction;

            PrepareJackpotGame(jackpotType);
            PlayJackpotBGM();

            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);
        }

        //The player flips the block at index.
        protected virtual void RevealASelection(int index)
        {
            if (selectionClickedArray[index] || disableAllBlockClick)
                return;

            selectionClickedArray[index] = true;
            // The flag is computed after the block is marked, so the click that reaches the limit
            // still reveals its block: with totalClickNeeded 5, the fifth click sets it and flips.
            disableAllBlockClick = jackpotHandler.totalClickNeeded <= Count(selectionClickedArray);

            // The drawn type indexes the sprite arrays and the medals in the order grand, major,
            // minor, mini.
            int type = jackpotHandler.PickOneFromTheGame();
            float revealTime = SetResultWithAnimation(selectionObjects[index], GetFlippedSprite(type));
            float medalTime = RevealAProgressMedal(type, revealTime);
            StartCoroutine(VerifyIfWinJackpotGame(revealTime + medalTime));
        }

        //Shows spriteName on the object; returns the seconds it takes.
        protected virtual float SetResultWithAnimation(GameObject gameObj, string spriteName, bool skipAnimation = false)
        {
            gameObj.SetActive(true);
            tk2dSprite sprite = gameObj.GetComponent<tk2dSprite>();
            if (sprite != null)
                sprite.SetSprite(spriteName);
            // The base sets the sprite without animation and takes no time; overrides return their
            // animation length.
            return 0f;
        }

        //Fills the next medal of the type; returns the seconds it takes.
        protected virtual float RevealAProgressMedal(int jackpotType, float timeDelayToShowAMedal = 0f)
        {
            // filled holds the count before the post-increment, so the first major medal lands at
            // index 3 and the handler's major count becomes 1.
            int filled;
            switch (jackpotType)
            {
                case 0: filled = jackpotHandler.grand++; break;
                case 1: filled = jackpotHandler.major++; break;
                case 2: filled = jackpotHandler.minor++; break;
                // Any type other than 0, 1 or 2 is counted as mini.
                default: filled = jackpotHandler.mini++; break;
            }

            GameObject medal = statusProgressObjects[jackpotType * MEDALS_PER_TYPE + filled];
            SetResultWithAnimation(medal, GetStatusProgressSprite(jackpotType), true);
            // Returns the given delay unchanged, so RevealASelection waits revealTime +
            // revealTime.
            return timeDelayToShowAMedal;
        }

        // room 400's own ice-block game; rooms 600 and 800 override these with their sprites
        protected virtual string GetStatusProgressSprite(int index)
        {
            string[] statusProgress = new string[] { "grand", "major", "minor", "mini" };
            return statusProgress[index];
        }

        protected virtual string GetFlippedSprite(int index)
        {
            string[] flippedSprites = new string[] { "grand-coin", "major-coin", "minor-coin", "mini-coin" };
            return flippedSprites[index];
        }

        protected virtual string GetUnselectedSprite()
        {
            return "ice-block";
        }

        protected virtual void ResetStatusSprite(GameObject medalObj)
        {
            // A hidden medal shows again when SetResultWithAnimation activates it.
            medalObj.SetActive(false);
        }

        public virtual void ChangeLanguage(LanguageData data)
        {
        }

        private static int Count(bool[] flags)
        {
            int n = 0;
            foreach (bool flag in flags)
                if (flag)
                    n++;
            return n;
        }
    }
}
