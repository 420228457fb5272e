using System;
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// Base of the first jackpot games (wheel rooms 700, 1000): takes the spin result's jackpot type and amount,
    /// deals the game with the JackpotHandler, and once the room's reveal has made the jackpot shows the win
    /// through the jackpot animation (an IJackpotWinAnimation), which hands back to the slot with the done action.
    /// The rooms hold their jackpot game under this type (JackpotGameManagerV2 and its pick-one and flip-three games
    /// derive from it). The jackpot types are the global JackpotType's.
    /// </summary>
    public class JackpotGameManager : MonoBehaviour
    {
        [Header("Jackpot Game")]
        public GameObject jackpotBackground;
        public GameObject jackpotGame;
        public GameObject jackpotAnimation;
        //blocks the player's input while a reveal or the win plays
        public GameObject disableIceBlockObject;
        public AudioClip jackpotBgm;

        /// <summary>
        /// -1 means no game is running. CleanUp puts it back.
        /// </summary>
        protected int jackpotType = -1;
        protected long jackpotWinAmount;
        protected Action onCompleteAction;
        protected bool isTriggerJackpotAnimation;
        protected JackpotHandler jackpotHandler = new JackpotHandler();
        protected GameAudioManager audioManager;

        protected virtual void Awake()
        {
            audioManager = FindObjectOfType<GameAudioManager>();
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        public virtual void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // With no jackpot or no positive amount, the done action runs at once. Nothing is
            // shown and the stored state is left as it was.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                if (onFinishedAction != null)
                    onFinishedAction();
                return;
            }

            this.jackpotType = jackpotType;
            this.jackpotWinAmount = jackpotWinAmount;
            onCompleteAction = onFinishedAction;

            // This entry point always deals 12 cells needing 3 picks.
            PrepareJackpotGame(jackpotType, 12, 3);
            PlayJackpotBGM();

            if (jackpotBackground != null)
                jackpotBackground.SetActive(true);
            if (jackpotGame != null)
                jackpotGame.SetActive(true);
        }

        protected virtual void PrepareJackpotGame(int jackpotType, int size = 12, int clickNeeded = 3)
        {
            // The input blocker stays active after a win until the next game is prepared here.
            isTriggerJackpotAnimation = false;
            if (disableIceBlockObject != null)
                disableIceBlockObject.SetActive(false);

            // A fresh handler per game, so picks from an earlier game never count.
            jackpotHandler = new JackpotHandler();
            jackpotHandler.GenerateGame(jackpotType, size, clickNeeded);
        }

        protected virtual void PlayJackpotBGM()
        {
            if (audioManager != null)
                audioManager.EnterJackpot();
        }

        //After a reveal (of time seconds): when it made the jackpot, show the win.
        protected IEnumerator VerifyIfWinJackpotGame(float time)
        {
            // The flag is set before the wait. Several reveals finishing after the win, even
            // during that wait, therefore start the win only once.
            if (!jackpotHandler.isWin() || isTriggerJackpotAnimation)
                yield break;

            isTriggerJackpotAnimation = true;
            // Blocks input during the wait and while the win plays.
            if (disableIceBlockObject != null)
                disableIceBlockObject.SetActive(true);

            yield return new WaitForSeconds(time);

            if (jackpotAnimation != null)
                jackpotAnimation.SetActive(true);
            DoJackpotWinHandler();
        }

        protected virtual void DoJackpotWinHandler()
        {
            IJackpotWinAnimation winAnimation = jackpotAnimation != null ? jackpotAnimation.GetComponent<IJackpotWinAnimation>() : null;
            // Copied first because HideJackpotGame calls CleanUp, which nulls onCompleteAction.
            Action done = onCompleteAction;
            if (winAnimation == null)
            {
                // Without an animation, the game is hidden before the done action returns control
                // to the slot.
                HideJackpotGame();
                if (done != null)
                    done();
                return;
            }

            // Set before activation so the game is hidden and cleared when the animation exits.
            winAnimation.SetCallBackOnExit(HideJackpotGame);
            winAnimation.ActivateJackpotAnimation(jackpotType, jackpotWinAmount, done);
        }

        protected virtual void HideJackpotGame()
        {
            if (jackpotGame != null)
                jackpotGame.SetActive(false);
            if (jackpotBackground != null)
                jackpotBackground.SetActive(false);
            // Hands audio back to the room's default music.
            if (audioManager != null)
                audioManager.EnterDefault();
            CleanUp();
        }

        //Forget the finished game.
        protected virtual void CleanUp()
        {
            jackpotType = -1;
            jackpotWinAmount = 0;
            onCompleteAction = null;
            isTriggerJackpotAnimation = false;
        }
    }
}
