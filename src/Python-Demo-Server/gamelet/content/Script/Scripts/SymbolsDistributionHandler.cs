/*
 * Holds keyed sets of per-reel symbol weights and draws symbol ids for a reel at random in
 * proportion to those weights. A symbol listed as a stack symbol repeats for a random number of
 * draws. Setup builds each reel's cumulative weight table and must run before GetNextSymbolId.
 * Lookup by key runs it for every reel of the set, while the index and by-reference lookups do
 * not.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
	[Serializable]
	public class SymbolsDistributionHandler
	{
		[Serializable]
		public class ReelSetProperties
		{
			public string key;
			public ReelProperties[] reelPropertieses;
		}
		
		[Serializable]
		public class ReelProperties
		{
			[Serializable]
			public class SymbolProperties
			{
				public int symbolId;
				public float distributeStrength;

				public SymbolProperties()
				{
					
				}

				public SymbolProperties(int _symbolId, float _distributeStrength)
				{
					symbolId = _symbolId;
					distributeStrength = _distributeStrength;
				}
			}

			[Serializable]
			public class StackSymbol
			{
				public int symbolId;
				public int minStackCount;
				public int maxStackCount;

				public StackSymbol()
				{
					
				}

				public StackSymbol(int _symbolId, int _minStackCount, int _maxStackCount)
				{
					symbolId = _symbolId;
					minStackCount = _minStackCount;
					maxStackCount = _maxStackCount;
				}
			}

			[SerializeField] private SymbolProperties[] symbolProperties;
			[SerializeField] private StackSymbol[] stackSymbols;

			/// <summary>
			/// currentSymbold is -1 when no symbol is active. repetitiveSpawnCount is the number of
			/// further draws that still return that symbol.
			/// </summary>
			private int currentSymbold;
			private int repetitiveSpawnCount;
			
			private float[] symbolStrengthList;

			public ReelProperties()
			{
				
			}

			/// <summary>
			/// Copies the arrays element by element. Other must already have a strength table from
			/// Setup, because that table is cloned without a null check.
			/// </summary>
			public ReelProperties(ReelProperties Other)
			{
				if (Other.symbolProperties != null && Other.symbolProperties.Length > 0)
				{
					symbolProperties = new SymbolProperties[Other.symbolProperties.Length];
					for (var i = 0; i < Other.symbolProperties.Length; i++)
					{
						symbolProperties[i] = new SymbolProperties(
							Other.symbolProperties[i].symbolId, 
							Other.symbolProperties[i].distributeStrength);
					}
				}

				if (Other.stackSymbols != null && Other.stackSymbols.Length > 0)
				{
					stackSymbols = new StackSymbol[Other.stackSymbols.Length];
					for (var i = 0; i < Other.stackSymbols.Length; i++)
					{
						stackSymbols[i] = new StackSymbol(
							Other.stackSymbols[i].symbolId,
							Other.stackSymbols[i].minStackCount,
							Other.stackSymbols[i].maxStackCount);
					}
				}

				currentSymbold = Other.currentSymbold;
				repetitiveSpawnCount = Other.repetitiveSpawnCount;
				symbolStrengthList = (float[])Other.symbolStrengthList.Clone();
			}

			public void DefaultSetup()
			{
				var TempSymbolProperty = new SymbolProperties();
				// With a single weighted symbol, every draw returns this id.
				TempSymbolProperty.symbolId = 101;
				TempSymbolProperty.distributeStrength = 1.0f;
				symbolProperties = new SymbolProperties[] { TempSymbolProperty };

				Setup();
			}

			public void SetSymbolProperties(SymbolProperties[] NewArray)
			{
				symbolProperties = NewArray;
			}

			public SymbolProperties[] GetSymbolProperties()
			{
				return symbolProperties;
			}

			public void Setup()
			{
				// Setting -1 forces the next GetNextSymbolId to draw fresh, even if
				// repetitiveSpawnCount is left over.
				currentSymbold = -1;
				CalculateStrength();	
			}
			
			public int GetNextSymbolId()
			{
				if (repetitiveSpawnCount != 0 && currentSymbold != -1)
				{
					repetitiveSpawnCount -= 1;

					return currentSymbold;
				}

				currentSymbold = AcquireRandomSymbolId();
				// The stack count includes this draw itself. A count of 3 returns the symbol now
				// and then for two more calls.
				repetitiveSpawnCount = CheckForRepetitiveSymbolCount(currentSymbold) - 1;

				return currentSymbold;
			}

			private void CalculateStrength()
			{
				var symbolStrengths = new float[symbolProperties.Length];
				var totalStrength = 0.0f;
				for (var i = 0; i < symbolProperties.Length; i++)
				{
					symbolStrengths[i] = symbolProperties[i].distributeStrength;
					totalStrength += symbolStrengths[i];
				}
				
				// Entry k holds the share of total weight for symbols k+1 onward. For weights [2,
				// 1, 1], the table is [0.5, 0.25]. A single symbol gives an empty table.
				symbolStrengthList = new float[symbolProperties.Length - 1];

				for (var i = 1; i < symbolProperties.Length; i++)
				{
					var index = symbolStrengthList.Length - i;
					var lastStrength = i == 1 ? 0.0f : symbolStrengthList[index + 1];
					symbolStrengthList[index] = lastStrength + symbolStrengths[index + 1] / totalStrength;
				}
			}

			private int AcquireRandomSymbolId()
			{
				var randomTemp = Random.Range(0.0f, 1.0f);

				var id = 0;
				// The scan runs from the smallest tail sum upward, and the first entry not below
				// the roll picks symbol i+1. For table [0.5, 0.25], a roll of 0.2 gives index 2,
				// 0.4 gives index 1, and 0.7 falls through to index 0. This matches the
				// probabilities 0.5/0.25/0.25.
				for (var i = symbolStrengthList.Length - 1; i >= 0; i--)
				{
					if (randomTemp > symbolStrengthList[i]) continue;

					id = i + 1;
					break;
				}

				return symbolProperties[id].symbolId;
			}

			private int CheckForRepetitiveSymbolCount(int symbolId)
			{
				if (stackSymbols == null)
					return 1;
				
				for (var i = 0; i < stackSymbols.Length; i++)
				{
					var stackSymbol = stackSymbols[i];
					if (stackSymbol.symbolId != symbolId)
						continue;
					
					// Integer Random.Range excludes its maximum, so the +1 makes maxStackCount
					// reachable.
					return Random.Range(stackSymbol.minStackCount, stackSymbol.maxStackCount + 1);
				}

				return 1;
			}
			
		}

		[SerializeField] private string defaultKey;
		[SerializeField] private ReelSetProperties[] reelSetPropertieses;

		public string DefaultKey => defaultKey;

		/// <summary>
		/// Returns the set's array without calling Setup on its reels.
		/// </summary>
		public ReelProperties[] GetReelPropertieses(int index)
		{
			var properties = reelSetPropertieses[index].reelPropertieses;
			return properties;
		}
		
		/// <summary>
		/// Returns the shared reel instances, not copies, after resetting them with Setup. Returns
		/// null when no set has the key.
		/// </summary>
		public ReelProperties[] GetReelPropertieses(string key)
		{
			for (var i = 0; i < reelSetPropertieses.Length; i++)
			{
				if (reelSetPropertieses[i].key != key) 
					continue;
				
				var properties = reelSetPropertieses[i].reelPropertieses;
				for (var j = 0; j < properties.Length; j++)
					properties[j].Setup();
				return properties;
			}

			return null;
		}

		/// <summary>
		/// Assigns the shared array without Setup. When the key is missing, only an error is logged
		/// and the reference keeps its previous value.
		/// </summary>
		public void GetReelPropertiesesInReference(string key, ref ReelProperties[] ReelPropertiesReference)
		{
			var index = -1;
			foreach (var keyMapping in reelSetPropertieses)
			{
				index += 1;
				if (keyMapping.key != key) continue;

				ReelPropertiesReference = reelSetPropertieses[index].reelPropertieses;
				return;
			}
			
			Debug.LogError("Cannot find Properties From Key : " + key);
		}
	}
}
