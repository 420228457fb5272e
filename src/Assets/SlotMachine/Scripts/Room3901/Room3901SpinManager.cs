/*
 * Runs one slot room's spins and free spins on top of the reel spin manager, adding retrigger
 * tracking and its own win presentation. ProcessServerFreeSpinData compares the server's
 * TotalRetrigger with the stored count and sets checkRetrigger. ResultPresentation and
 * CheckFreeSpinNextMove read that flag to play the extra-free-spin icon animation and show the
 * extra free spin instead of preparing the next spin. When no spins remain, ContinueNextFreeSpin
 * either goes through CheckNextMove, where EnterFreeSpinEffect uses up one retrigger, or returns
 * to normal play. Each spin request clears the instant-stop flags on two controllers, and result
 * presentation sets them again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EasyMobile;
using Facebook.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using static ValbeTia.SlotMachine.SlotMachineCore;

namespace ValbeTia.SlotMachine
{
    public class Room3901SpinManager : ReelSpinManagerV3
    {
        // Use for event down below
        public delegate void PreFreeSpinResponse(int freeType, int subType);

        /// <summary>
        /// Raised by DoPreFreeSpinResponse once the base class has parsed the pre-free-spin reply,
        /// passing its freeType and subType.
        /// </summary>
        public event PreFreeSpinResponse OnPreFreeSpinResponse;

        /// <summary>
        /// Found in Awake and used only to toggle disableInstantStop around spin requests and
        /// result presentation.
        /// </summary>
        private PlayControllerManagerV5 playControllerV5;
        private FreeSpinControllerV4 freeSpinControllerV4;

        /// <summary>
        /// retriggerTextObj is the container that gets shown or hidden, and retriggerText carries
        /// the TextMeshProUGUI whose text shows the retrigger count.
        /// </summary>
        public GameObject retriggerTextObj;
        public GameObject retriggerText;

        /// <summary>
        /// True only when the latest server TotalRetrigger is higher than the stored count, and it
        /// decides the retrigger branches in presentation and next-move checks.
        /// </summary>
        bool checkRetrigger;
        /// <summary>
        /// Set when a finished round carries on through a retrigger, so EnterFreeSpinMode rewrites
        /// the total-win text once and then clears it.
        /// </summary>
        bool checkEnterWithRetrigger;

        /// <summary>
        /// Last free type recorded here; GetFreeType returns it, and ExitFreeSpinMode resets it to
        /// 0.
        /// </summary>
        [SerializeField]
        private int preFreeSpnType;

        protected override void Awake() {
            playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();
            freeSpinControllerV4 = FindObjectOfType<FreeSpinControllerV4>();
            base.Awake();
        }

        protected override void ProcessPreFreeSpinData(string response)
        {
            // The base parse fills the freeType and subType fields that are forwarded on the next
            // line.
            base.ProcessPreFreeSpinData(response);
            DoPreFreeSpinResponse(freeType, subType);
        }

        /// <summary>
        /// Custom Event cho PreFreeSpin
        /// </summary>
        /// <param name="freeType"></param>
        /// <param name="subType"></param>
        public void DoPreFreeSpinResponse(int freeType, int subType)
        {
            // With no subscriber, the event is not raised and preFreeSpnType keeps its old value.
            if (OnPreFreeSpinResponse != null)
            {
                OnPreFreeSpinResponse(freeType, subType);
                preFreeSpnType = freeType;
            }
        }

        public override void ProcessLoginLastResult(string jsonData) {
            base.ProcessLoginLastResult(jsonData); ;

            // After the base restores the last login result, the restored retrigger count is
            // shown; a count of 0 leaves the object as it was.
            UpdateRetriggerObj(totalRetrigger);
            preFreeSpnType = freeType;

        }

        public override void ExitFreeSpinMode()
        {
            // Clears the round state, restores the toast scale that EnterFreeSpinMode set to zero,
            // and after the base exit switches back to the normal win music.
            freeType = 0;
            preFreeSpnType = 0;
            totalCoinsWin = 0;
            enterFreeSpinMode = false;
            ((SlotRoom3901DreamsOfAmerican)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(1, 1, 1);
            base.ExitFreeSpinMode();
            ((Room3901AudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm);
        }

        protected override IEnumerator CheckFreeSpinNextMove() {
            // Yielding true waits one frame, so a second call waits until the running check
            // finishes before it goes on.
            while (inChecking)
            {
                yield return true;
            }

            inChecking = true;

            // On a new retrigger, the popups are hidden and the extra free spin is shown instead
            // of preparing the next spin.
            if (totalRetrigger > 0 && checkRetrigger) {
                inChecking = true;
                SM_TopUIBarManager.Instance.HideAllPopUp();
                ShowExtraFreeSpin();
            } else if (remainingFreeSpin >= 0) {
                // A winning spin waits NextFreeSpinWinDelay and a losing one waits
                // resultWaitNormal before the next spin; a negative remaining count skips the
                // wait.
                if (slotdata.totalWin > 0) {
                    yield return new WaitForSeconds(NextFreeSpinWinDelay());
                } else {
                    yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitNormal);
                }

                PrepareNextFreeSpin();
            } else {
                PrepareNextFreeSpin();
            }

            inChecking = false;
        }

        public override void ProcessServerFreeSpinData(string jsonData) {
            base.ProcessServerFreeSpinData(jsonData);
            var myData = SimpleJSON.JSON.Parse(jsonData);
           
            // Example: stored 1, server 2 gives checkRetrigger true, and the display waits for
            // EnableRetriggerObj; stored 2, server 2 gives false, and the display updates at once.
            if (totalRetrigger < myData["TotalRetrigger"].AsInt)
            {
                checkRetrigger = true;
            }
            else
            {
                checkRetrigger = false;
            }
            totalRetrigger = myData["TotalRetrigger"].AsInt;

            if (!checkRetrigger)
            {
                UpdateRetriggerObj(totalRetrigger);
            }

            // UpdateRetriggerObj never hides the object, so a count of zero has to hide it here.
            if (totalRetrigger == 0)
            {
                retriggerTextObj.SetActive(false);
            }
        }

        public override void ContinueNextFreeSpin()
        {
            inChecking = false;

            // Reports one fewer than FreeSpinRemains, so with 5 remaining listeners receive 4.
            SlotMachineEvent.DoFreeSpinCountChanged(slotdata.FreeSpinRemains - 1);

            // Any nonzero count, negative ones included, fetches the next free spin.
            if (remainingFreeSpin != 0)
            {
                StartCoroutine(GetFreeSpinInfo());
            }
            else
            {
                // Spins are used up but retriggers remain, so the next move is checked and the
                // round continues through EnterFreeSpinEffect.
                if (remainingFreeSpin == 0 && totalRetrigger > 0)
                {
                    StartCoroutine(CheckNextMove(false));
                    checkEnterWithRetrigger = true;
                }
                else if (remainingFreeSpin == 0 && totalRetrigger == 0)
                {
                    // With no spins and no retriggers left, the normal spin button comes back, the
                    // free-spin popup plays with true, and input is enabled again.
                    inSpinning = false;
                    exitFreeSpinMode = true;
                    remainingFreeSpin = 0;
                    SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    PopUpManagerV2.GetInstance().PlayFreeSpinPopup(true);
                    SlotMachineEvent.DoInputDisabled(false);
                }
            }
        }

        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            // Stored so the rest of the flow knows whether this entry came from a login restore.
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);

            // Input stays disabled while it waits REEL_WAIT_TIME, then it plays the free-spin
            // sound and symbol animation, then it waits FreeSpinTimeDelay.
            yield return new WaitForSeconds(REEL_WAIT_TIME);

            PlayFreeSpinWinSFX();
            GetReelSymbolsDoAnimation(ReelAnimation.FreeSpin);

            yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            audioMixerManager.StopAudioSourceSFX();

            // Entering with retriggers uses one of them unless called from login, for example 2
            // becomes 1 and shows 1, while 1 becomes 0 and the object is hidden.
            if (totalRetrigger > 0)
            {
                if (!callFromLogin)
                {
                    totalRetrigger--;
                }

                if (totalRetrigger == 0)
                {
                    retriggerTextObj.SetActive(false);
                }

                UpdateRetriggerObj(totalRetrigger);

                //bat nut freespin
                if (SM_FreeSpinControllerManager.Instance != null)
                {
                    SM_FreeSpinControllerManager.Instance.FreeSpinButton(true);
                    SM_FreeSpinControllerManager.Instance.ShowStopBtn(false);
                    SM_FreeSpinControllerManager.Instance.ShowPanel(false);
                }

            }

            SlotMachineEvent.DoUpdateGameMode(GameMode.NORMAL, GameMode.BONUS);
            enterFreeSpinMode = true;

            // Selection mode switches to the free win music and opens the selection popup; any
            // other mode opens the standard free-spin popup.
            if (currentMode == (int)SlotFreeSpinType.SELECTION)
            {
                ((Room3901AudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm);

                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup();
            }

            Debug.Log("freespin is active!");
        }

        public override void EnterFreeSpinMode() {
            base.EnterFreeSpinMode();
            ((SlotRoom3901DreamsOfAmerican)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(0, 0, 0);
            ((Room3901AudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm);

            // Rewrites the total-win text with grouped digits, so 1234567 becomes "1,234,567" and
            // 0 becomes "0" (the separator depends on the culture).
            if (checkEnterWithRetrigger)
            {
                SM_FreeSpinControllerManager.Instance.textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = SM_FreeSpinControllerManager.Instance.freeSpinsTotalCoinsWin.ToString("###,###,###,##0");
            }

            checkEnterWithRetrigger = false;
        }

        protected override void ShowExtraFreeSpin()
        {
            // The retrigger count is refreshed 1.5 seconds after the extra free spin is shown,
            // through a delayed call tied to retriggerTextObj.
            EnableRetriggerObj();
            base.ShowExtraFreeSpin();

        }

        void EnableRetriggerObj() {
            LeanTween.delayedCall(retriggerTextObj, 1.5f, () => { UpdateRetriggerObj(totalRetrigger); });
        }

        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f) {
            // Clearing the flags at the start of each request undoes the lock that
            // ResultPresentation sets.
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        protected override IEnumerator ResultPresentation(SpinManager.Type spinType) {
            //lock Spin button
            playControllerV5.disableInstantStop = true;
            freeSpinControllerV4.disableInstantStop = true;
            SpecialEventChecking(spinType);

            // A jackpot with a positive amount ends presentation here without calling
            // OnFinishPlayWinLineAnimation.
            if ((jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)) {
                yield break;
            } else {
                if (totalCoinsWin > 0) {
                    // A big win holds for bigWinHoldTime before anything else is shown.
                    bool isBigWin = IsBigWin(currentMode, totalCoinsWin);
                    if (isBigWin) {
                        inBigWin = true;
                        yield return new WaitForSeconds(bigWinHoldTime);
                    }

                    // For five of a kind the coin counter starts after 2.5 seconds; otherwise it
                    // starts at once.
                    if (slotdata.totalWinOfAKind == 5) {
                        StartCoroutine(UpdateCoinLoop(2.5f));
                    } else {
                        StartCoroutine(UpdateCoinLoop(0f));
                    }

                    float fiveTime = 0;
                    //check if five of a kind
                    fiveTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                    // On machines with custom audio, this plays for any win, not only for five of
                    // a kind.
                    if (currentSlotMachine is ISupportCustomAudioV2)
                        ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();

                    //show 5 of a kind anim
                    if (fiveTime > 0) {
                        yield return new WaitForSeconds(fiveTime);
                    }

                    if (currentSlotMachine is ISupportCustomAudioV2 && !inBigWin)
                        ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();

                    if (!inBigWin) {
                        ShowAllWins();
                        PlayHighSymbolSfx();
                    }

                    // same effect with: SpinManagerNovoline.cs ApplyAcitons. Dim not winning icons. Dreams of American Only
                    DimNotWinningIcon();

                    if (isBigWin) {
                        Debug.Log("BIG WIN");
                        slotdata.totalWin = totalCoinsWin;
                        SlotMachineEvent.DoBigWinEvent(true);
                        currentSlotMachine.ShowBigWin();
                    }

                    // A plain manual spin that is neither a respin nor an auto spin ends here
                    // without OnFinishPlayWinLineAnimation, and triggered free spins add 1.5
                    // seconds before the symbol animation.
                    if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable()) {
                        if (currentMode == NORMAL_MODE && slotdata.freeSpinTotalCount == 0) {
                            SM_PlayControllerManager.ShowSpinButton(0.3f);
                        }
                        if (!isBigWin) {
                            if (slotdata.freeSpinTotalCount > 0) {
                                yield return new WaitForSeconds(1.5f);
                                PlayWinSymbolAnimation(symbolAnimationTime);
                                yield break;
                            }
                            PlayWinSymbolAnimation(symbolAnimationTime);
                        }
                        yield break;
                    } else {
                        // Free spins, respins and auto spins with a new retrigger play the icon
                        // animation, which calls OnFinishPlayWinLineAnimation when it ends.
                        if (checkRetrigger) {

                            StartCoroutine(AnimateExtraFreeSpinIconAnimation(OnFinishPlayWinLineAnimation));
                            yield break;
                        }
                        if (enterFreeSpinMode) {
                            yield return new WaitForSeconds(1.5f);
                        }
                    }
                } else {
                    // A losing spin in free-spin mode pauses 0.7 seconds before finishing.
                    if (enterFreeSpinMode) {
                        yield return new WaitForSeconds(0.7f);
                    }
                }

                OnFinishPlayWinLineAnimation();
            }
        }

        protected IEnumerator AnimateExtraFreeSpinIconAnimation(Action callBackFunction)
        {
            bool playOnceSfx = false;

            //Loop throw all slot symbols
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotSymbol = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    // Only icon 2 and icons 20 through 29 are reset, animated and moved to a local
                    // z of -0.8.
                    if (slotSymbol.Icon == 2 || (slotSymbol.Icon >= 20 && slotSymbol.Icon < 30))
                    {
                        slotSymbol.GetSpriteAnimator().StopAndResetFrame();
                        slotSymbol.AnimateIcon();
                        slotSymbol.transform.localPosition = new Vector3(slotSymbol.transform.localPosition.x, slotSymbol.transform.localPosition.y, -0.8f);
                        playOnceSfx = true;
                    }
                }
            }

            // The sounds play once, however many icons matched.
            if (playOnceSfx)
            {
                PlayExtraFreeSpinSFX();
                ((Room3901AudioManager)audioMixerManager).PlaySymbolSfx(6);
            }

            //Wait for animation complete 
            yield return new WaitForSeconds(2f);
            // Runs after a fixed 2 second wait, whether or not any icon was animated.
            callBackFunction();
        }

        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            //check jackpot symbol
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ProjectConstantV3.ReelPattern.R5_123))
            {
                // The jackpot count is checked against 3 with pattern R5_123 and the scatter count
                // with R5_12345, using currentReelIndex + 1 as the one-based reel number.
                return true;
            }
            //check scatter symbol
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ProjectConstantV3.ReelPattern.R5_12345, true))
            {
                return true;
            }
            return false;
        }

        //Overwrite function in ReelSpinManagerV3.cs 
        //Dreams of American 
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            // The win total is reset before result presentation starts.
            ResetTotalWin();
            audioMixerManager.StopAudioSourceSFX();

            if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == NORMAL_MODE && !IsAutoSpinAvailable())
            {
                // inSpinning is cleared here only for a normal-mode, non-jackpot spin without auto
                // spin; otherwise the wait loop below lasts until other code clears it.
                inSpinning = false;
            }
            if (IsAutoSpinAvailable())
            {
                SM_PlayControllerManager.DisableSpinButton();
            }
            while (inSpinning)
            {
                yield return true;
            }
            DispatchUpdateDisplayEvent();
            yield return new WaitForSeconds(0.4f);
            // Kept in coResultPresentation so the running presentation can be referred to later.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        //Overwrite function in ReelSpinManagerV3.cs 
        protected override void ReelSpinCompleteAction(int index)
        {
            // Earlier reels count 5 as jackpot and only 25 as scatter. Example: at index 2, with
            // reels 0 and 1 both holding 25 and reel 2 holding 2, the scatter count reaches 3.
            int totalScatter = 0;
            int totalJackpot = 0;

            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(5))
                    totalJackpot++;
                if (reelManager[i].IsReelContains(25))
                    totalScatter++;
            }

            //highlight Jackpot Symbol
            if (reelManager[index].IsReelContains(5))
            {
                totalJackpot++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, totalJackpot,
                        3, ProjectConstantV3.ReelPattern.R5_123))
                    reelManager[index].ZoomSymbolOfType(5);
            }
            //highlight Bonus Symbol
            else if (reelManager[index].IsReelContains(2) || reelManager[index].IsReelContains(25))
            {
                totalScatter++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, totalScatter,
                        3, ProjectConstantV3.ReelPattern.R5_12345, true))
                    reelManager[index].ZoomSymbolOfType(2);
            }
        }


        //Overwrite function in ReelManagerNovoline.cs 
        //dream of american
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            // Reads the queued result of each row, counting 5 as a jackpot icon and 25 as a
            // free-spin icon; bonusIconCount is never changed.
            for (int j = 0; j < currentSlotMachine.Rows(); j++)
            {
                int symbolInThisReel = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(j);
                if (symbolInThisReel == 5)
                {
                    jackpotIcon++;
                }
                else if (symbolInThisReel == 25)
                {
                    freespinIconCount++;
                }
            }
        }

        /// <summary>
        /// Has no body, so calls made through this type do nothing.
        /// </summary>
        protected override void EnableFreeSpinButton()
        {
        }

        public int GetFreeType()
        {
            return preFreeSpnType;
        }

        void UpdateRetriggerObj(int _totalRetrigger)
        {
            // A count of 0 changes nothing, so callers hide the object themselves. Other counts
            // show it, with the sprite named x before the number text.
            if (_totalRetrigger != 0)
            {
                retriggerTextObj.SetActive(true);
                retriggerText.GetComponent<TextMeshProUGUI>().text = $"<sprite name=x>{CommonFunction.TranslateNumberToText(_totalRetrigger)}";
            }
        }
    }

    
}
