using System;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// The ice-block jackpot game of Room400, and of the rooms built on it (Room600, Room800): the blocks hide
    /// jackpot coins; each block broken shows its coin and fills a medal of that jackpot on the progress bar
    /// (three medals a jackpot: grand, major, minor, mini), until one jackpot has its three.
    /// </summary>
    public class Room400FlipThreeJackpotGame : JackpotGameManager, ILanguageManager
    {
        private const int MEDALS_PER_JACKPOT = 3;

        public GameObject[] selectionObjects;
        public GameObject[] statusProgressObjects;
        public ParticleSystem particle;
        public AudioClip iceBreaksfx;
        public AudioClip revealIceBlockSfx;

        protected bool[] selectionClickedArray;
        protected bool disableAllBlockClick;
        protected SpriteUtility spriteUtil = new SpriteUtility();

        protected override void Awake()
        {
            base.Awake();
            LanguageManager.Register(this);
        }

        protected virtual void Start()
        {
            for (int i = 0; i < selectionObjects.Length; i++)
            {
                int index = i;
                tk2dUIItem item = selectionObjects[i].GetComponent<tk2dUIItem>();
                if (item != null)
                    item.OnClick += () => RevealASelection(index);
            }
        }

        public override void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            onCompleteAction = onFinishedAction;
            PrepareJackpotGame(jackpotType);
            PlayJackpotBGM();
            jackpotBackground.SetActive(true);
            jackpotGame.SetActive(true);
        }

        /// <summary>A new game: every block whole, the progress bar empty.</summary>
        protected virtual void PrepareJackpotGame(int jackpotType)
        {
            selectionClickedArray = new bool[selectionObjects.Length];
            disableAllBlockClick = false;
            PrepareJackpotGame(jackpotType, selectionObjects.Length, MEDALS_PER_JACKPOT);
            foreach (GameObject selection in selectionObjects)
                selection.GetComponent<tk2dSprite>().SetSprite(GetUnselectedSprite());
            foreach (GameObject status in statusProgressObjects)
                ResetStatusSprite(status);
        }

        /// <summary>Breaks a block: its coin shows, its medal fills, and the game checks for the win.</summary>
        protected virtual void RevealASelection(int index)
        {
            if (selectionClickedArray[index] || disableAllBlockClick)
                return;
            selectionClickedArray[index] = true;
            if (iceBreaksfx != null)
                SoundManager.PlaySFX(iceBreaksfx);

            int type = jackpotHandler.PickOneFromTheGame();
            float revealTime = SetResultWithAnimation(selectionObjects[index], GetFlippedSprite(type));
            float medalTime = RevealAProgressMedal(type, revealTime);
            disableAllBlockClick = jackpotHandler.isWin();
            StartCoroutine(VerifyIfWinJackpotGame(revealTime + medalTime));
        }

        /// <summary>Shows the sprite on the object; returns the time it takes.</summary>
        protected virtual float SetResultWithAnimation(GameObject gameObj, string spriteName, bool skipAnimation = false)
        {
            gameObj.SetActive(true);
            gameObj.GetComponent<tk2dSprite>().SetSprite(spriteName);
            return skipAnimation ? 0f : 0.5f;
        }

        /// <summary>Fills the next medal of the jackpot the coin belongs to; returns the time it takes.</summary>
        protected virtual float RevealAProgressMedal(int jackpotType, float timeDelayToShowAMedal = 0f)
        {
            if (revealIceBlockSfx != null)
                SoundManager.PlaySFX(revealIceBlockSfx);
            int found;
            switch (jackpotType)
            {
                case 0: found = jackpotHandler.grand++; break;
                case 1: found = jackpotHandler.major++; break;
                case 2: found = jackpotHandler.minor++; break;
                default: found = jackpotHandler.mini++; break;
            }
            GameObject medal = statusProgressObjects[jackpotType * MEDALS_PER_JACKPOT + found];
            SetResultWithAnimation(medal, GetStatusProgressSprite(jackpotType), true);
            return timeDelayToShowAMedal + 0.5f;
        }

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
            medalObj.SetActive(false);
        }

        public virtual void ChangeLanguage(LanguageData data)
        {
        }
    }
}
