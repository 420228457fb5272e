/*
 * Pay table entry variant with its own count-to-indicator mapping for four indicators. It also
 * writes the payout column as formatted amounts scaled from the total bet.
 */
using System.Text;
using UnityEngine;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room5400DynamicPaySymbol : DynamicPaySymbolV2
    {
        public override void EnableWinIndicator(int i, bool enable = true)
        {
            int index = 0;
            switch (winIndicator.Length)
            {
                case 1:
                    index = 0;
                    break;
                case 2:
                    index = i - 4;
                    break;
                case 3:
                    index = i - 3;
                    break;
                // Unlike the parent class, four indicators use i - 3 here, so counts 3 to 6 reach
                // indexes 0 to 3.
                case 4:
                    index = i - 3;
                    break;
                case 5:
                    index = i - 1;
                    break;
                default:
                    Debug.LogWarning("Please Check Paytable Win Indicator is not blank!  ");
                    index = 0;
                    break;
            }
            if (winIndicator[index] != null)
            {
                winIndicator[index].SetActive(enable);
            }
        }

        public override void Calculate(double totalBet)
        {
            var _s = new StringBuilder();
            // Way-based entries always divide by 100, replacing whatever factorValue held before.
            if (isWay)
            {
                factorValue = 100;
            }
            for (int i = 0; i < multiplier.Length; i++)
            {
                double total = 0;
                // The first row multiplies the whole bet. Later rows divide the bet by factorValue
                // first: a bet of 5000 with factor 100 and multiplier 20 gives 1000.
                if (i == 0)
                {
                    total = totalBet * multiplier[0];
                }
                else
                {
                    total = totalBet / factorValue * multiplier[i];
                }
                // The format rounds to a whole number with group separators, so 1000 shows as
                // 1,000. Rows are joined by newlines, with none after the last.
                _s.Append(total.ToString("###,###,##0"));
                if (i < multiplier.Length - 1)
                {
                    _s.Append("\n");
                }
            }
            txtMultiplier.Text = _s.ToString();
        }
    }
}
