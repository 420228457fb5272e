/*
 * A three-by-three, single-line slot room that hooks a jackpot mini-game into the reel spin
 * manager's static jackpot event. It also picks a win-line sound by comparing the total win with
 * the total bet, and turns one climax frame on and off as its reel climax effect. The event is
 * subscribed in OnEnable and unsubscribed in OnDisable, so a disabled room receives no jackpot
 * calls.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.CustomBigWin;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom700PharaohWays : SlotMachineIntrepid, ICustomEffect, ICustomAudio
    {
        /// <summary>
        /// Points at the jackpot game created most recently; each jackpot creates a new instance
        /// and replaces this reference.
        /// </summary>
        private Room700JackpotGame jackpotGame;

        public GameObject jackpotGamePrefab;
        public GameObject bigWinContent;

        public AudioClip[] lineSfx;
        public AudioClip lineWin2Sfx;
        public AudioClip lineWin3Sfx;
        public AudioClip lineWin4Sfx;

        [Header("Climax Event")]
        public GameObject climaxFrame;
        public AudioClip climaxSoundClip;

        private void OnEnable()
        {
            ReelSpinManagerV2.OnTriggerJackpotEvent += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ReelSpinManagerV2.OnTriggerJackpotEvent -= InitializeJackpot;
        }

        #region Check Total Expected Lines
        public override int Rows()
        {
            return 3;
        }

        public override int Cols()
        {
            return 3;
        }

        public override int TotalLines()
        {
            return 1;
        }
        #endregion

        /// <summary>
        /// A NONE type or a non-positive amount skips the mini-game and invokes the continuation at
        /// once. Otherwise the continuation is passed on to the jackpot game, which then owns when
        /// the spin flow resumes.
        /// </summary>
        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // Trigger jackpot win and only appear if jackpot win amount is more than 0.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction.Invoke();
                return;
            }

            float delayInSec = 1f;
            // The play panel is hidden straight away, while the prefab appears only after the
            // one-second delay.
            SM_PlayControllerManager.Instance.ShowPanel(false);
            // The delayed call is bound to this gameObject.
            LeanTween
                .delayedCall(gameObject, delayInSec, () =>
                {
                    GameObject jackpotGame = Instantiate(jackpotGamePrefab);
                    this.jackpotGame = jackpotGame.GetComponent<Room700JackpotGame>();
                    this.jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
                }
        );
        }

        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<CustomBigWinRoom700>().ShowBigWinContent(spinManager.slotdata.totalWin);
        }

        #region Line Sound FX
        /// <summary>
        /// The clip length is returned through the out parameter so the caller knows how long the
        /// sound runs. A five-of-a-kind win takes priority over every win tier and leaves the music
        /// volume unchanged.
        /// </summary>
        public void WinLineSfx(out float audioClipLength)
        {
            SoundManager.StopSFX();
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioClipLength = SM_AudioManager.Instance.fiveOfAKind.length;
                SoundManager.PlaySFX(SM_AudioManager.Instance.fiveOfAKind);
            }
            else
            {
                // Music above 0.2 is lowered to 0.2; music already at or below 0.2 is muted.
                if (SoundManager.GetVolumeMusic() > 0.2f)
                {
                    SoundManager.SetVolumeMusic(0.2f);
                }
                else
                {
                    SoundManager.SetVolumeMusic(0.0f);
                }
                if (spinManager.inBigWin)
                {
                    // During a big win no clip is played here; only the big-win clip's length is
                    // reported.
                    audioClipLength = SM_AudioManager.Instance.bigWinSfx.length;
                }
                else if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
                {
                    // The integer Random.Range excludes its upper bound, so only indices 0 to 2
                    // are used and lineSfx needs at least three clips.
                    var lineSfx_ = lineSfx[UnityEngine.Random.Range(0, 3)];
                    audioClipLength = lineSfx_.length;
                    SoundManager.PlaySFX(lineSfx_);
                }
                else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < (spinManager.slotdata.totalBet * 3))
                {
                    audioClipLength = lineWin2Sfx.length;
                    SoundManager.PlaySFX(lineWin2Sfx);
                }
                else if (spinManager.slotdata.totalWin >= (spinManager.slotdata.totalBet * 3) && spinManager.slotdata.totalWin < (spinManager.slotdata.totalBet * 7))
                {
                    audioClipLength = lineWin3Sfx.length;
                    SoundManager.PlaySFX(lineWin3Sfx);
                }
                else
                {
                    audioClipLength = lineWin4Sfx.length;
                    SoundManager.PlaySFX(lineWin4Sfx);
                }
            }
        }
        #endregion

        // Custom Climax Effect
        public GameObject[] customReelClimax => new[] { climaxFrame };

        /// <summary>
        /// reelIndex is ignored, so the same frame is shown whichever reel triggers the climax.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            climaxFrame.gameObject.SetActive(true);
        }

        public void ResetCustomReelClimax()
        {
            climaxFrame.gameObject.SetActive(false);
        }

        /// <summary>
        /// index is ignored, so every call returns the single climax clip.
        /// </summary>
        public virtual AudioClip GetClimaxSoundSet(int index = 0)
        {
            return climaxSoundClip;
        }
    }
}
