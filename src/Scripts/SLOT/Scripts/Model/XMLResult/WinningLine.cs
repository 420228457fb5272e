/*
 * Holds one winning payline: line number, matched symbol count, payout, direction and, depending
 * on the constructor, a symbol id or metadata plus a multiplier. Constructors set the fields once
 * and getters read them. Symbol can also be set later, and BuildCoordinatesWith replaces
 * Coordinates with values computed from a reel grid. Coordinates is a comma-joined string with one
 * row index per reel, where -1 means the reel holds none of the target symbols.
 */
using SimpleJSON;
using UnityEngine;
using ValbeTia.SlotMachine.Utils;

namespace ValbeTia.SlotMachine.Model {
    public class WinningLine
    {
        private int direction;
        private double coinWon;
        private int line;
        private int numberOfSymbol;
        private int multiplier;
        private string metadata;
        private int symbol;
        /// <summary>
        /// This default is returned by Coordinates until BuildCoordinatesWith overwrites it.
        /// </summary>
        private string coordinates =  "0,-1,0,-1,0";
        
        /// <summary>
        /// Direction codes are 0 for any side, 1 for left and -1 for right; every constructor
        /// defaults to left.
        /// </summary>
        public const int LINE_FROM_ANY = 0;
        public const int LINE_FROM_LEFT = 1;
        public const int LINE_FROM_RIGHT = -1;

        public WinningLine(int line, int numberOfSymbol, double coinWon, int direction = LINE_FROM_LEFT)
        {
            this.line = line;
            this.numberOfSymbol = numberOfSymbol;
            this.coinWon = coinWon;
            this.direction = direction;
        }
        
        /// <summary>
        /// Only this constructor sets symbol. The others leave it 0 unless the Symbol setter is
        /// used, and only the third sets metadata and multiplier.
        /// </summary>
        public WinningLine(int line, int numberOfSymbol, double coinWon, int symbol, int direction = LINE_FROM_LEFT)
        {
            this.line = line;
            this.symbol = symbol;
            this.numberOfSymbol = numberOfSymbol;
            this.coinWon = coinWon;
            this.direction = direction;
        }
        
        public WinningLine(int line, int numberOfSymbol, double coinWon, string metadata, int multiplier, int direction = LINE_FROM_LEFT)
        {
            this.direction = direction;
            this.coinWon = coinWon;
            this.line = line;
            this.numberOfSymbol = numberOfSymbol;
            this.metadata = metadata;
            this.multiplier = multiplier;
        }

        public string Coordinates => coordinates;
        
        /// <summary>
        /// Each outer entry is one reel and each inner entry is one row. For example, reels
        /// {{3,7,3},{5,5,5}} with symbol 3 give "2,-1".
        /// </summary>
        public void BuildCoordinatesWith(int[][] masterSymbolsList, params int[] symbol)
        {
            string[] coordinatesTemp = new string[masterSymbolsList.Length];
            for (int i = 0; i < masterSymbolsList.Length; i++)
            {
                int coordinates = -1;
                for (int y = 0; y < masterSymbolsList[i].Length; y++)
                {
                    int symbolTemp = masterSymbolsList[i][y];
                    if (CheckArrayContain(symbol, symbolTemp))
                    {
                        // A later match overwrites an earlier one, so the highest matching row
                        // index is kept.
                        coordinates = y;
                    }
                    // This is written on every row, so the value left after the last row is the
                    // one kept. A reel with no rows leaves a null entry, which string.Join turns
                    // into an empty field, not -1.
                    coordinatesTemp[i] = coordinates.ToString();
                }
            }
            this.coordinates = string.Join(",", coordinatesTemp);
            Debug.Log("build coordinates: " + this.coordinates);
        }

        /// <summary>
        /// This is a linear membership test. An empty symbol set never matches, so every reel comes
        /// out as -1.
        /// </summary>
        private bool CheckArrayContain(int[] symbols, int targetSymbol)
        {
            foreach (var symbol in symbols)
            {
                if (symbol == targetSymbol)
                {
                    return true;
                }
            }

            return false;
        }

        public string Metadata
        {
            get
            {
                return this.metadata;
            }
        }

        public int Multiplier
        {
            get
            {
                return this.multiplier;
            }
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

        public int Symbol
        {
            get => symbol;
            set => symbol = value;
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
