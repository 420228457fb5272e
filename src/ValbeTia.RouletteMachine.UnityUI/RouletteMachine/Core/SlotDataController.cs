/*
 * Holds one slot machine's bet settings, coin balance, spin win breakdown and free-spin, respin,
 * jackpot, bonus and multiplier state, and accepts writes only from the MonoBehaviour handed to
 * Setup. Setup must run first: it builds every nested data object and stores that gate reference,
 * and each gated mutator silently returns when called with a different MonoBehaviour.
 * NetworkReceivedSetup merges a server snapshot into the stored objects, then applies feature data
 * in a fixed order. Most Apply methods push the new values to the condition-checker callback, and
 * bet or MData changes raise events through TriggerEvent. Readers use getters, and the Get...Clone
 * properties hand out new wrapper objects whose arrays and dictionaries are still shared with the
 * stored state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static ValbeTia.SlotMachine.UnityUI.CrucialEventConditionChecker;
using static ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler;
using Debug = UnityEngine.Debug;

namespace ValbeTia.SlotMachine.UnityUI
{
	/// <summary>
	/// Unity serializes only the public and [SerializeField] fields here, so freeSpinProperties can
	/// be filled in the inspector while every data object below is rebuilt at runtime by Setup.
	/// </summary>
	[Serializable]
	public class SlotDataController : SlotMachineController.FlowExecutor
	{
		/// <summary>
		/// All of these are null until Setup runs, so any getter or Apply call made before Setup
		/// throws.
		/// </summary>
		private PreFreeSpinData preFreeSpinData;
		private FreeSpinData freeSpinData;
		private JackpotData jackpotData;
		private SubFeatureData subFeatureData;
		private WinData winData;
		private BetData betData;
		private MData mData;
		private RespinData respinData;
		private BonusData bonusData;
		private MultiplierData multiplierData;

		/// <summary>
		/// Changed only through IncreaseCoin, SetCoin and DeductCoin; no lower or upper bound is
		/// enforced here, so DeductCoin can take it below zero.
		/// </summary>
		private long coinBalance;

		private GameData eGamedata;
		
		/// <summary>
		/// When true and the respin accumulator is nonzero, TotalWin reports the accumulated respin
		/// win instead of the current spin's win.
		/// </summary>
		private bool useRespinWinAsTotalWin;

		[HideInInspector]
		public NetworkRequestHandler.RequestType requestType;

		[SerializeField]
		private FreeSpinProperties freeSpinProperties;

		/// <summary>
		/// Receives a condition key and its new value as a float; it is invoked without a null
		/// check, so Setup must supply a non-null action before any reporting Apply call.
		/// </summary>
		private Action<ConditionChecker, float> updateConditionCheckerAction;

		/// <summary>
		/// Compared by reference in every gated method; only calls made with this exact instance
		/// change state.
		/// </summary>
		private MonoBehaviour authorizer;

		/// <summary>
		/// Replaces every data object with fresh defaults, so calling it again discards bets, wins
		/// and feature state, while coinBalance and freeSpinProperties are kept.
		/// </summary>
		public void Setup(bool useRespinWinAsTotalWin, Action<ConditionChecker, float> updateConditionCheckerAction, MonoBehaviour authorizer)
		{
			this.useRespinWinAsTotalWin = useRespinWinAsTotalWin;
			this.updateConditionCheckerAction = updateConditionCheckerAction;
            preFreeSpinData = new PreFreeSpinData();
            freeSpinData = new FreeSpinData();
            winData = new WinData();
            betData = new BetData();
            mData = new MData();
            jackpotData = new JackpotData();
            subFeatureData = new SubFeatureData();
            respinData = new RespinData();
            bonusData = new BonusData();
            multiplierData = new MultiplierData();

            this.authorizer = authorizer;

            eGamedata = new GameData();
        }

        /// <summary>
        /// Parameters shadow the fields, so this.x is stored state and bare x is the server's copy.
        /// Every step below goes through the same gate, and the order matters because SetLineBet
        /// reads totalLines and the serverLineBetMax fallback reads the bet list stored just before
        /// it.
        /// </summary>
        public void NetworkReceivedSetup(BetData betData, MData mData, PreFreeSpinData preFreeSpinData, FreeSpinData freeSpinData, SubFeatureData subFeatureData, MultiplierData multiplierData, BonusData bonusData, GameData _gameData, MonoBehaviour authorizer)
		{
			if (this.authorizer != authorizer) return;
			// A null or empty list from the server keeps the previously stored list.
			if (mData.availableBetAmounts != null && mData.availableBetAmounts.Length > 0)
            {
				this.mData.availableBetAmounts = mData.availableBetAmounts;
			}
			
			// Both lines key on defaultBetValue: with defaultBetValue 5 and defaultTotalLines 25,
			// betValue becomes 5 and totalLines 25; with defaultBetValue 0, both keep the incoming
			// betData values, even when defaultTotalLines is set.
			this.betData.betValue = mData.defaultBetValue != 0 ? mData.defaultBetValue : betData.betValue;
			this.betData.totalLines = mData.defaultBetValue != 0 ? mData.defaultTotalLines : betData.totalLines;
			this.mData.defaultLineBet = mData.defaultLineBet;
			
			// Uses the incoming lineBet with the totalLines just stored; lineBet 20 with 25 lines
			// gives totalBet 500 and raises the total-bet event.
			SetLineBet(betData.lineBet, authorizer);

			// Zero means the server sent no cap; the fallback is the incoming betData.betValue,
			// not the default bet value.
			if(mData.serverBetValueMax != 0) { this.mData.serverBetValueMax = mData.serverBetValueMax; }
			else { this.mData.serverBetValueMax = betData.betValue; }

			// Zero falls back to the last stored bet amount cast to int, for example [10, 50, 100]
			// gives 100; a null or empty list throws here.
			if(mData.serverLineBetMax != 0) { this.mData.serverLineBetMax = mData.serverLineBetMax; }
			else { this.mData.serverLineBetMax = (int)this.mData.availableBetAmounts[this.mData.availableBetAmounts.Length - 1]; }
			
			// Copies only averageLineBet and customData and raises the MData event; the other
			// MData fields were set directly above.
			UpdateMDataFromNetwork(mData, authorizer);
			
			// A zero line bet from the server falls back to the first (smallest) available amount,
			// which raises the total-bet event a second time.
			if (this.betData.lineBet == 0) { SetLineBet(this.mData.availableBetAmounts[0], authorizer); }
			
            this.mData.lastMultiplier = mData.lastMultiplier;
			
            ApplyPreFreeSpinData(preFreeSpinData, authorizer);
			ApplyFreeSpinData(freeSpinData, authorizer);
			ApplySubFeatureData(subFeatureData, authorizer);
            ApplyMultiplierData(multiplierData, authorizer);
            ApplyBonusData(bonusData, authorizer);
			
			// With an active free-spin mode, wins are reset to zero coins and no line or scatter
			// sets, so TotalLinesWin equals the bonus amount; a bonus of 300 on a total bet of 500
			// reports a ratio of 0.6 (unless the respin accumulator overrides TotalWin).
			if (freeSpinData.mode != 0)
			{	
				ApplyWinData(0, null, null, bonusData, authorizer);
			}

            ApplyGameData(_gameData, authorizer);
		}
        #region Getters

        public long LineBet
		{
			get { return betData.lineBet; }
		}

		/// <summary>
		/// The setter has no authorizer gate and does not recompute totalBet; totalBet stays stale
		/// until the next SetLineBet.
		/// </summary>
		public int TotalLines
		{
			get { return betData.totalLines;}
			set { betData.totalLines = value; }
		}

		public int BetValue
		{
			get { return betData.betValue; }
		}
		
        public long TotalBet
        {
	        get { return betData.totalBet; }
        }

        /// <summary>
        /// Adds one to the remaining difference: a total of 10 with 3 executed gives 8.
        /// </summary>
        public int remainingFreeSpinCount
		{
			get { return (freeSpinData.freeSpinTotalCount - freeSpinData.freeSpinExecutedCount) + 1; }
		}

		/// <summary>
		/// A server multiplier of 0 falls back to the inspector table for the current freeType,
		/// which itself returns 0 when no entry matches.
		/// </summary>
		public int currentFreeSpinMultiplier
		{
			get
			{
				return freeSpinData.multiplier == 0 ? freeSpinProperties.GetMultiplier(freeSpinData.freeType) : freeSpinData.multiplier;
			}
		}

		/// <summary>
		/// Reads the last entry, so this is the maximum only while the list is ordered smallest to
		/// largest, as MinAvailableBet and the serverLineBetMax fallback also assume; a null or
		/// empty list throws.
		/// </summary>
		public long MaxAvailableBet
		{
			get { return mData.availableBetAmounts[mData.availableBetAmounts.Length - 1]; }
		}

        public long MinAvailableBet
        {
	        get { return mData.availableBetAmounts[0]; }
        }

        /// <summary>
        /// Scales the per-line limit by the current line count: 100 with 25 lines gives 2500.
        /// </summary>
        public long MaxAvailableTotalBet
        {
	        get { return MaxAvailableBet * betData.totalLines; }
        }

        public long MinAvailableTotalBet
        {
	        get { return MinAvailableBet * betData.totalLines; }
        }

		/// <summary>
		/// The MData average takes priority whenever it is nonzero; otherwise the free-spin average
		/// is used, which may also be 0.
		/// </summary>
		public long AverageLineBet
		{
			get
			{
				if (mData.averageLineBet != 0)
				{
					return mData.averageLineBet;
				}

				return freeSpinData.averageLineBet;
			}
        }

		/// <summary>
		/// Casting the first factor to long makes the whole product long, so two int caps cannot
		/// overflow: 1000 × 10 × 50 lines gives 500000.
		/// </summary>
		public long MaxServerTotalBet
		{
			get { return (long)mData.serverLineBetMax * mData.serverBetValueMax * betData.totalLines; }
		}

		public long[] AvailableBetAmounts
		{
			get { return mData.availableBetAmounts; }
		}

		public long CoinBalance
		{
			get { return coinBalance; }
		}

		public long AccumulateBetAmount
		{
			get { return betData.accumulateBetAmounts; }
		}

		public long TotalWin
		{
			// Respin accumulation overrides the spin win only when enabled and nonzero, so an
			// accumulator reset to 0 falls back to the current spin's win.
			get { return useRespinWinAsTotalWin && respinData.accumulateWinAmount != 0 ? respinData.accumulateWinAmount : winData.TotalLinesWin; }
		}

		public long TotalLinesWin
		{
			get { return winData.TotalLinesWin; }
        }
        
        /// <summary>
        /// Float division: a win of 750 on a total bet of 500 gives 1.5; a zero total bet gives
        /// Infinity, or NaN when the win is also zero.
        /// </summary>
        public float WinRatio
        {
	        get { return (TotalWin / (float)betData.totalBet);}
        }

        public long RespinAccumulateWinAmount
        {
	        get{ return respinData.accumulateWinAmount; }
        }

		public int Multiplier
		{
			get { return multiplierData.multiplier; }
		}
		
		public int LastMultiplier
		{
			get { return mData.lastMultiplier; }
		}

		public PreFreeSpinData GetPreFreeSpinDataClone
		{
			// Each clone getter allocates a new wrapper but copies arrays and dictionaries by
			// reference, so editing a clone's dictionary also edits the stored one.
			get { return new PreFreeSpinData(preFreeSpinData); }
		}

		public FreeSpinData GetFreeSpinDataClone
		{
			get { return new FreeSpinData(freeSpinData); }
		}
		
		public WinData GetWinDataClone
		{
			// The copy constructor recomputes the category totals from the shared win arrays
			// instead of copying the computed results.
			get { return new WinData(winData); }
		}
		
		public JackpotData GetJackpotDataClone
		{
			get { return new JackpotData(jackpotData); }
		}
		
		public SubFeatureData GetSubFeatureDataClone
		{
			get { return new SubFeatureData(subFeatureData); }
		}
		
		public RespinData GetRespinDataClone
		{
			// RespinData's copy constructor copies only nextRespin, so the clone's
			// accumulateWinAmount is 0; use RespinAccumulateWinAmount to read it.
			get { return new RespinData(respinData); }
		}
		
		public BonusData GetBonusDataClone
		{
			get { return new BonusData(bonusData); }
		}
		
		public MData GetMDataClone
		{
			get { return new MData(mData); }
        }

        public GameData GetGameData
        {
	        get { return new GameData(eGamedata); }
        }
		#endregion

		#region Setters
		/// <summary>
		/// totalBet is a cached product refreshed only here, so changing TotalLines needs a
		/// following SetLineBet to stay consistent.
		/// </summary>
		public void SetLineBet(long value, MonoBehaviour authorizer)
		{
			if (this.authorizer != authorizer) return;
			betData.lineBet = value;
			betData.totalBet = betData.lineBet * betData.totalLines;
			TriggerEvent(SlotMachineEvent.Generic_TotalBetAmountUpdated, betData.totalBet);
		}
		
		/// <summary>
		/// winData must be refreshed before the reports below, because WinRatio and
		/// HighestWinSymbolCount read its new totals.
		/// </summary>
		public void ApplyWinData(long totalCoinsWin, RequestHandler.RequestExecutor.WinLineSetformat[] winLineSetFormats, RequestHandler.RequestExecutor.WinScatterSetFormat[] winScatterSetFormats, BonusData bonusData, MonoBehaviour authorizer)
		{
			if (this.authorizer != authorizer) return;
			winData.ApplyWinData(totalCoinsWin, winLineSetFormats, winScatterSetFormats, bonusData);
			updateConditionCheckerAction(ConditionChecker.WinAmountRatio, WinRatio);
			updateConditionCheckerAction(ConditionChecker.HighestWinSymbolCount, winData.HighestWinSymbolCount);
		}
		
		public void ApplyPreFreeSpinData(PreFreeSpinData data, MonoBehaviour authorizer)
		{
			if (this.authorizer != authorizer) return;
			// Only the dictionary reference is taken, so later changes to the caller's dictionary
			// show up in stored state.
			preFreeSpinData.preFreeSpinStateData = data.preFreeSpinStateData;
		}
		
		/// <summary>
		/// Copies field by field into the existing object, then reports five conditions; the int
		/// values widen to float for the callback.
		/// </summary>
		public void ApplyFreeSpinData(FreeSpinData data, MonoBehaviour authorizer)
		{
			if (this.authorizer != authorizer) return;
			freeSpinData.mode = data.mode;
			freeSpinData.freeType = data.freeType;
			freeSpinData.freeSpinTotalCount = data.freeSpinTotalCount;
			freeSpinData.freeSpinExecutedCount = data.freeSpinExecutedCount;
			freeSpinData.multiplier = data.multiplier;
            freeSpinData.addFreeSpins = data.addFreeSpins;
            freeSpinData.freeSpinStateData = data.freeSpinStateData;
            freeSpinData.averageLineBet = data.averageLineBet;
			updateConditionCheckerAction(ConditionChecker.FreeSpinMode, freeSpinData.mode);
			updateConditionCheckerAction(ConditionChecker.FreeSpinType, freeSpinData.freeType);
			updateConditionCheckerAction(ConditionChecker.CurrentFreeSpinCount, freeSpinData.freeSpinExecutedCount);
			updateConditionCheckerAction(ConditionChecker.TotalFreeSpinCount, freeSpinData.freeSpinTotalCount);
			updateConditionCheckerAction(ConditionChecker.AddFreeSpinCount, freeSpinData.addFreeSpins);
        }

        /// <summary>
        /// A new JackpotData starts with type -1, and the int amount widens to float for the
        /// condition report.
        /// </summary>
        public void ApplyJackpotData(JackpotData data, MonoBehaviour authorizer)
        {
            if (this.authorizer != authorizer) return;
            jackpotData.type = data.type;
            jackpotData.amount = data.amount;
            updateConditionCheckerAction(ConditionChecker.JackpotType, jackpotData.type);
            updateConditionCheckerAction(ConditionChecker.JackpotWinAmount, jackpotData.amount);
        }

		public void ApplySubFeatureData(SubFeatureData data, MonoBehaviour authorizer)
		{
			if (this.authorizer != authorizer) return;
			subFeatureData.featureType = data.featureType;
			subFeatureData.lastFeatureType = data.lastFeatureType;
			subFeatureData.targetSymbol = data.targetSymbol;
		}

		public void ApplyRespinData(RespinData data, MonoBehaviour authorizer)
		{
			// Only nextRespin is taken from the incoming data; accumulateWinAmount is managed by
			// UpdateRespinAccumulateWinAmount and ResetRespinAccumulateWinAmount.
			if (this.authorizer != authorizer) return;
			respinData.nextRespin = data.nextRespin;
			updateConditionCheckerAction(ConditionChecker.NextRespin, respinData.nextRespin);
        }

		public void ApplyMultiplierData(MultiplierData data, MonoBehaviour authorizer)
		{
			if (this.authorizer != authorizer) return;
			multiplierData.multiplier = data.multiplier;
		}
		
		public void ApplyBonusData(BonusData data, MonoBehaviour authorizer)
		{
			if (this.authorizer != authorizer) return;
			bonusData.bonusAmount = data.bonusAmount;
			updateConditionCheckerAction(ConditionChecker.BonusWinAmount, bonusData.bonusAmount);
        }

        /// <summary>
        /// Same gate as the other setters, with the parameter named author; only the custom
        /// dictionary reference is copied.
        /// </summary>
        public void ApplyGameData(GameData data, MonoBehaviour author)
        {
            if (authorizer != author) return;
            eGamedata.customData = data.customData;
        }

		public void SetAvailableBetAmounts(long[] availableBetAmounts, MonoBehaviour authorizer)
		{
			if (this.authorizer != authorizer) return;
			// Replaces the reference that the min/max bet getters read directly, so the caller's
			// array should stay ordered smallest to largest.
			mData.availableBetAmounts = availableBetAmounts;
		}

		public void IncreaseCoin(long amount, MonoBehaviour authorizer)
		{
			if (this.authorizer != authorizer) return;
			coinBalance += amount;
		}

		public void SetCoin(long amount, MonoBehaviour authorizer)
		{
			if (this.authorizer != authorizer) return;
			coinBalance = amount;
		}

		public void DeductCoin(long amount, MonoBehaviour authorizer)
		{
			if (this.authorizer != authorizer) return;
			coinBalance -= amount;
		}
        
		public void AddAccumulateBetAmount(long amount, MonoBehaviour authorizer)
		{
			if (this.authorizer != authorizer) return;
			// Only ever adds; nothing in this class resets the running total apart from Setup
			// recreating BetData.
			betData.accumulateBetAmounts += amount;
		}

        public void UpdateMDataFromNetwork(MData mData, MonoBehaviour authorizer)
        {
			if (this.authorizer != authorizer) return;
			this.mData.averageLineBet = mData.averageLineBet;
			this.mData.customData = mData.customData;
			// Listeners receive the live stored MData, not a clone, so changes they make alter
			// this controller's state.
			TriggerEvent(SlotMachineEvent.Generic_MDataUpdated, this.mData);
        }

        /// <summary>
        /// Has no authorizer gate. Each call adds the chosen categories again: with WinLine 200 and
        /// Scatter 50, passing both adds 250, and repeating the call for the same spin adds another
        /// 250.
        /// </summary>
        public void UpdateRespinAccumulateWinAmount(params WinData.WinIdentifier[] targetWinIds)
        {
	        respinData.accumulateWinAmount += winData.RetrieveWinAmount(targetWinIds);
	        updateConditionCheckerAction(ConditionChecker.WinAmountRatio, WinRatio);
        }

        public void ResetRespinAccumulateWinAmount(bool applyLastWinAmount)
        {
	        // Either clears the accumulator or seeds it with the current spin's combined win, so
	        // the next accumulation starts from that amount.
	        respinData.accumulateWinAmount = applyLastWinAmount ? TotalLinesWin : 0;
        }
        
		#endregion

		#region Nested Classes
		/// <summary>
		/// accumulateBetAmounts grows only through AddAccumulateBetAmount.
		/// </summary>
		public class BetData
		{
			public long lineBet;
			public int totalLines;
			public int betValue;
			public long totalBet;
			public long accumulateBetAmounts;
		}
		
        public class MultiplierData
        {
	        public int multiplier;

            public MultiplierData()
            {
            }

            public MultiplierData(int multiplier)
            {
                this.multiplier = multiplier;
            }

			public void ApplyMultiplierData(int multiplier)
			{
				this.multiplier = multiplier;
			}
        }

		/// <summary>
		/// The copy constructor shares the bet array and custom dictionary with the source.
		/// </summary>
		public class MData
		{
			public long[] availableBetAmounts;
			public int serverBetValueMax;
			public int serverLineBetMax;
			public int averageLineBet;
			public int defaultBetValue;
			public int defaultTotalLines;
			public int defaultLineBet;
			public int lastMultiplier;
			public Dictionary<string, string> customData;

			public MData()
			{
			}

			public MData(MData clone)
			{
				availableBetAmounts = clone.availableBetAmounts;
				serverBetValueMax = clone.serverBetValueMax;
				serverLineBetMax = clone.serverLineBetMax;
				defaultBetValue = clone.defaultBetValue;
				averageLineBet = clone.averageLineBet;
				defaultTotalLines = clone.defaultTotalLines;
				defaultLineBet = clone.defaultLineBet;
				lastMultiplier = clone.lastMultiplier;
				customData = clone.customData;
			}
		}
		/// <summary>
		/// Inspector table mapping a free-spin type to a multiplier, consulted only when the server
		/// sends multiplier 0.
		/// </summary>
		[Serializable]
		public class FreeSpinProperties
		{
			[Serializable]
			public class FreeSpinTypeMultipier
			{
				public int freeType;
				public int amount;
			}

			public FreeSpinProperties.FreeSpinTypeMultipier[] freeSpinTypeMultiplierPropertieses;
			
			/// <summary>
			/// Scans in order and returns the first match, so with duplicate freeType entries the
			/// earlier one wins; no match returns 0, and a null array throws.
			/// </summary>
			public int GetMultiplier(int freeType)
			{
				for (int i = 0; i < freeSpinTypeMultiplierPropertieses.Length; i++)
				{
					if (freeSpinTypeMultiplierPropertieses[i].freeType == freeType) return freeSpinTypeMultiplierPropertieses[i].amount;
				}
				return 0;
			}
		}
		
		public class PreFreeSpinData
		{
			public Dictionary<string, string> preFreeSpinStateData;

			public PreFreeSpinData()
			{
			}

			public PreFreeSpinData(PreFreeSpinData clone)
			{
				this.preFreeSpinStateData = clone.preFreeSpinStateData;
			}

			public void ApplyPreFreeSpinData(PreFreeSpinData clone)
			{
				this.preFreeSpinStateData = clone.preFreeSpinStateData;
			}
		}

		public class FreeSpinData
		{
			public int mode;
			public int freeType;
			public int freeSpinTotalCount;
			public int freeSpinExecutedCount;
			public int multiplier;
            public int addFreeSpins;
            public int averageLineBet;
			public Dictionary<string, string> freeSpinStateData;

			public FreeSpinData(FreeSpinData clone)
			{
				mode = clone.mode;
				freeType = clone.freeType;
				freeSpinTotalCount = clone.freeSpinTotalCount;
				freeSpinExecutedCount = clone.freeSpinExecutedCount;
				addFreeSpins = clone.addFreeSpins;
				multiplier = clone.multiplier;
				averageLineBet = clone.averageLineBet;
                freeSpinStateData = clone.freeSpinStateData;
			}

			public FreeSpinData()
			{
				
			}

			public void ApplyFreeSpinData(FreeSpinData clone)
			{
				mode = clone.mode;
				freeType = clone.freeType;
				freeSpinTotalCount = clone.freeSpinTotalCount;
				freeSpinExecutedCount = clone.freeSpinExecutedCount;
				multiplier = clone.multiplier;
                addFreeSpins = clone.addFreeSpins;
                averageLineBet = clone.averageLineBet;
                freeSpinStateData = clone.freeSpinStateData;
            }
		}
		
        public class JackpotData
        {
            public int amount;
            /// <summary>
            /// Both the initializer and the parameterless constructor set type to -1, while the
            /// copy constructor carries the source's type.
            /// </summary>
            public int type = -1;

            public JackpotData(JackpotData clone)
            {
                type = clone.type;
                amount = clone.amount;
            }

            public JackpotData()
            {
                type = -1;
            }
        }
        
        public class SubFeatureData
        {
	        public int featureType;
	        public int lastFeatureType;
	        public int targetSymbol;

	        public SubFeatureData(SubFeatureData clone)
	        {
		        featureType = clone.featureType;
		        lastFeatureType = clone.lastFeatureType;
		        targetSymbol = clone.targetSymbol;
	        }

	        public SubFeatureData()
	        {
		        featureType = 0;
		        lastFeatureType = 0;
		        targetSymbol = 0;
	        }

	        public void ApplyFreeSubFeatureData(SubFeatureData clone)
	        {
		        featureType = clone.featureType;
		        lastFeatureType = clone.lastFeatureType;
		        targetSymbol = clone.targetSymbol;
	        }
        }

        /// <summary>
        /// Splits the spin's win into line, scatter and bonus categories so callers can sum
        /// selected parts through RetrieveWinAmount.
        /// </summary>
        public class WinData
        {
	        public enum WinIdentifier {WinLine, Scatter, BonusGame}

	        private RequestHandler.RequestExecutor.WinLineSetformat[] winLineSetFormats;
	        private RequestHandler.RequestExecutor.WinScatterSetFormat[] winScatterSetFormats;
	        private BonusData bonusData;
	        
	        /// <summary>
	        /// Holds keys only for categories whose source was non-null; absent keys add nothing in
	        /// RetrieveWinAmount.
	        /// </summary>
	        private Dictionary<WinIdentifier,long> winIdDictionary;
	        private List<WinIdentifier> retrievedWinId;

	        private long retrievedWinAmountTracker;
	        private long totalWin;
	        /// <summary>
	        /// The server-reported total is kept as given and is not part of the computed category
	        /// sum.
	        /// </summary>
	        private long totalCoinsWin;
            
	        public WinData(WinData clone)
	        {
		        winLineSetFormats = clone.winLineSetFormats;
		        winScatterSetFormats = clone.winScatterSetFormats;
		        bonusData = clone.bonusData;
				totalCoinsWin = clone.totalCoinsWin;
				RefreshWinData();
	        }

	        public WinData()
	        {
	        }

	        public void ApplyWinData(long totalCoinsWin, RequestHandler.RequestExecutor.WinLineSetformat[] winLineSetFormats, RequestHandler.RequestExecutor.WinScatterSetFormat[] winScatterSetFormats, BonusData bonusData)
	        {
	        	this.totalCoinsWin = totalCoinsWin;
				this.winLineSetFormats = winLineSetFormats;
				this.winScatterSetFormats = winScatterSetFormats;
				this.bonusData = bonusData;
				RefreshWinData();
	        }

	        /// <summary>
	        /// Rebuilds all totals from scratch. Two line sets of 100 and 50, one scatter of 30 and
	        /// a bonus of 0 give WinLine 150, Scatter 30, BonusGame 0 and a total of 180; a null
	        /// inner format array throws.
	        /// </summary>
	        private void RefreshWinData()
	        {
		        winIdDictionary = new Dictionary<WinIdentifier, long>();
		        retrievedWinId = new List<WinIdentifier>();
		        totalWin = 0;
		        long tempAmount = 0;

				if (winLineSetFormats != null)
		        {
			        for (int i = 0; i < winLineSetFormats.Length; i++)
			        {
				        for (int j = 0; j < winLineSetFormats[i].winLineFormat.Length; j++)
				        {
					        tempAmount += winLineSetFormats[i].winLineFormat[j].coinsWin;
				        }
			        }
			        totalWin += tempAmount;
			        winIdDictionary.Add(WinIdentifier.WinLine, tempAmount);
		        }

		        if (winScatterSetFormats != null)
				{
					// Must be cleared because it still holds the line total from the previous
					// block.
					tempAmount = 0;
					for (int i = 0; i < winScatterSetFormats.Length; i++)
			        {
				        for (int j = 0; j < winScatterSetFormats[i].winScatterFormat.Length; j++)
				        {
					        tempAmount += winScatterSetFormats[i].winScatterFormat[j].coinsWin;
				        }
			        }
			        totalWin += tempAmount;
			        winIdDictionary.Add(WinIdentifier.Scatter, tempAmount);
		        }
		        
		        if (this.bonusData != null)
		        {
					tempAmount = 0;
					tempAmount += this.bonusData.bonusAmount;
					totalWin += tempAmount;
			        winIdDictionary.Add(WinIdentifier.BonusGame, tempAmount);
		        }

		        retrievedWinAmountTracker = 0;
	        }
            
	        public RequestHandler.RequestExecutor.WinScatterSetFormat[] WinScatterFormats
	        {
		        get
		        {
			        // Array.Clone is shallow, so callers get a new array whose elements are the
			        // same objects.
			        return winScatterSetFormats == null ? null : (RequestHandler.RequestExecutor.WinScatterSetFormat[]) winScatterSetFormats.Clone();
		        }
	        }

	        /// <summary>
	        /// Returns 0 before any win data has been applied, and an identifier listed twice is
	        /// counted twice.
	        /// </summary>
	        public long RetrieveWinAmount(params WinIdentifier[] winIds)
	        {
	        	long totalAmount = 0;
		        if (winIdDictionary == null)
		        {
			        return 0;
		        }

		        for (int i = 0; i < winIds.Length; i++)
		        {
			        long amount;
			        if (winIdDictionary.TryGetValue(winIds[i], out amount)) totalAmount += amount;
		        }
		        return totalAmount;
	        }
			

	        /// <summary>
	        /// Returns the sum of all three categories, bonus included, not the line wins alone.
	        /// </summary>
	        public long TotalLinesWin
	        {
		        get { return totalWin; }
	        }

	        public long TotalCoinsWin
	        {
		        get { return totalCoinsWin; }
	        }

	        /// <summary>
	        /// Takes the largest symbolCount across all line entries. Only when every entry reports
	        /// 0 does it fall back to the longest specificPoses sub-array, for example lengths 3
	        /// and 5 give 5; null position arrays throw in that fallback.
	        /// </summary>
	        public int HighestWinSymbolCount
	        {
		        get
		        {
			        if (winLineSetFormats == null)
			        {
				        return 0;
			        }

					int returnNumber = 0;
			        for (int i = 0; i < winLineSetFormats.Length; i++)
			        {
				        for (int j = 0; j < winLineSetFormats[i].winLineFormat.Length; j++)
				        {
					        if (returnNumber < winLineSetFormats[i].winLineFormat[j].symbolCount)
					        {
								returnNumber = winLineSetFormats[i].winLineFormat[j].symbolCount;
					        }
				        }
			        }

					if (returnNumber == 0)
					{
						for (int i = 0; i < winLineSetFormats.Length; i++)
						{
							for (int j = 0; j < winLineSetFormats[i].winLineFormat.Length; j++)
							{
								for (int k = 0; k < winLineSetFormats[i].winLineFormat[j].specificPoses.Length; k++)
								{
									if (returnNumber < winLineSetFormats[i].winLineFormat[j].specificPoses[k].Length)
									{
										returnNumber = winLineSetFormats[i].winLineFormat[j].specificPoses[k].Length;
									}
								}
							}
						}
					}

					return returnNumber;
		        }
	        }
        }

		
        /// <summary>
        /// nextRespin comes from server data, while accumulateWinAmount is a local running total
        /// driven by the controller's respin methods.
        /// </summary>
        public class RespinData
        {
			public int nextRespin;
			public long accumulateWinAmount;

			public RespinData(RespinData clone)
			{
				nextRespin = clone.nextRespin;
			}

			public RespinData()
			{
			}

			public void ApplyRespinData(RespinData clone)
			{
				nextRespin = clone.nextRespin;
			}
        }

        /// <summary>
        /// Only wraps a shared custom dictionary; copies and applies take the reference, not its
        /// contents.
        /// </summary>
        public class GameData
        {
			public Dictionary<string, string> customData;
			
			public GameData()
			{
			}public GameData(GameData _clone)
			{
				customData = _clone.customData;
			}

			public void ApplyGameData(GameData _clone)
			{
				customData = _clone.customData;
			}

        }
        
        /// <summary>
        /// A WinData that refers to a BonusData keeps the same instance, so later edits to that
        /// instance change the WinData's bonus category on its next refresh.
        /// </summary>
        public class BonusData
        {
	        public long bonusAmount;

            public BonusData()
            {
				
			}
	        public BonusData(BonusData clone)
	        {
		        bonusAmount = clone.bonusAmount;
	        }

			public void ApplyBonusData(BonusData clone)
			{
				bonusAmount = clone.bonusAmount;
			}
        }
		#endregion
	}
}
