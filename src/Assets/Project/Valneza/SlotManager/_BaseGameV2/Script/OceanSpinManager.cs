/*
 * Drives the spin, result-display, jackpot, bonus and free-spin flow for one slot room by
 * overriding the base reel spin manager. A free-spin type travels through the class in this order:
 * it is reset to 0 on each server spin result, restored from the "FreeType" field of login data,
 * or set by the player through the character chooser, and then sent in every free-spin request.
 * After the reels stop, ResultPresentation runs as a stored coroutine. Each new spin or free-spin
 * request cancels the win lines and stops that coroutine before asking the base class for data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using ValbeTia.Net;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Game;


namespace ValbeTia.SlotMachine
{
    public class OceanSpinManager : ReelSpinManagerV2
    {
        [Header("Choose Side UI")] public ChooseCharacterUI chooseChar;
        [Header("Bonus Game")] public Room1200BonusGame bonusGame;
        [Header("Sound Clip")] public AudioClip bellRingSfx;


        /// <summary>
        /// Called after the jackpot icon animation with the jackpot type, the amount and
        /// OnFinishPlayWinLineAnimation as the callback. The jackpot branch of ResultPresentation
        /// runs only when a subscriber exists; with no subscriber, jackpot results take the normal
        /// win path.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom1200;

        private int bonusCoinsWin;
        /// <summary>
        /// A value of 0 means no side has been chosen, and EnterFreeSpinMode then opens the
        /// chooser. Any other value is sent as FreeType in FreeSpinRequestData.
        /// </summary>
        private int freeSpinType;
        /// <summary>
        /// Returned by the BigWinRatio override in place of the base value.
        /// </summary>
        private int bigWinRatioOceanParadise = 10;



        protected override void Awake()
        {
            freeSpinType = 0;
            // Subscribes before base.Awake runs, so the handler is in place for anything the base
            // startup triggers. chooseChar must be assigned in the inspector, or this line throws.
            chooseChar.ChooseSide += PlayerSideChoose;
            base.Awake();
        }

        public int FreeSpinTypeIcon()
        {
            return freeSpinType;
        }


        [SerializeField] protected Sound.GameAudioManager gameAudioManager;


        protected override void PlayBGMContinued()
        {
            gameAudioManager.PlayBGMContinued();
        }


        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            SpecialEventChecking(spinType);

            // A jackpot needs a subscriber, a type other than NONE and a positive amount. The
            // yield break skips all normal win display; the subscriber must later invoke the
            // callback it receives to finish the round.
            if (OnTriggerJackpotEventRoom1200 != null && jackpotType != (int)JACKPOT_TYPE.NONE && slotdata.jackpotAmount > 0)
            {
                Controller.SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();

                yield break;
            }

            if (totalCoinsWin > 0)
            {
                // The returned time is waited on before the big-win check, so a five-of-a-kind
                // animation finishes before the coins or big win appear.
                float totalAnimationTimeWithFive = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                ShowAllWins();

                DimNotWinningIcon();

                float sfxWinLineTime = 0;

                if (currentSlotMachine is ICustomAudio)
                {
                    ((ICustomAudio)currentSlotMachine).WinLineSfx(out sfxWinLineTime);
                }

                yield return new WaitForSeconds(totalAnimationTimeWithFive);



                if (IsBigWin(currentMode, totalCoinsWin))
                {
                    Debug.Log("BIG WIN");
                    inBigWin = true;

                    slotdata.totalWin = totalCoinsWin;

                    SlotMachineEvent.DoBigWinEvent(true);

                    currentSlotMachine.ShowBigWin();
                }
                else
                {
                    // A five-of-a-kind result passes 1.0f to UpdateCoinLoop; other small wins use
                    // its default argument.
                    if (slotdata.totalWinOfAKind == 5)
                    {
                        StartCoroutine(UpdateCoinLoop(1.0f));
                    }
                    else
                    {
                        StartCoroutine(UpdateCoinLoop());
                    }
                }

                // Only a manual spin with no respins left and no auto spin plays the win-line
                // animation, which calls the finish callback when done. Respins, auto spins and
                // free spins finish immediately.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton();
                    }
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



        protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
        {
            // When a bonus is pending, the win-line animation is skipped and the callback runs at
            // once, so the bonus flow is not delayed.
            if (slotdata.bonusAmount > 0)
            {
                callbackFunction();
            }
            else
            {
                base.PlayWinLineAnimation(callbackFunction);
            }
        }

        protected override void DimNotWinningIcon()
        {
            // Visits every row of every reel. Each icon decides for itself, through
            // HighLightWinAndSpecialSymbol, whether it stays lit.
            for (var i = 0; i < slotReelsObject.Length; i++)
            {
                for (var j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var reel = slotReelsObject[i].GetComponent<ReelManager>();
                    reel.GetSlotIconManagerOnRow(j).HighLightWinAndSpecialSymbol();
                }
            }
        }

        protected override void DoJackpotTriggerEvent()
        {
            // Timeline: at 1.0s, icons whose Icon name starts with "5" are pulled forward to z
            // -0.6 and scaled to 1.2 over 0.5s. They then play "5-Animate" and scale back after
            // another 2.5s. Traced, the pop ends near 1.0+0.5+2.5+0.5 = 4.5s, before the 7.5s
            // hand-off below.
            LeanTween.delayedCall(1.0f, () =>
            {
                DimNotWinningIcon();

                for (var i = 0; i < slotReelsObject.Length; i++)
                {
                    for (var j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        var reel = slotReelsObject[i].GetComponent<ReelManager>();

                        var slotIcon = reel.GetSlotIconManagerOnRow(j);

                        if (slotIcon.Icon.ToString().StartsWith("5"))
                        {
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);
                            }

                            gameAudioManager.PlaySfx(gameAudioManager.clip.jackpotIconSfx);

                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                // Unity's null check on a destroyed object keeps these delayed
                                // tweens from touching icons removed while they waited.
                                if (slotIcon != null)
                                {
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");
                                }

                                LeanTween.delayedCall(2.5f, () =>
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1.0f, 1.0f, 1.0f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                    }
                                });
                            });
                        }
                    }
                }
            });

            LeanTween.delayedCall(7.5f, () =>
            {
                OnTriggerJackpotEventRoom1200(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });


        }

        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            // Waits for the quick-spin delay first, then locks the buttons. It waits for
            // StopReelAnimation to complete before OnReelStopped starts; OnReelStopped is not
            // awaited.
            yield return new WaitForSeconds(GetWaitTimeIfQuickSpin());

            if (spinType == SpinManager.Type.Spin)
            {
                SM_PlayControllerManager.DisableSpinButton();
            }

            // The check includes zero, so the stop button is also disabled on the last free spin.
            if (remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }

            yield return StartCoroutine(StopReelAnimation());

            StartCoroutine(OnReelStopped(spinType));
        }

        protected override float InstantReelStopTime()
        {
            // A zero instant-stop time adds no extra delay when the reels are stopped early.
            return 0f;
        }


        protected override void CleanFreeSpinCoinWin()
        {
            LeanTween.delayedCall(0.5f, () =>
            {
                SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            });
        }

        /// <summary>
        /// Clears the win before base.ExitFreeSpinMode runs, so the base exit sees zero.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;

            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            base.ExitFreeSpinMode();
        }

        public override void ResetDisplay()
        {
            // The base reset is deferred by 0.5s, so this method returns before the display is
            // actually reset.
            LeanTween.delayedCall(0.5f, () =>
            {
                base.ResetDisplay();
                
            });
        }

        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            ResetTotalWin();

            // Called directly here, without the 0.5s delay that the CleanFreeSpinCoinWin override
            // adds.
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

            // Only a normal-mode, non-jackpot, manual spin clears inSpinning here. In every other
            // case the loop below yields one frame at a time until other code clears it.
            if (jackpotType == (int)JACKPOT_TYPE.NONE && currentMode == GameMode.NORMAL && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }

            while (inSpinning)
            {
                yield return true;
            }

            DispatchUpdateDisplayEvent();

            // The handle is kept so that GetSpinInfo and GetFreeSpinInfo can stop a presentation
            // still in progress.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));

        }


        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            reelsLineManager.CancelWinLineCoroutine();

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }


        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            reelsLineManager.CancelWinLineCoroutine();

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            // While the reels are still spinning, the request is dropped after the button is
            // hidden and the presentation is stopped.
            if (inSpinning)
            {
                yield break;
            }

            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            ResetFreeSpinType();

            base.ProcessServerSpinData(rawJsonData);
        }


        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            // Jackpot and bonus icons need two or more when exactly reel index 1 stops. Free-spin
            // icons need two or more at any index from 1 up. For example, two free-spin icons at
            // index 3 return true, but two bonus icons at index 3 return false.
            if (totalJackpotIcon >= 2 && currentReelIndex == 1)
            {
                return true;
            }

            if (totalFreeSpinIcon >= 2 && currentReelIndex >= 1)
            {
                return true;
            }

            if (totalBonusIcon >= 2 && currentReelIndex == 1)
            {
                return true;
            }

            return false;
        }

        public override int BigWinRatio()
        {
            return bigWinRatioOceanParadise;
        }

        private void HighLightFreeSpinSymbol()
        {
            for (var i = 0; i < slotReelsObject.Length; i++)
            {
                for (var j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var reel = slotReelsObject[i].GetComponent<ReelManager>();
                    reel.GetSlotIconManagerOnRow(j).HighLightWinAndSpecialSymbol();
                }
            }
        }


        /// <summary>
        /// This method has no yield, so it is not an iterator. The highlight therefore runs at call
        /// time, before the caller starts the base coroutine.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin = false)
        {
            HighLightFreeSpinSymbol();

            return base.EnterFreeSpinEffect(callFromLogin);
        }



        protected override float BonusTimeDelay()
        {
            return 6f;
        }

        /// <summary>
        /// Sequence: input is locked, icons are highlighted, then a 0.5s wait, the bonus sound and
        /// animation, and BonusTimeDelay (6s). The controller is then hidden, auto spin stopped and
        /// the bonus game started, about 6.5s after entry.
        /// </summary>
        protected override IEnumerator EnterBonusGameEffect()
        {

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());

            Controller.SlotMachineEvent.DoInputDisabled(true);

            HighLightFreeSpinSymbol();

            yield return new WaitForSeconds(0.5f);

            audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.bonusSlotSfx);

            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.Bonus);

            yield return new WaitForSeconds(BonusTimeDelay());

            SM_PlayControllerManager.Show(false);

            AutoSpinStopFunction();

            enterBonusMode = true;

            Debug.Log("bonus is active!");


            StartCoroutine(bonusGame.EnterBonusMode());
        }


        protected override SlotFreeSpinConnector.FreeSpinRequest FreeSpinRequestData()
        {
            // int.Parse throws if GameId is not numeric. FreeType carries the side chosen or
            // restored for this free-spin round.
            return new SlotFreeSpinConnector.FreeSpinRequestOcean
            {
                ProtocolVersion = currentSlotMachine.protocolVersion,
                SessionId = sessionId,
                Client = (int)Shell.Data.Configuration.Instance.ClientPlatform,
                SlotId = int.Parse(GameId),
                FreeType = freeSpinType
            };
        }

        public override void ProcessLoginLastResult(string rawJsonData)
        {

            // The free-spin type is read before the base login handling runs, so a restored
            // free-spin round can skip the chooser.
            ProcessFreeSpinData(rawJsonData);

            base.ProcessLoginLastResult(rawJsonData);
        }


        public override void EnterFreeSpinMode()
        {
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            // With no type set, base entry is deferred to PlayerSideChoose. A nonzero type, such
            // as one restored at login, enters directly.
            if (freeSpinType == 0)
            {
                chooseChar.OnSelectUI(true);
            }
            else
            {
                audioMixerManager.StopAudioSourceSFX();
                base.EnterFreeSpinMode();
            }

        }

        /// <summary>
        /// Handles the chooser's ChooseSide event: it hides the chooser, stores the choice as the
        /// type sent in later requests, and completes the free-spin entry that EnterFreeSpinMode
        /// deferred.
        /// </summary>
        void PlayerSideChoose(int choice)
        {
            Debug.Log("<color=orange> Player Choice </color>" + choice);

            chooseChar.OnSelectUI(false);

            freeSpinType = choice;

            audioMixerManager.StopAudioSourceSFX();

            base.EnterFreeSpinMode();
        }


        private void ProcessFreeSpinData(string rawJsonData)
        {
            ResetFreeSpinType();

            JSONNode rawArray = JSON.Parse(rawJsonData);

            // The room's free-spin type comes from the top-level "FreeType" field of the login
            // JSON.
            freeSpinType = rawArray["FreeType"].AsInt;

            Debug.Log("<color=blue> Free Spin Type : </color>" + freeSpinType);

        }

        private void ResetFreeSpinType()
        {
            freeSpinType = 0;
        }

    }
}
