/*
 * Swaps the active reel objects and the reel controllers driven by ReelFlowHandler when the slot
 * machine's main layout changes between normal and free-spin play. OnLayoutSwitched receives the
 * new layout and ignores its very first call. It then either installs the single normal-mode
 * controller, or refreshes the lock-reel setup and hands off to ReplaceFreeSpinReelControllers.
 * That method picks one of three free-spin controller sets from the wild stage read out of the
 * game data's custom data. The executeLayoutSwitch flag is set only while OnLayoutSwitched runs,
 * and it decides whether every controller is rebuilt or a single index is passed for a stage
 * change during play.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Room7600
{
    public class Room7600LayoutSwitcher : MonoBehaviour
    {
        [SerializeField]
        private ReelFlowHandler reelflowHandler;
        [SerializeField]
        private Room7600LockReelController lockController;
        [SerializeField]
        private SlotMachineController smc;

        [Header("Normal Mode")]
        [SerializeField]
        private NormalSpinMode normalSpinMode;

        [Header("Free Mode")]
        [SerializeField]
        private FreeSpinMode freeSpinMode;

        /// <summary>
        /// Count of controllers installed by the last replacement, reported by
        /// GetNumberOfInvolvedReelControllers; a wild stage outside 0 to 4 leaves it unchanged.
        /// </summary>
        private int involvedReelControllers;
        private bool executeLayoutSwitch;
        /// <summary>
        /// The first layout notification is dropped without touching reels or counts.
        /// </summary>
        private bool skipFirst = true;

        public void OnLayoutSwitched(object[] parameters)
        {
            if(skipFirst)
            {
                skipFirst = false;
                return;
            }

            // Marks the free-spin replacement below as part of a full layout switch so it passes
            // null instead of an index array; the flag is cleared again before returning.
            executeLayoutSwitch = true;
            // parameters[0] must hold a Layout value; any layout other than Normal or FreeSpin
            // falls through the switch with no change.
            var layout = (SlotMachineController.MainLayoutHandler.Layout)parameters[0];
            switch (layout)
            {
                case SlotMachineController.MainLayoutHandler.Layout.Normal:
                    involvedReelControllers = 1;
                    freeSpinMode.reelObject.SetActive(false);
                    normalSpinMode.reelObject.SetActive(true);

                    reelflowHandler.ReplaceReelControllers(
                        new ReelController[] { normalSpinMode.reelController }, null);
                    reelflowHandler.RefreshSetupForegroundSymbols(true, null);
                    break;
                case SlotMachineController.MainLayoutHandler.Layout.FreeSpin:
                    // The lock-reel setup is refreshed before the reel objects swap and the
                    // controllers are replaced.
                    lockController.RefreshLLockReelSetup();
                    normalSpinMode.reelObject.SetActive(false);
                    freeSpinMode.reelObject.SetActive(true);
                    ReplaceFreeSpinReelControllers();
                    break;
            }
            executeLayoutSwitch = false;
        }

        /// <summary>
        /// Called from OnLayoutSwitched and also directly; stages 0 and 1 use set 0 with 2
        /// controllers, stage 2 uses set 1 with 3, and stages 3 and 4 use set 2 with 4, so
        /// reelControllerProperties needs at least three entries.
        /// </summary>
        public void ReplaceFreeSpinReelControllers()
        {
            switch (GetWildStage())
            {
                case 0:
                case 1:
                    involvedReelControllers = 2;
                    reelflowHandler.ReplaceReelControllers(freeSpinMode.reelControllerProperties[0].reelControllers, null);
                    reelflowHandler.RefreshSetupForegroundSymbols(true, null);
                    break;
                case 2:
                    involvedReelControllers = 3;
                    if (executeLayoutSwitch)
                    {
                        reelflowHandler.ReplaceReelControllers(freeSpinMode.reelControllerProperties[1].reelControllers, null);
                        reelflowHandler.RefreshSetupForegroundSymbols(true, null);
                    }
                    else
                    {
                        // Outside a layout switch only index 2 is passed, one less than the three
                        // involved controllers; stages 3 and 4 below likewise pass 3 against four
                        // controllers.
                        reelflowHandler.ReplaceReelControllers(freeSpinMode.reelControllerProperties[1].reelControllers, new int[] { 2 });
                        reelflowHandler.RefreshSetupForegroundSymbols(true, new int[] { 2 });
                    }
                    break;
                case 3:
                case 4:
                    involvedReelControllers = 4;
                    if (executeLayoutSwitch)
                    {
                        reelflowHandler.ReplaceReelControllers(freeSpinMode.reelControllerProperties[2].reelControllers, null);
                        reelflowHandler.RefreshSetupForegroundSymbols(true, null);
                    }
                    else
                    {
                        reelflowHandler.ReplaceReelControllers(freeSpinMode.reelControllerProperties[2].reelControllers, new int[] { 3 });
                        reelflowHandler.RefreshSetupForegroundSymbols(true, new int[] { 3 });
                    }
                    break;
            }
        }

        public int GetNumberOfInvolvedReelControllers()
        {
            return involvedReelControllers;
        }

        public int GetWildStage()
        {
            // Without custom data the stage counts as 0, which selects the first free-spin
            // controller set.
            if (smc.SlotDataHandler.GetGameData.customData == null)
                return 0;

            // The "WildState" entry is parsed as an integer, and int.Parse throws if the text is
            // not a number.
            return int.Parse(smc.SlotDataHandler.GetGameData.customData["WildState"]);
        }
    }

    [System.Serializable]
    public class NormalSpinMode
    {
         public GameObject reelObject;
         public ReelController reelController;

         public NormalSpinMode(GameObject _reelObject, ReelController _reelController)
         {
             this.reelObject = _reelObject;
             this.reelController = _reelController;
         }
    }

    [System.Serializable]
    public class FreeSpinMode
    {
        public GameObject reelObject;
        public ReelControllerProperty[] reelControllerProperties;

        public FreeSpinMode(GameObject go, ReelControllerProperty[] _reelControllerProperties)
        {
            this.reelObject = go;
            this.reelControllerProperties = _reelControllerProperties;
        }
    }

    [System.Serializable]
    public class ReelControllerProperty
    {
        public ReelController[] reelControllers;

        public ReelControllerProperty(ReelController[] _reelController)
        {
            this.reelControllers = _reelController;
        }
    }
}
