/*
 * Holds one symbol's win parsed from JSON: the symbol id, the payout and a jagged array of
 * positions. Both constructors copy the positions into int[][] and keep the length of the longest
 * inner array as TotalWinOfAKind. The second constructor also keeps the largest multiplier value.
 * Occurence counts the inner arrays.
 */
using SimpleJSON;
using UnityEngine;
using ValbeTia.SlotMachine.Utils;

namespace ValbeTia.SlotMachine.Model
{
    public class WinningSymbol
    {
        private int _symbol;
        private int[][] _position;
        private double _coinWon;
        private int _highestWinningKind;
        private int _highestMultiplier;
        
        public WinningSymbol(int symbol, JSONArray position, double coinWon)
        {
            this._symbol = symbol;
            this._coinWon = coinWon;

            for (int i=0; i<position.Count; i++)
            {
                // The longest inner array wins: positions [[0,1,2],[0,1]] give 3. An empty
                // position array leaves 0.
                if (position[i].AsArray.Count > this._highestWinningKind)
                    this._highestWinningKind = position[i].AsArray.Count;
            }

            this._position = new int[position.Count][];
            for (int i = 0; i < position.Count; i++)
            {
                // The inner array is sized from the same node the j loop counts, so the two
                // lengths match.
                this._position[i] = new int[position[i].AsArray.Count];
                for (int j=0; j < position[i].Count; j++)
                    this._position[i][j] = position[i][j].AsInt;
            }
        }        
        
        public WinningSymbol(int symbol, JSONArray position, double coinWon,JSONArray multiplier)
        {
            this._symbol = symbol;
            this._coinWon = coinWon;

            for (int i=0; i<position.Count; i++)
            {
                if (position[i].AsArray.Count > this._highestWinningKind)
                    this._highestWinningKind = position[i].AsArray.Count;
            }

            this._position = new int[position.Count][];
            for (int i = 0; i < position.Count; i++)
            {
                this._position[i] = new int[position[i].AsArray.Count];
                for (int j=0; j < position[i].Count; j++)
                    this._position[i][j] = position[i][j].AsInt;
            }
            
            // The maximum starts at 0, so an empty list or all values at or below 0 leave
            // HighestMultiplier at 0; [2,5,3] gives 5. The first constructor always leaves it at
            // 0.
            for (int i=0; i<multiplier.Count; i++)
            {
                if (multiplier[i].AsInt > this._highestMultiplier)
                    this._highestMultiplier = multiplier[i].AsInt;
            }
        }

        public int Symbol
        {
            get
            {
                return this._symbol;
            }
        }

        public int[][] Position
        {
            get
            {
                // This returns the internal array itself, so changes made by the caller alter this
                // object's positions.
                return this._position;
            }
        }

        public double CoinWon
        {
            get
            {
                return this._coinWon;
            }
        }

        public int Occurence
        {
            get
            {
                return this._position.Length;
            }
        }

        public int TotalWinOfAKind
        {
            get { return _highestWinningKind; }
        }

        public int HighestMultiplier
        {
            get { return _highestMultiplier; }
        }
    }
}
