using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// Deals the board of a jackpot game: the picks come out so that the server's jackpot type
    /// (0 grand, 1 major, 2 minor, 3 mini) is the one that reaches the clicks needed, on the last click.
    /// The rest of the board (picks after the game) holds the other types.
    /// </summary>
    public class JackpotHandler
    {
        public const int TYPE_COUNT = 4;

        //progress shown by the games, counted by them as each medal is shown
        public int grand, major, minor, mini;

        //clicks the player makes before the jackpot is won
        public int totalClickNeeded;

        private readonly List<int> picks = new List<int>();
        private readonly int[] picked = new int[TYPE_COUNT];
        private int pickIndex;
        private int winType = -1;
        private int clickNeeded;

        public void Reset()
        {
            grand = major = minor = mini = 0;
            totalClickNeeded = 0;
            picks.Clear();
            for (int i = 0; i < picked.Length; i++)
                picked[i] = 0;
            pickIndex = 0;
            winType = -1;
            clickNeeded = 0;
        }

        public void GenerateGame(int jackpotType, int size, int clickNeeded = 3)
        {
            Reset();
            winType = jackpotType;
            this.clickNeeded = Mathf.Max(1, clickNeeded);

            //the other types, each short of the clicks needed, as many as the board holds
            List<int> game = new List<int>();
            for (int type = 0; type < TYPE_COUNT; type++)
            {
                if (type == jackpotType)
                    continue;
                for (int n = Random.Range(0, this.clickNeeded); n > 0 && game.Count + this.clickNeeded < size; n--)
                    game.Add(type);
            }

            for (int n = 1; n < this.clickNeeded; n++)
                game.Add(jackpotType);

            Shuffle(game);
            game.Add(jackpotType);
            totalClickNeeded = game.Count;
            picks.AddRange(game);

            //what the unpicked places show when the game is over
            while (picks.Count < size)
                picks.Add(OtherType());
        }

        public int PickOneFromTheGame()
        {
            int type = pickIndex < picks.Count ? picks[pickIndex] : OtherType();
            pickIndex++;
            if (pickIndex <= totalClickNeeded && type >= 0 && type < TYPE_COUNT)
                picked[type]++;
            return type;
        }

        public bool isWin()
        {
            return winType >= 0 && winType < TYPE_COUNT && picked[winType] >= clickNeeded;
        }

        private int OtherType()
        {
            int type = Random.Range(0, TYPE_COUNT - 1);
            return type >= winType && winType >= 0 ? type + 1 : type;
        }

        private static void Shuffle(List<int> list)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                int t = list[i];
                list[i] = list[j];
                list[j] = t;
            }
        }
    }
}
