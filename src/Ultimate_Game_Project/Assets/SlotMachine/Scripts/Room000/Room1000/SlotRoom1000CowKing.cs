/*
 * Ties one slot room's presentation to the shared slot framework. While enabled, it listens for
 * icon assignments and for this room's jackpot event, and it hands each jackpot to a separate
 * jackpot game after a short pause. Win-line sounds are picked by game mode and by how the total
 * win compares with the total bet. Reel-climax frames step forward one reel at a time and are
 * hidden together on reset, while climax sounds come from the audio manager's shared list. The
 * icon handlers choose a tk2d animation clip by symbol value, and a wild gets either a fixed clip
 * or one of eight random clips depending on a number read from its parent's name.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Game;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom1000CowKing : SlotMachineLemon, Sound.ICustomAudio, Extra.ICustomEffect
    {
        public Room1000JackpotGame jackpotGame;

        public Component.ExpandableWild expandableWildObject;
        public Component.StickyWild stickyWildObject;
        public GameObject bigWinContent;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;

        void OnEnable()
        {
            // Each subscription is removed again in OnDisable, so a disabled room gets no icon or
            // jackpot callbacks and re-enabling it does not add a second handler.
            SlotIconManager.OnSetIcon += OnExpandableWildSetIcon;
            LemonSpinManager.OnTriggerJackpotEventRoom1000 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            // Base cleanup runs first, then the handlers added in OnEnable are removed.
            base.OnDisable();
            SlotIconManager.OnSetIcon -= OnExpandableWildSetIcon;
            LemonSpinManager.OnTriggerJackpotEventRoom1000 -= InitializeJackpot;
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            // With no jackpot type, or a win of zero or less, the callback runs at once so the
            // spin flow continues without the jackpot game; this path expects a non-null callback.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            float delayTime = 1;
            // Hides the play controls, then after one second (the LeanTween call is tied to this
            // GameObject) activates the jackpot game and passes the callback on, so the jackpot
            // game signals completion rather than this method.
            SM_PlayControllerManager.Instance.ShowPanel(false);
            LeanTween.delayedCall(gameObject, delayTime, () =>
            {
                jackpotGame.gameObject.SetActive(true);
                jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
            });
        }

        public override void ShowBigWin()
        {
            // Looks up the room-specific big-win component on each call and gives it the spin's
            // total win; the second argument is always 0 here.
            bigWinContent.GetComponent<CustomBigWin.CustomBigWinRoom1000>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        public void WinLineSfx(out float length)
        {
            // A five-of-a-kind win takes priority over every other case and plays on its own audio
            // source; length reports the clip duration so the caller can time what follows.
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind);
                length = audioManager.clip.fiveOfAKind.length;
            }
            else
            {
                // Free spins and auto-play (a positive count, or -1) use a random line clip and
                // start it at once, whatever the win size.
                if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
                {
                    var _SE = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                    audioManager.asWinLine.clip = _SE;
                    length = _SE.length;
                    audioManager.asWinLine.Play();
                }
                else if (spinManager.inBigWin)
                {
                    // During a big win only the big-win clip plays; asWinLine is not started on
                    // this path.
                    audioManager.PlaySfx(audioManager.clip.bigWinSfx, audioManager.asBigWin, false);
                    length = audioManager.clip.bigWinSfx.length;
                }
                else
                {
                    // Tiers by win against bet: with a total bet of 100, a win of 50 picks from
                    // lineSfx, a win from 100 to 399 picks from lineWin2Sfx, and a win of 400 or
                    // more picks from lineWin3Sfx.
                    if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
                    {
                        var _SE = audioManager.clip.lineSfx[Random.Range(0, audioManager.clip.lineSfx.Length)];
                        audioManager.asWinLine.clip = _SE;
                        length = _SE.length;
                    }
                    else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet &&
                        spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
                    {
                        audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[Random.Range(0, audioManager.clip.lineWin2Sfx.Length)];
                        length = audioManager.asWinLine.clip.length;
                    }
                    else
                    {
                        audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[Random.Range(0, audioManager.clip.lineWin3Sfx.Length)];
                        length = audioManager.asWinLine.clip.length;
                    }
                    // The three tiers only assign a clip, so playback is started once here for all
                    // of them.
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
                // Hides the previous reel's frame before showing this one, so the highlight moves
                // along the reels; reelIndex must be at least 1 and below the frame count, because
                // both reelIndex - 1 and reelIndex are used as indices.
                reelClimaxFrame[reel - 1].SetActive(false);
                reelClimaxFrame[reel].SetActive(true);
            }
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                // Turns every frame off, so none is shown until PlayCustomReelClimax is called
                // again.
                for (int i = 0; i < reelClimaxFrame.Length; i++)
                {
                    reelClimaxFrame[i].SetActive(false);
                }
            }
        }

        public AudioClip GetClimaxSoundSet(int index = 0)
        {
            // Reads from the audio manager's shared climax list; index must lie within that list.
            return audioManager.clip.reelClimaxSequences[index];
        }

        public void OnStickyWildSetIcon(tk2dSpriteAnimator spriteAnimator, int value)
        {
            spriteAnimator.StopAndResetFrame();
            // Comparing the string forms is the same as value == 61. For that value, one of eight
            // clip names is picked at random; any other value plays the clip named after the
            // number.
            if (value.ToString().Equals(61.ToString()))
            {
                int[] stricky = new int[] { 101, 102, 103, 104, 201, 202, 203, 204 };
                int stickyy = Random.Range(0, stricky.Length);
                spriteAnimator.Play(stricky[stickyy].ToString());
            }
            else
            {
                spriteAnimator.Play(value.ToString());
            }
        }

        /// <summary>
        /// Selects an appropriate animation state for the set value
        /// </summary>
        public void OnExpandableWildSetIcon(tk2dSpriteAnimator spriteAnimator, int value)
        {
            // Stops the running clip and returns it to its first frame, so the newly chosen clip
            // starts cleanly.
            spriteAnimator.StopAndResetFrame();
            if (value.ToString().Equals(expandableWildObject.wildSymbol.ToString()))
            {

                //Get Col On Finished
                int itemName = int.Parse(spriteAnimator.gameObject.transform.parent.name.Substring(4, 2));

                // itemName comes from characters 4 and 5 of the parent's name, so that name must
                // have digits there. With index fixed at 1, the test is Cols() < itemName <= 2 *
                // Cols(): with 5 columns, itemName 6 to 10 plays the fixed "801301" clip, while 3
                // or 12 plays a random clip from wildFrames.
                int index = 1;
                int[] wildFrames = new int[] { 101, 102, 103, 104, 201, 202, 203, 204 };
                int frameIndex = Random.Range(0, wildFrames.Length);

                if (index * Cols() < itemName && itemName <= (index + 1) * Cols())
                {
                    spriteAnimator.Play("801301");
                }
                else
                {
                    spriteAnimator.Play(wildFrames[frameIndex].ToString());
                }
            }
            else
            {
                // Any non-wild value plays the clip whose name is the number itself.
                spriteAnimator.Play(value.ToString());
            }
        }




    }
}
