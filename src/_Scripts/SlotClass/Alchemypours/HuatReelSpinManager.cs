/*
 * Extends ReelSpinManagerV2 with door reveals, an expandable wild on one reel, jackpot-icon
 * celebrations, an extra-free-spin banner and an intro that plays before the reels stop.
 * ProcessServerSpinData reads the jackpot type and the server's CurrentMode before handing the
 * JSON to the base parser, and ProcessResult then extracts win symbols and the spin result. When
 * reels stop, OnThisReelStop may launch the wild expansion, which raises a flag that
 * ResultPresentation uses to lengthen its wait after the door animations. ResetSpinStatus clears
 * that flag, the mode, the jackpot type and any pending wild swap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Registers itself with LanguageManager in Start, so ChangeLanguage rewrites the two localized
    /// labels whenever the language data is pushed.
    /// </summary>
    public class HuatReelSpinManager : ReelSpinManagerV2, ILanguageManager
    {
        /// <summary>
        /// Overlay that is visible only while the wild icons slide into place; it is hidden again
        /// once the slide finishes and by ResetSpinStatus.
        /// </summary>
        public GameObject expandableWildReelObject;
        /// <summary>
        /// Icons slid together during the expansion; icon i comes to rest at y = i * rowHeight.
        /// </summary>
        public GameObject[] expandableWildReelIcon;
        public AudioClip bellRingSfx;

        [Header("Special Intro")]
        public Room600JackpotIntro intro;
        
        /// <summary>
        /// True only while the last parsed CurrentMode was 1; ResetSpinStatus sets it back to 0.
        /// </summary>
        public bool IsPlayScatterAnimation()
        {
            return isHuatFreeSpin == 1;
        }

        /// <summary>
        /// Raw CurrentMode value from the server JSON; only the value 1 is tested.
        /// </summary>
        private int isHuatFreeSpin;
        /// <summary>
        /// Set once the wild reel has expanded this spin; ResultPresentation adds 0.5 s to its wait
        /// when this is set and coins were won.
        /// </summary>
        private bool isExpandableWildAvailable;
        /// <summary>
        /// LeanTween id of the delayed icon swap, stored so ResetSpinStatus can cancel a swap that
        /// has not run yet.
        /// </summary>
        private int expandableWildTween;
        public CanvasGroup extraFreeSpinCanvasGroup;
        public EasyFontTextMesh youWinTxt;
        public EasyFontTextMesh extraFreeSpinTxt;
        public EasyFontTextMesh extraFreeSpinCount;
        public GameObject textObject;
        /// <summary>
        /// Multiplier returned by BigWinRatio in place of the base value.
        /// </summary>
        private int bigWinRatioFuXing = 10;

        /// <summary>
        /// Wild icons are reset to z -0.1, and the banner is made invisible (alpha 0, scale 0) so
        /// that ShowExtraFreeSpin always grows and fades in from nothing.
        /// </summary>
        protected override void Awake()
        {
            for (int i = 0; i < expandableWildReelIcon.Length; i++)
            {
                expandableWildReelIcon[i].transform.localPosition = new Vector3(0f, 0f, -0.1f);
            }
            extraFreeSpinCanvasGroup.alpha = 0f;
            textObject.transform.localScale = Vector3.zero;
            base.Awake();
        }

        protected override void Start()
        {
            ValbeTia.Utils.LanguageManager.Register(this);
            base.Start();
        }

        protected override void ProcessResult(string jsonData)
        {
            // Win symbols are parsed before the spin result, and the base ProcessResult is not
            // called.
            ProcessWinSymbols(jsonData);
            ProcessSpinResult(jsonData);
        }

        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // The door wait is 1 s if any door opened, otherwise 0. With a win and an expanded
            // wild it becomes 1.5 s, or 0.5 s with no doors, before the base presentation starts.
            var waitingTime = DoAllDoorAnimations();
            if (totalCoinsWin > 0 && isExpandableWildAvailable)
            {
              waitingTime+= 0.5f;
            }
            yield return new WaitForSeconds(waitingTime);
            yield return StartCoroutine(base.ResultPresentation(spinType));
        }

        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0.0f)
        {
            // Silences sounds, cancels win-line playback and stops any running result
            // presentation, so nothing from the previous spin overlaps the new one.
            SoundManager.StopSFX();
            reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        #region Server Json Parser

        /// <summary>
        /// Checks every row of every reel for icons whose id begins with "800" and plays the door
        /// animation on each one. The wait is a flat 1 s no matter how many doors open. The real
        /// icon underneath is swapped in at once while the door plays.
        /// </summary>
        private float DoAllDoorAnimations()
        {
            var waitingTime = 0f;
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var slotIcon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    if (slotIcon.Icon.ToString().StartsWith("800"))
                    {
                        var door = slotIcon.transform.Find("door").gameObject;
                        var doorSpriteAnimator = door.GetComponent<tk2dSpriteAnimator>();
                        ((SlotRoom600FuXing) currentSlotMachine).PlayDoorOpenSfx();
                        doorSpriteAnimator.Play("800-Animate");
                        door.SetActive(true);
                        HideDoorObjAfterAnimation(doorSpriteAnimator);
                        waitingTime = 1f;
                        ShowRealIconBehindDoorAfterAnimation(slotIcon);
                    }
                }
            }
            Debug.Log("time wait for Open Door animation: " + waitingTime);
            return waitingTime;
        }

        /// <summary>
        /// Assigning AnimationCompleted replaces any previous handler; when the clip ends, the door
        /// object is hidden.
        /// </summary>
        private void HideDoorObjAfterAnimation(tk2dSpriteAnimator doorSpriteAnimator)
        {
            doorSpriteAnimator.AnimationCompleted = (arg1, arg2) =>
            {
                arg1.gameObject.SetActive(false);
            };
        }

        /// <summary>
        /// Icons whose id begins with "22" are moved forward to z -0.6 so they draw above their
        /// neighbours, and their animation is played.
        /// </summary>
        protected override void PlayExtraFreeSpinIconAnimation()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var slotIcon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    if (slotIcon.Icon.ToString().StartsWith("22"))
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);
                        slotIcon.GetSpriteAnimator().Play("22-Animate");
                    }
                }
            }
        }

        #endregion

        protected override void StopWinLineAnimation()
        {
            reelsLineManager.ResetWinningSymbols();
        }

        /// <summary>
        /// Returns the display duration reported by reelsLineManager for all winning symbols at
        /// once.
        /// </summary>
        protected override float ShowAllWins()
        {
            Debug.Log("Show All WinLines");
            return reelsLineManager.ShowWinningSymbols(winningSymbolsList);
        }

        /// <summary>
        /// No per-line animation runs; the callback is invoked immediately, so the caller's
        /// sequence continues.
        /// </summary>
        protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
        {
            Debug.Log("Show All WinLines (TODO)");
            callbackFunction();
        }

        /// <summary>
        /// One second in, non-winning icons are dimmed. Each icon beginning with "51" or "52" grows
        /// to 1.2 over 0.5 s, holds for 2.5 s, shrinks back over 0.5 s and then plays its
        /// animation. That chain ends at 1 + 0.5 + 2.5 + 0.5 = 4.5 s, so the base event fires at
        /// 5.5 s, one second after the last icon animation starts.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(1f, () =>
            {
                DimNotWinningIcon();
                for (int iReel = 0; iReel < slotReelsObject.Length; ++iReel)
                {
                    for (int i = 0; i < currentSlotMachine.Rows(); ++i)
                    {
                        var reelManager = slotReelsObject[iReel].GetComponent<ReelManager>();
                        var slotIcon = reelManager.GetSlotIconManagerOnRow(i);
                        var icon = slotIcon.Icon;

                        var isMiniJackpotIcon = icon.ToString().StartsWith("51");
                        var isMediumJackpotIcon = icon.ToString().StartsWith("52");

                        if (isMiniJackpotIcon)
                        {
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                                    slotIcon.transform.localPosition.y, -0.6f);
                            }
                            // The bell plays once for each mini icon found, when the pop begins.
                            SoundManager.PlaySFX(bellRingSfx, false, 0, float.MaxValue, float.MaxValue);

                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                LeanTween.delayedCall(2.5f, () =>
                                {
                                    LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f).setOnComplete(() =>
                                    {
                                        if (slotIcon != null)
                                        {
                                            slotIcon.GetSpriteAnimator().Play("51-Animate");
                                        }
                                    }).setEase(LeanTweenType.easeOutElastic);
                                });
                            });
                        }
                        else if (isMediumJackpotIcon)
                        {
                            slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                                slotIcon.transform.localPosition.y, -0.6f);
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                LeanTween.delayedCall(gameObject, 2.5f, () =>
                                {
                                    LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f).setOnComplete(() =>
                                    {
                                        // The medium icon's sound plays only after it has shrunk
                                        // back, together with its animation.
                                        SoundManager.PlaySFX(SM_AudioManager.Instance.jackpotIconSfx, false, 0, float.MaxValue, float.MaxValue);
                                        slotIcon.GetSpriteAnimator().Play("52-Animate");
                                    }).setEase(LeanTweenType.easeOutElastic);
                                });
                            });
                        }
                    }
                }
            });
            LeanTween.delayedCall(5.5f, () => { base.DoJackpotTriggerEvent(); });
        }


        /// <summary>
        /// Removes the 800/801 prefix from symbol ids. For example, 800123 becomes 123 and 801301
        /// becomes 301; all other values pass through unchanged.
        /// </summary>
        protected override int PreprocessedSymbolValue(int value)
        {
            if(value.ToString().StartsWith("800"))
                return value - 800000;
            else if(value.ToString().StartsWith("801"))
                return value - 801000;
            return  value;
        }

        /// <summary>
        /// For example, icon 800105 becomes 105. The sprite is reset and plays the clip named
        /// "105", and Icon is overwritten so later checks see the revealed symbol.
        /// </summary>
        private void ShowRealIconBehindDoorAfterAnimation(SlotIconManager slotIcon)
        {
            var value = slotIcon.Icon - 800000;
            slotIcon.GetSpriteAnimator().StopAndResetFrame();
            slotIcon.GetSpriteAnimator().Play(value.ToString());
            slotIcon.Icon = value;
        }

        /// <summary>
        /// Only the reel that passes isThisExpandableWildReel triggers the expansion; the base
        /// OnThisReelStop is not called.
        /// </summary>
        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            if (isThisExpandableWildReel(slotReelObject, index))
            {
                expandableWildReelObject.SetActive(false);
                AnimateExpandableWildReel(slotReelObject);
                isExpandableWildAvailable = true;
            }
        }

        public override void ResetSpinStatus()
        {
            // -1 marks no jackpot until the next server parse sets a type.
            jackpotType = -1;
            isHuatFreeSpin = 0;
            isExpandableWildAvailable = false;
            expandableWildReelObject.SetActive(false);
            // Cancelling the stored id stops a pending swap from rewriting a reel after the reset.
            LeanTween.cancel(expandableWildTween);

            base.ResetSpinStatus();
        }

        /// <summary>
        /// The free-spin coin total is cleared 0.5 s later, not immediately.
        /// </summary>
        protected override void CleanFreeSpinCoinWin()
        {
            LeanTween.delayedCall(0.5f, () =>
            {
                SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            });
        }

        /// <summary>
        /// The base display reset is deferred by 0.5 s.
        /// </summary>
        public override void ResetDisplay()
        {
            LeanTween.delayedCall(0.5f, () =>
            {
                base.ResetDisplay();
            });
        }

        /// <summary>
        /// Matches only the reel at index 2 whose row 0 holds id 801301.
        /// </summary>
        private bool isThisExpandableWildReel(GameObject slotReelObject, int index)
        {
            return index == 2 && slotReelObject.GetComponent<ReelManager>().GetSlotIconManagerOnRow(0).Icon == 801301;
        }

        private void AnimateExpandableWildReel(GameObject slotReelObject)
        {
            // Random.Range with ints excludes the upper bound, so startRow is 0, 1 or 2. With
            // startRow 2, every icon starts at y 1.152 and slides to 0, 0.576 and so on over 0.5
            // s.
            var startRow = UnityEngine.Random.Range(0, 3);
            var rowHeight = 0.576f;
            for (int i = 0; i < expandableWildReelIcon.Length; i++)
            {
                expandableWildReelIcon[i].transform.localPosition = new Vector3(0f, startRow * rowHeight, -0.8f);
            }
            expandableWildReelObject.SetActive(true);
            for (int i = 0; i < expandableWildReelIcon.Length; i++)
            {
                LeanTween.moveLocalY(expandableWildReelIcon[i], i * rowHeight, 0.5f).setEase(LeanTweenType.easeOutExpo);
            }
            // After the 0.5 s slide, the overlay is hidden and every row of the reel plays "301"
            // and is set to Icon 301, so the whole reel now reads as that symbol.
            expandableWildTween = LeanTween.delayedCall(0.5f, () =>
            {
                expandableWildReelObject.SetActive(false);
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    slotReelObject.GetComponent<ReelManager>().GetSlotIconManagerOnRow(row).GetSpriteAnimator().Play("301");
                    slotReelObject.GetComponent<ReelManager>().GetSlotIconManagerOnRow(row).Icon = 301;
                    Debug.Log("Change expandable wild icon all to icon 301..");
                }
            }).id;
        }

        /// <summary>
        /// Each label is updated only if it is assigned.
        /// </summary>
        public void ChangeLanguage(ValbeTia.Utils.LanguageData data)
        {
            if (youWinTxt != null)
            {
                youWinTxt.Text = data.room600YouWin;
            }
            if (extraFreeSpinTxt != null)
            {
                extraFreeSpinTxt.Text = data.room600ExtraFreeSpin;
            }
        }

        /// <summary>
        /// Shows the added spin count, then scales the banner up and fades it in over 0.5 s;
        /// HideExtraFreeSpin is chained onto the end of the fade.
        /// </summary>
        protected override void ShowExtraFreeSpin()
        {
            extraFreeSpinCount.Text = addFreeSpins.ToString();
            LeanTween.scale(textObject, Vector3.one, 0.5f);
            LeanTween.value(gameObject, 0f, 1f, 0.5f).setOnUpdate((float t) =>
            {
                extraFreeSpinCanvasGroup.alpha = t;
            }).setOnComplete(HideExtraFreeSpin);
        }

        /// <summary>
        /// After 1 s, fades out and shrinks over 0.5 s, then calls PrepareNextFreeSpin 1.5 s later.
        /// From the start of ShowExtraFreeSpin that is 0.5 + 1 + 0.5 + 1.5 = 3.5 s.
        /// </summary>
        protected override void HideExtraFreeSpin()
        {
            LeanTween.delayedCall(1f, () =>
            {
                LeanTween.value(gameObject, 1f, 0f, 0.5f).setOnUpdate((float t) =>
                {
                    extraFreeSpinCanvasGroup.alpha = t;
                }).setOnComplete(() =>
                {
                    LeanTween.delayedCall(gameObject, 1.5f, PrepareNextFreeSpin);
                });
                LeanTween.scale(textObject, Vector3.zero, 0.5f);
            });
        }

        public override int BigWinRatio()
        {
            return bigWinRatioFuXing;
        }

        /// <summary>
        /// Jackpot.Type and CurrentMode are stored before the base parse runs on the same raw JSON.
        /// </summary>
        public override void ProcessServerSpinData(string rawJsonData)
        {
            var dataJson = SimpleJSON.JSON.Parse(rawJsonData);

            jackpotType = dataJson["Jackpot"]["Type"].AsInt;
            isHuatFreeSpin = dataJson["CurrentMode"].AsInt;

            base.ProcessServerSpinData(rawJsonData);
        }

        

        /// <summary>
        /// Always true in mode 1, and true whenever a jackpot type is set with a positive jackpot
        /// amount. Otherwise the win must reach 25 times the total bet; for example, a bet of 100
        /// needs at least 2500 coins.
        /// </summary>
        private bool HaveSpecialIntro()
        {
            if (isHuatFreeSpin == 1)
                return true;
            if (jackpotType == (int)JACKPOT_TYPE.NONE)
                return totalCoinsWin >= slotdata.totalBet * 25;//x25
            else if (slotdata.jackpotAmount <= 0)
                return totalCoinsWin >= slotdata.totalBet * 25; //x25;
            return true;
        }

        /// <summary>
        /// When an intro applies, the hot-respin event is raised with true, the intro and its
        /// sounds play for the duration Show returns, and the event is raised again with false. The
        /// quick-spin wait, the spin-button lock and the reel stop follow.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("the special intro test!");
            if (HaveSpecialIntro())
            {
                Debug.Log("show the special intro!");
                ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoOnHotHotReSpinEvent(true);
                float timer = intro.Show();
                ((SlotRoom600FuXing) currentSlotMachine).PlayPreAnimationSfx();
                ((SlotRoom600FuXing) currentSlotMachine).PlayFortuneVO();
                yield return new WaitForSeconds(timer);
                ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoOnHotHotReSpinEvent(false);
            }

            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            yield return new WaitForSeconds(GetWaitTimeIfQuickSpin());
            if (spinType == SpinManager.Type.Spin)
            {
                // The spin button is disabled only for normal spins.
                SM_PlayControllerManager.DisableSpinButton();
            }
            yield return StartCoroutine(StopReelAnimation());
            // OnReelStopped is started without being awaited, so this coroutine ends right away.
            StartCoroutine(OnReelStopped(spinType));
        }
    }
}
