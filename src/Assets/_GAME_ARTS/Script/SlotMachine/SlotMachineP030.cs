/*
 * Gives the shared core the numbers of the Room2900 machine: the V2-V4 objects it needs, 9 lines
 * over the core's grid, the line bets and its jackpot name.
 */
namespace ValbeTia.SlotMachine
{
    /// <summary>The machine of Room2900: 3 rows of 5 reels, 9 lines; the room tells its own features.</summary>
    public class SlotMachineP030 : SlotMachineCore
    {
        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] { "SettingContentV2", "JackpotManagerV4", "TopJackpotManagerV3", "TopBarV4" };
        }

        public override int[] LineBetValues()
        {
            // When personalizeBetLimit is valid, its line bets replace this default list of 13
            // values.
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
            return GameServerExtension.JackpotName(OneSGameServer.GameServer.P030);
        }
    }
}
