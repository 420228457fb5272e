/*
 * Drives the spin flow of one slot room on top of ReelSpinManagerV2, adding a bonus round, a
 * sand-storm particle sweep and icon spin animations. Each payload passed to
 * ProcessLoginLastResult or ProcessServerSpinData first has its bonus fields stored, and
 * EnterBonusGameEffect later hands these to the bonus game together with the total bet. Before a
 * new spin, GetSpinInfo silences sound and stops the previous win presentation. Icons on the
 * stopped reels are brought forward and spun about the Y axis, and the same sand-storm sweep
 * serves both bonus entry and the jackpot trigger.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Game;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    // Handles spin management specific optimized for Room 700: INTREPID.
    public class IntrepidSpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// Must hold a Room700BonusGame, because EnterBonusGameEffect casts it to that type and the
        /// cast throws InvalidCastException for any other BaseBonusGameV2.
        /// </summary>
        [Header("Bonus Game")]
        public BaseBonusGameV2 bonusGame;
        /// <summary>
        /// Hidden in Awake and shown only while SandStormEnterParticle sweeps it; when idle it sits
        /// at local position (-11, -0.29, -8.17).
        /// </summary>
        public GameObject sandStormParticleObject;

        public AudioClip bonusEnterSfx;
        public AudioClip jackpotEnterSfx;
        public AudioClip sandStormSfx;

        /// <summary>
        /// Every call to ProcessBonusGameData overwrites all three values, so the bonus game
        /// receives whatever the most recent login or spin payload carried.
        /// </summary>
        private JSONArray bonusScale;
        private int bonusCoinsWin;
        private int bonusMultiplier;

        private int bigWinRatioRoom700 = 10;

        private const string DimColorCode = "#DBDBDB56";

        protected override void Awake()
        {
            sandStormParticleObject.SetActive(false);
            base.Awake();
        }

        protected override void ProcessResult(string jsonData)
        {
            // Replaces the base body entirely: win symbols are collected first, then the spin
            // result is processed.
            ProcessWinSymbols(jsonData);
            ProcessSpinResult(jsonData);
        }

        public override void ProcessLoginLastResult(string rawJsonData)
        {
            // Bonus fields are read before the base handling, so they are already stored when the
            // base processes the same payload.
            ProcessBonusGameData(rawJsonData);
            base.ProcessLoginLastResult(rawJsonData);
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            ProcessBonusGameData(rawJsonData);
            base.ProcessServerSpinData(rawJsonData);
        }

        private void ProcessBonusGameData(string rawJsonData)
        {
            var json = JSON.Parse(rawJsonData);
            bonusScale = json["BonusScale"].AsArray;
            bonusMultiplier = json["BonusMultiplier"].AsInt;
            bonusCoinsWin = json["BonusCoinsWin"].AsInt;
            Debug.Log("bonusScaleListArray: " + bonusScale.ToString());
        }

        protected override IEnumerator GetSpinInfo(Type spinType = Type.Spin, float delay = 0f)
        {
            // Stops sound, pending win-line coroutines and the last result presentation before the
            // base spin request, so the previous spin's effects do not run over the new one.
            SoundManager.StopSFX();
            reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null) StopCoroutine(coResultPresentation);
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        protected override IEnumerator EnterBonusGameEffect()
        {
            // Timeline: input is disabled at once; at 0.5 s the bonus sound plays, the controls
            // hide, auto spin stops and the storm starts; at 6.5 s win info is cleared and the
            // bonus game is entered just as the storm begins to move out.
            currentAudioCore.RestoreBGMStateAccordingly(true);
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);

            yield return new WaitForSeconds(0.5f);
            currentAudioCore.BonusWinSfx();

            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();

            enterBonusMode = true;
            SandStormEnterParticle(bonusEnterSfx);

            yield return new WaitForSeconds(6f);
            reelsLineManager.ResetWinInfo();

            bonusGame.OnEnter();
            // The data passed here is whatever ProcessBonusGameData last stored.
            var room700BonusGame = (Room700BonusGame)bonusGame;
            room700BonusGame.SetBonusData(bonusScale, bonusCoinsWin, bonusMultiplier);
            room700BonusGame.SetTotalBetAmount(slotdata.totalBet);

            Debug.Log("bonus is active!");
            SlotMachineEvent.DoShowEnterFeaturePopUp(PopUpType.TYPE_BONUS);
        }

        private void SandStormEnterParticle(AudioClip eventTypeSfx)
        {
            // Worked timeline: the object jumps to x = -11, slides to x = -4 over 1 s, rests until
            // 6 s after the call, slides to x = 3 by 7 s, then returns to its start position and
            // is hidden.
            sandStormParticleObject.transform.localPosition = new Vector3(-11f, -0.29f, -8.17f);
            sandStormParticleObject.SetActive(true);

            SoundManager.PlaySFX(eventTypeSfx);
            SoundManager.PlaySFX(sandStormSfx);
            var moveInTime = 1f;
            var delayToMoveOut = 6f;
            var moveOutTime = 1f;
            LeanTween.moveLocalX(sandStormParticleObject, -4f, moveInTime);
            LeanTween.delayedCall(sandStormParticleObject, delayToMoveOut, () =>
            {
                LeanTween.moveLocalX(sandStormParticleObject, 3f, moveOutTime).setOnComplete(() =>
                {
                    sandStormParticleObject.transform.localPosition = new Vector3(-11f, -0.29f, -8.17f);
                    sandStormParticleObject.SetActive(false);
                });
            });
        }

        /// <summary>
        /// Empty override, so a call to dim non-winning icons leaves every icon unchanged in this
        /// room.
        /// </summary>
        protected override void DimNotWinningIcon()
        {

        }

        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon,
            int currentReelIndex)
        {
            // The climax effect is allowed only at reel index 1, and only when at least two icons
            // of one kind have been counted; for example, two bonus icons at index 1 give true,
            // but the same two at index 2 give false.
            if (totalJackpotIcon >= 2 && currentReelIndex == 1)
                return true;

            if (totalFreeSpinIcon >= 2 && currentReelIndex == 1)
                return true;

            if (totalBonusIcon >= 2 && currentReelIndex == 1)
                return true;

            return false;
        }

        protected override void StopWinLineAnimation()
        {
            reelsLineManager.ResetWinningSymbols();
        }

        protected override void CleanFreeSpinCoinWin()
        {
            // This method and ResetDisplay both defer by 0.5 s, so the clearing happens half a
            // second after it is requested.
            LeanTween.delayedCall(0.5f, () =>
            {
                SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            });
        }

        public override void ResetDisplay()
        {
            LeanTween.delayedCall(0.5f, () =>
            {
                base.ResetDisplay();
            });
        }

        protected override float ShowAllWins()
        {
            Debug.Log("Show All WinLines");
            return reelsLineManager.ShowWinningSymbols(winningSymbolsList);
        }

        protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
        {
            Debug.Log("Show All WinLines (TODO)");
            callbackFunction();
        }

        protected override void DoJackpotTriggerEvent()
        {
            // After 1 s, each icon whose code text starts with "5" comes forward to z = -0.6,
            // plays the looping jackpot sound and turns twice about Y in 2.5 s; when done, SFX
            // stop, rotation resets and the storm starts with the jackpot clip.
            LeanTween.delayedCall(1f, () =>
            {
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
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                                    slotIcon.transform.localPosition.y, -0.6f);


                            }

                            SoundManager.PlaySFX(SM_AudioManager.Instance.jackpotIconSfx, true);
                            LeanTween.rotateAround(slotIcon.gameObject, Vector3.up, 360f * 2, 2.5f).setOnComplete(() =>
                                {
                                    SoundManager.StopSFX();
                                    if (slotIcon != null)
                                    {
                                        slotIcon.gameObject.transform.localRotation =
                                            Quaternion.AngleAxis(0, Vector3.up);
                                    }

                                    SandStormEnterParticle(jackpotEnterSfx);
                                }
                            );
                        }
                    }
                }
            });

            // The base jackpot handling runs at 8 s, 4.5 s after the icon turn ends at 3.5 s,
            // while the storm started then is still on screen until 10.5 s.
            LeanTween.delayedCall(8f, () =>
            {
                base.DoJackpotTriggerEvent();
            });
        }

        protected override void DoBonusIconAnimation()
        {
            // Icons are animated before the base animation; the match here is exact on the code
            // text, unlike the prefix test used for jackpot icons.
            CheckEachReelSpecialIcon("3", SM_AudioManager.Instance.bonusSlotSfx, true, 4f);
            base.DoBonusIconAnimation();
        }

        protected override void DoFreeSpinIconAnimation()
        {
            CheckEachReelSpecialIcon("2", SM_AudioManager.Instance.freeSpinSlotSfx, true, 4f);
            base.DoFreeSpinIconAnimation();
        }

        /// <summary>
        /// Each icon whose code text equals iconCodeString comes forward to z = -0.6, starts its
        /// own iconSfx and turns twice about Y over 2.5 s before its rotation is reset, so three
        /// matches play three overlapping clips.
        /// </summary>
        private void CheckEachReelSpecialIcon(string iconCodeString, AudioClip iconSfx,
            bool sfxLoop = false, float delayToStopSound = -1)
        {
            for (var i = 0; i < slotReelsObject.Length; i++)
            {
                for (var j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var reel = slotReelsObject[i].GetComponent<ReelManager>();
                    var slotIcon = reel.GetSlotIconManagerOnRow(j);
                    if (slotIcon.Icon.ToString().Equals(iconCodeString))
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                            slotIcon.transform.localPosition.y, -0.6f);


                        var iconSfxSrc = SoundManager.PlaySFX(iconSfx, sfxLoop);

                        // With looping on, this delay is what ends each clip; both callers pass 4
                        // s, and the default of -1 skips the stop.
                        if (delayToStopSound > 0)
                            LeanTween.delayedCall(delayToStopSound, () =>
                            {
                                iconSfxSrc.Stop();
                            });

                        LeanTween.rotateAround(slotIcon.gameObject, Vector3.up, 360f * 2, 2.5f).setOnComplete(() =>
                            {
                                slotIcon.gameObject.transform.localRotation =
                                    Quaternion.AngleAxis(0, Vector3.up);
                            }
                        );
                    }
                }
            }
        }

        public override void ExitFreeSpinMode()
        {
            SM_FreeSpinControllerManager.Instance.ShowStopBtn(false);
            base.ExitFreeSpinMode();
        }

        public override int BigWinRatio()
        {
            return bigWinRatioRoom700;
        }

        /// <summary>
        /// Waits 1 s, or 0.5 s in quick spin. Disables the spin button only for a normal spin, and
        /// the free-spin stop button whenever remainingFreeSpin is zero or more. It then waits for
        /// the reel stop animation and starts OnReelStopped without waiting for it.
        /// </summary>
        protected override IEnumerator PreparingReelStop(Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            yield return new WaitForSeconds(GetWaitTimeIfQuickSpin());
            if (spinType == Type.Spin)
                SM_PlayControllerManager.DisableSpinButton();
            if (remainingFreeSpin >= 0)
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            yield return StartCoroutine(StopReelAnimation());

            StartCoroutine(OnReelStopped(spinType));
        }

        protected override float GetWaitTimeIfQuickSpin()
        {
            if (!IsQuickSpin) return 1f;
            return 0.5f;
        }
    }
}
