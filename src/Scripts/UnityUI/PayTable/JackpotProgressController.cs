/*
 * Labels evenly spaced jackpot progress marks up to the line count times the last pay amount, and
 * shows marks above 1000 in thousands.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PayTable 
{
	public class JackpotProgressController : MonoBehaviour 
	{
        #region "Serialized fields"

        [SerializeField]
        private Text[] progressTexts;

        #endregion

        public void SetProgressText(long[] amounts, int totalLines) 
		{
			long max = totalLines * amounts[amounts.Length - 1];

            for (int i = 0; i < progressTexts.Length; i++)
			{
				// Example: last amount 500, 20 lines and 4 texts give max 10000 and marks 2500,
				// 5000, 7500 and 10000, shown as "2k", "5k", "7k" and "10k"; exactly 1000 stays
				// "1000".
				var spliter = max / progressTexts.Length * (i + 1);

				if (spliter > 1000L)
				{
					progressTexts[i].text = (spliter / 1000L).ToString() + "k";
				}
				else
				{
					progressTexts[i].text = spliter.ToString();
				}
            }
        }
    }
}
