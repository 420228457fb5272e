/*
 * A slot room subscribes to icon-set and jackpot events while enabled and removes both handlers on
 * disable. When a jackpot event arrives it hides the play controls at once, then after a
 * one-second delay creates the jackpot game from its prefab and hands it the jackpot type, amount
 * and finish callback. When an icon is set, codes beginning with "800" or "801" get special
 * animation handling, and every other code plays the clip named after it. WinLineSfx ducks the
 * music, picks a win sound by comparing the total win with the total bet, and returns that clip's
 * length through its out parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Game;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom600FuXing : SlotMachineHuat, ICustomAudio
    {
        /// <summary>
        /// Holds the component of the jackpot game created most recently; each jackpot event
        /// replaces it.
        /// </summary>
        private Room600FlipThreeJackpotGame jackpotGame;

        public GameObject jackpotGamePrefab;
        public GameObject expandableWildReel;
        public GameObject bigWinContent;

        public AudioClip gameIntroSfx;
        public AudioClip openDoorSfx;
        public AudioClip preAnimationSfx;
        public AudioClip[] fortuneVO;

        public AudioClip[] lineSfx;
        public AudioClip lineWin2Sfx;
        public AudioClip lineWin3Sfx;

        /// <summary>
        /// These subscriptions are paired with the removals in OnDisable, so a disabled room stops
        /// reacting to icon and jackpot events.
        /// </summary>
        private void OnEnable()
        {
            SlotIconManager.OnSetIcon += OnFuXingSetIcon;
            ReelSpinManagerV2.OnTriggerJackpotEvent += InitializeJackpot;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            SlotIconManager.OnSetIcon -= OnFuXingSetIcon;
            ReelSpinManagerV2.OnTriggerJackpotEvent -= InitializeJackpot;
        }

        public override int TotalLines()
        {
            return 1;
        }

        /// <summary>
        /// The panel is hidden immediately, but the prefab is only created after delayInSec. The
        /// delayed call is tied to this gameObject, and onFinishedAction is passed on to the
        /// jackpot game unchanged.
        /// </summary>
        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            float delayInSec = 1f;
            SM_PlayControllerManager.Instance.ShowPanel(false);
            LeanTween
                .delayedCall(gameObject, delayInSec, () =>
                {
                    // This local shadows the field of the same name, which is why the next two
                    // lines use this. to reach the field.
                    GameObject jackpotGame = Instantiate(jackpotGamePrefab);
                    this.jackpotGame = jackpotGame.GetComponent<Room600FlipThreeJackpotGame>();
                    this.jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
                }
        );
        }

        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<CustomBigwinRoom500>().ShowBigWinContent(spinManager.slotdata.totalWin);
        }

        #region Custom OnSetIcon

        /// <summary>
        /// The animator is reset first so a reused icon does not carry on its previous clip. Codes
        /// are matched on their decimal text prefix, so both 800 and 8005 play the "800" clip.
        /// </summary>
        public void OnFuXingSetIcon(tk2dSpriteAnimator spriteAnimator, int value)
        {
            spriteAnimator.StopAndResetFrame();

            if (value.ToString().StartsWith("800"))
            {
                spriteAnimator.Play("800");
            }
            else if (value.ToString().StartsWith("801"))
            {
                // For "801" codes, one of these ten clip names is drawn each time the icon is set,
                // so the same code can show a different symbol. The integer Random.Range excludes
                // its upper bound, so it returns an index from 0 to 9.
                int[] transformValue = { 101, 102, 103, 104, 105, 106, 201, 202, 203, 204 };
                int randomPick = UnityEngine.Random.Range(0, transformValue.Length);
                spriteAnimator.Play(transformValue[randomPick].ToString());
            }
            else
            {
                // The animator needs a clip whose name is exactly the code's text.
                spriteAnimator.Play(value.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Waits one second, then hides the expandable wild reel object.
        /// </summary>
        private IEnumerator DisableExpandableWildReel()
        {
            yield return new WaitForSeconds(1f);
            expandableWildReel.SetActive(false);
        }

        /// <summary>
        /// Music is ducked only outside five of a kind: volume above 0.2 drops to 0.2, and volume
        /// at or below 0.2 goes to 0. During a big win no clip is played here and only bigWinSfx's
        /// length is reported. With a bet of 100, a win of 250 falls in [100, 400) and plays
        /// lineWin2Sfx, while a win of 400 plays lineWin3Sfx.
        /// </summary>
        public void WinLineSfx(out float audioClipLength)
        {
            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                audioClipLength = SM_AudioManager.Instance.fiveOfAKind.length;
                SoundManager.PlaySFX(SM_AudioManager.Instance.fiveOfAKind);
            }
            else
            {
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
                    audioClipLength = SM_AudioManager.Instance.bigWinSfx.length;
                }
                else if (spinManager.slotdata.totalWin >= 0 && spinManager.slotdata.totalWin < spinManager.slotdata.totalBet)
                {
                    // Range(0, 3) yields an index from 0 to 2, so lineSfx needs at least three
                    // clips.
                    var lineSfx_= lineSfx[UnityEngine.Random.Range(0, 3)];
                    audioClipLength = lineSfx_.length;
                    SoundManager.PlaySFX(lineSfx_);
                }
                else if (spinManager.slotdata.totalWin >= spinManager.slotdata.totalBet && spinManager.slotdata.totalWin < (spinManager.slotdata.totalBet * 4))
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

        #region Custom Function
        protected override void ReadyToPlay()
        {
            // The intro sound starts before the base class runs its own ready-to-play steps.
            SoundManager.PlaySFX(gameIntroSfx);
            base.ReadyToPlay();
        }

        public void PlayDoorOpenSfx()
        {
            SoundManager.PlaySFX(openDoorSfx);
        }

        public void PlayPreAnimationSfx()
        {
            SoundManager.PlaySFX(preAnimationSfx);
        }

        public void PlayFortuneVO()
        {
            int RandomSound = 0;
            // Picks any index of fortuneVO with equal chance.
            RandomSound = UnityEngine.Random.Range(0, fortuneVO.Length);
            SoundManager.PlaySFX(fortuneVO[RandomSound]);
        }
        #endregion
    }
}
