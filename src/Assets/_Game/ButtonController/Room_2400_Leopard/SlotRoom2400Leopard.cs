/*
 * Customizes a 50-line, 4-row slot room on its base machine, adding jackpot handling, a win BGM
 * cycle in place of tiered win-line clips, localized free-spin sprites and toasts, and reel climax
 * frames. Awake sets the normal win BGM, casts the base play and free-spin controllers to this
 * room's types and registers for language changes. The win sound methods fade the win BGM in,
 * start a coroutine that fades it out after the active controller's coin loop time, and report 2
 * seconds. The coroutine handle is kept so CancelCoinBgm can stop the pending fade-out. The room's
 * jackpot event is handled only while the component is enabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.CustomBigWin;

namespace ValbeTia.SlotMachine
{
    using ValbeTia.SlotMachine.Component;
    using ValbeTia.Utils;

    public class SlotRoom2400Leopard : SlotMachineP025, ICustomEffect, ICustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        public JackpotGameManager jackpotGame;
        public bool inJackpotMode;
        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

        [SerializeField] private SlotGameToast toast;

        /// <summary>
        /// Typed views of the base controllers, set in Awake; the casts throw if the base
        /// controllers are of other types.
        /// </summary>
        private ValbeTia.SlotMachine.Controller.Room2400PlayController playControllerRoom2400;
        private ValbeTia.SlotMachine.Controller.Room2400FreeSpinController freeControllerRoom2400;
        /// <summary>
        /// The latest fade-out coroutine, kept for CancelCoinBgm.
        /// </summary>
        private Coroutine coinLoopBgm;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField] private AudioClip[] reelClimaxSoundSet;

        #region MONOBEHAVIOUR METHODS
        protected override void Awake()
        {
            base.Awake();
            inJackpotMode = false;
            // Installs the normal win BGM on the room's audio manager at startup.
            ValbeTia.SlotMachine.Sound.WinBgmGameAudioManager.ChangeWinBgmWith(audioManager, audioManager.clip.normalWinBgm, true);

            playControllerRoom2400 = (Room2400PlayController)playController;
            freeControllerRoom2400 = (Room2400FreeSpinController)freeSpinPlayController;

            LanguageManager.Register(this);
        }

        private void OnEnable()
        {
            Room2400SpinManager.OnTriggerJackpotEventRoom2400 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            Room2400SpinManager.OnTriggerJackpotEventRoom2400 -= InitializeJackpot;
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // With no jackpot type or a non-positive amount, the callback runs immediately instead
            // of the jackpot game.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0L)
            {
                onFinishedAction.Invoke();
                return;
            }

            inJackpotMode = true;
            SM_PlayControllerManager.Instance.ShowPanel(false);

            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }
        #endregion

        #region OVERRIDE METHODS

        public override void CancelCoinBgm()
        {
            // Stopping the pending coroutine prevents its delayed fade-out call.
            if (coinLoopBgm != null)
                StopCoroutine(coinLoopBgm);
        }

        public override int[] LineBetValues()
        {
            // A valid personalized bet limit replaces the base line bets.
            if (personalizeBetLimit.IsValid())
                return personalizeBetLimit.lineBets;

            return base.LineBetValues();
        }

        public override void ShowBigWin()
        {
            // Goes through the ICustomBigWin interface, so any component implementing it on
            // bigWinContent can show the total win.
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        public override int TotalLines()
        {
            return 50;
        }

        public override int Rows()
        {
            return 4;
        }

        /// <summary>
        /// In free mode or auto-spin (count above zero or -1), the BGM cycle runs only outside a
        /// big win and uses the free-spin controller's coin loop time. In normal play it always
        /// runs, uses the play controller's time plus 0.6 s, and also plays the win-line source.
        /// For example, a coin loop time of 1.4 s in normal play fades the BGM out after 2.0 s.
        /// Every path returns 2 seconds.
        /// </summary>
        public float AllWinSfx()
        {
            float clipLength = 0;

            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                if (!spinManager.inBigWin)
                {
                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
                    coinLoopBgm = StartCoroutine(StopWinBgm(freeControllerRoom2400.CoinLoopTime()));
                }

                clipLength = 2f;
                return clipLength;
            }

            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
            clipLength = 2f;
            coinLoopBgm = StartCoroutine(StopWinBgm(playControllerRoom2400.CoinLoopTime() + 0.6f));
            audioManager.asWinLine.Play();

            return clipLength;
        }

        public float FiveOfAKindSfx()
        {
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind, false);
                return audioManager.clip.fiveOfAKind.length;
            }
            return 0f;
        }

        /// <summary>
        /// Same as AllWinSfx, except that in normal play a big win returns the big-win clip length
        /// and skips the BGM cycle.
        /// </summary>
        public float GeneralWinSfx()
        {
            float clipLength = 0;

            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                if (!spinManager.inBigWin)
                {
                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
                    coinLoopBgm = StartCoroutine(StopWinBgm(freeControllerRoom2400.CoinLoopTime()));
                }

                clipLength = 2f;
                return clipLength;
            }

            if (spinManager.inBigWin) return audioManager.clip.bigWinSfx.length;

            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
            clipLength = 2f;
            coinLoopBgm = StartCoroutine(StopWinBgm(playControllerRoom2400.CoinLoopTime() + 0.6f));
            audioManager.asWinLine.Play();

            return clipLength;
        }

        private IEnumerator StopWinBgm(float waitTime)
        {
            // Waits the given seconds, then fades the win BGM out.
            yield return new WaitForSeconds(waitTime);
            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
        }

        public void StopSfx()
        {

        }
        #endregion

        #region LOCALE METHODS

        public void ChangeLanguage(LanguageData data)
        {
            // freespinTxt is indexed by the numeric locale code, so its order must match the
            // locale code values; every free-spin renderer gets the same sprite.
            foreach (var sprite in freespinObj)
                sprite.sprite = freespinTxt[(int)data.localeCode];

            toast.UpdateLocaleData(data.room2400NormToast, data.room2400FreeToast, data.room2400SpinningToast);
        }
        #endregion

        #region ICustomEffect METHODS

        public GameObject[] customReelClimax { get => reelClimaxFrame; }

        /// <summary>
        /// Turns off the frame for reelIndex - 1 and turns on the frame for reelIndex, so reelIndex
        /// must be at least 1 and within the array.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            int curr = reelIndex;

            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[curr - 1].SetActive(false);
                reelClimaxFrame[curr].SetActive(true);
            }
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                // Clears all highlights.
                for (var i = 0; i < reelClimaxFrame.Length; i++)
                    reelClimaxFrame[i].SetActive(false);
            }
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            // Indexes into the audio manager's climax sequences.
            return audioManager.clip.reelClimaxSequences[index];
        }
        #endregion
    }
}
