namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The root of Room3500 (Mulan), machine P036. Nothing shows its rows or line count: it has the framework's
    /// 3 rows of 5 reels and the 25 lines of the shared table. Its spin manager cancels the coin music through it.
    /// </summary>
    public class SlotRoom3500Mulan : ReelClimaxSlotMachine
    {
        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] { "SettingContentV2", "JackpotManagerV4", "TopJackpotManagerV3", "TopBarV4", "TransparentMaskV2" };
        }

        public override int[] LineBetValues()
        {
            if (personalizeBetLimit.IsValid())
                return personalizeBetLimit.lineBets;
            return new int[] { 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000 };
        }

        public override int TotalLines()
        {
            return 25;
        }

        public override int[][] LineDefinition()
        {
            return SlotLineDefinitions.Lines(Rows(), Cols(), TotalLines());
        }

        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(OneSGameServer.GameServer.P036);
        }
    }
}
