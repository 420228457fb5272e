/*
 * Picks the sound a reel makes when it stops and runs a group animation on that reel. Jackpot
 * (icon 5) and scatter (icon 2) landings are counted in static counters that every reel of this
 * class shares. When the shared sound-scheme check passes for that count, the matching clip plays
 * and those symbols get their WinFrame shown. ResetStats zeroes the counters. While isClimax is
 * set, each reel stop first runs SpartaAnimation; ResetSpartaAnimation clears the flag and moves
 * the icons to another animation state.
 */
using UnityEngine;
using ValbeTia.Utils;
using static ValbeTia.SlotMachine.SpinManager;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room3700ReelManager : ReelManagerV3
    {
     
        /// <summary>
        /// Static, so every reel of this class adds to the same count until ResetStats clears it.
        /// </summary>
        public static int scatterCounter=0;
        public static int jackpotCounter=0;
        public static int bonusCounter=0;
        public static int wildCounter=0;
        public bool isClimax = false;
        public override void PlayReelStopSoundScheme(int reelNumber)
        {

            // The plain stop clip is the default. A non-empty wild list replaces it, and a jackpot
            // or scatter clip can override both.
            AudioClip clip = audioManager.clip.reelStopSfx[0];
            if (IsReelContains(1) && audioManager.clip.reelWildSFX.Length != 0)
            {
                clip = audioManager.clip.reelWildSFX[0];
            }
            // Jackpot is tested first, so a reel holding both icons 5 and 2 counts only toward
            // jackpotCounter.
            if (IsReelContains(5))
            {
                jackpotCounter++;
                if (ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, jackpotCounter, 2, ReelPattern.R5_35, false))
                {
                    // The counter minus one picks the clip, so the second jackpot reel plays
                    // reelJackpotSFX[1].
                    clip = audioManager.clip.reelJackpotSFX[jackpotCounter-1];
                    for (int i = 0; i < currentSlotMachine.Rows(); i++)
                    {
                        if (symbolArray[i].Icon == 5)
                        {
                            symbolArray[i].transform.Find("WinFrame").gameObject.SetActive(true);
                        }
                    }
                }
            
            }
            else if (IsReelContains(2))
            {
                scatterCounter++;
                if (ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(reelNumber, scatterCounter, 2, ReelPattern.R5_35, false))
                {
                    // Same indexing as the jackpot branch: the third scatter reel would play
                    // reelScatterSFX[2].
                    clip = audioManager.clip.reelScatterSFX[scatterCounter - 1];
                    for (int i = 0; i < currentSlotMachine.Rows(); i++)
                    {
                        if (symbolArray[i].Icon == 2)
                        {
                            symbolArray[i].transform.Find("WinFrame").gameObject.SetActive(true);
                        }
                    }
                }
       
            }

            // A null clip plays nothing.
            if (clip != null)
            {
                audioManager.PlaySfx(clip, audioManager.asReels[reelNumber], false);
            }
        }
        public override void ResetStats()
        {
            scatterCounter = 0;
            bonusCounter = 0;
            jackpotCounter = 0;
            wildCounter = 0;
        }
        protected override void RandomizeNonVisibleIcons()
        {
            // Free-spin modes draw from their own pool. Slots from Rows() to the end of
            // symbolArray are the hidden ones.
            int[] poolArray = spinManager.currentMode == SlotType.NORMAL ? randomSlotIconPool : randomFSIconPool;

         //    For each symbol non visible, randomize  
        for (int i = currentSlotMachine.Rows(); i < symbolArray.Length; i++)
                symbolArray[i].RandomizeIcon(poolArray);  
        }
        protected override void DelegateThisReelStop()
        {
            // Runs before the base stop handling.
            if(isClimax)
                SpartaAnimation();
            base.DelegateThisReelStop();
        }
        public void SpartaAnimation()
        {
            int nHighPay = 0;
            for(int i=0;i<currentSlotMachine.Rows();i++)
            {
                // These result values count as high-pay icons.
                if(queueIconResult[i] == 1 || queueIconResult[i] == 61
                    || queueIconResult[i] == 201 || queueIconResult[i] == 6201
                    || queueIconResult[i] == 8211)
                {
                    nHighPay++;
                }
            }
            // Needs exactly four, so three high-pay rows trigger neither sound nor animation.
            if(nHighPay==4)
            {
                if (GameAudioManager.GetInstance<Room3700AudioManager>().groupSpartaDefendSfx != null)
                {
                    GameAudioManager.GetInstance<Room3700AudioManager>().PlaySfx(GameAudioManager.GetInstance<Room3700AudioManager>().groupSpartaDefendSfx, null, false);
                }

                for (int i=0;i<currentSlotMachine.Rows();i++)
                {
                    ((Slot3700SymbolManager)GetSymbol(i)).AnimateHighPayIcon(3);
                   
                }
            }

        }
        public void ResetSpartaAnimation()
        {
            // Does nothing unless isClimax is set, so repeated calls are harmless.
            if(isClimax)
            {
                isClimax = false;
                for (int i = 0; i < currentSlotMachine.Rows(); i++)
                {
                    ((Slot3700SymbolManager)GetSymbol(i)).AnimateHighPayIcon(5);

                }
            }

        }
    }
}
