/*
 * Serializable jackpot record holding four tier amounts (grand, major, minor and mini), with
 * read-only properties over public fields so that both Unity serialization and code can read them.
 */
using UnityEngine;

namespace ValbeTia.Lobby.Model
{
    [System.Serializable]
    public class JackpotData
    {
        public string id;
        public string name;
        [SerializeField]
        private double totalJackpot;

        public string Id
        {
            get { return id; }
        }
        public string Name
        {
            get { return name; }
        }
        public long grand;
        public long Grand
        {
            get { return grand; }
        }

        public long major;
        public long Major
        {
            get { return major; }
        }
        public long minor;
        public long Minor
        {
            get { return minor; }
        }
        public long mini;
        public long Mini
        {
            get { return mini; }
        }

        /// <summary>
        /// Each read recomputes the sum and writes it into the serialized field, e.g. 1000 + 500 +
        /// 100 + 10 gives 1610; the stored value is only as fresh as the last read.
        /// </summary>
        public double TotalJackpot
        {
            get {
                totalJackpot = grand + major + minor + mini;
                return this.totalJackpot; }
        }

        public JackpotData()
        {
        }
        public JackpotData(long grand, long major, long minor, long mini)
        {
            this.grand = grand;
            this.major = major;
            this.minor = minor;
            this.mini = mini;
        }
    }
}
