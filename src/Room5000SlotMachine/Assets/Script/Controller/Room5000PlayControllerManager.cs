/*
 * Sets how long this room's win count-up lasts. In free mode, initial-free mode, with pending free
 * spins or with auto spin available, it is 2 seconds. Otherwise, wins above 0 up to 1000 also take
 * 2 seconds, and larger wins step up to 4, 7, 10 and 15 seconds. A win of 0 or below matches no
 * band and gets 15 seconds.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;


namespace ValbeTia.SlotMachine.Controller {
    public class Room5000PlayControllerManager : PlayControllerManagerV5 {
        public override float CoinLoopTime(){
            if (spinManager.currentMode == SlotMachineCore.GameMode.FREE || spinManager.currentMode == SlotMachineCore.GameMode.INIT_FREE || spinManager.slotdata.freeSpinTotalCount > 0 || spinManager.IsAutoSpinAvailable()) {
                return 2.0f;
            } else {
                // For example, a win of 60000 falls in the sixth band and takes 10 seconds, while
                // 200000 falls through to 15.
                if (spinManager.slotdata.totalWin > 0 && spinManager.slotdata.totalWin <= 100) {
                    return 2f;
                } else if (spinManager.slotdata.totalWin > 100 && spinManager.slotdata.totalWin <= 500) {
                    return 2f;
                } else if (spinManager.slotdata.totalWin > 500 && spinManager.slotdata.totalWin <= 1000) {
                    return 2f;
                } else if (spinManager.slotdata.totalWin > 1000 && spinManager.slotdata.totalWin <= 5000) {
                    return 4f;
                } else if (spinManager.slotdata.totalWin > 5000 && spinManager.slotdata.totalWin <= 50000) {
                    return 7f;
                } else if (spinManager.slotdata.totalWin > 50000 && spinManager.slotdata.totalWin <= 100000) {
                    return 10f;
                } else {
                    return 15f;
                }
            }
        }
    }


}
