/*
 * Runs the spin result flow for this slot room: the order and timing of big-win holds,
 * five-of-a-kind delays, win display, icon dimming, scatter and free-spin icon effects, and
 * win-line animation. Server JSON is read first: scatter results fill scatterWinningSymbolList and
 * sCoinWin, which later decide which icons stay bright. Free-spin entry and exit switch music,
 * pop-ups and the displayed multiplier, which comes from the free-spin type. Most branches end in
 * OnFinishPlayWinLineAnimation, either directly or as the callback of a line or free-spin icon
 * animation. Coroutines here are started on this component and share the inherited spin state.
 */
using ValbeTia.Utils;
namespace ValbeTia.SlotMachine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    using SimpleJSON;

    using UnityEngine;

    using ValbeTia.SlotMachine.Controller;
    using ValbeTia.SlotMachine.Model;
    using ValbeTia.SlotMachine.Sound;
    using ValbeTia.Utils;

    public class Room4100SpinManager : ReelSpinManagerV3
    {
        /// <summary>
        /// Every text mesh shows the same multiplier value set by SetFreeSpinMultiplier.
        /// </summary>
        public tk2dTextMesh[] multiplierTxt;
        public GameObject preFreeSpin;

        public bool isRandomBgm = true;

        /// <summary>
        /// A jackpot with a positive amount ends the presentation at once. With no coins won it
        /// goes straight to OnFinishPlayWinLineAnimation. A big win sets inBigWin before the hold
        /// wait, which makes the line manager skip its dimming and icon offsets.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            SpecialEventChecking(spinType);

            if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                yield break;
            }

            if (totalCoinsWin > 0)
            {
                bool isBigWin = this.IsBigWin(this.currentMode, this.totalCoinsWin);
                if (isBigWin)
                {
                    inBigWin = true;

                    yield return new WaitForSeconds(bigWinHoldTime);
                }

                // For a five-of-a-kind the coin count-up starts 2.5 s later, matching the 2 s
                // returned by CheckFiveOfAKind plus the extra 0.5 s wait below.
                if (slotdata.totalWinOfAKind == 5)
                {
                    StartCoroutine(UpdateCoinLoop(2.5f));
                }
                else
                {
                    StartCoroutine(UpdateCoinLoop(0f));
                }

                float delayToShowLineSlotAnimation = 0;
                delayToShowLineSlotAnimation = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                if (this.currentSlotMachine is ISupportCustomAudioV2) { (this.currentSlotMachine as ISupportCustomAudioV2).GetCustomAudioV2().FiveOfAKindSfx(); }

                if (delayToShowLineSlotAnimation > 0)
                {
                    yield return new WaitForSeconds(delayToShowLineSlotAnimation + 0.5f);
                }

                if (this.currentSlotMachine is ISupportCustomAudioV2) { (this.currentSlotMachine as ISupportCustomAudioV2).GetCustomAudioV2().GeneralWinSfx(); }
                if (!inBigWin)
                {
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }

                DimNotWinningIcon();

                // A big win hands the rest of the flow to the big-win display; OnBigWinFinish
                // picks it up when that display closes.
                if (isBigWin)
                {
                    Debug.Log("BIG WIN");

                    slotdata.totalWin = totalCoinsWin;

                    SlotMachineEvent.DoBigWinEvent(true);

                    currentSlotMachine.ShowBigWin();
                }
                else if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !this.IsAutoSpinAvailable())
                {
                    if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(0.3f);
                    }

                    if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0 || slotdata.winLineCount == 0)
                    {
                        StartCoroutine(AnimateExtraFreeSpinIconAnimation(OnFinishPlayWinLineAnimation));
                    }
                    else
                    {
                        if (slotdata.winLineCount > 0)
                        {
                            yield return new WaitForSeconds(2);
                        }

                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    }
                }
                else
                {
                    // Reached for auto spins, respins and non-Spin types; with no line wins it
                    // waits for the symbol animation before continuing.
                    if (slotdata.winLineCount == 0)
                    {
                        yield return new WaitForSeconds(symbolAnimationTime);
                    }

                    if (!isBigWin)
                    {
                        StartCoroutine(AnimateExtraFreeSpinIconAnimation(OnFinishPlayWinLineAnimation));
                    }
                }
            }
            else
            {
                OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// When isRandomBgm is set, default audio is entered before the base spin request runs.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            if (isRandomBgm) audioMixerManager.EnterDefault();

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// Blocks input and clears totalWin before the wait, then plays the free-spin symbol
        /// animation, hides the play controls and stops auto spin. enterFreeSpinMode is set here,
        /// which also shortens the per-line wait in the line manager to 0.01 s. In bonus mode the
        /// music fades, the selection pop-up opens and a NORMAL-to-BONUS mode change is raised;
        /// otherwise the plain free-spin pop-up opens.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            this.isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());

            SlotMachineEvent.DoInputDisabled(true);

            slotdata.totalWin = 0;

            yield return new WaitForSeconds(REEL_WAIT_TIME);

            this.PlayFreeSpinWinSFX();
            this.GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
            yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);

            this.AutoSpinStopFunction();

            enterFreeSpinMode = true;

            audioMixerManager.StopAudioSourceSFX();

            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);

            if (currentMode == (int)ENUM_GameMode.BONUS)
            {
                (audioMixerManager as Room4100AudioManager).PlayBGMFadeOut();

                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();

                audioMixerManager.EnterBonus();

                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }

            // Runs last so the displayed multiplier matches the free-spin type already stored.
            SetFreeSpinMultiplier();

            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// The win music switches to its free-spin version and the pre-free-spin object is hidden
        /// before the base transition.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            if (currentSlotMachine.IsWinBgm())
            {
                WinBgmGameAudioManager.ChangeWinBgmWith(audioMixerManager,
                  audioMixerManager.clip.freeWinBgm
                  , true);
            }

            if (preFreeSpin != null)
            {
                preFreeSpin.SetActive(false);
            }

            base.EnterFreeSpinMode();
        }

        /// <summary>
        /// Empty override: nothing is enabled when the base class calls this.
        /// </summary>
        protected override void EnableFreeSpinButton()
        {
        }

        /// <summary>
        /// Win music goes back to the normal clip, and the win total and free type are cleared
        /// before the base exit runs.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            if (currentSlotMachine.IsWinBgm())
            {
                WinBgmGameAudioManager.ChangeWinBgmWith(audioMixerManager,
                  audioMixerManager.clip.normalWinBgm
                  , true);
            }

            totalCoinsWin = 0;

            freeType = 0;

            SM_PlayControllerManager.Instance.ResetCoinTxtSize();

            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Adds into the caller's ref totals, so counts build up across reels; every row's queued
        /// result is checked, and icons other than 5, 3 and 25 are ignored.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int j = 0; j < currentSlotMachine.Rows(); j++)
            {
                int tempIndex = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(j);
                switch (tempIndex)
                {
                    case 5:
                        jackpotIcon++;
                        break;
                    case 3:
                        bonusIconCount++;
                        break;
                    case 25:
                        freespinIconCount++;
                        break;
                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// Counts the earlier reels, below index, that hold icons 5, 25 and 3, then adds the reel
        /// that just stopped. Its matching symbol is zoomed only when the sound-scheme check passes
        /// for that running count. Icon 5 takes priority over 25 on the same reel, and icon 3 is
        /// counted but never zoomed.
        /// </summary>
        protected override void ReelSpinCompleteAction(int index)
        {
            int totalFreeSpinIcon = 0,
              totalJackpotIcon = 0,
              totalBonusIcon = 0;

            for (int reelIndex = 0; reelIndex < index; reelIndex++)
            {
                if (reelManager[reelIndex].IsReelContains(5))
                {
                    totalJackpotIcon++;
                }
                if (reelManager[reelIndex].IsReelContains(25))
                {
                    totalFreeSpinIcon++;
                }
                if (reelManager[reelIndex].IsReelContains(3))
                {
                    totalBonusIcon++;
                }
            }

            if (reelManager[index].IsReelContains(5))
            {
                totalJackpotIcon++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, totalJackpotIcon))
                {
                    reelManager[index].ZoomSymbolOfType(5);
                }
            }
            else if (reelManager[index].IsReelContains(25))
            {
                totalFreeSpinIcon++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, totalFreeSpinIcon))
                {
                    reelManager[index].ZoomSymbolOfType(25);
                }
            }
        }

        /// <summary>
        /// currentReelIndex + 1 turns the index into the number of reels stopped so far. Only the
        /// jackpot and free-spin counts can start the climax; totalBonusIcon does not affect the
        /// result.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon))
                return true;

            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon))
                return true;

            return false;
        }

        protected override float ShowAllWins()
        {
            // The scatter event runs only when the last scatter result reported a coin win.
            if(sCoinWin > 0) { // active only for scatter win
                DoScatterTriggerEvent();
            }
            return base.ShowAllWins();
        }

        /// <summary>
        /// Animates every visible icon whose symbol appears in the winning scatter list; three or
        /// more such icons also play symbol sound 2.
        /// </summary>
        protected override void DoScatterTriggerEvent()
        {
            int scatterIconNumber = 0;

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < (currentSlotMachine.Rows()); j++)
                {
                    SlotIconManager icon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    int tempIndex = icon.Icon;

                    if (CheckIsWinningScatter(tempIndex))
                    {
                        icon.AnimateIcon();
                      scatterIconNumber++;
                    }
                }
            }

            if (scatterIconNumber >= 3)
            {
                audioMixerManager.PlaySfx((audioMixerManager as Room4100AudioManager).symbolSfx[2]);
            }
        }

        /// <summary>
        /// Each icon is highlighted first. Winning scatters, when a scatter coin win exists, are
        /// set to full white and placed at z -0.6. Any icon flagged as winning is placed at the
        /// same z.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            for (int ire = 0; ire < reelManager.Length; ire++)
            {
                for (int ic = 0; ic < (currentSlotMachine.Rows()); ic++)

                {
                    SlotIconManager icon = reelManager[ire].GetSlotIconManagerOnRow(ic);
                    icon.HighLightWinAndSpecialSymbol();

                    if(CheckIsWinningScatter(icon.Icon) && sCoinWin > 0) {
                        icon.GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1f);
                        icon.transform.localPosition = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y, -0.6f);
                    }

                    if (icon.isWinningSymbol)
                    {
                        icon.transform.localPosition = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y, -0.6f);
                    }
                }
            }
        }

        /// <summary>
        /// The multiplier is set again after restoring the last login result, so a free-spin
        /// session resumed at login shows the right value.
        /// </summary>
        public override void ProcessLoginLastResult(string jsonData)
        {
            base.ProcessLoginLastResult(jsonData);
            SetFreeSpinMultiplier();
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            base.ProcessServerSpinData(rawJsonData);
            // The free-spin type is read after the base spin parsing, on the same raw JSON.
            this.ProcessFreeSpinType(rawJsonData);
        }

        /// <summary>
        /// Free-spin types 1 to 4 map to multipliers 2, 4, 6 and 8; any other type, including 0,
        /// shows 0.
        /// </summary>
        private void SetFreeSpinMultiplier()
        {
            int multiplier = 0;
            int freeSpinType = GetFreeSpinType();
            switch (freeSpinType)
            {
                case 1:
                    multiplier = 2;
                    break;
                case 2:
                    multiplier = 4;
                    break;
                case 3:
                    multiplier = 6;
                    break;
                case 4:
                    multiplier = 8;
                    break;
                default:
                    break;
            }

            for (int i = 0; i < multiplierTxt.Length; i++)
            {
                multiplierTxt[i].text = multiplier.ToString();
            }
        }

        /// <summary>
        /// Runs only when the big-win display closes and there were coins. After 0.1 s it shows all
        /// wins and dims icons; after symbolAnimationTime it stops icon animation and plays the
        /// line animation if there are line wins and no auto spin, otherwise the free-spin icon
        /// animation. completeActionCO keeps the inner coroutine.
        /// </summary>
        protected override void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0)
            {
                if (this.currentSlotMachine is ISupportCustomAudioV2)
                {
                    (this.currentSlotMachine as ISupportCustomAudioV2).GetCustomAudioV2().AllWinSfx();
                }

                StartCoroutine(OnCompleteAction(0.1f, () =>
                    {
                        ShowAllWins();
                        DimNotWinningIcon();
                        completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                            {
                                StopIconAnimate();

                                if (slotdata.winLineCount != 0 && !this.IsAutoSpinAvailable())
                                {
                                    PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                                }
                                else
                                {
                                    StartCoroutine(AnimateExtraFreeSpinIconAnimation(OnFinishPlayWinLineAnimation));
                                }
                            }));
                    }));
            }
        }

        public bool IsRandomBgm()
        {
            return isRandomBgm;
        }

        /// <summary>
        /// With no added free spins the callback runs at once. Otherwise every visible scatter icon
        /// has its animation reset and replayed, and is brightened and placed at z -0.8. Symbol
        /// sound 4 plays and the callback runs after 2 s.
        /// </summary>
        protected IEnumerator AnimateExtraFreeSpinIconAnimation(Action callBackFunction)
        {
            if (addFreeSpins <= 0)
            {
                callBackFunction();
                yield break;
            }

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager icon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    if (icon.Icon == (int)IconKey.Icon_Key.Scatter)
                    {
                        icon.GetSpriteAnimator().StopAndResetFrame();
                    }

                    if (icon.Icon == (int)IconKey.Icon_Key.Scatter)
                    {
                        icon.AnimateFreeSpinIcon();

                        icon.HighLightWinAndSpecialSymbol();
                        icon.GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
                        icon.transform.localPosition = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y, -0.8f);
                    }
                }
            }

            audioMixerManager.PlaySfx((audioMixerManager as Room4100AudioManager).symbolSfx[4]);

            yield return new WaitForSeconds(2f);

            callBackFunction();
        }

        public override void ProcessServerFreeSpinData(string jsonData)
        {
            // Scatter data is parsed before the base free-spin processing.
            this.ProcessWinningScatterData(jsonData);

            base.ProcessServerFreeSpinData(jsonData);
        }

        /// <summary>
        /// Clears the line and scatter lists, then adds one symbol per WinningScatter entry.
        /// sCoinWin and the symbol count are overwritten each time, so the last entry wins.
        /// coinsWin is appended to and not cleared here. For example, entries with 100 and 50 coins
        /// leave sCoinWin at 50 and add both values to coinsWin.
        /// </summary>
        protected override void ProcessWinningScatterData(string rawJsonData)
        {
            JSONArray jaBonusResult = JSON.Parse(rawJsonData)["WinningScatter"].AsArray;
            winningLineList.Clear();
            scatterWinningSymbolList.Clear();
            foreach (var item in jaBonusResult)
            {
                JSONNode winningLine = (JSONNode)item;
                scatterWinningSymbolList.Add(winningLine["Symbol"].AsInt);
                sCoinWin = winningLine["CoinsWin"].AsInt;
                numberOfScatterSymbolsInLine = winningLine["NumberOfSymbol"].AsInt;
                coinsWin.Add(sCoinWin);
            }
        }

        /// <summary>
        /// Linear search of scatterWinningSymbolList; an empty list matches no symbol.
        /// </summary>
        private bool CheckIsWinningScatter(int symbol)
        {
            for (int i = 0; i < scatterWinningSymbolList.Count; i++)
            {
                if (symbol == scatterWinningSymbolList[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Filled by ProcessWinningScatterData and read by CheckIsWinningScatter when icons are
        /// animated or dimmed.
        /// </summary>
        public List<int> scatterWinningSymbolList;
    }
}
