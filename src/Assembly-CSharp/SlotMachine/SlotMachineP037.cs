/*
 * Configures one slot machine variant on top of SlotMachineCore by returning its fixed setup data:
 * the scene objects it requires, the allowed line bets, a 40-line payline table and a jackpot
 * name. Each override returns a new array on every call, so callers can change the result without
 * affecting later calls.
 */
using UnityEngine;
using static ValbeTia.SlotMachine.OneSGameServer;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP037 : SlotMachineCore
    {
        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] { "SettingContentV2", "JackpotManagerV4", "TopJackpotManagerV3", "TopBarV4", "TransparentMaskV2" };
        }
        public override int[] LineBetValues()
        {
            // Eleven allowed per-line bets in ascending order, from 1 up to 2500.
            return new int[] { 1, 2, 5, 10, 25, 50, 100, 250, 500, 1000, 2500 };
        }
        public override int TotalLines()
        {
            return 40;
        }
        public override int[][] LineDefinition()
        {
            // Holds 40 rows, which matches TotalLines. Each row has five values, one per column,
            // and every value lies between 0 and 3.
            return new int[][] {
                                new int[]{1,1,1,1,1},new int[]{2,2,2,2,2},new int[]{0,0,0,0,0},new int[]{3,3,3,3,3},
                                new int[]{1,2,3,2,1},new int[]{2,1,0,1,2},new int[]{0,0,1,2,3},new int[]{3,3,2,1,0},
                                new int[]{1,0,0,0,1},new int[]{2,3,3,3,2},new int[]{0,1,2,3,3},new int[]{3,2,1,0,0},
                                new int[]{1,0,1,2,1},new int[]{2,3,2,1,2},new int[]{0,1,0,1,0},new int[]{3,2,3,2,3},
                                new int[]{1,2,1,0,1},new int[]{2,1,2,3,2},new int[]{0,1,1,1,0},new int[]{3,2,2,2,3},
                                new int[]{1,1,2,3,3},new int[]{2,2,1,0,0},new int[]{1,1,0,1,1},new int[]{2,2,3,2,2},
                                new int[]{1,2,2,2,3},new int[]{2,1,1,1,0},new int[]{0,0,1,0,0},new int[]{3,3,2,3,3},
                                new int[]{0,1,2,2,3},new int[]{3,2,1,1,0},new int[]{0,0,0,1,2},new int[]{3,3,3,2,1},
                                new int[]{1,0,0,1,2},new int[]{2,3,3,2,1},new int[]{0,1,1,2,3},new int[]{3,2,2,1,0},
                                new int[]{1,0,1,2,3},new int[]{2,3,2,1,0},new int[]{0,1,2,3,2},new int[]{3,2,1,0,1}
                    };

        }
        public override string JackpotName()
        {
            // Delegates to the P037 entry of the statically imported GameServer, so the name comes
            // from that object rather than from this class.
            return GameServer.P037.JackpotName();
        }
    }
}
