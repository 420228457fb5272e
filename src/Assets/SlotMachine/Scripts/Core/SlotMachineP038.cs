/*
 * Configures the P038 machine through SlotMachineCore overrides: the scene objects it needs, the
 * per-line bets offered, 40 fixed paylines over five columns, and the jackpot name taken from
 * GameServerExtension.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP038 : SlotMachineCore
    {
        /// <summary>
        /// Names of the shared scene objects this machine requires.
        /// </summary>
        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new[]
            {
                "SettingContentV2",
                "JackpotManagerV5",
                "TopJackpotManagerV3",
                "TopBarV4",
                "TransparentMaskV2"
            };
        }

        /// <summary>
        /// Per-line bet choices in ascending order, from 1 to 2500.
        /// </summary>
        public override int[] LineBetValues()
        {
            return new[] {1, 2, 5, 10, 25, 50, 100, 250, 500, 1000, 2500};
        }

        /// <summary>
        /// Matches the number of arrays in LineDefinition, which lists 40.
        /// </summary>
        public override int TotalLines()
        {
            return 40;
        }

        /// <summary>
        /// Each line gives one row index per column, left to right, using rows 0 to 3. For example,
        /// {0, 1, 2, 1, 0} steps from row 0 to row 2 at the middle column and back. Array order is
        /// line order, so index 0 is the straight line on row 0.
        /// </summary>
        public override int[][] LineDefinition()
        {
            int[][] payLines;
            payLines = new[]
            {
	            new[]{0, 0, 0, 0, 0},
                new[]{1, 1, 1, 1, 1},
                new[]{2, 2, 2, 2, 2}, 
                new[]{3, 3, 3, 3, 3},
                new[]{0, 1, 1, 1, 0},
                new[]{3, 2, 2, 2, 3},
                new[]{0, 1, 2, 1, 0},
                new[]{3, 2, 1, 2, 3},
                new[]{1, 0, 0, 0, 1},
                new[]{2, 3, 3, 3, 2},
                new[]{2, 1, 1, 1, 2},
                new[]{1, 2, 2, 2, 1},
                new[]{2, 1, 0, 1, 2},
                new[]{1, 2, 3, 2, 1},
                new[]{0, 1, 0, 1, 0},
                new[]{3, 2, 3, 2, 3},
                new[]{1, 0, 1, 0, 1},
                new[]{2, 3, 2, 3, 2},
                new[]{1, 2, 1, 2, 1},
                new[]{2, 1, 2, 1, 2},
                new[]{0, 0, 0, 0, 1},
                new[]{3, 3, 3, 3, 2},
                new[]{2, 3, 3, 3, 3},
                new[]{1, 0, 0, 0, 0},
                new[]{0, 0, 0, 1, 0},
                new[]{3, 3, 3, 2, 3},
                new[]{0, 0, 1, 0, 0},
                new[]{3, 3, 2, 3, 3},
                new[]{0, 0, 1, 0, 1},
                new[]{3, 3, 2, 3, 2},
                new[]{1, 1, 0, 0, 0},
                new[]{2, 2, 3, 3, 3},
                new[]{3, 3, 3, 2, 2},
                new[]{0, 0, 0, 1, 1},
                new[]{1, 1, 1, 0, 0},
                new[]{2, 2, 2, 3, 3},
                new[]{0, 0, 0, 1, 2},
                new[]{3, 3, 3, 2, 1},
                new[]{1, 1, 2, 3, 3},
                new[]{2, 2, 1, 0, 0},
            };
            return payLines;
        }

        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(OneSGameServer.GameServer.P038);
        }
    }
}
