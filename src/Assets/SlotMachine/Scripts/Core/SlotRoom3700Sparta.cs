/*
 * Runs one slot room on top of SlotMachineP038 and adds its jackpot hand-off, win-sound choice,
 * localisation and reel-climax frames. While the object is enabled it listens for the room's
 * jackpot event and, when a real jackpot arrives, hides the play panel and passes control to the
 * jackpot game. The win-sound methods pick a clip from the ratio of total win to total bet and
 * return its length in seconds, so the caller knows how long to wait. On a language change it
 * swaps the free-spin header sprites and the toast texts.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom3700Sparta : SlotMachineP038, ICustomEffect, ICustomAudioV2, ILanguageManager
    {
        public GameObject bigWinContent;
        public JackpotGameManager jackpotGame;
        /// <summary>
        /// Set to true when a jackpot game is shown; the only reset in this class is in Awake.
        /// </summary>
        public bool inJackpotMode;

        //New UI
        [SerializeField] private SlotGameToast toast;
        public SpriteRenderer[] freespinObj;
        /// <summary>
        /// Indexed by the integer locale code, so it needs one sprite for every locale code that
        /// can arrive.
        /// </summary>
        public Sprite[] freespinTxt;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;

        [SerializeField] private AudioClip[] reelClimaxSoundSet;

        private void OnEnable()
        {
            // Subscribed here and removed in OnDisable, so only an enabled room reacts to the
            // jackpot event.
            Room3700SpinManager.OnTriggerJackpotEventRoom3700 += InitializeJackpot;
        }
        
        protected override void OnDisable()
        {
            base.OnDisable();
            Room3700SpinManager.OnTriggerJackpotEventRoom3700 -= InitializeJackpot;
        }

        /// <summary>
        /// With no jackpot type or a non-positive amount, it runs the callback at once so the
        /// caller's flow continues. Otherwise it hides the play panel, activates the jackpot game
        /// and passes the callback on to it.
        /// </summary>
        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            } 
            
            inJackpotMode = true;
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
            // Delegates to the ICustomBigWin component on bigWinContent, passing the spin's total
            // win and 0 as the second argument.
            bigWinContent.GetComponent<ICustomBigWin>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        public override int Rows()
        {
            return 4;
        }

        /// <summary>
        /// Returns the chosen clip's length so the caller can wait. Outside free and auto spins the
        /// clip tier comes from win versus bet: with bet 100, a win of 60 picks lineSfx, 250 picks
        /// lineWin2Sfx, and 400 or more picks lineWin3Sfx.
        /// </summary>
        public float AllWinSfx()
        {
            float waitTime = 0;
            // An AutoSpinCount of -1 counts as auto spin, the same as any positive count. In these
            // modes only the plain line clip plays, whatever the win size.
            if (spinManager.currentMode == (int)CFreeSpinMode.Freespin || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                AudioClip lineSfx = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = lineSfx;
                audioManager.asWinLine.Play();
                return lineSfx.length;
            }

            if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                AudioClip lineSfx = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = lineSfx;
                waitTime = lineSfx.length;
            }
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet
                     && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
            {
                audioManager.asWinLine.clip =
                    audioManager.clip.lineWin2Sfx[Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];

                waitTime = audioManager.asWinLine.clip.length;
            }
            else
            {
                audioManager.asWinLine.clip =
                    audioManager.clip.lineWin3Sfx[Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                waitTime = audioManager.asWinLine.clip.length;
            }

            audioManager.asWinLine.Play();
            return waitTime;
        }

        public float FiveOfAKindSfx()
        {
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind);
                return audioManager.clip.fiveOfAKind.length;
            }

            return 0f;
        }

        /// <summary>
        /// Same tiers as AllWinSfx, but while a big win is showing it plays nothing and returns the
        /// big-win clip's length, so the caller waits for that sound instead.
        /// </summary>
        public float GeneralWinSfx()
        {
            float waitTime;
            if (spinManager.currentMode == (int)CFreeSpinMode.Freespin || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
            {
                if (spinManager.inBigWin)
                {
                    return audioManager.clip.bigWinSfx.length;
                }

                AudioClip lineSfx = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = lineSfx;
                audioManager.asWinLine.Play();
                return lineSfx.length;
            }

            if (spinManager.inBigWin)
            {
                return audioManager.clip.bigWinSfx.length;
            }
            
            if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
            {
                AudioClip lineSfx = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                audioManager.asWinLine.clip = lineSfx;
                waitTime = lineSfx.length;
            }
            else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet &&
                     spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
            {
                audioManager.asWinLine.clip =
                    audioManager.clip.lineWin2Sfx[Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];

                waitTime = audioManager.asWinLine.clip.length;
            }
            else
            {
                audioManager.asWinLine.clip =
                    audioManager.clip.lineWin3Sfx[Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                waitTime = audioManager.asWinLine.clip.length;
            }

            audioManager.asWinLine.Play();
            return waitTime;
        }

        /// <summary>
        /// Has no body, so stop requests have no effect in this room.
        /// </summary>
        public void StopSfx()
        {
        }

        public void ChangeLanguage(LanguageData data)
        {
            //HeaderObj
            foreach (var sprRenderer in freespinObj)
            {
                // Every header renderer gets the same sprite for the current locale.
                sprRenderer.sprite = freespinTxt[(int)data.localeCode];
            }
            
            toast.UpdateLocaleData(data.room3700NormToast, data.room3700FreeToast, data.room3700SpinningToast);
        }

        #region EventReelClimax

        //Climax Event
        public GameObject[] customReelClimax => reelClimaxFrame;

        /// <summary>
        /// Turns off the previous reel's frame and turns on this one, so it expects reelIndex of at
        /// least 1. For example, reelIndex 3 hides frame 2 and shows frame 3.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            int lastReel = reelIndex - 1; 
            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[lastReel].SetActive(false);
                reelClimaxFrame[reelIndex].SetActive(true);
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
            // Reads from the audio manager's reelClimaxSequences, not from the serialized
            // reelClimaxSoundSet field.
            return this.audioManager.clip.reelClimaxSequences[index];
        }
        
        #endregion

        protected override void ReadyToPlay()
        {
            //ใช้ LastLogin ไม่ได้ ต้องเช็ค FreePlay สดเสมอ
            isLastLogin = false; 
            // isLastLogin is cleared before the base method runs, so the base logic sees false.
            base.ReadyToPlay();
        }
    }
}
