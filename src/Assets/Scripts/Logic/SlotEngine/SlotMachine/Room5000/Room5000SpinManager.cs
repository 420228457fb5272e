/*
 * Drives the Room5000 spin cycle on top of ReelSpinManagerV3. Instant stop is re-enabled when a
 * spin or free spin is requested or reels are about to stop, and it is locked while results are
 * shown. After each stop the code sequences win audio, coin counting, dimming, shake and big-win
 * popups. Reels fully covered by the FreeSpin symbol count only in an unbroken run starting at
 * reel 1; that run drives free-spin highlighting and also gates free-spin zoom and climax effects
 * while reels land. Entering free-spin mode hides the toast, swaps the win music and fills
 * freeSpinReelList from freeType, and exit undoes these.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

using SymbolType = ValbeTia.SlotMachine.SlotIconManager.IconType;
// ReSharper disable Unity.NoNullPropagation

namespace ValbeTia.SlotMachine
{
    public class Room5000SpinManager : ReelSpinManagerV3
    {
        /// <summary>
        /// Optional object hidden on free-spin entry; a null reference is skipped.
        /// </summary>
        public GameObject preFreeSpin;

        private Room5000AudioManager room5000audioManager;
        private PlayControllerManagerV5 playControllerV5;
        private FreeSpinControllerV4 freeSpinControllerV4;

        /// <summary>
        /// Overlay shown only while ShowAllWins displays a result; each new spin request, free-spin
        /// highlight, free-spin entry and exit turns it off again.
        /// </summary>
        public GameObject dimSymbolsLayer;

        private ShakeEffect shakeEffect;


        /// <summary>
        /// Reels listed by DetectHighReelSymbol for the current freeType and returned by
        /// FreeSpinReel; replaced by an empty list on exit.
        /// </summary>
        [SerializeField] List<int> freeSpinReelList;
        /// <summary>
        /// Run of full free-spin reels found by HighLightFreeSpinSymbol, rebuilt on every call.
        /// </summary>
        [SerializeField] List<int> Full201;
        /// <summary>
        /// Same run as Full201 but rebuilt on each ReelSpinCompleteAction; it limits the zoom and
        /// climax for symbol id 201 to those reels.
        /// </summary>
        [SerializeField] List<int> Full201_Climax;


        /// <summary>
        /// Hides the overlay and finds the scene instances before base setup runs; FindObjectOfType
        /// returns null when no active instance exists.
        /// </summary>
        protected override void Awake()
        {
            dimSymbolsLayer.SetActive(false);
            room5000audioManager = FindObjectOfType<Room5000AudioManager>();
            playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();
            freeSpinControllerV4 = FindObjectOfType<FreeSpinControllerV4>();
            shakeEffect = FindObjectOfType<ShakeEffect>();

            base.Awake();
        }

        protected override IEnumerator ResultPresentation(Type spinType)
        {
            // Blocks instant stop on both controllers; PreparingReelStop, GetSpinInfo and
            // GetFreeSpinInfo release it again.
            playControllerV5.disableInstantStop = true;
            freeSpinControllerV4.disableInstantStop = true;
            // Pushes the bottom-row symbol of each reel slightly forward to z -0.01; the
            // ShowSymbol() call at the next spin request puts it back at 0.
            ShowSymbol(-0.01f);

            SpecialEventChecking(spinType);

            // With a jackpot outcome and a positive jackpot amount the rest of the presentation is
            // skipped, including OnFinishPlayWinLineAnimation.
            if (jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                yield break;
            }

            if (totalCoinsWin > 0)
            {
                yield return new WaitForSeconds(0.2f);

                // A big win holds for bigWinHoldTime and sets inBigWin, which suppresses the
                // general win sound and the ShowAllWins and high-symbol pass below.
                var isBigWin = IsBigWin(currentMode, totalCoinsWin);
                if (isBigWin)
                {
                    inBigWin = true;
                    yield return new WaitForSeconds(bigWinHoldTime);
                }

                // Coin counting starts 2.5 seconds late on a five-of-a-kind result and at once
                // otherwise; it runs alongside the rest of this coroutine.
                if (slotdata.totalWinOfAKind == 5)
                {
                    StartCoroutine(UpdateCoinLoop(2.5f));
                }
                else
                {
                    StartCoroutine(UpdateCoinLoop(0f));
                }

                //Check line five of a kind
                var delay = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                // The five-of-a-kind sound is requested on every win; the wait below applies only
                // when CheckFiveOfAKind returned a positive delay, plus half a second, so 1.5
                // becomes 2 seconds.
                if (currentSlotMachine is ISupportCustomAudioV2)
                {
                    (currentSlotMachine as ISupportCustomAudioV2).GetCustomAudioV2().FiveOfAKindSfx();
                }

                if (delay > 0)
                {
                    yield return new WaitForSeconds(delay + 0.5f);
                }

                if (currentSlotMachine is ISupportCustomAudioV2 && !inBigWin)
                {
                    (currentSlotMachine as ISupportCustomAudioV2).GetCustomAudioV2().GeneralWinSfx();
                }

                if (!inBigWin)
                {
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }

                // Non-winning symbols are dimmed even during a big win, where ShowAllWins was
                // skipped.
                DimNotWinningIcon();

                // The big-win event and the shake start together; two seconds later LeanTween
                // calls tied to this object stop the shake and open ShowBigWin.
                if (isBigWin)
                {
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent();

                    PlayShakeEffect();
                    LeanTween.delayedCall(gameObject, 2f, shakeEffect.Stop);
                    LeanTween.delayedCall(gameObject, 2, currentSlotMachine.ShowBigWin);
                }

                // Normal spin with no respins left and no auto spin. The spin button returns only
                // in NORMAL mode with no free spins pending. Without a big win, results with free
                // spins, bonus or no win lines finish at once, others cycle the lines after a
                // 2-second pause; big wins are left to OnBigWinFinish.
                if (spinType == Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(0.3f);
                    }

                    if (!isBigWin)
                    {
                        if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0 || slotdata.winLineCount == 0)
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            if (slotdata.winLineCount > 0)
                            {
                                yield return new WaitForSeconds(2.0f);
                            }
                            StopIconAnimate();
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                    }
                }
                else
                {
                    // Free spins, respins and auto spins: with no win lines the coroutine first
                    // waits symbolAnimationTime for the symbol animations, and big wins again
                    // defer to OnBigWinFinish.
                    if (slotdata.winLineCount == 0)
                    {
                        yield return new WaitForSeconds(symbolAnimationTime);
                    }

                    if (!isBigWin)
                    {
                        OnFinishPlayWinLineAnimation();
                    }
                }
            }
            else
            {
                OnFinishPlayWinLineAnimation();
            }
        }
        
        /// <summary>
        /// Turns the dim overlay on before the base shows the wins; the base return value is passed
        /// through unchanged.
        /// </summary>
        protected override float ShowAllWins()
        {
            dimSymbolsLayer.SetActive(true);
            return base.ShowAllWins();
        }

        /// <summary>
        /// Releases instant stop, waits the quick-spin delay, runs StopReelAnimation to completion
        /// and only then starts OnReelStopped; stopReelCo and onReelStoppedCo hold the running
        /// coroutines.
        /// </summary>
        protected override IEnumerator PreparingReelStop(Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;

            float delayTime = GetWaitTimeIfQuickSpin();
            yield return new WaitForSeconds(delayTime);

            stopReelCo = StopReelAnimation();

            yield return StartCoroutine(stopReelCo);

            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// Each spin request clears the overlay and bottom-row depth left by the previous result
        /// and unlocks instant stop before the base requests the spin.
        /// </summary>
        protected override IEnumerator GetSpinInfo(Type spinType = Type.Spin, float delay = 0.0f)
        {
            dimSymbolsLayer.SetActive(false);
            ShowSymbol();
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// Same reset as GetSpinInfo, applied before a free-spin request.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(Type spinType = Type.FreeSpin)
        {
            dimSymbolsLayer.SetActive(false);
            ShowSymbol();
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// Touches only the last row of each reel (row 3 when Rows() is 4), and SetLayerAndPosition
        /// moves only the named win objects; the cast assumes each such slot is a
        /// Room5000SymbolManager.
        /// </summary>
        void ShowSymbol(float posZ = 0.0f)
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                int row = currentSlotMachine.Rows() - 1;
                var slot = reelManager[i].GetSlotIconManagerOnRow(row) as Room5000SymbolManager;
                slot.SetLayerAndPosition(posZ);
            }
        }

        /// <summary>
        /// Shakes for 4 seconds, disables input and clears totalWin, waits REEL_WAIT_TIME, then
        /// plays the free-spin sound and highlight. After FreeSpinTimeDelay it hides the play
        /// controller, stops auto spin and raises the feature popup. INIT_FREE shows the free-spin
        /// selection, fades out the music and raises a mode update; other modes show the free-spin
        /// popup.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            PlayShakeEffect();
            LeanTween.delayedCall(gameObject, 4f, shakeEffect.Stop);
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            slotdata.totalWin = 0;

            yield return new WaitForSeconds(REEL_WAIT_TIME);
            PlayFreeSpinWinSFX();
            StopIconAnimate();
            HighLightFreeSpinSymbol();

            yield return new WaitForSeconds(FreeSpinTimeDelay());
            SM_PlayControllerManager.Show(false);

            AutoSpinStopFunction();
            enterFreeSpinMode = true;

            audioMixerManager.StopAudioSourceSFX();
            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_FREE);
            ShowSymbol();
            
            if (currentMode == SlotMachineCore.GameMode.INIT_FREE)
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();

                (audioMixerManager as WinBgmGameAudioManager).PlayBGMFadeOut();
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }

            Debug.Log("freespin is active!");
        }

        #region Free Spin every reel random

        /// <summary>
        /// The free-spin type is taken from the raw JSON before the base parses the same string.
        /// </summary>
        public override void ProcessServerSpinData(string rawJsonData)
        {
            ProcessFreeSpinType(rawJsonData);
            base.ProcessServerSpinData(rawJsonData);
        }

        /// <summary>
        /// Maps freeType to reels: 1 gives reels 1-2, 2 gives 1-3, 3 gives 1-4; any other value,
        /// including the 0 set on exit, leaves the list empty. A new list is allocated each time,
        /// so a list obtained earlier from FreeSpinReel keeps its old contents.
        /// </summary>
        private void DetectHighReelSymbol()
        {
            freeSpinReelList = new List<int>();

            switch (freeType)
            {
                case 1:
                    freeSpinReelList.Add(1);
                    freeSpinReelList.Add(2);
                    break;

                case 2:
                    freeSpinReelList.Add(1);
                    freeSpinReelList.Add(2);
                    freeSpinReelList.Add(3);
                    break;

                case 3:
                    freeSpinReelList.Add(1);
                    freeSpinReelList.Add(2);
                    freeSpinReelList.Add(3);
                    freeSpinReelList.Add(4);
                    break;
            }

        }

        /// <summary>
        /// True only when every row of the reel's queued result is the FreeSpin symbol; the first
        /// other symbol returns false.
        /// </summary>
        private bool IsFreeSpinReel(int _reelIndex)
        {
            for (int row = 0; row < currentSlotMachine.Rows(); row++)
            {
                if (reelManager[_reelIndex].GetQueuedIconResult(row) != (int)SymbolType.FreeSpin)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Collects fully covered reels only while they form an unbroken run from reel 1, because
        /// find expects reel 1, then 2, and so on. Reel 0 is never added and the run stops at the
        /// first gap, so full reels 1, 2 and 4 give [1, 2]. Symbols with id 5 on any reel move to z
        /// -0.7, and every row of each reel in the run is highlighted.
        /// </summary>
        protected override void HighLightFreeSpinSymbol()
        {
            var posZ = -0.6f;
            Full201 = new List<int>();
            dimSymbolsLayer.SetActive(false);
            int find = 1;
            for (int i = 0; i < slotReelsObject.Length; ++i)
            {
                if (IsFreeSpinReel(i))
                {
                    if (i == find)
                    {
                        Full201.Add(i);
                        find++;
                    }
                }
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    SlotIconManager s = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(row);
                    if (s.Icon == 5)
                    {
                        posZ = -0.7f;
                        s.transform.localPosition = new Vector3(s.transform.localPosition.x, s.transform.localPosition.y, posZ);
                    }
                }
            }

            for (int j = 0; j < Full201.Count; j++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    var slot = slotReelsObject[Full201[j]].GetComponent<ReelManagerV3>().GetSlotIconManagerOnRow(row) as Room5000SymbolManager;
                    slot.HighLightFreeSpin();
                }
            }
        }

        /// <summary>
        /// Hides the toast by zero scale (restored on exit), switches to the free-spin win music,
        /// hides the overlay and builds freeSpinReelList before the base enters free-spin mode; the
        /// cast requires the current machine to be a SlotMachineP051.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            var rectTransform = ((SlotMachineP051)currentSlotMachine).ToastMessageObject().transform;
            rectTransform.localScale = new Vector3(0, 0, 0);
            (audioMixerManager as WinBgmGameAudioManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);
            if (preFreeSpin != null)
            {
                preFreeSpin.SetActive(false);
            }
            dimSymbolsLayer.SetActive(false);
            DetectHighReelSymbol();
            base.EnterFreeSpinMode();
        }

        public List<int> FreeSpinReel()
        {
            return freeSpinReelList;
        }
        /// <summary>
        /// Stops any shake, clears the win total, freeType and reel list, restores the toast scale
        /// and normal win music, then lets the base exit.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            shakeEffect.Stop();

            totalCoinsWin = 0;
            freeType = 0;
            freeSpinReelList = new List<int>();
            var rectTransform = ((SlotMachineP051)currentSlotMachine).ToastMessageObject().transform;
            rectTransform.localScale = new Vector3(1, 1, 1);
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            (audioMixerManager as WinBgmGameAudioManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
            dimSymbolsLayer.SetActive(false);
            base.ExitFreeSpinMode();
        }
        #endregion

        #region OverRide Win Line
        /// <summary>
        /// Counts symbols rather than reels: each queued row matching Jackpot, Bonus or FreeSpin
        /// adds one, so a reel with two FreeSpin rows adds two. The ref counters are added to,
        /// never reset here.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int row = 0; row < currentSlotMachine.Rows(); row++)
            {
                int queueResult = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(row);

                if (queueResult == (int)SymbolType.Jackpot)
                {
                    jackpotIcon++;
                }
                else if (queueResult == (int)SymbolType.Bonus)
                {
                    bonusIconCount++;
                }
                else if (queueResult == (int)SymbolType.FreeSpin)
                {
                    freespinIconCount++;
                }
            }
        }

        /// <summary>
        /// Rebuilds Full201_Climax the same way HighLightFreeSpinSymbol builds Full201. It then
        /// counts earlier reels 0 to index-1 holding ids 5, 201 and 3, one per reel. The reel at
        /// index is checked for id 5 first and falls back to id 201 only when id 5 is absent. For
        /// example, id 201 on reels 1, 2 and 3 with index 3 gives freeSpinCountSum 3. Id 201 is
        /// zoomed only when index is also in Full201_Climax.
        /// </summary>
        protected override void ReelSpinCompleteAction(int index)
        {
            int freeSpinCountSum = 0;
            int jackpotCountSum = 0;
            int bonusCountSum = 0;

            Full201_Climax = new List<int>();
            int find = 1;
            for (int i = 0; i < slotReelsObject.Length; ++i)
            {
                if (IsFreeSpinReel(i))
                {
                    if (i == find)
                    {
                        Full201_Climax.Add(i);
                        find++;
                    }
                }

            }
           
            for (int i = 0; i < index; ++i)
            {
                if (reelManager[i].IsReelContains(5))
                {
                    jackpotCountSum++;
                }
                if (reelManager[i].IsReelContains(201))
                {
                    freeSpinCountSum++;
                }
                if (reelManager[i].IsReelContains(3))
                {
                    bonusCountSum++;
                }
            }

            if (reelManager[index].IsReelContains(5))
            {
                jackpotCountSum++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, jackpotCountSum, 3, ReelPattern.R6_123))
                {
                    reelManager[index].ZoomSymbolOfType(5);
                }
            }
            else if (reelManager[index].IsReelContains(201))
            {
                freeSpinCountSum++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, freeSpinCountSum, 4, ReelPattern.R6_2345))
                {
                    for (int i = 0; i < Full201_Climax.Count; i++)
                    {
                        if (index == Full201_Climax[i])
                        {
                            reelManager[index].ZoomSymbolOfType(201);
                        }
                    }
                  
                }
            }
        }

        /// <summary>
        /// The checks receive the reel number currentReelIndex + 1. The jackpot condition alone
        /// allows a climax; the free-spin condition allows it only when currentReelIndex is in
        /// Full201_Climax as last rebuilt by ReelSpinCompleteAction.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R6_123))
            {
                return true;
            }
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 4, ReelPattern.R6_2345))
            {
                for (int i = 0; i < Full201_Climax.Count; i++)
                {
                    if (currentReelIndex == Full201_Climax[i])
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Sound and shake always start together; callers stop the shake with a delayed call or on
        /// free-spin exit.
        /// </summary>
        void PlayShakeEffect()
        {
            room5000audioManager.PlayScreenShakeSfx();
            shakeEffect.Play();
        }

        /// <summary>
        /// Runs only after the popup closes (isShow false) with a win. It plays the all-win sound,
        /// and after 0.1 s it shows and dims the wins. After symbolAnimationTime the win lines
        /// cycle unless there are none or auto spin is active, in which case the result finishes at
        /// once. The inner coroutine is kept in completeActionCO.
        /// </summary>
        protected override void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0)
            {
                if (currentSlotMachine is ICustomAudioV2)
                {
                    (currentSlotMachine as ICustomAudioV2).AllWinSfx();
                }

                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();
                    DimNotWinningIcon();

                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        if (slotdata.winLineCount != 0 && !IsAutoSpinAvailable())
                        {
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                        else
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                    }));
                }));
               
            }
        }
    }
}
