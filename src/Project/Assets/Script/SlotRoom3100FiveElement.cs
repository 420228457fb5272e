/*
 * Runs a slot room that adds a jackpot mini-game, win sounds picked by win size, localized
 * free-spin sprites and toast text, and per-reel climax frames. The jackpot handler is subscribed
 * in OnEnable and removed in OnDisable, so it only reacts while the room is enabled. Awake hides
 * the objects in objectToActiveWhenReady and ReadyToPlay shows them again. Both win-sound methods
 * play a plain line clip during free or auto spins, and otherwise pick a clip tier from how
 * totalWin compares with totalBet, returning the clip length so the caller can wait for it.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using System;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Component;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom3100FiveElement : SlotMachineP032, ICustomEffect, ICustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        public JackpotGameManager jackpotGame;
        /// <summary>
        /// Hidden in Awake and made visible again one by one in ReadyToPlay.
        /// </summary>
        public GameObject[] objectToActiveWhenReady;
        /// <summary>
        /// Set true when a jackpot game starts; within this class it is only reset in Awake.
        /// </summary>
        public bool inJackpotMode;

        [SerializeField]
        private SlotGameToast toast = null;

        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;

        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;

        private void OnEnable()
        {
            Room3100SpinManager.OnTriggerJackpotEventRoom3100 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Room3100SpinManager.OnTriggerJackpotEventRoom3100 -= InitializeJackpot;
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // A NONE jackpot type or a non-positive amount skips the mini-game and completes
            // straight away through the callback.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
            }
            else
            {
                inJackpotMode = true;
                // The play panel is hidden and the callback is handed on, so the jackpot game
                // decides when the spin flow resumes.
                SM_PlayControllerManager.Instance.ShowPanel(false);
                jackpotGame.gameObject.SetActive(true);
                jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
            }
        }

        public override void CancelCoinBgm()
        {

        }

        protected override void Awake()
        {
            base.Awake();
            inJackpotMode = false;

            LanguageManager.Register(this);
            foreach (var objParts in objectToActiveWhenReady)
            {
                objParts.SetActive(false);
            }
        }

        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        /// <summary>
        /// The room reports a single line whatever the bet layout.
        /// </summary>
        public override int TotalLines()
        {
            return 1;
        }

        /// <summary>
        /// Plays a win clip on asWinLine and returns its length in seconds so the caller can time
        /// what follows.
        /// </summary>
        public float AllWinSfx()
        {
            var sfxLength = 0f;
            // In free mode or while auto spin is active (a positive count or -1), any win uses a
            // random plain line clip and returns at once.
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE ||
                spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                var audioClip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = audioClip;
                audioManager.asWinLine.Play();

                return audioClip.length;
            }

            // Tiers by win against bet, e.g. with totalBet 100: a win of 50 uses lineSfx, 250 uses
            // lineWin2Sfx (at least 1x and under 4x), and 400 or more uses lineWin3Sfx.
            if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                var audioClip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = audioClip;

                sfxLength = audioClip.length;
            }
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                sfxLength = audioManager.asWinLine.clip.length;
            }
            else
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                sfxLength = audioManager.asWinLine.clip.length;
            }

            audioManager.asWinLine.Play();

            return sfxLength;
        }

        /// <summary>
        /// Returns 0 when the win is not five of a kind, so callers can add the result to a wait
        /// time without a check.
        /// </summary>
        public float FiveOfAKindSfx()
        {
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind);
                return audioManager.clip.fiveOfAKind.length;
            }
            else
                return 0;
        }

        public float GeneralWinSfx()
        {
            var sfxLength = 0f;

            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE ||
                spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                // During a big win no line clip is played; only the big-win clip length is
                // returned so the caller waits for that sound.
                if (spinManager.inBigWin)
                {
                    return audioManager.clip.bigWinSfx.length;
                }

                var audioClip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = audioClip;
                audioManager.asWinLine.Play();

                return audioClip.length;
            }

            if (spinManager.inBigWin)
            {
                return audioManager.clip.bigWinSfx.length;
            }

            if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                var audioClip = audioManager.clip.lineSfx[UnityEngine.Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = audioClip;

                sfxLength = audioClip.length;
            }
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                sfxLength = audioManager.asWinLine.clip.length;
            }
            else
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[UnityEngine.Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                sfxLength = audioManager.asWinLine.clip.length;
            }

            audioManager.asWinLine.Play();

            return sfxLength;
        }

        public void StopSfx()
        {
        }

        public void ChangeLanguage(LanguageData data)
        {
            foreach (SpriteRenderer sprites in freespinObj)
            {
                // The locale code's integer value indexes freespinTxt, so the sprite array must
                // follow the enum's order.
                sprites.sprite = freespinTxt[(int)data.localeCode];
            }

            toast.UpdateLocaleData(data.room3100NormToast, data.room3100FreeToast, data.room2900SpinningToast);
        }

        public GameObject[] customReelClimax
        {
            get
            {
                return reelClimaxFrame;
            }
        }
        /// <summary>
        /// Moves the climax highlight on by one reel: the previous frame is turned off and this
        /// reel's frame turned on, so reelIndex must be at least 1 and below the frame count.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            var reelNumber = reelIndex;
            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[reelNumber - 1].SetActive(false);
                reelClimaxFrame[reelNumber].SetActive(true);
            }
        }
        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                for (int i = 0; i < reelClimaxFrame.Length; i++)
                {
                    reelClimaxFrame[i].SetActive(false);
                }
            }
        }
        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            return audioManager.clip.reelClimaxSequences[index];

        }

        protected override void ReadyToPlay()
        {
            // Cleared before the base call so the base ready logic runs with the flag already
            // false.
            isLastLogin = false;

            base.ReadyToPlay();
            foreach (var objParts in objectToActiveWhenReady)
            {
                // Requires audioManager to be a Room3100AudioManager; the enter clip is played
                // once for each object shown.
                audioManager.PlaySfx(((Room3100AudioManager)audioManager).enterBasespinSfx);
                objParts.SetActive(true);
            }
        }
    }
}
