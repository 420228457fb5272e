/*
 * Runs the reel spin and stop sequence for a slot machine. StartReelAnimation starts the spinning
 * sound and every column's reel. SetIconSymbols queues each reel's results in row-major order and
 * shows the stop buttons. StopReelAnimation then stops the reels left to right with a delay
 * between them. It counts bonus, scatter and jackpot symbols as it goes to decide whether the next
 * reel gets a climax effect. PrepareInstantStop is a faster path that stops every reel 0.05
 * seconds apart; both paths end each reel through the virtual OnThisReelStop hook.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine
{

    public class ReelSpinManager : SpinManager
    {
        public delegate void FirstReelStop();
        /// <summary>
        /// Static, so handlers hear it from any instance; it is raised when reel index 0 stops, in
        /// both stop paths.
        /// </summary>
        public static event FirstReelStop OnFirstReelStopEvent;
        protected AudioSource audioSourceSpinningSfx;
        protected AudioSource audioSourceClimaxSfx;

        /// <summary>
        /// One object per column, each carrying a ReelManager; SetIconSymbols uses its Length as
        /// the row width of the result list.
        /// </summary>
        public GameObject[] slotReelsObject;
        /// <summary>
        /// Default gap between reel stops; it is also the default quick-spin deduction, so a quick
        /// spin waits 0.3 - 0.3 = 0 seconds by default.
        /// </summary>
        protected const float REEL_WAIT_TIME = 0.3f;
        /// <summary>
        /// Running totals over the reels stopped so far in one StopReelAnimation call, reset at its
        /// start.
        /// </summary>
        protected int totalBonusIcon;
        protected int totalFreeSpinIcon;
        protected int totalJackpotIcon;

        /// <summary>
        /// Sound is stopped here only on the SoundManager path, when AudioManager is not available.
        /// </summary>
        public override void PrepareInstantStop(Type spinType)
        {
            if (coProcessSlotSelectedIcon != null)
                StopCoroutine(coProcessSlotSelectedIcon);
            Debug.Log("<color=orange>Trigger instant stop spinning</color>");
            if (!AudioManager.IsAvailable) {
                SoundManager.StopSFX();
            }
            SM_PlayControllerManager.DisableSpinButton();
            StartCoroutine(InstantStopReelsSpinAnimation(spinType));
        }
        private IEnumerator InstantStopReelsSpinAnimation(Type spinType)
        {
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                // Here the event fires before reel 0 is stopped; in StopReelAnimation it fires
                // after.
                if (i == 0) //if it is first reel then fire first reel stop event
                    TriggerFirstReelStopEvent();
  
                var isLast = i == currentSlotMachine.LastCol();
                // The second argument is true here and false in StopReelSpinning; the other
                // arguments match that normal stop call.
                slotReelsObject[i].GetComponent<ReelManager>().StopSpinningReel(i, true, isLast, true);
                OnThisReelStop(slotReelsObject[i], i);
                yield return new WaitForSeconds(InstantReelStopTime());
            }
            // Started as a separate coroutine, not yielded, so this coroutine ends straight after.
            StartCoroutine(OnReelStopped(spinType));
        }
        protected void TriggerFirstReelStopEvent()
        {
            if (OnFirstReelStopEvent != null)
                OnFirstReelStopEvent();
        }
        protected virtual float InstantReelStopTime()
        {
            return 0.05f;
        }
        /// <summary>
        /// SymbolsList is row-major, one row per reel count: with 5 reels, row 1 column 2 reads
        /// index 1*5+2 = 7, so the list needs Rows() times reel-count entries.
        /// </summary>
        public override void SetIconSymbols(List<int> SymbolsList, bool isAutoSpin = false)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
                for (int j = 0; j < slotReelsObject.Length; j++) {
                int index = i * slotReelsObject.Length + j;
                int j_SymbolsList = SymbolsList[index];
                slotReelsObject[j].GetComponent<ReelManager>().QueueIconOnRow(i, j_SymbolsList);
            }
            //enable normal stop button
            if (isAutoSpin) //if is in auto spin mode, enable stop button ONLY when not spinning and take out in-queue state.
            {
                // The elapsed milliseconds are logged just before each stop button is shown.
                if (!inSpinning) {
                    sWatch.Stop();
                    UnityEngine.Debug.Log(string.Format("<color= orange>[{0}ms]  Enable auto spin Stop button </color>", sWatch.ElapsedMilliseconds));
                    ShowStopBtn();
                }
            } else {
                sWatch.Stop();
                UnityEngine.Debug.Log(string.Format("<color=orange>[{0}ms]  Enable Stop button </color>", sWatch.ElapsedMilliseconds));
                ShowStopBtn();
            }

            //enable freespin stop button
            if (slotdata.FreeSpinRemains > 0) {
                if (SM_FreeSpinControllerManager.Instance != null) {
                    sWatch.Stop();
                    UnityEngine.Debug.Log(string.Format("<color=orange>[{0}ms]  Enable Free spin Stop button </color>", sWatch.ElapsedMilliseconds));
                    ShowFreeSpinStopBtn();
                }
            }
            // Clears the elapsed time so the next measurement starts from zero.
            sWatch.Reset();
        }
        protected virtual void ShowStopBtn() {
            SM_PlayControllerManager.ShowStopButton();
        }

        protected virtual void ShowFreeSpinStopBtn() {
            SM_FreeSpinControllerManager.Instance.EnableStopSpinBtn();
        }
        public override void StartReelAnimation(Type spinType)
        {
            if (spinType == Type.FreeSpin)
            {
                // Kept so StopReelAnimation can fade this sound when the last reel stops.
                audioSourceSpinningSfx = currentSlotMachine.PlaySpinningSfxInFreeSpinMode();
            }
            else
            {
                audioSourceSpinningSfx = currentSlotMachine.PlaySpinningSfx();
            }

            if (SM_TopUIBarManager.Instance != null)
                SM_TopUIBarManager.Instance.HideAllPopUp();
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                SlotMachineEvent.DoUpdateReelStatus(true, i);
                // Animation names are 1-based: column 0 uses "reel1".
                slotReelsObject[i].GetComponent<ReelManager>().StartReelAnimation("reel" + (1 + i));
            }
        }
        protected override void StartReelWild301Animation() //insert wild spin in each of the first 5 reels
        {
            // The count of 5 is fixed, so slotReelsObject needs at least five entries.
            for (int i = 0; i < 5; i++)
            {
                slotReelsObject[i].GetComponent<ReelManager>().ShowBananaServerFreeSpinWild();
            }
        }
        protected virtual void OnThisReelStop(GameObject slotReelObject, int index)
        {
        }
        protected virtual float ReelWaitTime()
        {
            return REEL_WAIT_TIME;
        }

        protected override IEnumerator StopReelAnimation()
        {   //CR_Speed
            // Read once so every reel in this stop uses the same mode.
            var isQuickSpin = IsQuickSpin;
            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;
            // Cycles through the climax sound sequences: with 3 sequences the stages run 0, 1, 2,
            // 0.
            var reelClimaxStageIndex = 0;
            // False for reel 0; after each reel except the last, it is recomputed for the next
            // reel.
            var canDoReelClimaxEffect = false;
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                bool iftoStopSpinningSfx = false;
                // A locked reel gets no wait, no symbol count and no stop call, but it still takes
                // part in the first-reel event.
                if (slotReelsObject[i].GetComponent<ReelManager>().isReelLocked) {
                    if (i == currentSlotMachine.LastCol())
                        inSpinning = false;
                } else {
                    float waitSeconds = ReelWaitTime();
                    if (isQuickSpin)
                        waitSeconds -= DeductQuickSpinReelWaitTime();
                    // Counts come from the reel's queued results and add to the totals of earlier
                    // reels.
                    SumSymbolsInThisReel(slotReelsObject[i], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);
                    Debug.Log("<color>Climax!:</color> can DoClimax:" + canDoReelClimaxEffect + " isSlotMachine implements ICustomEffect?: " + (currentSlotMachine is ICustomEffect? "true":"false"));
                    if (currentSlotMachine is ICustomEffect && canDoReelClimaxEffect) {
                        // The climax duration extends this reel's wait before it stops.
                        waitSeconds += PlayReelClimaxEffect(reelClimaxStageIndex, i); //if there is climax effect play, stop waiting time
                        //rotate climax sfx
                        if (audioMixerManager != null)
                            reelClimaxStageIndex = (reelClimaxStageIndex + 1) % audioMixerManager.clip.reelClimaxSequences.Length;
                        else
                            reelClimaxStageIndex = (reelClimaxStageIndex + 1) % UtilityBox.Singleton<SoundBox>.Instance.reelClimaxSequences.Length;
                    }
                    yield return new WaitForSeconds(waitSeconds);
                    //stop climax sfx
                    if (!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null) {
                        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                    } else if (AudioManager.IsAvailable && canDoReelClimaxEffect) {
                        FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                    }          
                    //Stop reel spin sfx
                    if (i == currentSlotMachine.LastCol()) {    //if this reel is last reel            
                       if (!AudioManager.IsAvailable && audioSourceSpinningSfx != null) { //cross out old sfx
                            // A 2-second clip fades over 0.6 seconds; quick spin uses 0.1 seconds.
                            float fadingTime = audioSourceSpinningSfx.clip.length * REEL_WAIT_TIME;  //The length of clip is too long, so change into this number to smooth the sfx ending
                            if (isQuickSpin)
                                fadingTime = 0.1f;
                            SoundManager.CrossOut(fadingTime, audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);
                        }
                        // Passed as the isLast argument of StopReelSpinning.
                        iftoStopSpinningSfx = true;
                    }
                    StopReelSpinning(i, iftoStopSpinningSfx, true);
                    OnThisReelStop(slotReelsObject[i], i);
                }
                FireFirstReelStopEvent(i);
                if (i != currentSlotMachine.LastCol()) {
                    // Skipped after the last reel because no reel follows. The check uses totals
                    // that include reel i.
                    canDoReelClimaxEffect = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, i);
                    Debug.Log("canDoReelClimaxEffect: "+ canDoReelClimaxEffect);
                }
            }
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            // Runs once after all reels, so each custom climax started during the loop is reset
            // together.
            if (currentSlotMachine is ICustomEffect)
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
        }
        protected void FireFirstReelStopEvent(int reelIndex)
        {
            if (reelIndex == 0 && OnFirstReelStopEvent != null)
                OnFirstReelStopEvent();
        }
        protected virtual float DeductQuickSpinReelWaitTime()
        {
            return REEL_WAIT_TIME;
        }
        protected virtual void StopReelSpinning(int reelIndex, bool isLast, bool playStopReelSfx = true)
        {
            slotReelsObject[reelIndex].GetComponent<ReelManager>().StopSpinningReel(reelIndex, false, isLast, playStopReelSfx);
        }
        enum ReelClimaxType
        {
            Bonus= 0, FreeSpin, None
        }
        /// <summary>
        /// Jackpot count and reel index are ignored here but are passed on for overrides. For
        /// example, one scatter on each of reels 0 and 1 makes 2 after reel 1, so reel 2 gets the
        /// climax unless free-spin mode is being entered or lastReelClimax is set.
        /// </summary>
        protected virtual bool CanDoClimaxEffectCondition(int totalBonusIcon,int totalFreeSpinIcon,int totalJackpotIcon,int reelIndex)
        {
            if (!enterFreeSpinMode &&
                (totalBonusIcon >= 2 || totalFreeSpinIcon >= 2 )&&
                 !currentSlotMachine.customOption.lastReelClimax)
                    return true;
            return false;
        }
        /// <summary>
        /// Returns the extra seconds to wait, or 0 when the machine has no custom effect. The
        /// AudioManager path waits 80% of the value PlayClimaxSfx returns. The SoundManager path
        /// plays the clip without ducking and keeps its source for the later fade-out.
        /// </summary>
        protected virtual float PlayReelClimaxEffect(int reelClimaxStageIndex, int reelIndex)
        {
            float waitSeconds = 0;
            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).PlayCustomReelClimax(reelIndex);
                //play climax sfx
                var clip = ((ICustomEffect)currentSlotMachine).GetClimaxSoundSet(reelClimaxStageIndex);

                if (AudioManager.IsAvailable)
                    waitSeconds = FindObjectOfType<GameAudioManager>().PlayClimaxSfx(clip) * 0.8f;
                else
                {
                    audioSourceClimaxSfx = clip.PlaySfx(null, SoundDuckingSetting.DoNotDuck);
                    waitSeconds = DefineReelWaitTime(waitSeconds, clip);
                }
            }
            return waitSeconds;
        }
        /// <summary>
        /// A 2-second clip gives 2 - 0.3 = 1.7 seconds for the two listed room types and 2*0.3 -
        /// 0.3 = 0.3 seconds for the rest.
        /// </summary>
        protected virtual float DefineReelWaitTime(float waitTime, AudioClip clip){
            if (currentSlotMachine is SlotRoom204Muse || currentSlotMachine is SlotMachineEgghead) 
                return clip.length * (1) - REEL_WAIT_TIME;

            return clip.length * REEL_WAIT_TIME - REEL_WAIT_TIME;
        }
        /// <summary>
        /// Each row's queued result is compared with the symbol enum values, and the matching count
        /// is raised through its ref argument. Other symbols add nothing.
        /// </summary>
        protected virtual void SumSymbolsInThisReel(GameObject currentReelObject,ref int bonusIconCount,ref int freespinIconCount,ref int jackpotIcon)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(i))
                {
                    case (int)SO_SlotConfig.SymbolName.BONUS:
                        bonusIconCount += 1;
                        break;
                    case (int)SO_SlotConfig.SymbolName.SCATTER:
                        freespinIconCount += 1;
                        break;
                    case (int)SO_SlotConfig.SymbolName.JACKPOT:
                        jackpotIcon += 1;
                        break;
                    default:
                        break;
                }
            }
        }
    }

}
