/*
 * Configures game P039 for the shared slot machine core: the scene objects it needs, ten line-bet
 * steps from 20 to 20000, a single pay line with factor 20, and the jackpot name looked up from
 * the server game id.
 */
using ValbeTia.Utils;
using UnityEngine;
using static ValbeTia.SlotMachine.OneSGameServer;
namespace ValbeTia.SlotMachine
{
    public class SlotMachineP039 : SlotMachineCore
    {
		

        protected override string[] GetSlotMachineRequiredObjects() {
            return new string[] {
                "SettingContentV2",
                "JackpotManagerV4",
                "TopJackpotManagerV3",
                "TopBarV4",
                "TransparentMaskV2"
            };
        }

        public override int[] LineBetValues()
        {
            return new int[] { 20, 40, 100, 200, 400, 1000, 2000, 4000, 10000, 20000 };
        }

        public override int TotalLines()
        {
            return 1;
        }

        public override int FactorValue()
        {
            return 20;
        }

        public override int[][] LineDefinition()
        {
            // One line across five reels, each entry 1; it has to agree with TotalLines, which
            // returns 1.
            return new int[][]
            {
                    new int[] {1,1,1,1,1},
            };
        }

        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(OneSGameServer.GameServer.P039);
        }
    }
}
