/*
 * Configures a SlotMachineCore variant with its required scene objects, bet steps, a single
 * payline and its jackpot name.
 */
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using UnityEngine;
using static ValbeTia.SlotMachine.OneSGameServer;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP026 : SlotMachineCore
    {
        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] { "SettingContentV2", "TopBarV4" };
        }

        public override int[] LineBetValues()
        {
            // Eleven ascending bet steps, from 100 up to 30000.
            return new int[] { 100, 200, 300, 500, 1000, 2000, 3000, 5000, 10000, 20000, 30000 };
        }

        public override int[][] LineDefinition()
        {
            // Holds exactly one line of five entries, which agrees with TotalLines returning 1.
            return new int[][]
    {
        new int[]{1,1,1,1,1},
    };
        }

        public override string JackpotName()
        {
            // Takes the jackpot name from the P026 server entry.
            return GameServerExtension.JackpotName(GameServer.P026);
        }

        public override int TotalLines()
        {
            return 1;
        }
    }
}
