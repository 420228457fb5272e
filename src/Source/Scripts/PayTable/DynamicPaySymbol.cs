/*
 * Renders one pay-table symbol as two EasyFont text meshes: the match counts, and the payout for
 * each multiplier, one value per line. Awake finds the SlotMachineCore and SpinManager, uses the
 * line count as the divisor, and draws with a bet of 100 until a manager calls Calculate with the
 * real total bet. The reset event is bound to DeactiveWinIndicator only while the symbol is
 * enabled. Derived symbols override Calculate and PopulateCount.
 */
using System.Text;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine.PayTable
{
    public class DynamicPaySymbol : MonoBehaviour
    {
        [SerializeField]
        public int[] count = { 5, 4, 3 };
        public EasyFontTextMesh txtCount;

        [SerializeField]
        public EasyFontTextMesh txtMultiplier;
        public int[] multiplier;
        public bool isWay = true;

        private SlotMachineCore currentSlotMachine;

        protected SpinManager spinManager;
        protected int factorValue;

		private void OnEnable()
		{
            SlotMachineEvent.OnResetPayTableIndicatorHandler += DeactiveWinIndicator;
		}

		private void OnDisable()
		{
            SlotMachineEvent.OnResetPayTableIndicatorHandler -= DeactiveWinIndicator;
		}

		public void Awake()
        {
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            spinManager = FindObjectOfType<SpinManager>();
            factorValue = currentSlotMachine.TotalLines();
            PopulateCount();
            // 100 is a placeholder bet that is used until a manager supplies the real total bet.
            Calculate(100);
        }

        public virtual void PopulateCount()
        {
            var _s = new StringBuilder();
            for (int i = 0; i < count.Length; i++)
            {
                _s.Append(count[i]);
                if (i < multiplier.Length - 1)
                {
                    _s.Append("\n");
                }
            }
            txtCount.Text = _s.ToString();
        }

        public virtual void Calculate(double totalBet)
        {
            var _s = new StringBuilder();
            if (isWay)
            {
                // Way symbols always divide by 100, which replaces the line count taken in Awake.
                factorValue = 100;
            }
            for (int i = 0; i < multiplier.Length; i++)
            {
                double total = totalBet / factorValue * multiplier[i];
                _s.Append(total.ToString("###,###,##0"));
                if (i < multiplier.Length - 1)
                {
                    _s.Append("\n");
                }
            }
            txtMultiplier.Text = _s.ToString();
        }

        public virtual void EnableWinIndicator(int i, bool enable = true)
        {
        }

        public virtual void DeactiveWinIndicator()
        {

        }
	}
}
