/*
 * Represents one pay table symbol row, holding ids and a pay info set from the inspector, plus pay
 * objects whose texts show appear counts and win amounts. DynamicPayController calls Setup with a
 * divisor and pay infos, and ContainsId to match symbols. It calls Recalculate when the bet
 * changes, and the indicator methods to highlight the row for an appear count.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace ValbeTia.SlotMachine.UnityUI.PayTable
{
	public class DynamicPaySymbol : MonoBehaviour
	{
		#region "Subclasses"
		
		[Serializable]
		public class PayObject
		{
			[HideInInspector]
			public PayInfo payInfo;
			public ComponentReference payObjectProperties;

			[Serializable]
			public class ComponentReference
			{
				public GameObject indicatorObject;
				public Text symbolCountText;
				public Text winAmountText;
			}
		}

		[Serializable]
		public class PayInfo
		{
			public int payInfoSet;
			public int symbolAppearCount;
			public long payAmount;

			public PayInfo(int payInfoSet, int symbolAppearCount, long payAmount)
			{
				this.payInfoSet = payInfoSet;
				this.symbolAppearCount = symbolAppearCount;
				this.payAmount = payAmount;
			}
		}

		#endregion

		[SerializeField]
		private int payInfoSet;
        [SerializeField]
        private int[] symbolIds;
		[SerializeField]
		private PayObject[] payObjects;
		[SerializeField]
		private bool isMixSymbol;
		[SerializeField]
		private bool disableHighlight;

		/// <summary>
		/// Divisor for pay amounts, set by Setup; the controller passes the line count.
		/// </summary>
		private int factorValue;

		public int PayInfoSet
		{
			get { return payInfoSet; }
		}

		public int[] SymbolId
		{
			get{ return symbolIds; }
		}

		#region "Public methods"

		/// <summary>
		/// Pay infos are assigned by position. Extras beyond payObjects are ignored, and pay
		/// objects past the last info keep their current payInfo. Recalculate and PopulateCount
		/// read payInfo, so Setup normally runs first.
		/// </summary>
		public void Setup(int factorValue, double totalBet, PayInfo[] payInfos)
		{
			this.factorValue = factorValue;

			if (payInfos != null)
			{
				for (int i = 0; i < payInfos.Length; i++)
				{
					if (i < payObjects.Length)
					{
						payObjects[i].payInfo = payInfos[i];
					}
				}
			}

			PopulateCount();

		    Recalculate(totalBet);
		}

        /// <summary>
        /// Empty ids or a different set never match. A plain symbol matches a single id in its
        /// list, so ids {3,7} match {7} but not {3,7}. A mix symbol needs two or more ids, all in
        /// its list, so {1,2,3} matches {1,3} but not {1,4}.
        /// </summary>
        public bool ContainsId(int[] targetIds, int payInfoSet)
        {
            if (targetIds.Length == 0 || this.payInfoSet != payInfoSet)
            {
                return false;
            }

			if (!isMixSymbol)
			{
				if (targetIds.Length > 1)
				{
					return false;
				}

				for (int i = 0; i < symbolIds.Length; i++)
				{
					if (symbolIds[i] == targetIds[0])
					{
						return true;
					}
				}

				return false;
			}
			else
			{
				if (targetIds.Length <= 1)
				{
					return false;
				}

				for (int j = 0; j < targetIds.Length; j++)
				{
					bool found = false;

					for (int i = 0; i < symbolIds.Length; i++)
					{
						if (targetIds[j] == symbolIds[i])
						{
							found = true;
							break;
						}
					}

					if (!found)
					{
						return false;
					}
				}

				return true;
			}
        }

        public void Recalculate(double totalBet)
        {
            for (int i = 0; i < payObjects.Length; i++)
            {
				// Double division keeps fractions: bet 250, factor 20 and pay 8 give 250/20 =
				// 12.5, times 8 = 100, shown as "100". Fractional results are truncated by the
				// cast to long.
				double value = totalBet / factorValue * payObjects[i].payInfo.payAmount;
				payObjects[i].payObjectProperties.winAmountText.text = ((long)value).ToString("###,###,##0");
            }
        }

		public void PopulateCount()
		{
			for (int i = 0; i < payObjects.Length; i++)
			{
				payObjects[i].payObjectProperties.symbolCountText.text = payObjects[i].payInfo.symbolAppearCount.ToString();
			}
		}

		/// <summary>
		/// Shows only the pay objects whose appear count equals the given count and hides the rest;
		/// when disableHighlight is set, they are left untouched.
		/// </summary>
		public void EnableWinIndicator(int symbolAppearCount)
		{
			if (disableHighlight)
			{
                return;
			}

			for (int i = 0; i < payObjects.Length; i++)
			{
				if (payObjects[i].payInfo.symbolAppearCount == symbolAppearCount)
				{
					payObjects[i].payObjectProperties.indicatorObject.SetActive(true);
				}
				else
				{
					payObjects[i].payObjectProperties.indicatorObject.SetActive(false);
				}
			}
		}

        public void DeactiveWinIndicator()
        {
            if (disableHighlight)
            {
                return;
            }

            for (int i = 0; i < payObjects.Length; i++)
            {
                payObjects[i].payObjectProperties.indicatorObject.SetActive(false);
            }
        }

		#endregion
	}
}
