/*
 * Drives one slot room's sounds and effects on top of the Macho slot base. It plays an intro clip
 * before play, uses a fixed 25 lines, and hands jackpots to a flip-three jackpot game after a
 * one-second pause. Win-line sounds are chosen by mode and by the ratio of win to bet. Small wins
 * outside free and auto play can add an extra clip from specialLineSfxs once the line sound ends;
 * the isTimeToPlay flag and two chained coroutines then block further special clips for 180
 * seconds. Reel-climax frames step forward one reel at a time and reset together, and an expanding
 * wild gets a fixed or random animation clip based on a number in its parent's name.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Game;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom1100GhostPirate : SlotMachineMacho ,Extra.ICustomEffect,Sound.ICustomAudio
    {

        public Room1100FlipThreeJackpotGame jackpotGame;

        public Component.ExpandableWild expandableWildObject;

        public AudioClip gameIntroSfx;

        public GameObject bigWinContent;

        // Special SFX Event
        bool isTimeToPlay = true;
        public AudioClip[] lineSfx;
        /// <summary>
        /// Pool for the extra clip played after small wins; it needs at least one entry, since the
        /// index is drawn from its length.
        /// </summary>
        public AudioClip[] specialLineSfxs;
        public AudioClip lineWin2Sfx;
        public AudioClip lineWin3Sfx;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;

        void OnEnable()
        {
            // Each subscription is removed again in OnDisable, so a disabled room gets no
            // callbacks and re-enabling it does not add a second handler.
            SlotIconManager.OnSetIcon += OnExpandableWildSetIcon;
            MachoSpinManager.OnTriggerJackpotEventRoom1100 += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            SlotIconManager.OnSetIcon -= OnExpandableWildSetIcon;
            MachoSpinManager.OnTriggerJackpotEventRoom1100 -= InitializeJackpot;
        }

        protected override void ReadyToPlay()
        {
            // The intro clip starts before the base class readies the machine.
            audioManager.PlaySfx(gameIntroSfx);
            base.ReadyToPlay();
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            // With no jackpot type, or a win of zero or less, the callback runs at once so the
            // spin flow continues; this path expects a non-null callback.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            float delayTime = 1;
            // Hides the play controls, then after one second activates the jackpot game and passes
            // it the callback, so the jackpot game reports completion.
            SM_PlayControllerManager.Instance.ShowPanel(false);
            LeanTween.delayedCall(gameObject, delayTime, () =>
            {
                jackpotGame.gameObject.SetActive(true);
                jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
            });
        }


        /// <summary>
        /// total line slot
        /// </summary>
        /// <returns></returns>
        public override int TotalLines()
        {
            // Fixed line count for this room, overriding the base value.
            return 25;
        }

        public override void ShowBigWin()
        {
            // Looks up the room's big-win component on each call and passes the spin's total win,
            // with 0 as the second argument.
            bigWinContent.GetComponent<CustomBigWin.CustomBigWinRoom1100>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
        }

        /// <summary>
        /// Win line SFX control for common game
        /// </summary>
        /// <param name="length"></param>
        public void WinLineSfx(out float length)
        {
            if (spinManager.slotdata.totalWinOfAKind == 5)  // The win symbols are 5 OAK (OAK : of a kind)
            {
                // Five of a kind outranks every other case and plays on its own source; length
                // gives the caller the clip duration for timing.
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind);
                length = audioManager.clip.fiveOfAKind.length;
            }
            else
            {
                if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
                {
                    // Random.Range with integer bounds excludes the upper bound, so indices 0 to 2
                    // are drawn and lineSfx needs at least three clips.
                    var _SE = audioManager.clip.lineSfx[Random.Range(0, 3)];
                    audioManager.asWinLine.clip = _SE;
                    length = _SE.length;
                    audioManager.asWinLine.Play();
                }
                else if (spinManager.inBigWin)
                {
                    Debug.Log("<color=red>Big Win status : </color>" + spinManager.inBigWin);
                    // The big-win clip goes through BigWinSfx; asWinLine is not started on this
                    // path, and no special clip can follow.
                    audioManager.BigWinSfx(audioManager.clip.bigWinSfx);
                    length = audioManager.clip.bigWinSfx.length;
                }
                else
                {
                    // With a total bet of 100, a win of 50 picks a random lineSfx clip, 100 to 399
                    // uses the first lineWin2Sfx clip, and 400 or more uses the first lineWin3Sfx
                    // clip.
                    if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
                    {
                        var _SE = audioManager.clip.lineSfx[Random.Range(0, 3)];
                        audioManager.asWinLine.clip = _SE;
                        length = _SE.length;
                    }
                    else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet &&    // the total win between 1 to 3 times of the total bet
                         spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 4)
                    {
                        audioManager.asWinLine.clip = audioManager.clip.lineWin2Sfx[0];
                        length = audioManager.clip.lineWin2Sfx[0].length;
                    }
                    else
                    {
                        audioManager.asWinLine.clip = audioManager.clip.lineWin3Sfx[0];
                        length = audioManager.clip.lineWin3Sfx[0].length;
                    }
                    // Each tier only assigns the clip, so playback is started once here.
                    audioManager.asWinLine.Play();

                    // special sfx for this game
                    if (isTimeToPlay && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet * 10)
                    {
                        // The special clip needs the flag set and a win below ten times the bet:
                        // with a bet of 100, a win of 500 qualifies and 1,200 does not. The flag
                        // is cleared before the coroutine starts, so later wins cannot queue a
                        // second special clip while one is pending.
                        isTimeToPlay = false;
                        StartCoroutine(PlaySpecialSfx(length));
                    }
                }
            }
        }

        System.Collections.IEnumerator SpecialSfxTimeCountDown()
        {
            // The countdown starts only after the special clip has played, so the next one can
            // come no sooner than 180 seconds later.
            yield return new WaitForSeconds(180f);
            isTimeToPlay = true;
        }

        System.Collections.IEnumerator PlaySpecialSfx(float waitTime)
        {

            // Waits for the line clip's length so the special clip, which reuses asWinLine,
            // follows the line clip instead of replacing it.
            yield return new WaitForSeconds(waitTime);
            audioManager.PlaySfx(specialLineSfxs[Random.Range(0, specialLineSfxs.Length)], audioManager.asWinLine);
            StartCoroutine(SpecialSfxTimeCountDown());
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

        /// <summary>
        /// Selects an appropriate animation state for the set value
        /// </summary>
        public void OnExpandableWildSetIcon(tk2dSpriteAnimator spriteAnimator, int value)
        {
            // Stops the running clip and rewinds it, so the chosen clip starts from its first
            // frame.
            spriteAnimator.StopAndResetFrame();
            if (value.ToString().Equals(expandableWildObject.wildSymbol.ToString()))
            {
                // Characters 4 and 5 of the parent's name must be digits. With index 1, itemName
                // strictly above Cols() and at most 2 * Cols() plays "801301": with 5 columns, 6
                // to 10 qualify, while 3 gets a random clip from wildFrames.
                int itemName = int.Parse(spriteAnimator.gameObject.transform.parent.name.Substring(4, 2));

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
                // Any non-wild value plays the clip named after the number.
                spriteAnimator.Play(value.ToString());
            }
        }

    }
}
