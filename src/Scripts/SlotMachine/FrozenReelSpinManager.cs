/*
 * Extends the base reel spin manager with the frozen slot's extra server fields and result
 * effects. Spin and free-spin JSON are parsed here for the rebate amount, the jackpot type and
 * amount, and the free-spin type before the base class handles the rest. The jackpot fields are
 * also copied into slotdata. ResultPresentation then runs the free-spin event when needed and
 * picks one of three paths: a jackpot sequence, a win-line sequence (with multiplier, big win and
 * rebate effects), or finishing at once. The jackpot handler and the win-line path end by calling
 * OnFinishPlayWinLineAnimation, which refreshes the display. A second class turns a free-spin
 * controller's enable, disable, language and scale hooks into no-ops.
 */
using System.Collections;
using UnityEngine;
using Shell.Stucture;
using SimpleJSON;
using Integrate;
using ValbeTia.Utils;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class FrozenReelSpinManager : ReelSpinManager
    {
        /// <summary>
        /// A jackpot handler gets the jackpot type, the amount won and a callback to run when it is
        /// done. In this class the callback is always OnFinishPlayWinLineAnimation.
        /// </summary>
        public delegate void JackpotAction(int _jackpotType, long jackpotWinAmount, System.Action onFinishedAction = null);

        /// <summary>
        /// Holds the free-spin type read from "FreeType". ResultPresentation and ShowingMultiplier
        /// branch on this value.
        /// </summary>
        private int freespinType = 0;
        /// <summary>
        /// Set from "Jackpot.Type" on each spin and set back to -1 by ResetSpinStatus.
        /// </summary>
        private int jackpotType = -1;
        /// <summary>
        /// The server value is read as a double and cast to long, so any fraction is dropped.
        /// </summary>
        private long rebateAmount = 0;
        private long jackpotAmount = 0;
        public const float WILD_REPLACEMENT_START_DELAY = 3;
        public GameObject featureIcon;
        private SpinManager spinManager;
        public GameObject multiplierYetiPrefab;
        public GameObject reelDarkBG;
        public AudioClip extraWildSfx;
        public AudioClip rebateCoinSfx;
        /// <summary>
        /// Only PlayReplacementAnimation and RebateAnimation use this, to set sprite alpha either
        /// at once or over a duration.
        /// </summary>
        private SpriteUtility spriteUtil = new SpriteUtility();
        /// <summary>
        /// Captured in Awake. The jackpot sequence offsets its icon from this base position and
        /// never overwrites it, so the offsets do not add up over several jackpots.
        /// </summary>
        private Vector3 defaultFeaturedIconPos;
        /// <summary>
        /// The event is static, so it is shared by all instances. ResultPresentation plays the
        /// jackpot sequence only when some handler is subscribed.
        /// </summary>
        public static event JackpotAction OnJackpotEvent;

        protected override void Awake()
        {
            base.Awake();
            // Must run before the jackpot icon is ever moved, so the editor-placed position is the
            // one stored.
            defaultFeaturedIconPos = featureIcon.transform.localPosition;
            spinManager = FindObjectOfType<SpinManager>();
            // Called with no argument, so the dark reel background starts hidden.
            DisableDarkReelBG();
        }

        public override void ResetSpinStatus()
        {
            // Sets the type to -1 before the base reset runs.
            jackpotType = -1;
            base.ResetSpinStatus();
        }

        public override void ProcessServerFreeSpinData(string rawJsonData)
        {
            JSONNode respond = JSON.Parse(rawJsonData);
            // Read before the base call so freespinType is set by the time ResultPresentation
            // runs.
            freespinType = respond["FreeType"].AsInt;

            base.ProcessServerFreeSpinData(rawJsonData);
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            ((SlotMachineFrozen)currentSlotMachine).ClearFeaturedIconDictionary();
            // The fields below are set before base processing, so the base flow and later
            // presentation both see this spin's values.
            JSONNode respond = JSON.Parse(rawJsonData);
            rebateAmount = (long)respond["RebateAmount"].AsDouble;
            jackpotAmount = 0;
            jackpotType = respond["Jackpot"]["Type"].AsInt;
            jackpotAmount = (long)respond["Jackpot"]["Amount"].AsDouble;

            // The jackpot is mirrored into slotdata because the jackpot checks elsewhere test
            // slotdata.jackpotAmount.
            slotdata.jackpotType = jackpotType;
            slotdata.jackpotAmount = jackpotAmount;

            base.ProcessServerSpinData(rawJsonData);
        }

        public override void DispatchUpdateDisplayEvent()
        {
            SlotData globaldata = slotdata.CopyFromDataManager(Singleton<AdaptiveGameManager>.Instance);
            long totalWin = globaldata.totalWin; // the data filled is slotdata itself: the jackpot comes out of the win shown only
            if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                globaldata.totalWin = globaldata.totalWin - jackpotAmount;
            }

            SlotMachineEvent.DoUpdateDisplay(globaldata);
            globaldata.totalWin = totalWin;

            if (SM_TopUIBarManager.Instance != null)
            {
                SM_TopUIBarManager.Instance.TopInfoIntegration(globaldata.username, globaldata.totalCoins);
            }
        }

        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            currentSpinType = spinType;
            if (spinType == SpinManager.Type.FreeSpin)
            {
                // The spin result is not presented until the free-spin type event, such as the
                // wild swap, has finished.
                yield return StartCoroutine(RunFreeSpinTypeEvent(freespinType));
                SlotMachineEvent.DoUpdateFreeSpinDisplay(slotdata);
            }

            if (slotdata.freeSpinTotalCount > 0)
            {
                SlotMachineEvent.DoInputDisabled(true);
            }

            // The jackpot path starts the icon tween and returns without waiting. The rest of the
            // flow continues from the handler's callback.
            if (OnJackpotEvent != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {

                // Loops the jackpot sound for 2.5 seconds, then stops it before the icon sound.
                SoundManager.PlaySFX(SM_AudioManager.Instance.customJackpotSound[3], true, 0.0f, float.MaxValue, float.MaxValue);
                UnityEngine.Handheld.Vibrate();
                yield return new WaitForSeconds(2.5f);

                SoundManager.StopSFX();
                SM_AudioManager.Instance.JackpotIconSfx();

                SlotMachineEvent.DoJackpotEvent(true);
                // This local shadows the field, so the stored base position stays unchanged.
                var defaultFeaturedIconPos = this.defaultFeaturedIconPos;
                // Row of icon 5 on the middle reel. Row 0 raises the icon by 0.35 and row 1 leaves
                // it in place. Row 2, or -1 when no icon is found, lowers it by 0.35.
                int position = FindMiddleIconPositionForJackpotAndFreeSpin(5);
                if (position == 0)
                {
                    defaultFeaturedIconPos = new Vector3(this.defaultFeaturedIconPos.x, this.defaultFeaturedIconPos.y + 0.35f, this.defaultFeaturedIconPos.z);
                }
                else if (position == 1)
                {
                    defaultFeaturedIconPos = new Vector3(this.defaultFeaturedIconPos.x, this.defaultFeaturedIconPos.y, this.defaultFeaturedIconPos.z);
                }
                else
                {
                    defaultFeaturedIconPos = new Vector3(this.defaultFeaturedIconPos.x, this.defaultFeaturedIconPos.y - 0.35f, this.defaultFeaturedIconPos.z);
                }
                featureIcon.transform.localPosition = defaultFeaturedIconPos;
                featureIcon.GetComponent<tk2dSpriteAnimator>().Play("5");

                // Grows the icon to full scale over 0.5 seconds, then plays the animated clip.
                LeanTween.scale(featureIcon, Vector3.one, 0.5f).setOnComplete(delegate () {
                    featureIcon.GetComponent<tk2dSpriteAnimator>().Play("5-Animate");
                    featureIcon.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = delegate (tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2) {

                        // Setting the scale back to zero lets the next jackpot grow the icon from
                        // nothing again.
                        featureIcon.transform.localScale = Vector3.zero;
                        featureIcon.GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
                        OnJackpotEvent(jackpotType, jackpotAmount, OnFinishPlayWinLineAnimation);
                        // The completion handler removes itself so it does not fire on later clips
                        // of this animator.
                        featureIcon.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = null;
                    };
                });
            }
            else if (totalCoinsWin > 0)
            {
                Debug.Log("<color=orange>there is a WinLine v(^_^) </color>");

                DisableDarkReelBG(true);

                // The time returned for showing the win lines is added to the wait below.
                float lineTime = reelsLineManager.ShowAllWinLines(winningLineList);

                SlotMachineEvent.DoWinning(slotdata);
                SM_AudioManager.Instance.WinLineSfx();

                yield return new WaitForSeconds(currentSlotMachine.WinlineWaitTime(currentMode, slotdata.multiplier) + lineTime);
                // In Yeti or Penguin free spins, or in the multiplier debug mode, the multiplier
                // is shown instead of any big-win check.
                if (testDebug_ == SpinManager.DEBUG.MULTIPLIER || (currentMode == (int)SpinManager.Type.FreeSpin && (freespinType == (int)SpinManager.FreespinType.Yeti || freespinType == (int)SpinManager.FreespinType.Penguin)))
                {
                    float multiplierTime = ShowingMultiplier(freespinType);
                    yield return new WaitForSeconds(multiplierTime + 0.5f);
                }
                else if (IsBigWin(currentMode, totalCoinsWin))
                {
                    Debug.Log("BIG WIN");
                    inBigWin = true;
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }

                bool rebateShown = false;
                if (rebateAmount > 0)
                {
                    float maxTimeLeft = 0;
                    // Scans every reel, three rows each, for icon 2. Each match returns 2.2
                    // seconds, so maxTimeLeft is 2.2 if any match is found and 0 if none is.
                    for (int i = 0; i < slotReelsObject.Length; i++)
                    {
                        for (int j = 0; j < 3; j++)
                        {
                            var iconManager = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow((j));

                            if (iconManager.Icon == 2)
                            {
                                float timeLeft = RebateAnimation(iconManager);
                                maxTimeLeft = timeLeft;
                            }
                        }
                    }

                    SoundManager.PlaySFX(rebateCoinSfx, false, 0.0f, float.MaxValue, float.MaxValue);
                    rebateShown = true;
                    yield return new WaitForSeconds(maxTimeLeft);
                }

                // The win-line loop plays only for an auto spin with no re-spin pending and no
                // auto spins left, and only if no rebate was shown or there are win lines.
                // Otherwise the result finishes at once.
                if ((!rebateShown || slotdata.winLineCount > 0) && spinType == (int)SpinManager.Type.AutoSpin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == (int)SpinManager.Type.MainGame && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton();
                    }

                    ((FrozenReelSpinManager)spinManager).ClearAllOtherIconAnimation();
                    // Ice backgrounds are cleared first so the win-line animation plays on plain
                    // icons.
                    PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                }
                else
                {
                    OnFinishPlayWinLineAnimation();
                }
            }
            else
            {
                OnFinishPlayWinLineAnimation();
            }
        }

        protected override void OnFinishPlayWinLineAnimation()
        {
            base.OnFinishPlayWinLineAnimation();

            if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                // Calls the base version directly, so the jackpot is not subtracted from the win
                // shown here.
                base.DispatchUpdateDisplayEvent();
            }
        }

        public override void StartSpining(int autoSpinCount = 0, bool updateAutoSpinCount = true)
        {            
            // Hides the dark background raised behind the win lines before a new spin starts.
            DisableDarkReelBG(false);
            base.StartSpining(autoSpinCount, updateAutoSpinCount);
        }

        public override void ContinueNextFreeSpin()
        {
            DisableDarkReelBG(false);
            base.ContinueNextFreeSpin();
        }

        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int reelIndex)
        {
            Debug.Log("totalJackpotIcon at frozen override function: " + totalJackpotIcon);
            if (!enterFreeSpinMode)
            {
                // A climax needs two or more jackpot or free-spin icons, the reel index to be 3
                // and the lastReelClimax option. Example: two free-spin icons on reel 3 with the
                // option on returns true. In free-spin mode it always returns false.
                if (totalJackpotIcon >= 2 || totalFreeSpinIcon >= 2)
                {
                    if ((reelIndex == 3 && currentSlotMachine.customOption.lastReelClimax))
                    {
                        SlotMachineEvent.DoReelClimaxEvent();
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Passing true shows the dark reel background, while false or no argument hides it.
        /// </summary>
        public void DisableDarkReelBG(bool active = false)
        {
            if (active)
                reelDarkBG.SetActive(true);
            else
                reelDarkBG.SetActive(false);
        }

        /// <summary>
        /// For each reel, only the first icon 4 found plays the column animation and the
        /// replacement.
        /// </summary>
        IEnumerator SwapToWildIcon()
        {
            SoundManager.PlaySFX(extraWildSfx, false, 0, float.MaxValue, float.MaxValue, new Vector3(), null, SoundDuckingSetting.DoNotDuck, 0, 1);

            float totalTime = 0;
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                bool iconSwapped = false;

                for (int j = 0; j < 3; j++)
                {
                    var iconManager = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow((j));

                    if (iconManager.Icon == 4 && !iconSwapped)
                    {
                        // The column animation object hides itself and removes its completion
                        // handler when it finishes, so it can play again on a later spin.
                        GameObject columnAnimation = slotReelsObject[i].transform.Find("Slot400WildReplace").gameObject;
                        columnAnimation.SetActive(true);
                        tk2dSpriteAnimator animator = columnAnimation.GetComponent<tk2dSpriteAnimator>();
                        animator.Play();

                        animator.AnimationCompleted = delegate (tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
                        {
                            animator.StopAndResetFrame();
                            columnAnimation.SetActive(false);
                            animator.AnimationCompleted = null;
                        };

                        PlayReplacementAnimation(iconManager);
                        iconSwapped = true;
                    }
                }
            }

            // The wait is fixed at 5 seconds (the start delay of 3 plus 2) and does not depend on
            // how many reels were swapped.
            totalTime += WILD_REPLACEMENT_START_DELAY;
            totalTime += 2; //this is the wild replacement animation time

            Debug.Log("total time to wait for SwapToWildIcon: " + totalTime);
            yield return new WaitForSeconds(totalTime);
        }

        float ShowingMultiplier(int freeSpinType)
        {
            // Branches on the freespinType field. Both types use the same prefab: Yeti shows x2
            // and Penguin shows x3. Any other type returns 0 so no time is added.
            if (freespinType == (int)SpinManager.FreespinType.Yeti)
            {
                return Instantiate(multiplierYetiPrefab).GetComponent<Room400Multiplier>().Show(Room400Multiplier.MultiplierType.x2);
            }
            else if (freespinType == (int)SpinManager.FreespinType.Penguin)
            {
                return Instantiate(multiplierYetiPrefab).GetComponent<Room400Multiplier>().Show(Room400Multiplier.MultiplierType.x3);
            }

            return 0;
        }

        /// <summary>
        /// Returns 3 for icon 4 (a 1-second fade plus 2) and 2 for any other icon. The increment
        /// inside the delayed call runs after the method has already returned.
        /// </summary>
        float PlayReplacementAnimation(SlotIconManager slotIcon)
        {
            float totalTime = 0;
            if(slotIcon.Icon == 4)
            {

                //this is for the background of the wild
                Debug.Log("we animated the replacement of the symbol-4 with Wild Icon");
                GameObject background = slotIcon.gameObject.transform.Find("CubeBackground").gameObject;
                GameObject iceframe = slotIcon.gameObject.transform.Find("IceFrame").gameObject;

                GameObject whiteGlow = slotIcon.gameObject.transform.Find("WhiteGlowSquare").gameObject;
                // Alpha is set to zero before the objects are activated, so they fade in rather
                // than pop in.
                spriteUtil.SetTransparency(background.GetComponent<SpriteRenderer>(), 0, 0);
                spriteUtil.SetTransparency(iceframe.GetComponent<SpriteRenderer>(), 0, 0);
                spriteUtil.SetTransparency(whiteGlow.GetComponent<SpriteRenderer>(), 0, 0);

                background.SetActive(true);
                iceframe.SetActive(true);

                whiteGlow.SetActive(true);

                float animationTime = 1;
                spriteUtil.SetTransparency(background.GetComponent<SpriteRenderer>(), 1, animationTime);
                spriteUtil.SetTransparency(iceframe.GetComponent<SpriteRenderer>(), 1, animationTime);
                totalTime += animationTime;

                // The sequence: the frame fades in over 1 second, then the glow fades in over 1
                // second, then all three are hidden and the wild clip plays.
                LeanTween.delayedCall(gameObject, animationTime, () =>
                {
                    spriteUtil.SetTransparency(whiteGlow.GetComponent<SpriteRenderer>(), 1, animationTime);
                    totalTime += animationTime;

                    LeanTween.delayedCall(gameObject, animationTime, () =>
                    {
                        background.SetActive(false);
                        iceframe.SetActive(false);
                        whiteGlow.SetActive(false);

                        slotIcon.gameObject.GetComponent<tk2dSpriteAnimator>().Play(((int)SlotIconEnumManager.IconCode.WILD).ToString() + "-Animate");
                    });
                });
            }

            totalTime += 2; //this is the wild replacement animation time
            return totalTime;
        }

        IEnumerator RunFreeSpinTypeEvent(int type)
        {
            // Waits one second before any type-specific event. None and Wild run the wild swap,
            // while Yeti, Penguin and any other type just wait one frame.
            yield return new WaitForSeconds(1.0f);
            switch (type)
            {
                case (int)SpinManager.FreespinType.None:
                case (int)SpinManager.FreespinType.Wild:
                    {
                        Debug.Log("<color=orange>FreeSpinType:" + type + " Wild!</color>");
                        yield return StartCoroutine(SwapToWildIcon());

                        break;
                    }
                case (int)SpinManager.FreespinType.Yeti:
                {
                        yield return null;
                        break;
                    }
                case (int)SpinManager.FreespinType.Penguin:
                default:
                {
                        yield return null;
                        break;
                    }


            }
        }

        float RebateAnimation(SlotIconManager slotIcon)
        {
            float totalTime = 0;
            if(slotIcon.Icon == 2)
            {
                GameObject whiteGlow = slotIcon.gameObject.transform.Find("WhiteGlowSquare").gameObject;
                spriteUtil.SetTransparency(whiteGlow.GetComponent<SpriteRenderer>(), 0, 0);
                whiteGlow.SetActive(true);

                // Shrinks the icon to half size over 0.5 seconds. It then fades the glow in over
                // 0.7 seconds and springs the icon back to full size.
                LeanTween.scale(slotIcon.gameObject, new Vector3(.5f, .5f, .5f), 0.5f).setOnComplete(() =>
                {
                    spriteUtil.SetTransparency(whiteGlow.GetComponent<SpriteRenderer>(), 1, 0.7f);

                    slotIcon.AnimateRebateIcon();

                    LeanTween.scale(slotIcon.gameObject, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutElastic);
                });

                // The coin flip starts 1.2 seconds in, once the shrink and glow fade have run.
                // Adding the 1-second flip gives 2.2 seconds for icon 2 and 1 second for any other
                // icon.
                totalTime = 0.5f + 0.7f;
                LeanTween.delayedCall(gameObject, totalTime, () =>
                {
                    GameObject rebateCoin = slotIcon.gameObject.transform.Find("RebateCoin").gameObject;
                    rebateCoin.GetComponent<tk2dSpriteAnimator>().Play("RebateCoinFlip");
                    rebateCoin.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = delegate (tk2dSpriteAnimator arg1, tk2dSpriteAnimationClip arg2)
                    {
                        rebateCoin.GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
                        rebateCoin.GetComponent<tk2dSpriteAnimator>().AnimationCompleted = null;
                    };

                    whiteGlow.SetActive(false);
                });
            }

            totalTime += 1; //the duration of animation "RebateCoinFlip"

            return totalTime;
        }

        /// <summary>
        /// Resets only the icons that have both the CubeBackground and IceFrame children, and hides
        /// those two children.
        /// </summary>
        public void ClearAllOtherIconAnimation()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    var slotIconManager = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow((j));

                    var cubeBackground = slotIconManager.transform.Find("CubeBackground");
                    var iceFrame = slotIconManager.transform.Find("IceFrame");
                    if (cubeBackground != null && iceFrame != null)
                    {
                        slotIconManager.ResetPosition();

                        cubeBackground.gameObject.SetActive(false);
                        iceFrame.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Checks rows 0 to 2 of reel index 2 and returns the first row holding iconCode. It
        /// returns that row only when the code is 5 or 2, and -1 otherwise. Example: icon 5 on row
        /// 1 returns 1.
        /// </summary>
        public int FindMiddleIconPositionForJackpotAndFreeSpin(int iconCode)
        {
            int reelIndex = 2;
            for (int i = 0; i < 3; i++)
            {
                var slot = slotReelsObject[reelIndex].GetComponent<ReelManager>().GetSlotIconManagerOnRow((i));
                if (slot.Icon == iconCode)
                {
                    if (slot.Icon == 5 || slot.Icon == 2)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

    }

    /// <summary>
    /// Every override here has an empty body, so the base enable, disable, language and scale
    /// behaviour never runs for this controller.
    /// </summary>
    public class Room1500FreeSpinControllerManager_Disabled : SM_FreeSpinControllerManagerV3
    {
        protected override void OnEnable() { }
        protected override void OnDisable() { }

        public override void ChangeLanguage(LanguageData data)
        {

        }

        protected override void PlayScale()
        {

        }
    }
}
