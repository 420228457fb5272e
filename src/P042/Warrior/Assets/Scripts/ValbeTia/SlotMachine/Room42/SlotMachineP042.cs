/*
 * Configures game P042: the required scene objects, 13 line bets from 1 to 10000, nine pay lines
 * over five reels, and the jackpot name taken from the P042 server entry.
 */
using UnityEngine;
using static ValbeTia.SlotMachine.OneSGameServer;
using ValbeTia.SlotMachine;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP042 : SlotMachineCore
    {
        protected override string[] GetSlotMachineRequiredObjects()
        {
            string[] neededObjects = { "SettingContentV2", "JackpotManagerV4", "TopJackpotManagerV3", "TopBarV4", "TransparentMaskV2" };
            return neededObjects;
        }

        public override int[] LineBetValues()
        {
            return new int[] { 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000 };
        }

        public override int TotalLines() { return 9; }

        public override int[][] LineDefinition()
        {
            int[][] lineRef = new int[][] {
              new int[] {1,1,1,1,1},  //Line 1
              new int[] {0,0,0,0,0},  //Line 2
              new int[] {2,2,2,2,2},  //Line 3
              new int[] {0,1,2,1,0},  //Line 4
              new int[] {2,1,0,1,2},  //Line 5
              new int[] {1,0,0,0,1},  //Line 6
              new int[] {1,2,2,2,1},  //Line 7
              new int[] {0,0,1,2,2},  //Line 8
              new int[] {2,2,1,0,0}   //Line 9
            };
            return lineRef;
        }

        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(GameServer.P042);
        }
    }
}
