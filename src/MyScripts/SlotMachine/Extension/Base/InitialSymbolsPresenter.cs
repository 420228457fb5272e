using System;
using System.Text;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The symbols a room shows on its reels before its first spin, when the login brings no last spin result:
    /// handed to the spin manager in the server's LastSpinResult form.
    /// </summary>
    public class InitialSymbolsPresenter : MonoBehaviour
    {
        [Serializable]
        public class ReelSymbols
        {
            public int[] symbols = new int[0];
        }

        public ReelSymbols[] reels = new ReelSymbols[0];

        /// <summary>{"LastSpinResult":[{"Reel":0,"Symbols":[...]},...]}, or an empty string when no symbols are set.</summary>
        public string GetLastSpinResultJson()
        {
            if (reels == null || reels.Length == 0)
                return string.Empty;
            StringBuilder json = new StringBuilder("{\"LastSpinResult\":[");
            for (int reel = 0; reel < reels.Length; reel++)
            {
                if (reel > 0)
                    json.Append(',');
                json.Append("{\"Reel\":").Append(reel).Append(",\"Symbols\":[");
                json.Append(string.Join(",", reels[reel].symbols));
                json.Append("]}");
            }
            return json.Append("]}").ToString();
        }
    }
}
