/*
 * Sets up and refreshes the pay table symbols listed on this object. Setup matches each
 * DynamicPaySymbol to the first setup entry whose ids it contains for its own pay info set, and
 * keeps only that entry's pay infos of the same set. It passes the line count, the bet and those
 * infos to the symbol, then hides all win indicators and recalculates amounts. DisplayWinIndicator
 * later highlights each symbol using the first appear entry that matches it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PayTable
{
	public class DynamicPayController : MonoBehaviour
	{
		#region "Subclass"

		/// <summary>
		/// Pay data for one symbol or mix of symbols; it may span several pay info sets.
		/// </summary>
		public class SymbolSetupProperties
		{
			public int[] symbolIds;
			public bool isMixSymbol;
			public DynamicPaySymbol.PayInfo[] payInfos;

			public SymbolSetupProperties(int[] symbolIds, bool isMixSymbol, DynamicPaySymbol.PayInfo[] payInfos)
			{
				this.symbolIds = symbolIds;
				this.isMixSymbol = isMixSymbol;
				this.payInfos = payInfos;
			}
		}

		/// <summary>
		/// A symbol or mix seen in a result, how many times it appeared, and which pay info set to
		/// match against.
		/// </summary>
		public class SymbolAppearProperties
		{
			public int[] symbolIds;
			public int appearCounts;
			public int propertiesSet;

			public SymbolAppearProperties(int[] symbolIds, int appearCounts, int propertiesSet = 0)
			{
				this.symbolIds = symbolIds;
				this.appearCounts = appearCounts;
				this.propertiesSet = propertiesSet;
			}
		}

		#endregion

		[SerializeField]
		private bool enableWinIndicator = true;
		[SerializeField]
		private DynamicPaySymbol[] paySymbolObjects;

		private Dictionary<int, DynamicPaySymbol> symbolDictionary = new Dictionary<int, DynamicPaySymbol>();

		#region "Public methods"

		public void Setup(int totalLinesCount, long totalBet, SymbolSetupProperties[] symbolSetupProperties)
		{
			if (paySymbolObjects != null)
			{
				for (int i = 0; i < paySymbolObjects.Length; i++)
				{
					if (paySymbolObjects[i] == null) 
					{
						Debug.LogError (string.Format ("{0} -> DynamicPayController -> Setup : paySymbolObjects properties index : {1} has null object reference, please check",
							gameObject.name, i.ToString ()));
						continue;
					}
					// The first entry whose ids this symbol contains wins; later matches are
					// ignored.
					SymbolSetupProperties targetSetupProperties = null;

					for (int j = 0; j < symbolSetupProperties.Length; j++)
					{
						if (paySymbolObjects [i].ContainsId (symbolSetupProperties [j].symbolIds, paySymbolObjects[i].PayInfoSet))
						{
							targetSetupProperties = symbolSetupProperties [j];
							break;
						}
					}

					if (targetSetupProperties == null)
					{
						// With no match, the symbol gets an id-only placeholder with no pay infos,
						// so the symbol's Setup assigns nothing new to its pay objects.
						targetSetupProperties = new SymbolSetupProperties (new int[]{ -1 }, false, new DynamicPaySymbol.PayInfo[]{ });
					}

					List<DynamicPaySymbol.PayInfo> payInfoList = new List<DynamicPaySymbol.PayInfo> ();
					var currentPayInfoSet = paySymbolObjects[i].PayInfoSet;

					// Entries from other pay info sets are dropped, so the symbol receives only
					// rows for its own set, in their given order.
					for (int j = 0; j < targetSetupProperties.payInfos.Length; j++)
					{
						if (targetSetupProperties.payInfos [j].payInfoSet == currentPayInfoSet)
						{
							payInfoList.Add (targetSetupProperties.payInfos [j]);
						}
					}

					// The line count becomes the symbol's divisor for pay amounts.
					paySymbolObjects[i].Setup(totalLinesCount, totalBet, payInfoList.ToArray());
				}
			}

			DisableWinIndicators();
			Recalculate(totalBet);
		}

		public void Recalculate(double totalBet)
		{
			if (paySymbolObjects != null)
			{
				for (int i = 0; i < paySymbolObjects.Length; i++)
				{
					if (paySymbolObjects[i] != null)
					{
						paySymbolObjects[i].Recalculate(totalBet);
					}
				}
			}
		}

		/// <summary>
		/// Does nothing when indicators are disabled in the inspector. A symbol with no matching
		/// entry has its indicator turned off.
		/// </summary>
		public void DisplayWinIndicator(SymbolAppearProperties[] symbolAppearProperties)
		{
			if (!enableWinIndicator)
			{
				return;
			}

			for (int i = 0; i < paySymbolObjects.Length; i++)
			{
				SymbolAppearProperties foundProperties = GetProperties(symbolAppearProperties, paySymbolObjects[i]);

				if (foundProperties != null)
				{
					paySymbolObjects[i].EnableWinIndicator(foundProperties.appearCounts);
				}
				else
				{
					paySymbolObjects[i].DeactiveWinIndicator();
				}
			}
		}

		public void DisableWinIndicators()
		{
            for (int i = 0; i < paySymbolObjects.Length; i++)
            {
                paySymbolObjects[i].DeactiveWinIndicator();
            }
        }

		#endregion

		#region "Private methods"

		/// <summary>
		/// Returns the first entry that matches by ids and its propertiesSet, or null.
		/// </summary>
		private SymbolAppearProperties GetProperties(SymbolAppearProperties[] propertiesPool, DynamicPaySymbol selfSymbol)
		{
			for (int i = 0; i < propertiesPool.Length; i++)
			{
				if (selfSymbol.ContainsId(propertiesPool[i].symbolIds, propertiesPool[i].propertiesSet))
				{
					return propertiesPool[i];
				}
			}

			return null;
		}

		#endregion
	}
}
