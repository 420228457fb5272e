using UnityEngine;
using ValbeTia.SlotMachine.Component;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The machine of Room6000: 3 rows of 5 reels; nothing shows its own line count, so it pays the 9 lines of its
    /// sibling machine P060 (Room5900). The room's spin manager hides and shows its toast.
    /// </summary>
    public class SlotMachineP061 : ReelClimaxSlotMachine
    {
        [SerializeField]
        private SlotGameToast toast;

        public GameObject ToastMessageObject()
        {
            return toast.gameObject;
        }

        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] { "SettingContentV2", "JackpotManagerV5", "TopJackpotManagerV3", "TopBarV4", "TransparentMaskV2" };
        }

        public override int[] LineBetValues()
        {
            if (personalizeBetLimit.IsValid())
                return personalizeBetLimit.lineBets;
            return new int[] { 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000 };
        }

        public override int TotalLines()
        {
            return 9;
        }

        public override int[][] LineDefinition()
        {
            return SlotLineDefinitions.Lines(Rows(), Cols(), TotalLines());
        }

        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(OneSGameServer.GameServer.P061);
        }
    }
}
