using UnityEngine;
using ValbeTia.SlotMachine.Component;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The root of Room4700 (Lake of Mystery Pearl), machine P048: 3 rows of 5 reels. Nothing shows its line count:
    /// it pays the 9 lines of its sibling machine P046 (Room4500). Its spin manager hides and shows its toast.
    /// </summary>
    public class SlotRoom4700LakeOfMysteryPearl : ReelClimaxSlotMachine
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
            return GameServerExtension.JackpotName(OneSGameServer.GameServer.P048);
        }
    }
}
