/*
 * Sets up a 25-line slot room on top of SlotMachineKiwi, with its own jackpot, big-win, win-sound,
 * reel-climax and wild-animation behaviour. While enabled it handles SlotIconManager icon
 * assignments, giving the expandable wild a random intro clip. It also handles KiwiSpinManager's
 * room jackpot trigger, which spawns the jackpot game under parent after one second. WinLineSfx
 * stores the length of the clip it plays in targetAudioClipLength, and ShowBigWin waits that long
 * before showing the big-win panel, so the panel's timing depends on WinLineSfx having run first.
 */
using System;
using Integrate;
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.CustomBigWin;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom900Kabuki : SlotMachineKiwi, ICustomEffect, ICustomAudio
    {
        public ExpandableWild expandableWildObject;

        private Room900FlipThreeJackpotGame jackpotGame;

        public GameObject jackpotGamePrefab;
        public Transform parent;
        public GameObject bigWinContent;
        public AudioClip[] lineSfx;
        public AudioClip lineWin2Sfx;
        public AudioClip lineWin3Sfx;

        /// <summary>
        /// WinLineSfx writes this in every branch except the big-win one, which leaves the earlier
        /// value in place. ShowBigWin reads it as its delay. It starts at 0.
        /// </summary>
        private float targetAudioClipLength;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;

        [SerializeField] private AudioClip[] reelClimaxSoundSet;
        public GameObject[] customReelClimax { get { return reelClimaxFrame; } }

        /// <summary>
        /// Paired with the removals in OnDisable, so each enable cycle holds exactly one
        /// subscription per event.
        /// </summary>
        private void OnEnable()
        {
            SlotIconManager.OnSetIcon += OnExpandableWildSetIcon;

            KiwiSpinManager.OnTriggerJackpotEventRoom900 += InitializeJackpot;
        }

        protected override void OnDisable() {
            base.OnDisable();

            SlotIconManager.OnSetIcon -= OnExpandableWildSetIcon;

            KiwiSpinManager.OnTriggerJackpotEventRoom900 -= InitializeJackpot;
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // This local shadows the field of the same name, so the jackpot waits one second
            // whatever the last win sound's length.
            var targetAudioClipLength = 1;
            SM_PlayControllerManager.Instance.ShowPanel(false);
            
            LeanTween.delayedCall(gameObject, targetAudioClipLength, delegate()
            {
                var jackpotGameObject = Instantiate(jackpotGamePrefab);
                // Passing false for worldPositionStays keeps the prefab's local position, rotation
                // and scale under parent.
                jackpotGameObject.transform.SetParent(parent, false);
                jackpotGame = jackpotGameObject.GetComponent<Room900FlipThreeJackpotGame>();
                jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
            });
        }

        public override int TotalLines()
        {
            return 25;
        }

        /// <summary>
        /// Waits for the win clip length recorded by WinLineSfx, so the panel appears after that
        /// sound.
        /// </summary>
        public override void ShowBigWin()
        {
            LeanTween.delayedCall(gameObject, targetAudioClipLength, delegate ()
            {
                bigWinContent.GetComponent<CustomBigWinRoom900>().ShowBigWinContent(spinManager.slotdata.totalWin);
            });
        }

        /// <summary>
        /// Free-spin mode, or AutoSpinCount above 0 or equal to -1, always plays a random lineSfx
        /// clip first. Otherwise, with a bet of 100, a win of 50 plays lineSfx, 450 plays
        /// lineWin2Sfx, and 500 or more plays lineWin3Sfx.
        /// </summary>
        public void WinLineSfx(out float audioClipLength)
        {
            SoundManager.StopSFX();

            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioClipLength = SM_AudioManager.Instance.fiveOfAKind.length;
                targetAudioClipLength = audioClipLength;
                SoundManager.PlaySFX(SM_AudioManager.Instance.fiveOfAKind);
            }
            else
            {
                // Values above 0.2 drop to 0.2, and values at or below 0.2 drop to 0.
                if (SoundManager.GetVolumeMusic() > .2f)
                {
                    SoundManager.SetVolumeMusic(.2f);
                }
                else
                {
                    SoundManager.SetVolumeMusic(0);
                }

                if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
                {
                    var audioClip = lineSfx[UnityEngine.Random.Range(0, 3)];
                    audioClipLength = audioClip.length;
                    targetAudioClipLength = audioClipLength;
                    SoundManager.PlaySFX(audioClip);
                }
                else if (spinManager.inBigWin)
                {
                    // No clip starts, and targetAudioClipLength keeps whatever an earlier spin
                    // stored.
                    audioClipLength = SM_AudioManager.Instance.bigWinSfx.length;
                }
                else if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
                {
                    var audioClip = lineSfx[UnityEngine.Random.Range(0, 3)];
                    audioClipLength = audioClip.length;
                    SoundManager.PlaySFX(audioClip);
                    targetAudioClipLength = audioClipLength;
                }
                else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 5)
                {
                    audioClipLength = lineWin2Sfx.length;
                    SoundManager.PlaySFX(lineWin2Sfx);
                    targetAudioClipLength = audioClipLength;
                }
                else
                {
                    audioClipLength = lineWin3Sfx.length;
                    SoundManager.PlaySFX(lineWin3Sfx);
                    targetAudioClipLength = audioClipLength;
                }
            }
        }

        /// <summary>
        /// Turns off the frame of the reel before reelIndex and turns on the frame at reelIndex.
        /// This is skipped when the array is unassigned.
        /// </summary>
        public void PlayCustomReelClimax(int reelIndex)
        {
            int targetFrame = reelIndex;

            if (reelClimaxFrame != null)
            {
                reelClimaxFrame[targetFrame - 1].SetActive(false);

                reelClimaxFrame[targetFrame].SetActive(true);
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
            return reelClimaxSoundSet[index];
        }

        /// <summary>
        /// The wild gets a random intro clip from eight ids, then its own clip after 0.5 seconds.
        /// Every other value plays the clip named by its number.
        /// </summary>
        public void OnExpandableWildSetIcon(tk2dSpriteAnimator spriteAnimator, int value)
        {
            spriteAnimator.StopAndResetFrame();

            if (value.ToString().Equals(expandableWildObject.wildSymbol.ToString()))
            {
                var animIds = new[] { 101, 102, 103, 104, 201, 202, 203, 204 };
                var index = UnityEngine.Random.Range(0, animIds.Length);
                spriteAnimator.Play(animIds[index].ToString());

                LeanTween.delayedCall(gameObject, 0.5f, delegate ()
                {
                    // The lambda captures index, so it checks for the same intro clip that was
                    // started. Any other current clip means the icon has changed, and it is left
                    // alone.
                    if (spriteAnimator.CurrentClip == null || spriteAnimator.CurrentClip.name != animIds[index].ToString()) return;
                    spriteAnimator.Play(expandableWildObject.wildSymbol.ToString());
                });
            }
            else
            {
                spriteAnimator.Play(value.ToString());
            }

        }
    }
}
