/*
 * Sets up a five-reel slot room on top of SlotMachineJaunty, with nine fixed paylines and a
 * thirteen-step line bet ladder. While the component is enabled it handles two events. Icon
 * assignments from SlotIconManager give the expandable wild a random intro animation. The room's
 * jackpot trigger from JauntySpinManager spawns the jackpot mini-game after a one-second delay.
 * Win sounds and the big-win panel read the finished spin from spinManager.slotdata.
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
    public class SlotRoom800ChaiShenDao : SlotMachineJaunty, ICustomAudio, ICustomEffect {
        private Room800FlipThreeJackpotGame jackpotGame;

        public GameObject jackpotGamePrefab;
        public ExpandableWild expandableWildObject;
        public GameObject bigWinContent;
        public AudioClip[] lineSfx;
        public AudioClip lineWin2Sfx;
        public AudioClip lineWin3Sfx;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;

        [SerializeField] private AudioClip[] reelClimaxSoundSet;
        public GameObject[] customReelClimax { get { return reelClimaxFrame; } }

        /// <summary>
        /// Adding the handlers here and removing the same ones in OnDisable gives one subscription
        /// per enable cycle, so a re-enabled room does not get each event twice.
        /// </summary>
        private void OnEnable()
        {
            SlotIconManager.OnSetIcon += OnExpandableWildSetIcon;

            JauntySpinManager.OnTriggerJackpotEventRoom800 += InitializeJackpot;
        }

        protected override void OnDisable() {
            base.OnDisable();

            SlotIconManager.OnSetIcon -= OnExpandableWildSetIcon;

            JauntySpinManager.OnTriggerJackpotEventRoom800 -= InitializeJackpot;
        }

        public override int TotalLines() {
            return 9;
        }

        public override int[] LineBetValues()
        {
            return new int[] {1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000};
        }

        public override int[][] LineDefinition()
        {
            return new[] {
                new[] {1,1,1,1,1}, //Line 1
                new[] {0,0,0,0,0}, //Line 2
                new[] {2,2,2,2,2}, //Line 3
                new[] {0,1,2,1,0}, //Line 4
                new[] {2,1,0,1,2}, //Line 5
                new[] {0,0,1,0,0}, //Line 6
                new[] {2,2,1,2,2}, //Line 7
                new[] {1,2,2,2,1}, //Line 8
                new[] {1,0,0,0,1}  //Line 9
            };
        }


        /// <summary>
        /// Hides the play controls at once. After a one-second LeanTween delay bound to this
        /// gameObject, it spawns the jackpot prefab and passes on the type, amount and completion
        /// callback unchanged.
        /// </summary>
        void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            var targetAudioClipLength = 1;
            SM_PlayControllerManager.Instance.ShowPanel(false);
            
            LeanTween.delayedCall(gameObject, targetAudioClipLength, delegate()
            {
                var jackpotGameObject = Instantiate(jackpotGamePrefab);
                jackpotGame = jackpotGameObject.GetComponent<Room800FlipThreeJackpotGame>();
                jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
            });
        }

        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<CustomBigWinRoom800>().ShowBigWinContent(spinManager.slotdata.totalWin);
        }

        /// <summary>
        /// Picks the win sound and reports its length in audioClipLength. Tiers use totalBet: with
        /// a bet of 100, a win of 50 plays a random lineSfx clip, 250 plays lineWin2Sfx, and 400 or
        /// more plays lineWin3Sfx.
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
                // Music above 0.2 is lowered to 0.2, but music already at or below 0.2 is muted,
                // so a volume of exactly 0.2 ends at 0.
                if (SoundManager.GetVolumeMusic() > .2f)
                {
                    SoundManager.SetVolumeMusic(.2f);
                }
                else
                {
                    SoundManager.SetVolumeMusic(0);
                }
                // No clip is started for a big win; only the big-win clip's length is reported.
                if (spinManager.inBigWin)
                {
                    audioClipLength = SM_AudioManager.Instance.bigWinSfx.length;
                }
                else if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
                {
                    // The integer overload excludes its upper bound, so one of lineSfx[0] to
                    // lineSfx[2] is chosen.
                    var audioClip = lineSfx[UnityEngine.Random.Range(0, 3)];
                    audioClipLength = audioClip.length;
                    SoundManager.PlaySFX(audioClip);
                }
                else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
                {
                    audioClipLength = lineWin2Sfx.length;
                    SoundManager.PlaySFX(lineWin2Sfx);
                }
                else
                {
                    audioClipLength = lineWin3Sfx.length;
                    SoundManager.PlaySFX(lineWin3Sfx);
                }
            }
        }

        /// <summary>
        /// Moves the climax highlight from the previous reel's frame to the frame at reelIndex.
        /// Nothing happens when no frame array is assigned.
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
        /// Restarts the animator and plays the clip named after the icon value. For the expandable
        /// wild it first plays one of eight numbered intro clips at random, then switches to the
        /// wild's own clip half a second later.
        /// </summary>
        public void OnExpandableWildSetIcon(tk2dSpriteAnimator spriteAnimator , int value)
        {
            spriteAnimator.StopAndResetFrame();

            if (value.ToString().Equals(expandableWildObject.wildSymbol.ToString()))
            {
                var animIds = new[] {101, 102, 103, 104, 201, 202, 203, 204 };
                var index = UnityEngine.Random.Range(0, animIds.Length);
                var introClipName = animIds[index].ToString();
                spriteAnimator.Play(introClipName);
                
                LeanTween.delayedCall(gameObject, 0.5f, delegate()
                {
                    // Skips the switch if the animator has since been given another clip, such as
                    // a new icon within the half second, so that newer animation is kept.
                    if (spriteAnimator.CurrentClip == null || spriteAnimator.CurrentClip.name != introClipName) return;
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
