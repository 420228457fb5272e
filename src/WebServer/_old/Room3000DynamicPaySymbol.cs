/*
 * Shows which matched-symbol count a pay-table entry won with by turning on one of its
 * winIndicator objects, all of which start hidden.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room3000DynamicPaySymbol : DynamicPaySymbol
    {
        [Header("SymbolIndicator")]
        public GameObject[] winIndicator;

        // Use this for initialization
        void Start()
        {
            DeactiveWinIndicator();
        }

        public override void EnableWinIndicator(int i, bool enable = true)
        {
            int index = 0;
            // The offset depends on how many indicators exist, so that the last one stands for a
            // count of 5. With 3 indicators, i - 3 sends counts 3, 4 and 5 to slots 0, 1 and 2. A
            // single indicator serves every count, and lengths above 5 log a warning and use slot
            // 0.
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
                case 4:
                    index = i - 2;
                    break;
                case 5:
                    index = i - 1;
                    break;
                default:
                    Debug.LogWarning("Please Check Paytable Win Indicator is not blank!  ");
                    index = 0;
                    break;

            }

            winIndicator[index].SetActive(enable);
        }

        public override void DeactiveWinIndicator()
        {
            // Skips the loop when the array was never assigned.
            if(winIndicator != null)
            {
                for (int i = 0; i < winIndicator.Length; i++)
                {
                    winIndicator[i].SetActive(false);
                }
            }
            
        }
    }
}
