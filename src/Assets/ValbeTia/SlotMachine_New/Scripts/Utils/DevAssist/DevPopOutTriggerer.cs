/*
 * Shows one pop-out with fixed sample data, so its presentation can be checked without the
 * surrounding game flow. The pop-out assigned in the Inspector is set up with null arguments on
 * Awake. Trigger then activates its object and passes the sample values for the selected
 * popOutType to the matching PreActiveSetup overload before calling Active.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using static ValbeTia.SlotMachine.UnityUI.CrucialEventConditionChecker;

namespace ValbeTia.SlotMachine.UnityUI.Utils.DevAssist
{
    public class DevPopOutTriggerer : MonoBehaviour
    {
        /// <summary>
        /// Selects which switch case Trigger runs.
        /// </summary>
        public enum PopOutAction
        {
            BigWin,
            MegaWin,
            FreeSpinStarter,
            FreeSpinFinal,
            JackpotGame_Mini,
            JackpotGame_Minor,
            JackpotGame_Major,
            JackpotGame_Grand
        }

        [SerializeField]
        private PopOutBase itemReference;

        [SerializeField]
        private PopOutAction popOutType;

        void Awake()
        {
            // Setup runs once here with null arguments, before any Trigger call, so Trigger needs
            // no further preparation.
            itemReference.Setup(null, null,null);
        }

        public void Trigger()
        {
            // Activated before the switch so the pop-out's object is active when PreActiveSetup
            // and Active run.
            itemReference.gameObject.SetActive(true);
            switch (popOutType)
            {
                case PopOutAction.MegaWin:
                    itemReference.PreActiveSetup(30f, (long) 1234567);
                    itemReference.Active();
                    break;
                case PopOutAction.FreeSpinStarter:
                    // Builds a standalone SlotDataController with a no-op condition callback,
                    // applies free-spin data of 50 total with 1 executed, and then hands the
                    // controller itself to the pop-out.
                    SlotDataController starterData = new SlotDataController();
                    starterData.Setup(false, (ConditionChecker p1, float p2) => { }, this);
                    SlotDataController.FreeSpinData freeSpinData = new SlotDataController.FreeSpinData();
                    freeSpinData.freeSpinTotalCount = 50;
                    freeSpinData.freeSpinExecutedCount = 1;
                    starterData.ApplyFreeSpinData(freeSpinData, this);

                    itemReference.PreActiveSetup(starterData);
                    itemReference.Active();
                    break;
                case PopOutAction.FreeSpinFinal:
                    itemReference.PreActiveSetup(8003081032);
                    itemReference.Active();
                    break;
                // The jackpot cases differ only in type: 3 for Mini, 2 for Minor, 1 for Major and
                // 0 for Grand, each with the same sample amount.
                case PopOutAction.JackpotGame_Mini:
                    SlotDataController.JackpotData miniData = new SlotDataController.JackpotData();
                    miniData.amount = 123456789;
                    miniData.type = 3;
                    itemReference.PreActiveSetup(miniData);
                    itemReference.Active();
                    break;
                case PopOutAction.JackpotGame_Minor:
                    SlotDataController.JackpotData minorData = new SlotDataController.JackpotData();
                    minorData.amount = 123456789;
                    minorData.type = 2;
                    itemReference.PreActiveSetup(minorData);
                    itemReference.Active();
                    break;
                case PopOutAction.JackpotGame_Major:
                    SlotDataController.JackpotData majorData = new SlotDataController.JackpotData();
                    majorData.amount = 123456789;
                    majorData.type = 1;
                    itemReference.PreActiveSetup(majorData);
                    itemReference.Active();
                    break;
                case PopOutAction.JackpotGame_Grand:
                    SlotDataController.JackpotData grandData = new SlotDataController.JackpotData();
                    grandData.amount = 123456789;
                    grandData.type = 0;
                    itemReference.PreActiveSetup(grandData);
                    itemReference.Active();
                    break;
            }
        }
    }
}
