/*
 * Holds one row of an account statement, with date, bet, win and win/lose amounts kept as text
 * plus a game count. An optional CamsData set of numeric figures and an isCamsData flag are set by
 * callers.
 */
using UnityEngine;
using ValbeTia.ConstantValue;

namespace ValbeTia.Lobby.Model
{
    public class StatementData
    {
        public bool isCamsData { get; set; }
        private string date;
        private string betsAmount;
        private string winsAmount;
        private int totalGames;
        private string winLose;
        public CamsData camsData;

        /// <summary>
        /// Starts with empty strings and zero games so no text property reads as null.
        /// </summary>
        public StatementData() : this("", "", "", 0, "")
        {

        }

        public StatementData(string date, string betsAmount, string winsAmount, int totalGames, string winLose)
        {
            this.date = date;
            this.betsAmount = betsAmount;
            this.winsAmount = winsAmount;
            this.totalGames = totalGames;
            this.winLose = winLose;
        }

        // Getter & Setter
        public string Date
        {
            get { return date; }
            set { date = value; }
        }

        public string BetsAmount
        {
            get { return betsAmount; }
            set { betsAmount = value; }
        }

        public string WinsAmount
        {
            get { return winsAmount; }
            set { winsAmount = value; }
        }

        public int TotalGames
        {
            get { return totalGames; }
            set { totalGames = value; }
        }

        public string WinLose
        {
            get { return winLose; }
            set { winLose = value; }
        }

        /// <summary>
        /// Because this is a struct, copying camsData into a local gives a separate copy, and
        /// changes to that local do not reach the statement. Write to statement.camsData directly
        /// or assign the changed copy back.
        /// </summary>
        public struct CamsData
        {
            public double balance;
            public double commission;
            public double deposit;
            public double winlose;
            public double withdrawal;
            public double turnover;
            public double validturnover;
            public double settlement;
        }
    }
}
