/*
 * SlotMachineP031 sets up SlotMachineCore for a grid of 4 rows and 6 columns with 50 paylines. It
 * also supplies the required scene objects, the selectable line bets and the jackpot name. Each
 * override builds a new array or value on every call. Rows, Cols, TotalLines and LineDefinition
 * must agree, because each payline gives one row index per column.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP031 : SlotMachineCore
    {
        /// <summary>
        /// These names list the objects the core requires for this machine.
        /// </summary>
        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] {
                    "SettingContentV2",
                    "JackpotManagerV4",
                    "TopJackpotManagerV3",
                    "TopBarV4",
                    "TransparentMaskV2"
            };
        }

        /// <summary>
        /// There are eleven line bet values in ascending order, from 1 to 2000.
        /// </summary>
        public override int[] LineBetValues()
        {
            return new int[]
            {
                    1,2,4,
                    10,20,40,100,200,
                    400,1000,
                    2000
            };
        }

        /// <summary>
        /// There are 50 paths, matching TotalLines. Each path has 6 entries, one per column as in
        /// Cols, and each entry is a row index from 0 to 3, since Rows returns 4. For example, {
        /// 0,1,2,2,1,0 } starts in row 0 at column 0, reaches row 2 in columns 2 and 3, and returns
        /// to row 0 at column 5.
        /// </summary>
        public override int[][] LineDefinition()
        {
            return new int[][]
         {
                new int[] { 1,1,1,1,1,1 },
                new int[] { 2,2,2,2,2,2 },
                new int[] { 0,0,0,0,0,0 },
                new int[] { 3,3,3,3,3,3 },
                new int[] { 0,1,2,2,1,0 },
                new int[] { 3,2,1,1,2,3 },
                new int[] { 1,2,3,3,2,1 },
                new int[] { 2,1,0,0,1,2 },
                new int[] { 0,1,0,0,1,0 },
                new int[] { 3,2,3,3,2,3 },
                new int[] { 1,0,1,1,0,1 },
                new int[] { 2,3,2,2,3,2 },
                new int[] { 1,2,1,1,2,1 },
                new int[] { 2,1,2,2,1,2 },
                new int[] { 0,0,1,1,0,0 },
                new int[] { 3,3,2,2,3,3 },
                new int[] { 1,1,2,2,1,1 },
                new int[] { 2,2,1,1,2,2 },
                new int[] { 2,2,3,3,2,2 },
                new int[] { 1,1,0,0,1,1 },
                new int[] { 1,2,2,2,2,1 },
                new int[] { 2,1,1,1,1,2 },
                new int[] { 1,0,0,0,0,1 },
                new int[] { 2,3,3,3,3,2 },
                new int[] { 3,2,2,2,2,3 },
                new int[] { 0,1,1,1,1,0 },
                new int[] { 2,0,0,0,0,2 },
                new int[] { 1,3,3,3,3,1 },
                new int[] { 3,1,1,1,1,3 },
                new int[] { 0,2,2,2,2,0 },
                new int[] { 2,2,0,0,2,2 },
                new int[] { 1,1,3,3,1,1 },
                new int[] { 0,0,2,2,0,0 },
                new int[] { 3,3,1,1,3,3 },
                new int[] { 3,3,0,0,3,3 },
                new int[] { 0,0,3,3,0,0 },
                new int[] { 3,2,1,0,0,0 },
                new int[] { 0,1,2,3,3,3 },
                new int[] { 0,0,0,1,2,3 },
                new int[] { 3,3,3,2,1,0 },
                new int[] { 2,1,0,0,0,0 },
                new int[] { 1,2,3,3,3,3 },
                new int[] { 0,0,0,0,1,2 },
                new int[] { 3,3,3,3,2,1 },
                new int[] { 3,2,1,1,1,1 },
                new int[] { 0,1,2,2,2,2 },
                new int[] { 1,1,1,1,2,3 },
                new int[] { 2,2,2,2,1,0 },
                new int[] { 1,3,0,0,3,1 },
                new int[] { 2,0,3,3,0,2 }
         };
        }

        /// <summary>
        /// The jackpot name comes from GameServerExtension for the P027 server entry.
        /// </summary>
        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(OneSGameServer.GameServer.P027);
        }

        /// <summary>
        /// This value bounds every row index used in LineDefinition to the range 0–3.
        /// </summary>
        public override int Rows()
        {
            return 4;
        }

        /// <summary>
        /// This value must equal the length of every inner LineDefinition array.
        /// </summary>
        public override int Cols()
        {
            return 6;
        }

        /// <summary>
        /// This value must equal the number of paths that LineDefinition returns.
        /// </summary>
        public override int TotalLines()
        {
            return 50;
        }

    }
}
