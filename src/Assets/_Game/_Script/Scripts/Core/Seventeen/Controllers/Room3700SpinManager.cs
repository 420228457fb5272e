/*
 * Runs one slot room's spin cycle on top of ReelSpinManagerV2. Before the reels stop, it shows
 * sticky wild and sparta overlays based on the queued results. It then stops the reels one by one,
 * with optional climax effects. Finally it presents the result as a jackpot, a big win, an
 * ordinary win or no win. Presentation ends through checkSpecialAnimateSymbol and
 * OnFinishPlayWinLineAnimation; in free spins this runs a zoom-and-arrow sequence that turns some
 * icons into sticky wild overlays. Flags such as isSpartaFull, isRandomSparta, disableInstantStop
 * and isPlayingWinLine are set in one coroutine and read in later ones, so the call order across
 * them matters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using SimpleJSON;
using ValbeTia;
using ValbeTia.Net;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using Shell.Data;
using Shell.Stucture;
using Integrate;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Spin manager whose overrides tie together reel stopping, the overlay effects and result
    /// presentation. Start must run before any spin, because it fills reelManager and customEffect.
    /// </summary>
    public class Room3700SpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// Raised from ProcessPreFreeSpinData with the free type and total coins won parsed from
        /// the pre free spin response. DoPreFreeSpinResponse skips it when nothing is subscribed.
        /// </summary>
        public event PreFreeSpinResponse OnPreFreeSpinResponse;
        public delegate void PreFreeSpinResponse(int freeType, long totalCoinsWin);
        /// <summary>
        /// Returned by BigWinRatio, so this room reports 10 to the base big win logic.
        /// </summary>
        int room3700BigWinRatio = 10;
        /// <summary>
        /// Pattern passed to CommonFunction.CheckCanDoClimax in StopReelAnimation when deciding the
        /// full sparta climax.
        /// </summary>
        bool[] currentPattern = ReelPattern.R5_12345;
        public float expandRespinWaitTime = 6f;
        /// <summary>
        /// Per reel stop delay returned by ReelWaitTime. With quick spin, StopReelAnimation
        /// subtracts deductReelWaitTime, so the defaults give 0.3 - 0.1 = 0.2 seconds per reel.
        /// </summary>
        public float reelWaitTime = 0.3f;
        public float deductReelWaitTime = 0.1f;
        /// <summary>
        /// Returned by GetWaitTimeIfQuickSpin in every case, whether quick spin is on or not.
        /// PreparingReelStop waits this long before stopping the reels.
        /// </summary>
        public float getQuickSpinWaitTime = 0.2f;
        /// <summary>
        /// ResultPresentation holds this long after the big win alert; ActiveSparta keeps the
        /// avatar up 0.5 seconds longer.
        /// </summary>
        public float bigWinHoldTime = 1.5f;
        public float bonusTransitionWaitTime = 3.5f;
        /// <summary>
        /// Base delay before the extra free spin banner hides. ShowExtraFreeSpin adds 0.5 seconds
        /// unless the win is big, so the wait is 1 or 1.5 seconds by default.
        /// </summary>
        public float freespinRetriggerDelayTime = 1f;

        [Space(10)]
        [Header("Special Animation Time Control")]
        public float zoomInOutTransitionTime = 0.5f;
        public float arrowTransitionTime = 1f;
        /// <summary>
        /// Gap after each newly shown sticky wild in EnableSticky2xWild. EnableRandomSparta adds
        /// REEL_WAIT_TIME to it for each sparta overlay.
        /// </summary>
        public float delayAnimateIconBetweenTime = 0.2f;
        /// <summary>
        /// How long real special icons play state 4 before they switch to state 2 and their sticky
        /// wild overlay appears.
        /// </summary>
        public float holdGetHitTime = 1f;
        public float holdAnimateIconTime = 1f;
        public float holdStickyWild2xTime = 1f;
        public float delayWildEnable = 1.5f;
        /// <summary>
        /// Wait between showing all wins and starting the win line animation, in both
        /// ResultPresentation and OnBigWinFinish.
        /// </summary>
        float symbolAnimationTime = 2f;

        [Header("Wild Animation Name")]
        public string wildAnimationName = "SpecialWild";
        /// <summary>
        /// EnableSticky2xWild plays this for queued code 61 and wild2xAnimationName for code 8211,
        /// in both cases only from WildCanvasIdle.
        /// </summary>
        public string wildAppearAnimationName = "WildStick";
        public string wild2xAnimationName = "Wild2xStick";

        /// <summary>
        /// Kept so PrepareInstantStop can stop the running StopReelAnimation coroutine.
        /// </summary>
        protected IEnumerator stopReelCo = null;

        [Space(10)]
        public GameObject spartaAvatar;
        public AudioClip bonusTransitionSfx, freespinTransitionSfx, alertSfx;

        [Space(10)]
        public EasyFontTextMesh totalWinTxt;
        /// <summary>
        /// completeActionCO holds the delayed win line start so a new spin request can stop it.
        /// onReelStoppedCo is stopped by PrepareInstantStop.
        /// </summary>
        private Coroutine completeActionCO, onReelStoppedCo;
        /// <summary>
        /// Stays 0 in this class and is what DelayForEnableSpinButton returns.
        /// </summary>
        float delayEnableSpinTime = 0f;
        int totalWinLeanTweenId;
        /// <summary>
        /// Free spin type from the server. With 0, EnterFreeSpinEffect opens the selection popup
        /// and ResultPresentation sets freeSpinTotalCount to 1 in INIT_FREE mode.
        /// FreeSpinRequestData sends it as FreeType.
        /// </summary>
        int freeSpinType = 0;

        Room3700PlayController playController;
        
        /// <summary>
        /// ReelManagerV3 of each slotReelsObject entry, at the same index as its reel; filled in
        /// Start.
        /// </summary>
        ReelManagerV3[] reelManager;

        [Header("Sticky Wild Object")]
        public GameObject[] stickyWildObj;
        public Room3700CustomEffect customEffect;
        IEnumerator _checkSpecialAnimateSymbol;
        /// <summary>
        /// Per reel containers with one sparta overlay child per row. EnableRandomSparta shows them
        /// and ResetSparta hides them.
        /// </summary>
        public GameObject[] stickySpartaObj;
        /// <summary>
        /// Value of slotdata.freeSpinCurrentCount recorded when a presentation finishes. It is
        /// compared with freeSpinTotalCount to skip the special sequence and win lines.
        /// </summary>
        int freespinCounter;
        /// <summary>
        /// True while the random sparta show plays or sparta is full. It is copied to
        /// playController and makes PrepareInstantStop return early until StopReelAnimation clears
        /// it at the last column.
        /// </summary>
        bool disableInstantStop = false;
        /// <summary>
        /// Set by EnableRandomSparta when reels 0 and 1 together hold a nonzero multiple of 8
        /// counted codes. StopReelAnimation reads it for climax, and ResultPresentation clears it
        /// after restoring the sparta animation.
        /// </summary>
        bool isSpartaFull = false;
        /// <summary>
        /// Set when PlayWinLineAnimation starts and cleared by checkSpecialAnimateSymbol.
        /// GetFreeSpinInfo uses it to run the special sequence instead of the base request.
        /// </summary>
        bool isPlayingWinLine = false;

        [Header("RandomSparta")]
        public float delayRandomSpartaAnimateIconBetween = 0.2f;
        public float holdRandomSpartaDisplay = 1f;

        /// <summary>
        /// Set when the random sparta show ran this spin. CanDoClimaxEffectCondition reads it
        /// during reel stop, and ResultPresentation clears it afterwards.
        /// </summary>
        bool isRandomSparta = false;

        /// <summary>
        /// Static jackpot hook. ResultPresentation takes the jackpot branch only when this has a
        /// subscriber, and DoJackpotTriggerEvent passes OnFinishPlayWinLineAnimation to it as the
        /// completion callback.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom3700;

        /// <summary>
        /// Runs after base setup. Quick spin starts off and the settings toggle mirrors it.
        /// reelManager is built index for index from slotReelsObject, and the sticky wild and
        /// sparta overlays are hidden.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            delayEnableSpinTime = 0f;
            playController = FindObjectOfType<Room3700PlayController>();
            base.IsQuickSpin = false;

            if (extraFreeSpin != null)
            {
                extraFreeSpin.SetActive(false);
            }

            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }

            reelManager = new ReelManagerV3[slotReelsObject.Length];
            for (int i = 0; i < reelManager.Length; i++)
            {
                reelManager[i] = slotReelsObject[i].GetComponent<ReelManagerV3>();
            }

            customEffect = this.GetComponent<Room3700CustomEffect>();

            ResetStickyWild();
        }

        /// <summary>
        /// Paired with OnDisable, so a disabled manager stops reacting to big win and reel complete
        /// events.
        /// </summary>
        void OnEnable()
        {
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
        }

        void OnDisable()
        {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
        }

        /// <summary>
        /// Continues win presentation when the big win event fires with isShow false. For a normal
        /// win it shows wins, then after symbolAnimationTime plays win lines only if
        /// freeSpinTotalCount is 0. In free spin mode it stops icon animation, plays win lines and
        /// then the special symbol sequence before finishing.
        /// </summary>
        void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0 && !enterFreeSpinMode)  // Normal SpinResult
            {
                if (currentSlotMachine is ICustomAudioV2)
                {
                        ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                }
                StartCoroutine(OnCompleteAction(0.1f, () => // show all line then paytable
                    {
                        ShowAllWins();
                        // inBigWin is set in ResultPresentation for big wins, so the high symbol
                        // sound plays here only if that flag is clear at this point.
                        if(!inBigWin){
                            PlayHighSymbolSfx();
                        }
                    
                        DimNotWinningIcon();
                    
                        // Stored so GetSpinInfo and GetFreeSpinInfo can cancel the pending win
                        // line start.
                        completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                            {
                                if (slotdata.freeSpinTotalCount == 0)
                                {
                                    PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                                }
                                else
                                {
                                    OnFinishPlayWinLineAnimation();
                                }
                            }));
                        // Runs in the same callback right after scheduling, so the spin button
                        // appears without waiting for the win line animation.
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);

                    }));

            }
            else if (!isShow && enterFreeSpinMode)      // On FreeSpin Mode
            {
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                }
                StartCoroutine(OnCompleteAction(0.1f, () => // show all line then paytable
                {
                    ShowAllWins();
                    DimNotWinningIcon();

                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        StopIconAnimate();
                        PlayWinLineAnimation(() => {
                            StartCoroutine(checkSpecialAnimateSymbol(() =>
                                {
                                    OnFinishPlayWinLineAnimation();
                                }));
                        });
                    }));
                }));
            }
        }


        /// <summary>
        /// Scans every visible cell and plays the wild symbol sound once if any code 1 icon is a
        /// winning symbol. The isOnce flag stops further matches from counting, so two winning code
        /// 1 icons still give one sound.
        /// </summary>
        void PlayHighSymbolSfx()
        {
            bool isOnce = false;
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    if (!isOnce)
                    {
                        if (slotIcon.Icon == 1 && slotIcon.isWinningSymbol)
                        {
                            isOnce = true;
                        }
                    }
                  
                }
            }

            if (isOnce)
            {
                audioMixerManager.WildSymbolAnimationSfx(audioMixerManager.clip.wildSlotSfx);
            }
        }

        /// <summary>
        /// Empty override, so the base bonus icon animation step does nothing in this room.
        /// </summary>
        protected override void DoBonusIconAnimation()
        {

        }

        /// <summary>
        /// Chooses how a stopped spin is presented. A jackpot goes to DoJackpotTriggerEvent. A big
        /// win plays the alert and avatar, shows the big win and returns, leaving the rest to
        /// OnBigWinFinish. An ordinary win counts coins up, waits for any five of a kind animation,
        /// shows wins, then plays win lines and the special sequence. No win goes straight to the
        /// special sequence.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // First result of free spin entry, while the type is still 0 and the mode has not
            // started. A nonzero freeSpinTotalCount keeps the manual spin branch from showing the
            // spin button and makes OnBigWinFinish skip win lines.
            if (currentMode == SlotMachineCore.GameMode.INIT_FREE && freeSpinType == 0 && !enterFreeSpinMode)
            {
                slotdata.freeSpinTotalCount = 1;
            }
			
            // isSpartaFull still holds this spin's value from EnableRandomSparta. The sparta
            // animation on each reel is restored and 2 seconds pass before any win shows.
            if (isSpartaFull)
            {
                for (int i = 0; i < slotReelsObject.Length; i++)
                {
                    slotReelsObject[i].GetComponent<Room3700ReelManager>().ResetSpartaAnimation();
                }
                if(GameAudioManager.GetInstance<Room3700AudioManager>().groupSpartaRestoreSfx != null)
                {
                    GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().groupSpartaRestoreSfx);
                }
                yield return new WaitForSeconds(2f);
            }

            // Both flags are cleared after their last reads for this spin: isSpartaFull just
            // above, and isRandomSparta in CanDoClimaxEffectCondition during reel stop.
            isRandomSparta = false;
            isSpartaFull = false;

            SpecialEventChecking(spinType);
            // Needs a subscriber, a jackpot type other than NONE and a positive amount. If any of
            // these is missing, the spin is presented as an ordinary win or no win.
            if (OnTriggerJackpotEventRoom3700 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);
                if(isItBigWin)
				{
                    // inBigWin makes DimNotWinningIcon return early and suppresses the high symbol
                    // sound in OnBigWinFinish.
                    inBigWin = true;
                    audioMixerManager.PlaySfx(alertSfx);
                    StartCoroutine(ActiveSparta());
                    yield return new WaitForSeconds(bigWinHoldTime);
                }
                else if(slotdata.totalWinOfAKind == 5)
				{
                    StartCoroutine(UpdateCoinLoop(2.5f));
                }
                else
				{
                    StartCoroutine(UpdateCoinLoop());
                }

                // A positive duration from CheckFiveOfAKind gets 0.5 seconds extra before wins
                // show; for example, 2 seconds becomes a 2.5 second wait.
                float animDuration = reelsLineManager.CheckFiveOfAKind(winningSymbolsList); // transition or animation
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).FiveOfAKindSfx();
                }
                if (animDuration > 0)
                {
                    yield return new WaitForSeconds(animDuration + 0.5f);
                }
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).GeneralWinSfx();

                }
                // Big wins skip the win display here; OnBigWinFinish shows their wins.
                if(!isItBigWin)
                {
                    yield return new WaitForSeconds(0.1f);
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }

                DimNotWinningIcon();


                // slotdata.totalWin takes this spin's win before the big win event fires. The
                // coroutine then stops, and the rest runs in OnBigWinFinish.
                if (isItBigWin)
                {
                    Debug.Log("BIG WIN");
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                    yield break;
                }

                // Manual spin with no respin left and no autospin. The spin button returns only in
                // normal mode outside free spins, then win lines play after symbolAnimationTime.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }
                    yield return new WaitForSeconds(symbolAnimationTime);
                   
                    if(!isItBigWin)
                        PlayWinLineAnimation(() => {
                            StartCoroutine(checkSpecialAnimateSymbol(() =>
                            {
                                OnFinishPlayWinLineAnimation();
                            }));
                        });
                }
                else if(IsAutoSpinAvailable())
				{
                    StartCoroutine(checkSpecialAnimateSymbol(() =>
                        {
                            OnFinishPlayWinLineAnimation();
                        }));
                }
                else
				{
                    yield return new WaitForSeconds(symbolAnimationTime);
                    PlayWinLineAnimation(() => {
                        StartCoroutine(checkSpecialAnimateSymbol(() =>
                        {
                            OnFinishPlayWinLineAnimation();
                        }));
                    });
                }
            }
            else
            {
                // No win: only the special symbol sequence runs, and it returns at once outside
                // free spins.
                StartCoroutine(checkSpecialAnimateSymbol(() =>
                    {
                        OnFinishPlayWinLineAnimation();
                    }));
            }
        }

        /// <summary>
        /// Free spin sequence that turns special icons into sticky wild overlays. Outside free spin
        /// mode, or when freespinCounter already equals freeSpinTotalCount, it only calls
        /// oncomplete. Otherwise it stops win lines and icon animation and sorts visible icons by
        /// code into fake and real lists. If either list is non-empty, it plays zoom, shake and
        /// arrow effects before fake icons play state 1 and real icons reveal their overlay.
        /// </summary>
        IEnumerator checkSpecialAnimateSymbol(Action oncomplete = null)
        {
            if (!enterFreeSpinMode || freespinCounter == slotdata.freeSpinTotalCount)
            {
                if(oncomplete != null)
                {
                    oncomplete();
                }
                yield break;
            }

            // The true argument also hides WinFrames in free spins. Clearing isPlayingWinLine lets
            // a later GetFreeSpinInfo call reach the base request.
            StopIconAnimate(true);
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            isPlayingWinLine = false;
            reelsLineManager.CancelWinLineCoroutine();
            StopWinLineAnimation();
            yield return new WaitForSeconds(0.5f);

            List<SlotIconManager> fakeIconList = new List<SlotIconManager>();
            List<SlotIconManager> realIconList = new List<SlotIconManager>();
            // Gets one overlay for each entry added to realIconList, so the two lists share
            // indexes in the loops below.
            List<GameObject> stickyWildList = new List<GameObject>();

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);

                    // Codes above 200, other than 204 and 205, are sorted by range. Below 6000
                    // they go into fakeIconList; from 6000 to 7999 they go into realIconList,
                    // paired with the overlay at the same reel and row; 8000 and above are
                    // ignored. For example, 201 is fake, 6201 is real and 8211 is skipped.
                    int icon = slotIcon.Icon;
                    // fake icon
                    if (icon > 200 && icon != 204 && icon != 205)
                    {
                        if(icon < 6000)
						{
                            fakeIconList.Add(slotIcon);
                            // Z of -3.2 moves the icon toward the camera, which this class places
                            // at z -100. Fake icons return to 0 after their animation.
                            slotIcon.gameObject.transform.localPosition = new Vector3(slotIcon.gameObject.transform.localPosition.x, slotIcon.gameObject.transform.localPosition.y, -3.2f);
                            ((Slot3700SymbolManager)slotIcon).AnimateHighPayIcon(0);
                        }
                        else if(icon < 8000)
						{
                            stickyWildList.Add(stickyWildObj[i].transform.GetChild(j).gameObject);
                            realIconList.Add(slotIcon);
                            slotIcon.gameObject.transform.localPosition = new Vector3(slotIcon.gameObject.transform.localPosition.x, slotIcon.gameObject.transform.localPosition.y, -3.2f);
                            ((Slot3700SymbolManager)slotIcon).AnimateHighPayIcon(0);
                        }
                    }
                }
            }

            // The effects play only when at least one special icon is present; otherwise the
            // method goes straight to oncomplete.
            if(fakeIconList.Count > 0 || realIconList.Count > 0)
			{
                GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().shieldUpSfx);
                GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().zoomInPanelSfx);
                // Lead-in before icons react: zoomInOutTransitionTime + 1 for the zoom, 2 seconds
                // of shake, then arrowTransitionTime. With the defaults that is 0.5 + 1 + 2 + 1 =
                // 4.5 seconds.
                customEffect.ReelZoomIn();
                yield return new WaitForSeconds(zoomInOutTransitionTime + 1f);
                customEffect.ShakeReel();
                yield return new WaitForSeconds(2f);
                customEffect.ActiveArrow(true);
                GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().arrowStrikeSfx);
                yield return new WaitForSeconds(arrowTransitionTime);

                for (int fakeIndex = 0; fakeIndex < fakeIconList.Count; fakeIndex++)
                {
                    ((Slot3700SymbolManager)fakeIconList[fakeIndex]).AnimateHighPayIcon(1);
                }
                // Fake icons play state 1 for 1.05 seconds, then drop back to z 0.
                yield return new WaitForSeconds(1.05f);
                for (int fakeIndex = 0; fakeIndex < fakeIconList.Count; fakeIndex++)
                {
                    fakeIconList[fakeIndex].transform.localPosition = new Vector3(fakeIconList[fakeIndex].transform.localPosition.x, fakeIconList[fakeIndex].transform.localPosition.y, 0);
                }

                for (int realIndex = 0; realIndex < realIconList.Count; realIndex++)
                {
                    ((Slot3700SymbolManager)realIconList[realIndex]).AnimateHighPayIcon(4);
                }

                yield return new WaitForSeconds(holdGetHitTime);

                // Each real icon switches to state 2 while its overlay is placed at z -1.8 and
                // shown. The overlay starts wildAnimationName if it is idle, and a random sticky
                // wild sound plays for each icon.
                for (int i = 0; i < realIconList.Count; i++)
                {
                    ((Slot3700SymbolManager)realIconList[i]).AnimateHighPayIcon(2);

                    stickyWildList[i].transform.localPosition = new Vector3(stickyWildList[i].transform.localPosition.x, stickyWildList[i].transform.localPosition.y, -1.8f);
                    GameAudioManager.GetInstance<Room3700AudioManager>().PlayRandomStickyWild();

                    stickyWildList[i].SetActive(true);
                    if (stickyWildList[i].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("WildCanvasIdle"))
                    {
                        stickyWildList[i].GetComponent<Animator>().Play(wildAnimationName);
                    }
                }

                yield return new WaitForSeconds(0.5f);
                customEffect.ShakeReel();
                yield return new WaitForSeconds(holdAnimateIconTime);

                // Icons return to z 0 and overlays settle at -0.001, just in front of them, before
                // the zoom is undone.
                for (int i = 0; i < realIconList.Count; i++)
                {
                    realIconList[i].transform.localPosition = new Vector3(realIconList[i].transform.localPosition.x, realIconList[i].transform.localPosition.y, 0);
                    stickyWildList[i].transform.localPosition = new Vector3(stickyWildList[i].transform.localPosition.x, stickyWildList[i].transform.localPosition.y, -0.001f);
                }
                customEffect.ReelZoomRestore();
                GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().zoomOutPanelSfx);
                yield return new WaitForSeconds(zoomInOutTransitionTime);
            }
            if(oncomplete != null)
            {
                oncomplete();
            }
        }

        /// <summary>
        /// Keeps every per reel container active but hides each sticky wild child, and through
        /// ResetSparta each sparta overlay of that reel. Called from Start and ExitFreeSpinMode, so
        /// sticky wilds persist across free spins until the mode ends.
        /// </summary>
        void ResetStickyWild()
        {
            for (int i = 0; i < stickyWildObj.Length; i++)
            {
                stickyWildObj[i].SetActive(true);
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
                    stickyWildObj[i].transform.GetChild(j).gameObject.SetActive(false);
                    ResetSparta(i);
                }
            }
        }

        /// <summary>
        /// Hides the sparta overlay on every row of reel i. The deactivate sound plays once for
        /// each overlay that was visible, so already hidden overlays make no sound.
        /// </summary>
        void ResetSparta(int i)
		{
            for (int j = 0; j < currentSlotMachine.Rows(); j++)
            {
                if (stickySpartaObj[i].transform.GetChild(j).gameObject.activeInHierarchy)
                {
                    GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().randomSpartaDeactiveSfx);
                }
                stickySpartaObj[i].transform.GetChild(j).gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Waits until no other check is running. When spins were added, it shows the extra free
        /// spin banner with "+ N" and a background fade, and its delayed call prepares the next
        /// spin. Otherwise it waits resultWaitWin after a win or resultWaitNormal without one, then
        /// prepares the next free spin.
        /// </summary>
        protected override IEnumerator CheckFreeSpinNextMove()
        {
            while (inChecking)
                yield return true;
            inChecking = true;
            if (addFreeSpins > 0)
            {
                PlayExtraFreeSpinSFX();
                inChecking = true;
                SM_TopUIBarManager.Instance.HideAllPopUp();
                if (TextExtraFreeSpin() != null)
                {
                    TextExtraFreeSpin().GetComponent<EasyFontTextMesh>().Text = "+ " + addFreeSpins;
                }
                ShowExtraFreeSpin();
                if (FadeBackground() != null)
                {
                    LeanTween.alpha(FadeBackground(), 0.5f, 1f);
                }
            }
            else if (remainingFreeSpin >= 0)
            {
                if (slotdata.totalWin > 0)
                {
                    yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitWin);
                }
                else
                {
                    yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitNormal);
                }

                PrepareNextFreeSpin();
            }
            else
            {
                PrepareNextFreeSpin();
            }
            inChecking = false;
        }

        /// <summary>
        /// Reports remaining spins minus one, then requests the next free spin while any remain. At
        /// zero remaining it sets the exit flags, shows the spin button, plays the end popup and
        /// enables input again.
        /// </summary>
        override public void ContinueNextFreeSpin()
        {
            inChecking = false;

            SlotMachineEvent.DoFreeSpinCountChanged(slotdata.FreeSpinRemains - 1);
            if (remainingFreeSpin != 0)
            {
                StartCoroutine(GetFreeSpinInfo());
            }
            else if (remainingFreeSpin == 0)
            {
                inSpinning = false;
                enterFreeSpinMode = false;
                exitFreeSpinMode = true;

                remainingFreeSpin = 0;
                SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(true);
                SlotMachineEvent.DoInputDisabled(false);
            }
        }

        /// <summary>
        /// Highlights every code 2 icon, pulls it to z -0.8 and plays the free spin win sound. It
        /// then calls callBackFunction after 2.2 seconds, so the callback must not be null.
        /// </summary>
        protected IEnumerator AnimateExtraFreeSpinIconAnimation(Action callBackFunction)
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    if (slotIcon.Icon == 2)
                    {
                        slotIcon.GetSpriteAnimator().StopAndResetFrame();
                        slotIcon.AnimateFreeSpinIcon();
                        slotIcon.HighLightWinAndSpecialSymbol();
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                    }
                }
            }
            PlayFreeSpinWinSFX();
            yield return new WaitForSeconds(2.2f);
            callBackFunction();
        }

        /// <summary>
        /// The banner hides and PrepareNextFreeSpin runs from a delayed call bound to
        /// extraFreeSpin, after freespinRetriggerDelayTime plus 0.5 seconds unless the win is big.
        /// </summary>
        protected override void ShowExtraFreeSpin()
        {
            extraFreeSpin.SetActive(true);
            LeanTween.delayedCall(extraFreeSpin, freespinRetriggerDelayTime + ((IsBigWin(currentMode, totalCoinsWin)) ? 0f: 0.5f), () =>
            {
                HideExtraFreeSpin();
                PrepareNextFreeSpin();
            });
        }

        protected override void HideExtraFreeSpin()
        {
            extraFreeSpin.SetActive(false);
        }

        /// <summary>
        /// Runs the jackpot presentation on timers. After 1 second, every icon whose code written
        /// in decimal starts with 5 (such as 5 or 51) is pulled forward and loses its WinFrame. It
        /// scales to 1.2 over 0.5 seconds, animates for 2.5 seconds and scales back, ending near
        /// 4.5 seconds. At 5.5 seconds the jackpot event fires, with OnFinishPlayWinLineAnimation
        /// as its completion callback.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(gameObject, 1f, () =>
            {
                DimNotWinningIcon();

                for (int i = 0; i < reelManager.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                                slotIcon.transform.Find("WinFrame").gameObject.SetActive(false);
                            }
                            // The jackpot icon sound plays once for each matching icon.
                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);

                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                if (slotIcon != null)
                                {
                                    slotIcon.AnimateIcon();
                                }

                                LeanTween.delayedCall(gameObject, 2.5f, () =>
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1.0f, 1.0f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                                        {
                                            slotIcon.StopAnimateIcon();
                                        });
                                    }
                                });
                            });
                        }
                    }
                }
            });

            LeanTween.delayedCall(gameObject, 5.5f, () =>
            {
                OnTriggerJackpotEventRoom3700(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        /// <summary>
        /// Clears drawn lines and puts every icon back at its original position with animation
        /// stopped. WinFrame is hidden outside free spins, and in free spins only when
        /// isCloseWinFrame is true.
        /// </summary>
        void StopIconAnimate(bool isCloseWinFrame = false)
		{
            ((Room3700LineManager)reelsLineManager).ClearLine();
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIcon.StopAnimateIcon();
                    slotIcon.transform.localPosition = slotIcon.OriginalPosition;
                    if ((!enterFreeSpinMode) || isCloseWinFrame)
                    {
                        Transform winFrame = slotIcon.transform.Find("WinFrame");
                        if (winFrame != null)
                        {
                            winFrame.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the settings toggle and the play controller buttons in step after IsQuickSpin
        /// changes, as GetWaitTimeIfQuickSpin does.
        /// </summary>
        protected override void UpdateQuickSpinState()
        {
            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }
            if (playController != null)
            {
                playController.NormalStateButton();
            }
        }

        public override int BigWinRatio()
        {
            return room3700BigWinRatio;
        }

        /// <summary>
        /// Instant stop adds no extra wait. It resets the first reel's stats and any custom climax,
        /// then returns 0.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            reelManager[0].ResetStats();
            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }
            return 0;
        }

        public override void ResetDisplay()
        {
            StartCoroutine(CleanPlayControllerCoin());
        }

        protected override void CleanFreeSpinCoinWin()
        {
            StartCoroutine(CleanFreeSpinPlayControllerCoin());
        }

        /// <summary>
        /// Clears this room's win total, free spin type and sticky overlays before the base exit
        /// logic runs.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeSpinType = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            ResetStickyWild();
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// The request carries freeSpinType as FreeType. GameId must parse as an int, or int.Parse
        /// throws.
        /// </summary>
        protected override SlotFreeSpinConnector.FreeSpinRequest FreeSpinRequestData()
        {
            return new SlotFreeSpinConnector.FreeSpinRequestOcean()
            {
                ProtocolVersion = currentSlotMachine.protocolVersion,
                SessionId = sessionId,
                Client = (int)Configuration.Instance.ClientPlatform,
                SlotId = int.Parse(this.GameId),
                FreeType = this.freeSpinType
            };
        }

        /// <summary>
        /// Order before the reels stop: in free spins new sticky wilds appear first, then the
        /// random sparta check, the quick spin wait and StopReelAnimation. Only then does
        /// OnReelStopped start. Both coroutines are stored so PrepareInstantStop can cancel them.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            if (enterFreeSpinMode)
            {
                yield return StartCoroutine(EnableSticky2xWild());
            }

            yield return StartCoroutine(EnableRandomSparta());

            float waitTime = GetWaitTimeIfQuickSpin();
            yield return new WaitForSeconds(waitTime);

            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);

            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// Shows an overlay for each queued cell with code 8211 or 61 whose overlay is not already
        /// on, playing wild2xAnimationName or wildAppearAnimationName respectively. It waits
        /// delayAnimateIconBetweenTime after each new overlay. Queued results are read at Rows() -
        /// 1 - j, so queued row order maps in reverse onto overlay child j; with 4 rows, child 0
        /// pairs with queued index 3.
        /// </summary>
        IEnumerator EnableSticky2xWild()
		{
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                ReelManager rm = slotReelsObject[i].GetComponent<ReelManager>();

                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    if (rm.GetQueuedIconResult(currentSlotMachine.Rows() - 1 - j) == 8211)
                    {
                        if(!stickyWildObj[i].transform.GetChild(j).gameObject.activeInHierarchy)
						{
                            stickyWildObj[i].transform.GetChild(j).gameObject.SetActive(true);
                            if (stickyWildObj[i].transform.GetChild(j).gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("WildCanvasIdle"))
                            {
                                stickyWildObj[i].transform.GetChild(j).gameObject.GetComponent<Animator>().Play(wild2xAnimationName);
                            }
                            GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().appearStickyWildSfx);

                            yield return new WaitForSeconds(delayAnimateIconBetweenTime);
                        }
                    }
                    else if(rm.GetQueuedIconResult(currentSlotMachine.Rows() - 1 - j) == 61)
					{
                        if (!stickyWildObj[i].transform.GetChild(j).gameObject.activeInHierarchy)
                        {
                            stickyWildObj[i].transform.GetChild(j).gameObject.SetActive(true);
                            if (stickyWildObj[i].transform.GetChild(j).gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("WildCanvasIdle"))
                            {
                                stickyWildObj[i].transform.GetChild(j).gameObject.GetComponent<Animator>().Play(wildAppearAnimationName);
                            }
                            GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().appearStickyWildSfx);

                            yield return new WaitForSeconds(delayAnimateIconBetweenTime);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inspects queued results before the reels stop. totalFreeCounter counts codes 201, 6201,
        /// 61 and 8211 on each reel. currentSpartaCounter counts only 201 and 6201, and only while
        /// reels 0 and 1 keep holding them. Six or more counted, with a win and no full sparta,
        /// starts the random sparta show.
        /// </summary>
        IEnumerator EnableRandomSparta()
		{
            int currentSpartaCounter = 0;
            int totalFreeCounter = 0;
            bool isSpartaSequence = false;
            float _time = 0f;
            isSpartaFull = false;

            List<GameObject> spartaObj = new List<GameObject>();
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                ReelManagerV3 rm = slotReelsObject[i].GetComponent<ReelManagerV3>();

                // Example: reel 0 holds two 201s, reel 1 none and reel 2 four; only reel 0 counts,
                // giving 2, so the show does not start. If reels 0 and 1 both hold the codes,
                // every later reel is counted whatever it holds.
                if (i < 2 && !rm.IsReelContains(201) && !rm.IsReelContains(6201) && !isSpartaSequence)
				{
                    isSpartaSequence = true;
				}

                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    int icon = rm.GetQueuedIconResult(currentSlotMachine.Rows() - 1 - j);
                    if (icon == 201 || icon == 6201)
                    {
                        totalFreeCounter++;

                        if (!isSpartaSequence)
                        {
                            currentSpartaCounter++;
                            spartaObj.Add(stickySpartaObj[i].transform.GetChild(j).gameObject);
                        }
                    }
                    else if(icon == 61 || icon == 8211)
					{
                        totalFreeCounter++;
                    }
                }
                // Checked before the i == 1 test, so it applies only from reel 2 onward. Reel i
                // climaxes when the running count is a multiple of 4 * (i + 1), for example 12 at
                // reel 2.
                if(isSpartaFull && (totalFreeCounter % (4 * ( i + 1))) == 0)
				{
                    slotReelsObject[i].GetComponent<Room3700ReelManager>().isClimax = true;
                }
                // Full sparta: reels 0 and 1 together hold 8, 16 and so on of the counted codes.
                // Both reels climax.
                if (i == 1 && totalFreeCounter % 8 == 0 && totalFreeCounter != 0)
                {
                    isSpartaFull = true;
                    slotReelsObject[0].GetComponent<Room3700ReelManager>().isClimax = true;
                    slotReelsObject[1].GetComponent<Room3700ReelManager>().isClimax = true;
                }
            }   
            // The show locks instant stop and shakes the camera with a looping tween. It reveals
            // each counted overlay with a sound and a delayAnimateIconBetweenTime + REEL_WAIT_TIME
            // gap, then resets the camera and holds holdRandomSpartaDisplay before unlocking.
            if (currentSpartaCounter >= 6 && !isSpartaFull && slotdata.totalWin > 0)
            {
                isRandomSparta = true;
                disableInstantStop = true;
                if (playController != null)
                {
                    playController.disableInstantStop = disableInstantStop;
                }
                LeanTween.move(UnityEngine.Camera.main.gameObject, new Vector3(UnityEngine.Camera.main.gameObject.transform.position.x - 0.01f, UnityEngine.Camera.main.gameObject.transform.position.y + 0.01f, UnityEngine.Camera.main.gameObject.transform.position.z), 0.2f).setLoopClamp();
                for (int i = 0; i < spartaObj.Count; i++)
                {
                    if(GameAudioManager.GetInstance<Room3700AudioManager>().randomSpartaSfx != null)
					{
                        GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().randomSpartaSfx);
                    }
                    spartaObj[i].SetActive(true);
                    _time += delayEnableSpinTime;

                    yield return new WaitForSeconds(delayAnimateIconBetweenTime + REEL_WAIT_TIME);
                }
                LeanTween.cancel(UnityEngine.Camera.main.gameObject);
                // The camera goes back to the fixed position (0, 0, -100), not to where it was
                // before the shake.
                UnityEngine.Camera.main.gameObject.transform.position = new Vector3(0, 0, -100);

                yield return new WaitForSeconds(holdRandomSpartaDisplay);
                disableInstantStop = false;
                if (playController != null)
                {
                    playController.disableInstantStop = disableInstantStop;
                }
            }
            else if(isSpartaFull)
			{
                disableInstantStop = true;
                if (playController != null)
                {
                    playController.disableInstantStop = disableInstantStop;
                }
            }
		}

        /// <summary>
        /// Does nothing while disableInstantStop is set. Otherwise it stops the reel stop, reel
        /// stopped and selected icon coroutines, then runs the base instant stop.
        /// </summary>
        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            if (disableInstantStop) { return; }
            if (stopReelCo != null)
            {
                StopCoroutine(stopReelCo);
            }

            if (onReelStoppedCo != null)
            {
                StopCoroutine(onReelStoppedCo);
            }

            if (coProcessSlotSelectedIcon != null)
            {
                StopCoroutine(coProcessSlotSelectedIcon);
            }

            base.PrepareInstantStop(spinType);
        }
        /// <summary>
        /// Stops reels left to right. Each reel waits reelWaitTime, minus deductReelWaitTime in
        /// quick spin, plus the climax sound length when isClimax is set for it. Under climax it
        /// first waits for the previous reel to stop and subtracts that time. After each reel but
        /// the last, isClimax for the next reel comes from CanDoClimaxEffectCondition, or is forced
        /// on when sparta is full and CheckCanDoClimax passes.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {
            float _time = 0f;
            bool isClimax = false;

            int reelClimaxStageIndex = 0;

            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0; 

            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                // Locked reels are skipped; if the last column is locked, inSpinning is cleared
                // here, because the usual last reel handling is not reached.
                if (reelManager[i].isReelLocked)
                {
                    if (i == currentSlotMachine.LastCol()) 
                        inSpinning = false;
                    continue;
                }
                _time = ReelWaitTime() - ((IsQuickSpin) ? DeductQuickSpinReelWaitTime() : 0f);
                SumSymbolsInThisReel(slotReelsObject[i], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);

                float timer = 0f;
                // isClimax is false for reel 0, so index i - 1 is read only from reel 1 on.
                while (isClimax && reelManager[i - 1].isSpinning)
                {
                    timer += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }
				#region Stop Sound
				if (!AudioManager.IsAvailable && isClimax && audioSourceClimaxSfx != null)
				{
					SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, () =>
					{
						audioSourceClimaxSfx.Stop();
					});
				}
				else if (AudioManager.IsAvailable && isClimax)
				{
					FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
				}
				#endregion

				#region Trigger ReelClimax Effect with Sound
				if (currentSlotMachine is ICustomEffect && isClimax)
                {

					if (!AudioManager.IsAvailable && isClimax && audioSourceClimaxSfx != null)
					{
						SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, () =>
						{
							audioSourceClimaxSfx.Stop();
						});
					}
                    _time += PlayReelClimaxEffect(reelClimaxStageIndex, i);
                    // The stage index cycles through the available climax sequences; with 3
                    // sequences it goes 1, 2, 0.
                    reelClimaxStageIndex = ++reelClimaxStageIndex % ((audioMixerManager != null) ? 
                        audioMixerManager.clip.reelClimaxSequences.Length : 
                        UtilityBox.Singleton<SoundBox>.Instance.reelClimaxSequences.Length);

                }
                #endregion

                // Time already spent waiting on the previous reel is taken off; for example, 2
                // seconds planned minus 0.5 waited gives 1.5.
                float delay2ndRowTime = _time - timer;
                yield return new WaitForSeconds(delay2ndRowTime);

                #region Stop Sound after spin
                if (i == currentSlotMachine.LastCol())
                {
                    if (!AudioManager.IsAvailable && audioSourceSpinningSfx != null)
                    {
                        SoundManager.CrossOut(IsQuickSpin ? 0.1f : audioSourceSpinningSfx.clip.length * .3f, audioSourceSpinningSfx, () =>
                        {
                            audioSourceSpinningSfx.Stop();
                        });
                    }
                    
                    isClimax = false;

                    // Last column reached: instant stop is unlocked here, ending the lock
                    // EnableRandomSparta set for full sparta.
                    disableInstantStop = false;
                    if (playController != null)
                    {
                        playController.disableInstantStop = disableInstantStop;
                    }
                }
                #endregion

                // Which reel counts as last depends on the audio path: reel 0 when AudioManager is
                // available, the last column otherwise.
                bool isLastReel = (AudioManager.IsAvailable && i == 0) || (!AudioManager.IsAvailable && i == currentSlotMachine.LastCol());
                StopReelSpinning(i, isLastReel, true);
                OnThisReelStop(slotReelsObject[i], i);
				#region
				FireFirstReelStopEvent(i);
                #endregion

                #region CheckClimax
                if (i != currentSlotMachine.LastCol())
                {
                    // The assignment sits inside the log call, so removing the log would also stop
                    // isClimax from being set for the next reel.
                    Debug.Log("canDoReelClimaxEffect: " + (isClimax = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, i)));
                    // totalFreeSpinIcon / 4 uses integer division, so 7 icons pass 1.
                    if (CommonFunction.CheckCanDoClimax(i + 1, totalFreeSpinIcon / 4, currentSlotMachine.Cols(), currentPattern, true))
                    {
                        if (isSpartaFull)
                        {
                            isClimax = true;
                        }
                    }
                }

                #endregion
            }

            // Waits once more using the last reel's time before the climax sound is stopped and
            // the settings and help buttons are enabled.
            yield return new WaitForSeconds(_time);

			#region /// Stop Sound after climax

			if (!AudioManager.IsAvailable && isClimax && audioSourceClimaxSfx != null)
			{
				SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, () =>
				{
					audioSourceClimaxSfx.Stop();
				});
			}
			else if (AudioManager.IsAvailable && isClimax)
			{
				FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
			}

            #endregion

            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }

            if (!AudioManager.IsAvailable && isClimax && audioSourceClimaxSfx != null)
            {
                SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, () =>
                {
                    audioSourceClimaxSfx.Stop();
                });
            }
            else if (AudioManager.IsAvailable && isClimax)
            {
                FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
            }
        }

        /// <summary>
        /// Starts the custom climax for the reel and returns how long to hold it. Reel 2 with
        /// exactly 3 jackpot icons uses the last climax sequence; other cases use GetClimaxSoundSet
        /// for the stage. With AudioManager available the hold is 80 percent of PlayClimaxSfx's
        /// return value; otherwise DefineReelWaitTime derives it. It returns 0 without a custom
        /// effect.
        /// </summary>
        protected override float PlayReelClimaxEffect(int reelClimaxStageIndex, int reelIndex)
        {
            float delayClimaxTime = 0f;

            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).PlayCustomReelClimax(reelIndex);

                var climaxSfx = reelIndex == 2 && totalJackpotIcon == 3 ? audioMixerManager.clip.reelClimaxSequences[audioMixerManager.clip.reelClimaxSequences.Length - 1] : ((ICustomEffect)currentSlotMachine).GetClimaxSoundSet(reelClimaxStageIndex);

				if (AudioManager.IsAvailable)
				{
					delayClimaxTime = FindObjectOfType<GameAudioManager>().PlayClimaxSfx(climaxSfx) * .8f;
				}
				else
				{
					audioSourceClimaxSfx = climaxSfx.PlaySfx(null, SoundDuckingSetting.DoNotDuck);
					delayClimaxTime = DefineReelWaitTime(delayClimaxTime, climaxSfx);
				}
			}

            return delayClimaxTime;
        }

        /// <summary>
        /// Adds this reel's queued codes to the running counters: 61, 201, 6201 and 8211 count as
        /// bonus, 2 as free spin and 5 as jackpot. Other codes are ignored.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int row = 0; row < currentSlotMachine.Rows(); row++)
            {
                int gridValue = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(row);
                switch(gridValue)
                {
                    case 61: //wild
                    case 201: //sparta
                    case 6201:
                    case 8211: //sticky wild 2x
                        bonusIconCount++;
                        break;
                    case 2:
                        freespinIconCount++;
                        break;
                    case 5:
                        jackpotIcon++;
                        break;
                    default:
                        break;
                }
            }
        }

		/// <summary>
		/// Runs after StopReelAnimation. In normal mode with no jackpot and no autospin it clears
		/// inSpinning itself; otherwise it waits for inSpinning to be cleared elsewhere. It then
		/// waits for the last reel to stop before disabling buttons and starting
		/// ResultPresentation.
		/// </summary>
		protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
		{
			ResetTotalWin();
			SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            audioMixerManager.StopAudioSourceSFX();

			if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == SlotMachineCore.GameMode.NORMAL && !IsAutoSpinAvailable())
			{
				inSpinning = false;
			}

			while (inSpinning)
				yield return true;

			DispatchUpdateDisplayEvent();

			while (reelManager[currentSlotMachine.LastCol()].isSpinning)
			{
				yield return new WaitForEndOfFrame();
			}

			if (spinType == SpinManager.Type.Spin && slotdata.freeSpinTotalCount == 0)
			{
				// The spin button is disabled only for a manual spin outside free spins.
				SM_PlayControllerManager.DisableSpinButton();
			}

			if (remainingFreeSpin >= 0)
			{
				SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
			}

			// Stored in coResultPresentation so GetSpinInfo and GetFreeSpinInfo can stop it when
			// the next spin is requested.
			coResultPresentation = StartCoroutine(ResultPresentation(spinType));
		}

		/// <summary>
		/// Handler for reel complete events. It counts earlier reels that contain code 5 and those
		/// that contain code 2. If the finished reel holds 5, or otherwise 2, it adds that reel to
		/// the count and zooms those symbols when CheckCanPlaySoundScheme passes. A reel holding
		/// both codes gets only the code 5 check. Example: reels 0, 1 and 2 all hold 5, so a count
		/// of 3 is passed for index 2.
		/// </summary>
		public void ReelSpinCompleteAction(int index)
        {
            int freeSpinCounter = 0;
            int holyGrainCounter = 0;
            for (int i = 0; i < index; i++)
            {
                if(reelManager[i].IsReelContains(5))
                {
                    holyGrainCounter++;
                }
                if(reelManager[i].IsReelContains(2))
                {
                    freeSpinCounter++;
                }
            }

            if (reelManager[index].IsReelContains(5))
            {
                holyGrainCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(index , holyGrainCounter, 2, ReelPattern.R5_35, false))
                {
					reelManager[index].ZoomSymbolOfType(5);
				}
            }
            else if (reelManager[index].IsReelContains(2))
            {
                freeSpinCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, freeSpinCounter, 2, ReelPattern.R5_35, false))
                {
					reelManager[index].ZoomSymbolOfType(2);
				}
            }
        }

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        /// <summary>
        /// Stops the pending win line start, the win line coroutine and the previous result
        /// presentation before the base spin request, so the old presentation ends when a new spin
        /// starts.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            audioMixerManager.StopWinLineSFX();
            if (completeActionCO != null) StopCoroutine(completeActionCO);
            reelsLineManager.CancelWinLineCoroutine();
            StopWinLineAnimation();

            if (coResultPresentation != null) StopCoroutine(coResultPresentation);

            // Check for Faster spin mode
            float waitTime = GetWaitTimeIfQuickSpin();
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// FreeType is read before base processing, so freeSpinType is already set while the base
        /// handles the last result.
        /// </summary>
        public override void ProcessLoginLastResult(string jsonData)
        {
            ProcessFreeSpinType(jsonData);
            base.ProcessLoginLastResult(jsonData);
        }

        /// <summary>
        /// Same cleanup as GetSpinInfo, and also hides the free spin button. If win lines are still
        /// marked as playing and this is not the first free spin, the special sequence runs and the
        /// method returns without the base request. That sequence clears isPlayingWinLine, so the
        /// next call goes through.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            audioMixerManager.StopWinLineSFX();
            if (completeActionCO != null) StopCoroutine(completeActionCO);
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            reelsLineManager.CancelWinLineCoroutine();
            StopWinLineAnimation();

            if (coResultPresentation != null) StopCoroutine(coResultPresentation);

            // Check for Faster spin mode
            float waitTime = GetWaitTimeIfQuickSpin();

            if(isPlayingWinLine && slotdata.freeSpinCurrentCount != 1)
			{
                StartCoroutine(checkSpecialAnimateSymbol(() =>
                    {
                        OnFinishPlayWinLineAnimation();
                    }));
                yield break;
			}

            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// Forces quick spin on in free mode, or for game ids of 400 and above while autospin is
        /// available, and refreshes the buttons. It returns getQuickSpinWaitTime either way.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            if ((int.Parse(GameId) >= 400 && IsAutoSpinAvailable()) || currentMode == SlotMachineCore.GameMode.FREE)
            {
                IsQuickSpin = true;
                UpdateQuickSpinState();
            }

            return getQuickSpinWaitTime;
        }

        protected override float ReelWaitTime()
        {
            return reelWaitTime;
        }

        protected override float DeductQuickSpinReelWaitTime()
        {
            return deductReelWaitTime;
        }

        /// <summary>
        /// Skipped during a big win. Otherwise each icon gets the base highlight and winning icons
        /// are pulled to z -0.6.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin) return;

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIcon.HighLightWinAndSpecialSymbol();
                    if (slotIcon.isWinningSymbol)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);
                    }
                }
            }
        }

        /// <summary>
        /// Fixed 5 seconds that EnterFreeSpinEffect waits while free spin symbols animate, before
        /// it hides the play controller.
        /// </summary>
        protected override float FreeSpinTimeDelay()
        {
            return 5f;
        }

        /// <summary>
        /// Returns true only for the check after reel index 3 (currentReelIndex + 1 == 4), when the
        /// free spin or jackpot count so far passes CheckCanDoClimax with arguments 2 and R5_35. It
        /// returns false instead if random sparta ran and reel 4's queued results hold code 201 on
        /// exactly 4 rows; 6201 is not counted there.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 2, ReelPattern.R5_35, false) || CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 2, ReelPattern.R5_35, false))
            {
                if (currentReelIndex + 1 == 4)
                {
                    int specialSpartaCount = 0;
                    if (isRandomSparta)
                    {
                        for (int j = 0; j < currentSlotMachine.Rows(); j++)
                        {
                            if (reelManager[4].GetQueuedIconResult(currentSlotMachine.Rows() - 1 - j) == 201)
                            {
                                specialSpartaCount++;
                            }
                        }
                    }
                    if (specialSpartaCount != 4)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Entry sequence: input is disabled, free spin symbols are highlighted and animated for
        /// FreeSpinTimeDelay, the play controller is hidden and autospin stops. Then
        /// enterFreeSpinMode is set and the enter popup shows: type 0 opens the free spin
        /// selection, other types the free spin popup. When entered from login, sticky wilds are
        /// restored from the queued results.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            yield return new WaitForSeconds(REEL_WAIT_TIME);

            CheckFreeSpinSymbolToHighlight();
            if (currentSlotMachine is SlotMachineFrozen)
            {
                currentAudioCore.RestoreBGMStateAccordingly(true);
            }

            PlayFreeSpinWinSFX();

            /// Play Animation for 2
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);

            yield return new WaitForSeconds(FreeSpinTimeDelay());

            // Hide Play Controller
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();

            enterFreeSpinMode = true;

            audioMixerManager.StopAudioSourceSFX();
            // Show enter free spin popup
            SlotMachineEvent.DoShowEnterFeaturePopUp((int)SlotMachineLockupType.FreeSpin);
            if(freeSpinType == 0)
			{
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
            }
            else
			{
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }
            if (callFromLogin)
            {
                yield return StartCoroutine(EnableSticky2xWild());
            }
            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Highlights only if at least one visible icon has code 2, and returns at the first match
        /// so the highlight runs once.
        /// </summary>
        void CheckFreeSpinSymbolToHighlight()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    if (slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j).Icon == 2)
                    {
                        HighLightFreeSpinSymbol();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Resets and highlights every icon, and pulls code 2 icons to z -0.8.
        /// </summary>
        void HighLightFreeSpinSymbol()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    slotIcon.GetSpriteAnimator().StopAndResetFrame();
                    slotIcon.HighLightWinAndSpecialSymbol();
                    if (slotIcon.Icon == 2)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the avatar for bigWinHoldTime + 0.5 seconds, 2 by default, while
        /// ResultPresentation resumes after bigWinHoldTime.
        /// </summary>
        IEnumerator ActiveSparta()
		{
            spartaAvatar.SetActive(true);

            yield return new WaitForSeconds(bigWinHoldTime + 0.5f);

            spartaAvatar.SetActive(false);
        }

        public int GetFreeSpinType()
		{
            return freeSpinType;
        }

        /// <summary>
        /// Reads FreeType from the JSON into freeSpinType; called before base login processing.
        /// </summary>
        public void ProcessFreeSpinType(string jsonData)
        {
            JSONNode json = JSON.Parse(jsonData);
            freeSpinType = json["FreeType"].AsInt;
        }
        /// <summary>
        /// After base handling, updates the stored coin balance, mode, free spin counts and
        /// freeType from the response. It then raises OnPreFreeSpinResponse with that type and
        /// TotalCoinsWin.
        /// </summary>
        protected override void ProcessPreFreeSpinData(string response)
        {
            base.ProcessPreFreeSpinData(response);
            JSONNode json = JSON.Parse(response);

            Shell.Stucture.Singleton<AdaptiveGameManager>.Instance.loginData.coinBalance = (long)json["TotalCoins"].AsDouble;

            currentMode = json["CurrentMode"].AsInt;
            slotdata.freeSpinCurrentCount = json["CurrentFreeSpins"].AsInt;
            slotdata.freeSpinTotalCount = json["TotalFreeSpins"].AsInt;
            freeType = json["FreeType"].AsInt;

            DoPreFreeSpinResponse(freeType, (long)json["TotalCoinsWin"].AsDouble);
        }

        public void DoPreFreeSpinResponse(int freeType, long totalCoinsWin)
        {
            if (OnPreFreeSpinResponse != null)
            {
                OnPreFreeSpinResponse(freeType, totalCoinsWin);
            }
        }

        /// <summary>
        /// isPlayingWinLine is set before the null check, so a null callback still marks lines as
        /// playing. The callback runs at once, without animation, in INIT_FREE mode before free
        /// spins start, and in FREE mode when freespinCounter equals freeSpinTotalCount. Otherwise
        /// lines animate and the callback is handed on.
        /// </summary>
        protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
        {
            isPlayingWinLine = true;
            if (callbackFunction == null) return;
            if (enterFreeSpinMode)
            {
                EnableFreeSpinButton();
            }
            else if (IsAutoSpinAvailable())
            {
                SM_PlayControllerManager.OnlyShowSpinButton();
            }
            
            if(!enterFreeSpinMode && currentMode == SlotMachineCore.GameMode.INIT_FREE)
            {
                callbackFunction();
            }
			else if (currentMode == SlotMachineCore.GameMode.FREE && freespinCounter == slotdata.freeSpinTotalCount)
			{
				callbackFunction();
			}
			else
			{
                reelsLineManager.ShowWinLinesWithAnimation(winningLineList, false, callbackFunction);
            }
        }

        /// <summary>
        /// Records the free spin count when presentation finishes; checkSpecialAnimateSymbol and
        /// PlayWinLineAnimation compare it with freeSpinTotalCount.
        /// </summary>
        protected override void OnFinishPlayWinLineAnimation()
        {
            freespinCounter = slotdata.freeSpinCurrentCount;
            base.OnFinishPlayWinLineAnimation();
        }

        /// <summary>
        /// Does not call the base. 0.25 seconds after a reel stops, that reel's sparta overlays are
        /// hidden, through a delayed call bound to the reel's object.
        /// </summary>
        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            LeanTween.delayedCall(slotReelObject, .25f, () => { ResetSparta(index); });
        }
    }
}
