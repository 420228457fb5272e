/*
 * Configures machine P032 for SlotMachineCore: the names of the shared objects it requires, ten
 * ascending line bet steps from 100 to 100000, a single pay line reading row 0 on each of five
 * reels, and the jackpot name taken from the game server's P032 entry.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP032 : SlotMachineCore
    {   
        #region Inherit Member
        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[]{
                "SettingContentV2", 
                "JackpotManagerV4", 
                "TopJackpotManagerV3", 
                "TopBarV4",
                "TransparentMaskV2",
            }
            ;
        }

        public override int[] LineBetValues()
        {
            return new int[] { 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000, 100000 };
        }

        public override int[][] LineDefinition()
        {
            int[][] lineDef = new int[][]{
                new int[]{0, 0, 0, 0, 0},
            };
            return lineDef;
        }

        public override string JackpotName()
        {
            return OneSGameServer.GameServer.P032.JackpotName();
        }
        #endregion
    }
}
