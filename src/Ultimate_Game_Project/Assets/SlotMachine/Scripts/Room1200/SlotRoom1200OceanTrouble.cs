/*
 * Runs one slot room's extras on top of the Ocean slot base: jackpot hand-off to a flip-three
 * jackpot game, a fixed 25 lines, big-win display, win-line sounds chosen by mode and win-to-bet
 * ratio, and reel-climax frames. Two announcement sprites change every ten seconds with a short
 * fade. Their sprites are chosen by two indices: announcementIndex, advanced by the loop, and
 * langIndex, set from the current locale. Start registers with LanguageManager and launches the
 * loop, jackpot events hide the announcements, and OnDisable cancels their fades.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Game;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom1200OceanTrouble : SlotMachineOcean,Extra.ICustomEffect, Sound.ICustomAudio, ILanguageManager
    {

        public Room1200FlipThreeJackpotGame jackpotGame;

        public SpriteRenderer normAnnouncement;
        public SpriteRenderer freeAnnouncement;
        /// <summary>
        /// Wraps a sprite array so the inspector can hold a list of lists, which Unity does not
        /// serialize as a plain nested array.
        /// </summary>
        [System.Serializable]
        public class SpriteArray
        {
            /// <summary>
            /// Indexed by langIndex, so each entry needs two sprites: 0 for English and 1 for any
            /// other locale.
            /// </summary>
            public Sprite[] spriteList;
        }

        [SerializeField]
        public SpriteArray[] normalAnnSprites;
        public SpriteArray[] freeAnnSprites;

        /// <summary>
        /// Counts announcement changes; only its parity is used to pick a sprite set.
        /// </summary>
        private int announcementIndex;
        private int langIndex;

        public GameObject bigWinContent;

        [Header("Climax Event")]
        public GameObject[] reelClimaxFrame;
        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;

        protected override void Start()
        {
            // Both indices are reset before registering and starting the loop, so the first swap,
            // after ten seconds, moves to set 1.
            langIndex = 0;
            announcementIndex = 0;
            LanguageManager.Register(this);
            StartCoroutine(ChangeAnnouncement());
            base.Start();
        }

        void OnEnable()
        {
            // Each subscription is removed in OnDisable. The jackpot-event handler hides or shows
            // the announcements.
            OceanSpinManager.OnTriggerJackpotEventRoom1200 += InitializeJackpot;
            SlotMachineEvent.OnJackpotEvent += ActiveAnnouncement;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            OceanSpinManager.OnTriggerJackpotEventRoom1200 -= InitializeJackpot;
            SlotMachineEvent.OnJackpotEvent -= ActiveAnnouncement;
            // Cancels the fades running on normAnnouncement's GameObject, which carries both the
            // fade-out and fade-in tweens; the null check covers an announcement that no longer
            // exists.
            if (normAnnouncement != null)LeanTween.cancel(normAnnouncement.gameObject);
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null)
        {
            // With no jackpot type, or a win of zero or less, the callback runs at once; this path
            // expects a non-null callback.
            if (jackpotType == (int)SpinManager.JACKPOT_TYPE.NONE || jackpotWinAmount <= 0)
            {
                onFinishedAction();
                return;
            }

            float delayTime = 1;
            // Hides the play controls and, after one second, activates the jackpot game and hands
            // it the callback so it can report completion.
            SM_PlayControllerManager.Instance.ShowPanel(false);
            LeanTween.delayedCall(gameObject, delayTime, () =>
            {
                jackpotGame.gameObject.SetActive(true);
                jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
            });
        }

        public override int TotalLines()
        {
            // Fixed line count for this room, overriding the base value.
            return 25;
        }

        public override void ShowBigWin()
        {
            // Looks up the room's big-win component on each call and passes the total win, with 0
            // as the second argument.
            bigWinContent.GetComponent<CustomBigWin.CustomBigWinRoom1200>().ShowBigWinContent(spinManager.slotdata.totalWin, 0);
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
                // returns the clip duration.
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind);
                length = audioManager.clip.fiveOfAKind.length;
            }
            else
            {
                if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.AutoSpinCount > 0 || spinManager.AutoSpinCount == -1)
                {
                    // Integer Random.Range excludes the upper bound, so indices 0 to 2 are drawn
                    // and lineSfx needs three clips.
                    var _SE = audioManager.clip.lineSfx[Random.Range(0, 3)];
                    audioManager.asWinLine.clip = _SE;
                    length = _SE.length;
                    audioManager.asWinLine.Play();
                }
                else if (spinManager.inBigWin)
                {
                    // During a big win, only the big-win clip plays and asWinLine is not started.
                    audioManager.BigWinSfx(audioManager.clip.bigWinSfx);
                    length = audioManager.clip.bigWinSfx.length;
                }
                else
                {
                    // With a bet of 100, a win of 50 uses a random lineSfx clip, 100 to 399 uses
                    // the first lineWin2Sfx clip, and 400 or more uses the first lineWin3Sfx clip.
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
                    // The tiers only assign a clip, so it is played once here.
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
                // Moves the highlight from the previous reel to this one; reelIndex must be
                // between 1 and one less than the frame count.
                reelClimaxFrame[reel - 1].SetActive(false);
                reelClimaxFrame[reel].SetActive(true);
            }
        }

        public void ResetCustomReelClimax()
        {
            if (reelClimaxFrame != null)
            {
                // Hides every frame until the next PlayCustomReelClimax call.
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

        private void ActiveAnnouncement(bool activeState)
        {
            // Both announcements are hidden while the jackpot event reports true, and shown again
            // when it reports false.
            normAnnouncement.gameObject.SetActive(!activeState);
            freeAnnouncement.gameObject.SetActive(!activeState);
        }

        private IEnumerator ChangeAnnouncement()
        {
            // hardcode time to 10f
            while (true)
            {
                // Endless loop: every ten seconds the index advances, both sprites fade from alpha
                // 1 to 0 over 0.2 s, switch to the other set, then fade back in over 0.2 s. For
                // example, index 1 shows set 1 and index 2 shows set 0.
                yield return new WaitForSeconds(10f);
                announcementIndex++;
                LeanTween.value(normAnnouncement.gameObject, 1, 0, 0.2f).setOnUpdate((float value) => {
                    ChangeAnnouncementAlPha(value);
                }).setOnComplete(() =>
                {
                    // The sprites change only in the fade-out's completion, at zero alpha, so the
                    // swap itself is not seen.
                    normAnnouncement.sprite = normalAnnSprites[announcementIndex % 2].spriteList[langIndex];
                    freeAnnouncement.sprite = freeAnnSprites[announcementIndex % 2].spriteList[langIndex];
                    LeanTween.value(normAnnouncement.gameObject, 0, 1, 0.2f).setOnUpdate((float value) => {
                        ChangeAnnouncementAlPha(value);
                    });
                });
            }
        }

        private void ChangeAnnouncementAlPha(float value)
        {
                // A white tint keeps the sprites' own colours and changes only their transparency;
                // both renderers get the same value, so they fade together.
                normAnnouncement.color = new Color(1, 1, 1, value);
                freeAnnouncement.color = new Color(1, 1, 1, value);
        }

        public void ChangeLanguage(LanguageData data)
        {
            if (data.localeCode == ValbeTia.Utils.LocaleCode.EN)
            {
                // English maps to index 0, and every other locale maps to 1.
                langIndex = 0;
            }
            else
            {
                langIndex = 1;
            }
            // Reapplies the current set at once, so a language change shows without waiting for
            // the next ten-second swap.
            normAnnouncement.sprite = normalAnnSprites[announcementIndex % 2].spriteList[langIndex];
            freeAnnouncement.sprite = freeAnnSprites[announcementIndex % 2].spriteList[langIndex];
        }

    }
}
