/*
 * Adds this room's jackpot hand-off, big-win display, win-line sounds and reel-climax frames to
 * the Nami slot base. While enabled, it listens for its jackpot event. On a jackpot it hides the
 * play controls, waits one second, then hands the jackpot and its completion callback to a
 * JackpotGameManagerV2. Win-line sounds are picked in order: five of a kind, free or auto mode,
 * big win, then three tiers of total win against total bet.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Game;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom1300TankAttack : SlotMachineNami , Sound.ICustomAudio,Extra.ICustomEffect
    {
        public JackpotGameManagerV2 jackpotGame;

        public GameObject bigWinContent;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;

        void OnEnable()
        {
            // The handler is removed in OnDisable, so a disabled room ignores jackpots and
            // re-enabling does not subscribe twice.
            NamiSpinManager.OnTriggerJackpotEventRoom1300 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            NamiSpinManager.OnTriggerJackpotEventRoom1300 -= InitializeJackpot;
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            // With no jackpot type, or a win of zero or less, the callback runs at once so play
            // continues; this path expects a non-null callback.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            float delayTime = 1;
            // Hides the controls, then after one second activates the jackpot game, which takes
            // over the callback.
            SM_PlayControllerManager.Instance.ShowPanel(false);
            LeanTween.delayedCall(gameObject, delayTime, () =>
            {
                jackpotGame.gameObject.SetActive(true);
                jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
            });
        }

        public override void ShowBigWin()
        {
            // Looks up the room's big-win component on each call and passes the total win, with 0
            // as the second argument.
            bigWinContent.GetComponent<CustomBigWin.CustomBigWinRoom1300>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        public void WinLineSfx(out float length)
        {
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                // Five of a kind outranks every other case; length returns the clip duration for
                // the caller's timing.
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind);
                length = audioManager.clip.fiveOfAKind.length;
            }
            else
            {
                if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
                {
                    // Free and auto play draw indices 0 to 2, since integer Random.Range excludes
                    // the upper bound.
                    var _SE = audioManager.clip.lineSfx[Random.Range(0, 3)];
                    audioManager.asWinLine.clip = _SE;
                    length = _SE.length;
                    audioManager.asWinLine.Play();
                }
                else if (spinManager.inBigWin)
                {
                    // The big-win clip plays on asBigWin, and asWinLine is not started.
                    audioManager.PlaySfx(audioManager.clip.bigWinSfx, audioManager.asBigWin);
                    length = audioManager.clip.bigWinSfx.length;
                }
                else
                {
                    if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
                    {
                        // Small wins draw indices 0 to 3, so lineSfx needs four clips here, one
                        // more than the free/auto branch uses.
                        var _SE = audioManager.clip.lineSfx[Random.Range(0, 4)];
                        audioManager.asWinLine.clip = _SE;
                        length = _SE.length;
                    }
                    else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet &&
                        spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
                    {
                        // With a bet of 100, wins from 100 to 399 pick lineWin2Sfx 0 or 1, and
                        // wins of 400 or more pick lineWin3Sfx 0 or 1.
                        audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[Random.Range(0, 2)];
                        length = audioManager.asWinLine.clip.length;
                    }
                    else
                    {
                        audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[Random.Range(0, 2)];
                        length = audioManager.asWinLine.clip.length;
                    }
                    // The tiers only assign a clip, so playback starts once here.
                    audioManager.asWinLine.Play();
                }
            }
        }

        public GameObject[] customReelClimax { get => reelClimaxFrame; }

        public void PlayCustomReelClimax(int reelIndex)
        {
            int reel = reelIndex;
            if (reelClimaxFrame != null)
            {
                // Hides the previous reel's frame and shows this one; reelIndex must be between 1
                // and one less than the frame count.
                reelClimaxFrame[reel - 1].SetActive(false);
                reelClimaxFrame[reel].SetActive(true);
            }
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                // Turns every frame off until the next PlayCustomReelClimax call.
                for (int i = 0; i < reelClimaxFrame.Length; i++)
                {
                    reelClimaxFrame[i].SetActive(false);
                }
            }
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            // Reads from the audio manager's shared climax list; index must lie within it.
            return audioManager.clip.reelClimaxSequences[index];
        }
    }
}
