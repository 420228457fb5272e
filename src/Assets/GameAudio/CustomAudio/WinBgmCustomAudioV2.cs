/*
 * Ducks the background music around slot wins. Each win call runs
 * WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true) at once, starts a coroutine on the
 * slot machine that calls it with false after the coin-loop time, and returns that time to the
 * caller. The coin-loop time comes from the control panel, free-spin controller or play controller
 * found in the scene, and StopSfx cancels the pending false call.
 */
using System.Collections;
using UnityEngine;

namespace ValbeTia.SlotMachine.Sound
{
    public class WinBgmCustomAudioV2 : ICustomAudioV2
    {
        GameAudioManager audioManager;
        SlotMachineCore currentSlotMachine;

        /// <summary>
        /// Handle of the latest StopWinBgm coroutine; it runs on currentSlotMachine, so StopSfx
        /// stops it there. Each win call replaces it.
        /// </summary>
        Coroutine coinLoopBgm;

        private SM_FreeSpinControllerManagerV3 freeController;
        private Controller.PlayControllerManagerV4 playController;
        private DrataVik.Slot.SlotGameControlPanel controlPanel;

        public WinBgmCustomAudioV2 (GameAudioManager audioManager, SlotMachineCore currentSlotMachine)
        {
            this.audioManager = audioManager;
            this.currentSlotMachine = currentSlotMachine;

            // The scene lookups run only here, so objects created later are not seen.
            // FindObjectOfType gives null when none exists, which GeneralWinSfx checks for
            // controlPanel.
            playController = GameObject.FindObjectOfType<Controller.PlayControllerManagerV4>();
            freeController = GameObject.FindObjectOfType<SM_FreeSpinControllerManagerV3>();
            controlPanel = GameObject.FindObjectOfType<DrataVik.Slot.SlotGameControlPanel>();
        }

        public float AllWinSfx()
        {
            float time = 0;
            // Free spins, a positive auto-spin count and a count of -1 all take this branch.
            // During a big win this branch does nothing and returns 0.
            if (currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.FREE || currentSlotMachine.spinManager.AutoSpinCount > 0 || currentSlotMachine.spinManager.AutoSpinCount == -1)
            {
                if (!currentSlotMachine.spinManager.inBigWin)
                {
                    this.coinLoopBgm = currentSlotMachine.StartCoroutine(StopWinBgm(freeController.CoinLoopTime()));
                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);

                    time = freeController.CoinLoopTime(); 
                }
            }
            else
            {
                // Manual wins delay the false call 0.6 s past the returned time: with
                // CoinLoopTime() of 2, the caller gets 2 and the music reverts at 2.6 s.
                this.coinLoopBgm = currentSlotMachine.StartCoroutine(StopWinBgm(playController.CoinLoopTime() + 0.6f));
                WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);

                time = playController.CoinLoopTime();
            }

            return time;
        }
        public float FiveOfAKindSfx()
        {
            // Plays only when the of-a-kind count equals the column count, such as 5 on a 5-column
            // machine. Otherwise it returns 0.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == currentSlotMachine.Cols()){
                audioManager.PlaySfx(audioManager.clip.fiveOfAKind, audioManager.asFiveOfAKind, false);

                return audioManager.clip.fiveOfAKind.length;
            }

            return 0;
        }

        public float GeneralWinSfx()
        {
            float time = 0;
            // Branches the same way as AllWinSfx, but takes the control panel's coin-loop time
            // whenever one was found.
            if (currentSlotMachine.spinManager.currentMode == SlotMachineCore.GameMode.FREE || currentSlotMachine.spinManager.AutoSpinCount > 0 || currentSlotMachine.spinManager.AutoSpinCount == -1)
            {
                if (!currentSlotMachine.spinManager.inBigWin)
                {

                    if (controlPanel != null)
                    {
                        this.coinLoopBgm = currentSlotMachine.StartCoroutine(StopWinBgm(controlPanel.CoinLoopTime()));
                        time = controlPanel.CoinLoopTime();
                    }
                    else
                    {
                        this.coinLoopBgm = currentSlotMachine.StartCoroutine(StopWinBgm(freeController.CoinLoopTime()));
                        time = freeController.CoinLoopTime();
                    }
                    

                    WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
                }
            }
            else
            {
                if(controlPanel != null)
                {
                    this.coinLoopBgm = currentSlotMachine.StartCoroutine(StopWinBgm(controlPanel.CoinLoopTime() + 0.6f));
                    time = controlPanel.CoinLoopTime();
                }
                else
                {
                    this.coinLoopBgm = currentSlotMachine.StartCoroutine(StopWinBgm(playController.CoinLoopTime() + 0.6f));
                    time = playController.CoinLoopTime();
                }
                

                WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, true);
            }

            return time;
        }

        public void StopSfx()
        {
            // Stopping the coroutine skips its BgmFadeInOutWith(false) call; the earlier true call
            // stays in effect.
            if(this.coinLoopBgm != null)
                currentSlotMachine.StopCoroutine(this.coinLoopBgm);
        }

        IEnumerator StopWinBgm(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
        }
    }
}
