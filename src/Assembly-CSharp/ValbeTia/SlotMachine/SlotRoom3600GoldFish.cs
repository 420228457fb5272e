/*
 * Runs the room 3600 machine. It starts the jackpot game when the spin manager raises its jackpot
 * event, picks win sounds by comparing the total win with the bet, swaps localized free-spin
 * sprites and toast texts, and switches the reel climax frames. The jackpot handler is added in
 * OnEnable and removed in OnDisable, so only an enabled machine reacts to jackpots. Each sound
 * method returns the length of the clip it chose, which callers can use as a delay before moving
 * on.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Component;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom3600GoldFish : SlotMachineP037, ICustomEffect, ICustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        public JackpotGameManager jackpotGame;
        /// <summary>
        /// Set when a jackpot game starts; Awake resets it.
        /// </summary>
        public bool inJackpotMode = false;
        [SerializeField] private SlotGameToast toast;

        public SpriteRenderer[] freespinObj;
        public Sprite[] freespinTxt;

        [Header("Climax Event")]
        [SerializeField] public GameObject[] reelClimaxFrame;
        [SerializeField] private AudioClip[] reelClimaxSoundSet;

        private void OnEnable()
        {
            // The event is static, so the matching removal in OnDisable stops a disabled or
            // destroyed machine from still receiving jackpots.
            Room3600SpinManager.OnTriggerJackpotEventRoom3600 += InitializeJackpot;
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            Room3600SpinManager.OnTriggerJackpotEventRoom3600 -= InitializeJackpot;
        }
        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            // With no jackpot type or a non-positive amount, the jackpot game is skipped and the
            // callback runs right away, so the spin flow can continue.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }
            inJackpotMode = true;
            // Hides the play panel, then passes the callback to the jackpot game, which runs the
            // finishing step itself.
            playController.ShowPanel(false);
            jackpotGame.gameObject.SetActive(true);
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }
        protected override void Awake()
        {
            base.Awake();

            inJackpotMode = false;
            LanguageManager.Register(this);
        }

        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin);
        }
        public override int Rows()
        {
            return 4;
        }

        public float AllWinSfx()
        {
            float delayStop = 0f;
            // In free spins and auto spin (a count above 0, or -1), the win size is ignored and a
            // random plain line clip is always used.
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                // Random.Range with ints excludes the upper bound, so any element of lineSfx can
                // be chosen.
                AudioClip spcSfx = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = spcSfx;
                audioManager.asWinLine.Play();                
                return spcSfx.length;
            }


            // The clip depends on the total win compared with the total bet: below 1x uses
            // lineSfx, from 1x up to but not including 4x uses lineWin2Sfx, and 4x or more uses
            // lineWin3Sfx. With a bet of 100, a win of 250 picks lineWin2Sfx and a win of 400
            // picks lineWin3Sfx.
            if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                AudioClip spcSfx = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = spcSfx;
                delayStop = spcSfx.length;
            }
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                delayStop = audioManager.asWinLine.clip.length;
            }
            else
            {
                audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                delayStop = audioManager.asWinLine.clip.length;
            }
            audioManager.asWinLine.Play();

            return delayStop;
        }

        public float FiveOfAKindSfx()
        {
            // Plays only when the win is five of a kind; otherwise it returns 0 so the caller adds
            // no delay.
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind);
                return audioManager.clip.fiveOfAKind.length;
            }
            return 0f;
        }

        public float GeneralWinSfx()
        {
            float delayStop = 0f;
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {

                // During a big win nothing is played here; the big-win clip length is returned so
                // the caller waits for that clip.
                if (spinManager.inBigWin)
                {
                    return audioManager.clip.bigWinSfx.length;
                }
                else
                {
                    AudioClip spcSfx = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                    audioManager.asWinLine.clip = spcSfx;
                    audioManager.asWinLine.Play();
                    delayStop = spcSfx.length;
                    return delayStop;
                }

            }

            if (spinManager.inBigWin)
            {
                return audioManager.clip.bigWinSfx.length;
            }
            else
            {
                if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
                {
                    AudioClip spcSfx = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                    audioManager.asWinLine.clip = spcSfx;
                    delayStop = spcSfx.length;
                }
                else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
                {
                    audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                    delayStop = audioManager.asWinLine.clip.length;
                }
                else
                {
                    audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                    delayStop = audioManager.asWinLine.clip.length;
                }
            }
            audioManager.asWinLine.Play();

            return delayStop;
        }

        /// <summary>
        /// Does nothing; clips started by the methods above are left to play to the end.
        /// </summary>
        public void StopSfx() { }

        public void ChangeLanguage(LanguageData data)
        {

            foreach (var obj in freespinObj)
            {

                // localeCode is also the index into freespinTxt, so the array needs one sprite per
                // locale, in the same order as the enum.
                obj.sprite = freespinTxt[(int)data.localeCode];

            }
            toast.UpdateLocaleData(data.room3600NormToast, data.room3600FreeToast, data.room3600SpinningToast);
        }

        public GameObject[] customReelClimax
        {
            get
            {
                return reelClimaxFrame;
            }
        }

        public void PlayCustomReelClimax(int reelIndex)
        {
            var index = reelIndex;

            if (reelClimaxFrame != null)
            {
                // Moves the highlight one reel along, so reelIndex 3 hides frame 2 and shows frame
                // 3. reelIndex must be at least 1 and less than the array length.
                reelClimaxFrame[index - 1].SetActive(false);
                reelClimaxFrame[index].SetActive(true);
            }
        }
        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                for (int index = 0; index < reelClimaxFrame.Length; index++)
                {
                    reelClimaxFrame[index].SetActive(false);
                }
            }
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            // Reads from the audio manager's reelClimaxSequences; the index defaults to the first
            // entry.
            return audioManager.clip.reelClimaxSequences[index];
        }


        protected override void ReadyToPlay()
        {
            // Clears isLastLogin before the base setup runs, so the base ReadyToPlay sees it as
            // false.
            isLastLogin = false;
            base.ReadyToPlay();
        }
    }
}
