/*
 * Customises reel stopping for one slot room. Each reel's stop sound is picked from static
 * counters of reels showing symbol 5 or 3. Rows are filled from the result queue with a rule for
 * symbol 61 that consults the Room2900StickySymbol found in Start, and that sticky symbol is told
 * about every row when a reel finishes. The counters are shared by every reel manager until
 * ResetStats clears them.
 */
using System;
using System.Timers;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using Random = UnityEngine.Random;

namespace ValbeTia.SlotMachine
{
public class Room2900ReelManager : ReelManagerV3
{
    /// <summary>
    /// Static, so counts add up across all reels; ResetStats zeroes all four.
    /// </summary>
    public static int scatterCounter = 0;
    public static int jackpotCounter = 0;
    public static int bonusCounter = 0;
    public static int wildCounter = 0;

    private Room2900StickySymbol stickySymbol;

	protected override void Start()
	{
        base.Start();

        stickySymbol = FindObjectOfType<Room2900StickySymbol>();
	}

    /// <summary>
    /// An immediate stop silences the default sound on every reel except the Jackpot reel. The
    /// Bonus and Jackpot reel numbers are swapped before the index goes to CheckCanPlaySoundScheme.
    /// </summary>
    public override void PlayReelStopSoundScheme(int reelNumber) {
        AudioClip stopSfx = audioManager.clip.reelStopSfx[0];

        if (stopReelParams.isImmediately && reelNumber != (int) Room2900Reel.Jackpot)
        {
            stopSfx = null;
        }

        int indexToPass;

        switch (reelNumber)
        {
            case (int) Room2900Reel.Bonus:
                indexToPass = (int) Room2900Reel.Jackpot;
                break;

            case (int) Room2900Reel.Jackpot:
                indexToPass = (int) Room2900Reel.Bonus;
                break;

            default:
                indexToPass = reelNumber;
                break;
        }

        // Symbol 5 is checked before 3, so a reel holding both counts only toward jackpotCounter.
        // The incremented counter minus one picks the clip, so the second such reel uses clip 1.
        if (IsReelContains(5))
        {
            jackpotCounter++;
            if (CommonFunction.CheckCanPlaySoundScheme(
                indexToPass, jackpotCounter, 
                toPlay: 3, pattern: ReelPattern.R5_135))
            {
                stopSfx = audioManager.clip.reelJackpotSFX[jackpotCounter - 1];
            }
        }
        else if (IsReelContains(3))
        {
            bonusCounter++;

            if (CommonFunction.CheckCanPlaySoundScheme(
                indexToPass, bonusCounter, 
                toPlay: 3, pattern: ReelPattern.R5_135))
            {
                stopSfx = audioManager.clip.reelBonusSFX[bonusCounter - 1];
            }
        }

        // disable pitch to prevent abnormal pitch change
        audioManager.PlaySfx(stopSfx, audioManager.asReels[reelNumber], false);
    }

    protected override void ReelCompleteSpinning() {
        base.ReelCompleteSpinning();

        // Calls ShowSymbol with false for every row of this reel once it stops.
        for(int i =0; i<currentSlotMachine.Rows();++i){
            stickySymbol.ShowSymbol(reelNumber, i, false);
        }
    }

    protected override void SetAllIconsFromTheQueue(int reelStartingIndex) {
        for(int i =0; i<currentSlotMachine.Rows();++i){
            // The queue is read bottom-up, so with 3 rows, row 0 takes entry 2. Symbol 61 on any
            // reel but 2 becomes symbol 1 unless the sticky symbol reports it shown at that reel
            // and row.
            int getSymbol = queueIconResult[currentSlotMachine.Rows() - 1 - i];
            if(reelNumber != 2 && getSymbol == 61){
                if(stickySymbol.isShow(reelNumber, i) == false)
                    SetIconOnRow(reelStartingIndex+i, 1);
                else
                    SetIconOnRow(reelStartingIndex+i, getSymbol);
            }else{
                SetIconOnRow(reelStartingIndex+i, getSymbol);
            }
        }
    }

	public override void ResetStats()
	{
		scatterCounter = 0;
	    bonusCounter = 0;
		jackpotCounter = 0;
	    wildCounter = 0;
	}
}
}
