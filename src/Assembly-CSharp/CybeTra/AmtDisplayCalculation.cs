/*
 * Formats a numeric amount for display: from 1,000 up it is scaled to thousands, millions or
 * billions, cut (not rounded) to two decimals and given a K, M or B suffix; below that it is
 * floored to a whole number with group separators.
 */
namespace CybeTra
{
    public static class AmtDisplayCalculation
    {
        public static string CheckAmount(double amount)
        {
            if (amount >= 1000000000)
            {
                // E.g. 1,234,567,890 scales to 123.456789, floors to 123 and prints "1.23B"; the
                // optional # digits drop trailing zeros, so 2,500,000,000 prints "2.5B".
                return (System.Math.Floor((amount / 1000000000) * 100) / 100).ToString("###,###.##") + "B";
            }
            else if (amount >= 1000000)
            {
                return (System.Math.Floor((amount / 1000000) * 100) / 100).ToString("###,###.##") + "M";
            }
            else if (amount >= 10000)
            {
                return (System.Math.Floor((amount / 1000) * 100) / 100).ToString("###,###.##") + "K";
            }
            else if (amount >= 1000)
            {
                return (System.Math.Floor((amount / 1000) * 100) / 100).ToString("###,###.##") + "K";
            }
            else
            {
                amount = System.Math.Floor(amount);
                return amount.ToString("###,##0");
            }
        }

        /// <summary>
        /// Floors and groups without abbreviating, e.g. 1234567.9 gives "1,234,567".
        /// </summary>
        public static string SplitAmount(double amount)
        {
            amount = System.Math.Floor(amount);
            return amount.ToString("###,###,###,##0");
        }
    }
}
