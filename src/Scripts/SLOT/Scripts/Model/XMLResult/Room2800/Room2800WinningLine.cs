/*
 * Holds one winning line's result: the line number, symbol count, coins won and the side it is
 * counted from. The constructor sets all of these, and they are exposed read-only.
 */
using SimpleJSON;
using ValbeTia.SlotMachine.Utils;

namespace ValbeTia.SlotMachine.Model {
    public class Room2800WinningLine 
    {
        private int direction;
        private double coinWon;
        private int line;
        private int numberOfSymbol;

        /// <summary>
        /// Direction values. The constructor defaults to LINE_FROM_LEFT when no direction is given,
        /// and any other int passed in is stored as is.
        /// </summary>
        public const int LINE_FROM_LEFT = 1;
        public const int LINE_FROM_RIGHT = -1;
        
        public Room2800WinningLine(int line, int numberOfSymbol, double coinWon, int direction = LINE_FROM_LEFT)
        {
            this.line = line;
            this.numberOfSymbol = numberOfSymbol;
            this.coinWon = coinWon;
            this.direction = direction;
        }

        public int Direction
        {
            get
            {
                return this.direction;
            }
        }
        
        public double CoinWon
        {
            get
            {
                return this.coinWon;
            }
        }

        public int Line
        {
            get
            {
                return this.line;
            }
        }

        public int NumberOfSymbol
        {
            get
            {
                return this.numberOfSymbol;
            }
        }
    }
}
