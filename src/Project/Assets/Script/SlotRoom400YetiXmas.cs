/*
 * Runs a frozen-reel slot room that shows an enlarged copy of the winning icon, picks win and
 * reel-stop sounds, starts a jackpot mini-game and swaps the title image by locale. Win-line and
 * free-spin events drive PlayFeaturedIcon, which positions the featured icon from the win's length
 * and row and scales it in or hides it. PlayStopReelSound tracks special symbols (codes 2 and 5)
 * landing on reels 0 and 2 in firstReel, thirdReel, freeSpinCount and jackpotCount, and raises the
 * hit sound as a match builds. PlayFeaturedIcon resets those four fields. All event handlers are
 * added in OnEnable and removed in OnDisable.
 */
using System;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class SlotRoom400YetiXmas : SlotMachineFrozen, SlotIconManager.ICustomIconAnimation, ICustomAudio, SlotAudioCore.CustomReelStopSound, ILanguageManager
    {
        // Featured Icon
        public GameObject featuredIcon;

        [Header("Image Title")]
        public Sprite titleCN;
        public Sprite titleEN;
        public SpriteRenderer titleImageObject;

        /// <summary>
        /// Captured in Awake; every featured-icon placement is an offset from this position.
        /// </summary>
        private Vector3 defaultFeaturedIconPos;
        private bool firstReel;
        /// <summary>
        /// Set when reels 0 and 2 stop on a counted special symbol; reset by PlayFeaturedIcon.
        /// </summary>
        private bool thirdReel;
        /// <summary>
        /// Counts code-5 stops on reels 0 and 2 within one spin; reaching 2 lets the last reel play
        /// the full-match clip.
        /// </summary>
        private int jackpotCount;
        private int freeSpinCount;

        private bool isShowBigWin;

        // Yeti Special Game
        [Header("Yeti Game Special"), SerializeField]
        private Room400FreeSpinPopup freeSpinPopup;

        private Room400FlipThreeJackpotGame jackpotGame;
        public GameObject jackpotGamePrefab;

        /// <summary>
        /// Id of the running scale tween, kept so a hide can cancel it before forcing the scale to
        /// zero.
        /// </summary>
        private int iconScaleTween;

        public AudioClip lineSfx, lineWin2Sfx, lineWin3Sfx, lineWin4Sfx, lineWin5Sfx;

        [SerializeField]
        private AudioClip[] reelClimaxSoundSet;

        [SerializeField]
        public AudioClip[] customSpecialIconHitSfx;

        public AudioClip stopSpinSfx;

        public GameObject bigWinContent;

        protected override void Awake()
        {
            base.Awake();
            // Starts at scale zero, so the featured icon is invisible until a win scales it in.
            featuredIcon.transform.localScale = Vector3.zero;
            defaultFeaturedIconPos = featuredIcon.transform.localPosition;
            LanguageManager.Register(this);
        }

        private void OnEnable()
        {
            ReelsLineManager.OnWinLine += PlayFeaturedIcon;
            SpinManager.OnFreeSpinAnimate += PlayFeaturedIcon;
            PopUpManagerV1.OnFreeSpinPopupEvent += Handle;
            SlotIconManager.OnSetIcon += SetIcon;
            FrozenReelSpinManager.OnJackpotEvent += InitializeJackpot;
            SlotMachineEvent.OnBigWinEvent += HandleBigWin;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            ReelsLineManager.OnWinLine -= PlayFeaturedIcon;
            SpinManager.OnFreeSpinAnimate -= PlayFeaturedIcon;
            PopUpManagerV1.OnFreeSpinPopupEvent -= Handle;
            SlotIconManager.OnSetIcon -= SetIcon;
            FrozenReelSpinManager.OnJackpotEvent -= InitializeJackpot;
            SlotMachineEvent.OnBigWinEvent -= HandleBigWin;
        }

        private void HandleBigWin(bool isBigWin)
        {
            // The featured icon is hidden while a big win is shown and restored once it ends.
            if (featuredIcon != null)
            {
                featuredIcon.SetActive(!isBigWin);
            }
        }

        public void Handle(bool isShow, bool exitMode, GameObject popUp, float delay)
        {
            freeSpinPopup.Handle(isShow, exitMode, popUp, delay);
            // Closing the popup also calls DisableDarkReelBG(false) on the frozen-reel spin
            // manager.
            if (!isShow)
            {
                ((FrozenReelSpinManager)spinManager).DisableDarkReelBG(false);
            }
        }

        private void InitializeJackpot(int jackpotType, long jackpotWinAmount, Action onFinishedAction = null)
        {
            // A new jackpot game is instantiated from the prefab on every trigger, and the finish
            // callback passes to it unchanged.
            var jackpotGameObject = Instantiate(jackpotGamePrefab);
            jackpotGame = jackpotGameObject.GetComponent<Room400FlipThreeJackpotGame>();
            jackpotGame.InitializeJackpot(jackpotType, jackpotWinAmount, onFinishedAction);
        }

        override protected string[] GetSlotMachineRequiredObjects()
        {
            return new string[] { "FreeSpinMode", "PlayModeContent", "SettingContent", "JackpotManager", "TopJackpotManager", "TopBar" };
        }

        /// <summary>
        /// When animating, the icon is moved 1 unit along negative z and its CubeBackground and
        /// IceFrame children are shown; otherwise it goes back to its default position and both are
        /// hidden.
        /// </summary>
        public void HandleIconCustomAnimation(GameObject iconObj, Vector3 defaultLocalPosition, bool animateStatus)
        {
            var distance = -1f;
            if (animateStatus)
            {
                iconObj.transform.localPosition = defaultLocalPosition + (Vector3.forward * distance);
                var cubeBackground = iconObj.transform.Find("CubeBackground");
                var cubeFrame = iconObj.transform.Find("IceFrame");
                // Only CubeBackground is checked, so any icon that has it must also have an
                // IceFrame child.
                if (cubeBackground != null)
                {
                    cubeBackground.gameObject.SetActive(true);
                    cubeFrame.gameObject.SetActive(true);
                }
            }
            else
            {
                iconObj.transform.localPosition = defaultLocalPosition;
                var cubeBackground = iconObj.transform.Find("CubeBackground");
                var cubeFrame = iconObj.transform.Find("IceFrame");
                if (cubeBackground != null)
                {
                    cubeBackground.gameObject.SetActive(false);
                    cubeFrame.gameObject.SetActive(false);
                }
            }
        }

        private void SetIcon(tk2dSpriteAnimator spriteAnimator, int value)
        {
            int spriteName;
            // Icon value 4 is shown as one of nine other animation names chosen at random; any
            // other value plays the animation named by the number itself.
            if (value == 4)
            {
                int[] extraWildNum = { 101, 102, 103, 104, 105, 202, 203, 204, 205 };
                var randomIndexForExtraWild = UnityEngine.Random.Range(0, extraWildNum.Length);
                spriteName = extraWildNum[randomIndexForExtraWild];

                Debug.Log("reprocessed extra wild number, to another icon: " + spriteName);
            }
            else
            {
                spriteName = value;
            }
            // Resets before playing so the new clip starts from its first frame rather than
            // carrying over the old one.
            spriteAnimator.StopAndResetFrame();
            spriteAnimator.Play(spriteName.ToString());
        }

        private void PlayFeaturedIcon(bool isPlay, int winIconCode, int totalWinOfKind, int iconPos)
        {
            // Placement runs before the play check, so a hide call also moves the icon.
            VerifyFeaturedIconPos(totalWinOfKind, iconPos, winIconCode);

            if (isPlay && !HasIconBeenFeatured(winIconCode))
            {
                Debug.Log("<color=cyan>Play the featured icon: </color>" + winIconCode);
                // Selecting the clip and then stopping at frame zero shows a still first frame
                // during the scale-in; the looping "-Animate" clip starts only when the tween
                // completes.
                featuredIcon.GetComponent<tk2dSpriteAnimator>().Play(winIconCode.ToString());
                featuredIcon.GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
                // Scales from zero to full size over 0.5 seconds with a bounce; the reel-stop
                // counters are cleared when it finishes.
                iconScaleTween = LeanTween.scale(featuredIcon, Vector3.one, 0.5f).setEase(LeanTweenType.easeOutBounce).setOnComplete(() =>
                {
                    firstReel = false;
                    thirdReel = false;
                    freeSpinCount = 0;
                    jackpotCount = 0;
                    featuredIcon.GetComponent<tk2dSpriteAnimator>().Play(winIconCode.ToString() + "-Animate");
                }).id;
            }
            else
            {
                firstReel = false;
                thirdReel = false;
                freeSpinCount = 0;
                jackpotCount = 0;
                // Cancelling the tween keeps a pending completion from rescaling the icon or
                // starting its animation after the hide.
                LeanTween.cancel(iconScaleTween);
                featuredIcon.transform.localScale = Vector3.zero;
            }
        }

        private void VerifyFeaturedIconPos(int totalWinOfKind, int iconPos, int iconCode)
        {
            var featuredIconPos = defaultFeaturedIconPos;

            if (iconCode == 2)
            {
                // For icon code 2 the passed row is replaced by the middle position the spin
                // manager finds for that code.
                iconPos = ((FrozenReelSpinManager)spinManager).FindMiddleIconPositionForJackpotAndFreeSpin(iconCode);
            }

            // A two-of-a-kind win shifts the icon 0.5 left; row 0 moves it up 0.35, row 1 keeps
            // the default height, any other row moves it down 0.35. E.g. default (1, 0, 0), two of
            // a kind, row 2 gives (0.5, -0.35, 0).
            if (totalWinOfKind == 2)
            {
                if (iconPos == 0)
                {
                    featuredIconPos = new Vector3(defaultFeaturedIconPos.x - 0.5f, defaultFeaturedIconPos.y + 0.35f, defaultFeaturedIconPos.z);
                }
                else if (iconPos == 1)
                {
                    featuredIconPos = new Vector3(defaultFeaturedIconPos.x - 0.5f, defaultFeaturedIconPos.y, defaultFeaturedIconPos.z);
                }
                else
                {
                    featuredIconPos = new Vector3(defaultFeaturedIconPos.x - 0.5f, defaultFeaturedIconPos.y - 0.35f, defaultFeaturedIconPos.z);
                }
            }
            else
            {
                if (iconPos == 0)
                {
                    featuredIconPos = new Vector3(defaultFeaturedIconPos.x, defaultFeaturedIconPos.y + 0.35f, defaultFeaturedIconPos.z);
                }
                else if (iconPos == 1)
                {
                    featuredIconPos = new Vector3(defaultFeaturedIconPos.x, defaultFeaturedIconPos.y, defaultFeaturedIconPos.z);
                }
                else
                {
                    featuredIconPos = new Vector3(defaultFeaturedIconPos.x, defaultFeaturedIconPos.y - 0.35f, defaultFeaturedIconPos.z);
                }
            }

            featuredIcon.transform.localPosition = featuredIconPos;
        }

        /// <summary>
        /// Stops current sound effects and raises the win-line event, then plays a clip and returns
        /// its length through the out parameter.
        /// </summary>
        public void WinLineSfx(out float audioClipLength)
        {
            SoundManager.StopSFX();
            SlotMachineEvent.DoWinLineEvent(spinManager.slotdata.winLineCount);

            Debug.Log("Playing ROOM 400 WIN LINE SFX" + "\n" + " music Volume: " + SoundManager.GetVolumeMusic());

            if (spinManager.slotdata.totalWinOfAKind == 5)
            {
                // Five of a kind plays its own clip and leaves the music volume unchanged.
                audioClipLength = SM_AudioManager.Instance.fiveOfAKind.length;
                SoundManager.PlaySFX(SM_AudioManager.Instance.fiveOfAKind);
            }
            else
            {
                // Music above 0.2 is lowered to 0.2, and anything at or below it is muted, e.g.
                // 0.5 becomes 0.2 and 0.15 becomes 0.
                if (SoundManager.GetVolumeMusic() > 0.2f)
                {
                    SoundManager.SetVolumeMusic(0.2f);
                }
                else
                {
                    SoundManager.SetVolumeMusic(0f);
                }

                // Tiers by number of winning lines: 1 uses lineSfx, 2–4 lineWin2Sfx, 5–10
                // lineWin3Sfx, 11–19 lineWin4Sfx, and any other count lineWin5Sfx. E.g. 7 lines
                // plays lineWin3Sfx.
                if (spinManager.slotdata.winLineCount == 1)
                {
                    audioClipLength = lineSfx.length;
                    SoundManager.PlaySFX(lineSfx);
                }
                else if (spinManager.slotdata.winLineCount >= 2 && spinManager.slotdata.winLineCount <= 4)
                {
                    audioClipLength = lineWin2Sfx.length;
                    SoundManager.PlaySFX(lineWin2Sfx);
                }
                else if (spinManager.slotdata.winLineCount >= 5 && spinManager.slotdata.winLineCount <= 10)
                {
                    audioClipLength = lineWin3Sfx.length;
                    SoundManager.PlaySFX(lineWin3Sfx);
                }
                else if (spinManager.slotdata.winLineCount >= 11 && spinManager.slotdata.winLineCount <= 19)
                {
                    audioClipLength = lineWin4Sfx.length;
                    SoundManager.PlaySFX(lineWin4Sfx);
                }
                else
                {
                    audioClipLength = lineWin5Sfx.length;
                    SoundManager.PlaySFX(lineWin5Sfx);
                }
            }
        }

        public override AudioClip GetClimaxSoundSet(int index = 0)
        {
            return reelClimaxSoundSet[index];

        }
        /// <summary>
        /// Branch order matters: first-reel hits, then third-reel follow-ups, then the last-reel
        /// outcome, then the plain stop sound. E.g. code 5 on reel 0 (jackpotCount 1, clip 1), code
        /// 5 on reel 2 (jackpotCount 2, clip 2), then code 5 on the last reel plays clip 3 and
        /// fades the music.
        /// </summary>
        public AudioSource PlayStopReelSound(int reelNumber = -1, int symbolCode = 0, bool isLastReel = false, bool immediately = false)
        {
            AudioClip audioClip;
            if (reelNumber == 0 && symbolCode == 5)
            {
                audioClip = customSpecialIconHitSfx[1];
                firstReel = true;
                jackpotCount++;
            }
            else if (reelNumber == 0 && symbolCode == 2)
            {
                audioClip = customSpecialIconHitSfx[1];
                firstReel = true;
                freeSpinCount++;
            }
            else if (reelNumber == 2 && firstReel && symbolCode == 5 && jackpotCount == 1)
            {
                audioClip = customSpecialIconHitSfx[2];
                thirdReel = true;
                jackpotCount++;
            }
            else if (reelNumber == 2 && firstReel && symbolCode == 2 && freeSpinCount == 1)
            {
                audioClip = customSpecialIconHitSfx[2];
                thirdReel = true;
                freeSpinCount++;
            }
            else if (isLastReel && (symbolCode == 2 || symbolCode == 5) && firstReel && thirdReel && (freeSpinCount == 2 || jackpotCount == 2))
            {
                SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
                audioClip = customSpecialIconHitSfx[3];
            }
            else if (isLastReel && firstReel && thirdReel)
            {
                SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
                audioClip = customSpecialIconHitSfx[0];
            }
            else if (!immediately)
            {
                if (spinManager.currentMode != SlotMachineCore.GameMode.FREE)
                {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
                }
                audioClip = stopSpinSfx;
            }
            else if (isLastReel)
            {
                if (spinManager.currentMode != SlotMachineCore.GameMode.FREE)
                {
                    SM_AudioManager.Instance.PlayBGMFadeOut(1f, 2f);
                }
                audioClip = null;
            }
            else
            {
                audioClip = null;
            }

            return audioClip.PlaySfx(null, SoundDuckingSetting.DoNotDuck);
        }

        public override void ShowBigWin()
        {
            bigWinContent.GetComponent<CustomBigWinRoom400>().ShowBigWinContent(spinManager.slotdata.totalWin, 0f);
        }

        public void ChangeLanguage(LanguageData data)
        {
            // CN uses the CN title; every other locale falls through to the EN title.
            switch (data.localeCode)
            {
                case LocaleCode.CN:
                    titleImageObject.sprite = titleCN;
                    break;
                case LocaleCode.EN:
                default:
                    titleImageObject.sprite = titleEN;
                    break;
            }
        }
    }
}
