/*
 * Holds three fixed tables of win lines and hands a machine a fresh copy of as many lines as it
 * asks for, fitted to its reel count. Lines picks the five-line table for three reels or fewer,
 * the 50-line four-row table for four rows or more, and the 25-line three-row table otherwise.
 * Each line lists one row per reel.
 */
namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The win lines the machines share: each line gives the row of its symbol on every reel (0 is the top row).
    /// A machine takes the first lines it pays on, for its rows and reels.
    /// </summary>
    public static class SlotLineDefinitions
    {
        /// <summary>
        /// These are five lines for three reels: the middle, top and bottom rows and the two
        /// diagonals.
        /// </summary>
        private static readonly int[][] threeReels = new int[][]
        {
            new int[] {1, 1, 1}, new int[] {0, 0, 0}, new int[] {2, 2, 2}, new int[] {0, 1, 2}, new int[] {2, 1, 0}
        };

        /// <summary>
        /// These are 25 lines for five reels of three rows, using rows 0 to 2.
        /// </summary>
        private static readonly int[][] threeRows = new int[][]
        {
            new int[] {1, 1, 1, 1, 1}, new int[] {0, 0, 0, 0, 0}, new int[] {2, 2, 2, 2, 2},
            new int[] {0, 1, 2, 1, 0}, new int[] {2, 1, 0, 1, 2}, new int[] {0, 0, 1, 0, 0},
            new int[] {2, 2, 1, 2, 2}, new int[] {1, 2, 2, 2, 1}, new int[] {1, 0, 0, 0, 1},
            new int[] {1, 0, 1, 0, 1}, new int[] {1, 2, 1, 2, 1}, new int[] {0, 1, 0, 1, 0},
            new int[] {2, 1, 2, 1, 2}, new int[] {1, 1, 0, 1, 1}, new int[] {1, 1, 2, 1, 1},
            new int[] {0, 1, 1, 1, 0}, new int[] {2, 1, 1, 1, 2}, new int[] {0, 2, 0, 2, 0},
            new int[] {2, 0, 2, 0, 2}, new int[] {0, 2, 2, 2, 0}, new int[] {2, 0, 0, 0, 2},
            new int[] {0, 0, 2, 0, 0}, new int[] {2, 2, 0, 2, 2}, new int[] {1, 0, 2, 0, 1},
            new int[] {1, 2, 0, 2, 1}
        };

        /// <summary>
        /// These are 50 lines for five reels of four rows, using rows 0 to 3.
        /// </summary>
        private static readonly int[][] fourRows = new int[][]
        {
            new int[] {1, 1, 1, 1, 1}, new int[] {2, 2, 2, 2, 2}, new int[] {0, 0, 0, 0, 0}, new int[] {3, 3, 3, 3, 3},
            new int[] {1, 2, 3, 2, 1}, new int[] {2, 1, 0, 1, 2}, new int[] {0, 0, 1, 2, 3}, new int[] {3, 3, 2, 1, 0},
            new int[] {1, 0, 0, 0, 1}, new int[] {2, 3, 3, 3, 2}, new int[] {0, 1, 2, 3, 3}, new int[] {3, 2, 1, 0, 0},
            new int[] {1, 0, 1, 2, 1}, new int[] {2, 3, 2, 1, 2}, new int[] {0, 1, 0, 1, 0}, new int[] {3, 2, 3, 2, 3},
            new int[] {1, 2, 1, 0, 1}, new int[] {2, 1, 2, 3, 2}, new int[] {0, 1, 1, 1, 0}, new int[] {3, 2, 2, 2, 3},
            new int[] {1, 1, 2, 3, 3}, new int[] {2, 2, 1, 0, 0}, new int[] {1, 1, 0, 1, 1}, new int[] {2, 2, 3, 2, 2},
            new int[] {1, 2, 2, 2, 3}, new int[] {2, 1, 1, 1, 0}, new int[] {0, 0, 1, 0, 0}, new int[] {3, 3, 2, 3, 3},
            new int[] {0, 1, 2, 2, 3}, new int[] {3, 2, 1, 1, 0}, new int[] {0, 0, 0, 1, 2}, new int[] {3, 3, 3, 2, 1},
            new int[] {1, 0, 0, 1, 2}, new int[] {2, 3, 3, 2, 1}, new int[] {0, 1, 1, 2, 3}, new int[] {3, 2, 2, 1, 0},
            new int[] {1, 0, 1, 2, 3}, new int[] {2, 3, 2, 1, 0}, new int[] {0, 1, 2, 3, 2}, new int[] {3, 2, 1, 0, 1},
            new int[] {1, 1, 2, 1, 1}, new int[] {2, 2, 1, 2, 2}, new int[] {1, 2, 2, 2, 1}, new int[] {2, 1, 1, 1, 2},
            new int[] {0, 1, 1, 1, 1}, new int[] {3, 2, 2, 2, 2}, new int[] {1, 0, 0, 0, 0}, new int[] {2, 3, 3, 3, 3},
            new int[] {0, 1, 0, 0, 0}, new int[] {3, 2, 3, 3, 3}
        };

        /// <summary>The first <paramref name="count"/> lines for a machine of that many rows and reels.</summary>
        public static int[][] Lines(int rows, int cols, int count)
        {
            // Reels are checked before rows, so a machine of three reels gets the five-line table
            // even with four rows. With 3 rows and 5 reels the table is threeRows; with 4 rows and
            // 5 reels it is fourRows.
            int[][] table = cols <= 3 ? threeReels : rows >= 4 ? fourRows : threeRows;
            // Asking for more lines than the table holds gives the whole table: asking fourRows
            // for 60 lines gives 50.
            int total = System.Math.Min(count, table.Length);
            int[][] lines = new int[total][];
            for (int i = 0; i < total; i++)
            {
                // Each line is a new array, so a caller can change its lines without touching the
                // shared tables.
                lines[i] = new int[cols];
                // Reels past the table's width repeat the line's last row, and table entries past
                // the reel count are dropped. With 6 reels, {0,1,2,1,0} becomes {0,1,2,1,0,0};
                // with 4 reels, it becomes {0,1,2,1}.
                for (int col = 0; col < cols; col++)
                    lines[i][col] = table[i][System.Math.Min(col, table[i].Length - 1)];
            }
            return lines;
        }
    }
}
