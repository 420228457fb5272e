/*
 * Sets up one slot machine variant for the shared core. It declares the scene objects it needs,
 * its ten allowed line bets, five fixed paylines over three reels, its jackpot name and its line
 * count.
 */
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP029 : SlotMachineCore
    {
        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[]
            {
                "SettingContentV2",
                "TopBarV4",
            };
        }

        public override int[] LineBetValues()
        {
            return new int[] {20, 40, 100, 200, 400, 1000, 2000, 4000, 10000, 20000};
        }

        public override int[][] LineDefinition()
        {
            // Each pattern holds one row index from 0 to 2 for each of the three reels, in reel
            // order.
            int[][] lineDefinitions = new int[][]
            {
                new int[] {1, 1, 1}, //Pattern 1 (Line 1)
                new int[] {0, 0, 0}, //Pattern 2 (Line 2)
                new int[] {2, 2, 2}, //Pattern 3 (Line 3)
                new int[] {0, 1, 2}, // V (Line 4)
                new int[] {2, 1, 0}, // Λ   (Line 5)
            };
            return lineDefinitions;
        }

        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(OneSGameServer.GameServer.P026);
        }

        public override int TotalLines()
        {
            // Kept equal to the number of patterns in LineDefinition.
            return 5;
        }
    }
}
