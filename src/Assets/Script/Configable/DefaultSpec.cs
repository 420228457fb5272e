/*
 * Holds the slot machine configuration edited in the inspector and answers lookups against it: bet
 * values, auto-spin options, symbol ids and pay tables, win lines, timings, jackpot, free-spin and
 * pre-free-spin flags. DefaultSpec exposes its nested serializable sections through read-only
 * properties and a few forwarding methods. The nested classes turn raw inspector arrays into the
 * shapes other components take, such as ReelObjectSymbol lists with ids assigned,
 * DynamicPayController setup arrays and SymbolCrucialInfo objects. Most timing lookups scan a
 * small array for a matching enum key and fall back to zero when nothing matches.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Utils;
using Reel = ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.PayTable;
using BriveMex.Language;
using ValbeTia.SlotMachine.UnityUI.Line;

namespace ValbeTia.SlotMachine.UnityUI
{
    [System.Serializable]
    public class DefaultSpec : SlotMachineController.FlowExecutor
    {
        /// <summary>
        /// Defaults to EN and CN until the serialized value replaces it.
        /// </summary>
        [SerializeField] LocaleType[] supportedLanguages = new LocaleType[] { LocaleType.EN, LocaleType.CN };
        [SerializeField] BetValue betValue;
        [SerializeField] AutoSpin autoSpin;
        [SerializeField] Symbol symbol;
        [SerializeField] Line line;
        [SerializeField] Delay delay;
        [SerializeField] Jackpot jackpot;
        /// <summary>
        /// Constructed in the field initializer so its field defaults, such as
        /// resumeAutoSpinCheckingOnFinalEnd being true, exist even when the spec is created from
        /// code.
        /// </summary>
        [SerializeField] FreeSpin freeSpin = new FreeSpin();
        [SerializeField] PreFreeSpin preFreeSpin = new PreFreeSpin();
        public LocaleType[] SupportedLanguages { get { return supportedLanguages; } }
        public Symbol SymbolData { get { return symbol; } }
        public Line LineData { get { return line; } }
        public Delay GeneralDelay { get { return delay; } }
        public Jackpot JackpotData { get { return jackpot; } }
        public FreeSpin FreeSpinData { get { return freeSpin; } }
        public PreFreeSpin PreFreeSpinData { get { return preFreeSpin; } }

        /// <summary>
        /// Returns the configured array itself rather than a copy, so a caller that writes into it
        /// changes the spec.
        /// </summary>
        public long[] availableBetValues
        {
            get
            {
                return betValue.availableBetValues;
            }
        }

        /// <summary>
        /// Builds a new list on each access, ordered so that option indexes match
        /// GetAutoSpinCountByIndex.
        /// </summary>
        public List<SelectableItemGroup.ItemSetupProperties> AutoSpinOptionStrings
        {
            get
            {
                return autoSpin.GetOptionParameters();
            }
        }

        public int GetAutoSpinCountByIndex(int index)
        {
            return autoSpin.GetSpinCountByIndex(index);
        }

        public Sprite GetAutoSpinInfinitySprite()
        {
            return autoSpin.infinityImage;
        }

        public Sprite GetJackpotIconSprite()
        {
            return jackpot.GetIcon();
        }

        [System.Serializable]
        public class BetValue
        {
            public long[] availableBetValues;
        }

        [System.Serializable]
        public class AutoSpin
        {
            public int[] availableAutoSpinCount;
            public bool hasInfinity = false;
            public Sprite infinityImage = null;

            /// <summary>
            /// Maps an option index back to a spin count. When hasInfinity is set, the index one
            /// past the last configured count is the infinity option and yields -1. For example,
            /// with counts {10, 25, 50} and infinity, index 1 gives 25 and index 3 gives -1. Any
            /// other out-of-range index throws IndexOutOfRangeException.
            /// </summary>
            public int GetSpinCountByIndex(int index)
            {
                if (hasInfinity)
                {
                    if (index == availableAutoSpinCount.Length)
                        return -1;
                    else
                        return availableAutoSpinCount[index];
                }
                else
                    return availableAutoSpinCount[index];
            }

            /// <summary>
            /// Each configured count becomes a text option in array order. The infinity option goes
            /// last when enabled, shown as infinityImage if one is set and otherwise as the ∞
            /// character.
            /// </summary>
            public List<SelectableItemGroup.ItemSetupProperties> GetOptionParameters()
            {
                List<SelectableItemGroup.ItemSetupProperties> result = new List<SelectableItemGroup.ItemSetupProperties>();
                for (int i = 0; i < availableAutoSpinCount.Length; i++)
                    result.Add(new SelectableItemGroup.ItemSetupProperties(availableAutoSpinCount[i].ToString()));
                if (hasInfinity)
                {
                    if (infinityImage != null)
                    {
                        result.Add(new SelectableItemGroup.ItemSetupProperties(infinityImage));
                    }
                    else
                    {
                        result.Add(new SelectableItemGroup.ItemSetupProperties("∞"));
                    }
                }
                return result;
            }
        }

        [System.Serializable]
        public class Delay
        {
            [SerializeField] CrucialEvent crucialEventDelay;
            [SerializeField] float preCrucialEventTriggerDelay;
            [SerializeField] float minReelSpinDuration;
            [SerializeField] AutoSpin autoSpinDelay;
            [SerializeField] float minResultPresentMatureTime;
            [SerializeField] WinAmountCoinLoop winAmountCoinLoop;

            public CrucialEvent CrucialEventDelay { get { return crucialEventDelay; } }
            public float PreCrucialEventTriggerDelay { get { return preCrucialEventTriggerDelay; } }
            public float MinReelSpinDuration { get { return minReelSpinDuration; } }
            public AutoSpin AutoSpinDelay { get { return autoSpinDelay; } }
            public float MinResultPresentMatureTime { get { return minResultPresentMatureTime; } }

            /// <summary>
            /// Forwards to winAmountCoinLoop, which checks crucial-event overwrites before the
            /// layout table.
            /// </summary>
            public float GetCoinLoopDuration(SlotMachineController.MainLayoutHandler.Layout layout, float winAmount, List<CrucialEventConditionChecker.EventTriggerProperties> triggeredEvents)
            {
                return winAmountCoinLoop.GetCoinLoopDuration(layout, winAmount, triggeredEvents);
            }

            [System.Serializable]
            public class CrucialEvent
            {
                [SerializeField] EventProperties[] preTriggerDelay;
                [SerializeField] EventProperties[] postTriggerDelay;

                public float GetPreTriggerEventDelay(CrucialEventConditionChecker.CrucialEventType crucialEvent)
                {
                    return GetTriggerEventDelay(crucialEvent, preTriggerDelay);
                }

                public float GetPostTriggerEventDelay(CrucialEventConditionChecker.CrucialEventType crucialEvent)
                {
                    return GetTriggerEventDelay(crucialEvent, postTriggerDelay);
                }

                /// <summary>
                /// Linear scan in which the first entry with a matching event wins. An event with
                /// no entry gets 0, so unlisted events add no wait.
                /// </summary>
                private float GetTriggerEventDelay(CrucialEventConditionChecker.CrucialEventType crucialEvent, EventProperties[] properties)
                {
                    for (int i = 0; i < properties.Length; i++)
                        if (properties[i].crucialEvent == crucialEvent)
                            return properties[i].delay;
                    return 0.0f;
                }
                
                [System.Serializable]
                public class EventProperties
                {
                    public CrucialEventConditionChecker.CrucialEventType crucialEvent;
                    public float delay;
                }
            }

            [System.Serializable]
            public class AutoSpin
            {
                [SerializeField] float hitDelay;
                /// <summary>
                /// HitDelay is the only auto-spin delay with a setter, so it alone can be changed
                /// at runtime.
                /// </summary>
                public float HitDelay { get { return hitDelay; } set { hitDelay = value; } }
                [SerializeField] float missDelay;
                public float MissDelay { get { return missDelay; } }
                [SerializeField] float crucialDelay;
                public float CrucialDelay { get { return crucialDelay; } }
            }

            [System.Serializable]
            public class WinAmountCoinLoop
            {
                [SerializeField] LayoutProperties[] layoutPropertieses;
                [SerializeField] CrucialEventOverwriteHandler crucialEventOverwriteHandler = new CrucialEventOverwriteHandler();

                /// <summary>
                /// Resolution order: a nonzero overwrite from the triggered crucial events takes
                /// priority. Otherwise the entry for the current layout picks a duration by win
                /// amount. If no entry exists for the layout, an error is logged and 0 is returned.
                /// </summary>
                public float GetCoinLoopDuration(SlotMachineController.MainLayoutHandler.Layout layout, float winAmount, List<CrucialEventConditionChecker.EventTriggerProperties> triggeredEvents)
                {
                    if (crucialEventOverwriteHandler != null)
                    {
                        float overwriteDuration = crucialEventOverwriteHandler.GetOverwriteDuration(triggeredEvents);
                        // 0 means no triggered event has an overwrite, so an overwrite entry
                        // configured with duration 0 behaves the same as having no entry.
                        if (overwriteDuration != 0)
                            return overwriteDuration;
                    }
                    
                    for (int i = 0; i < layoutPropertieses.Length; i++)
                        if (layoutPropertieses[i].layout == layout)
                            return layoutPropertieses[i].GetCoinLoopDuration(winAmount);
                    Debug.LogError("no layout properties found when called GetCoinLoopDuration");
                    return 0.0f;
                }

                [System.Serializable]
                public class LayoutProperties
                {
                    public SlotMachineController.MainLayoutHandler.Layout layout;
                    public AmountMeasureProperties[] measurePropertieses;
                    
                    /// <summary>
                    /// Picks the threshold with the largest amount not above winAmount, which is
                    /// the smallest non-negative difference. For example, thresholds 0→1s, 100→2s
                    /// and 500→4s with winAmount 250 give differences 250, 150 and -250, so 2s is
                    /// returned. A win below every threshold logs an error and returns 0.
                    /// </summary>
                    public float GetCoinLoopDuration(float winAmount)
                    {
                        float smallestDifferent = float.MaxValue;
                        AmountMeasureProperties targetProperties = null;

                        for (int i = 0; i < measurePropertieses.Length; i++)
                        {
                            float difference = winAmount - measurePropertieses[i].amount;
                            // The strict less-than means that when two entries share the same
                            // amount, the earlier one is kept.
                            if (difference >= 0 &&  difference < smallestDifferent)
                            {
                                targetProperties = measurePropertieses[i];
                                smallestDifferent = difference;
                            }
                        }

                        if (targetProperties != null)
                            return targetProperties.duration;
                        Debug.LogError("no duration getted");
                        return 0f;
                    }
                    
                    [System.Serializable]
                    public class AmountMeasureProperties
                    {
                        public float amount;
                        public float duration;
                    }
                }
                
                [System.Serializable]
                public class CrucialEventOverwriteHandler
                {
                    [SerializeField] Properties[] propertieses;

                    /// <summary>
                    /// Seeds four events with 2 seconds each; serialized inspector values replace
                    /// these defaults.
                    /// </summary>
                    public CrucialEventOverwriteHandler()
                    {
                        propertieses = new Properties[4];
                        propertieses[0] = new Properties(CrucialEventConditionChecker.CrucialEventType.FreeSpin, 2f);
                        propertieses[1] = new Properties(CrucialEventConditionChecker.CrucialEventType.PreFreespin, 2f);
                        propertieses[2] = new Properties(CrucialEventConditionChecker.CrucialEventType.Jackpot, 2f);
                        propertieses[3] = new Properties(CrucialEventConditionChecker.CrucialEventType.ReSpin, 2f);
                    }
                    
                    /// <summary>
                    /// Returns the longest duration among the entries whose event type appears in
                    /// triggeredEvents. It returns 0 when nothing matches or when either list is
                    /// null or empty. For example, with the defaults and FreeSpin plus Jackpot
                    /// triggered, the result is max(2, 2) = 2.
                    /// </summary>
                    public float GetOverwriteDuration(List<CrucialEventConditionChecker.EventTriggerProperties> triggeredEvents)
                    {
                        if (propertieses == null || propertieses.Length ==0 || triggeredEvents == null || triggeredEvents.Count == 0)
                            return 0.0f;
                        float duration = 0.0f;
                        for (int i = 0; i < propertieses.Length; i++)
                        {
                            for (int j = 0; j < triggeredEvents.Count; j++)
                            {
                                // The break stops after the first triggered event matching this
                                // entry, so duplicate triggered events do not change the result.
                                Properties targetProperty = propertieses[i];
                                if (targetProperty.eventType == triggeredEvents[j].crucialEvent)
                                {
                                    if (targetProperty.duration > duration)
                                        duration = targetProperty.duration;
                                    break;
                                }
                            }
                        }
                        return duration;
                    }

                    [System.Serializable]
                    public class Properties
                    {
                        public CrucialEventConditionChecker.CrucialEventType eventType;
                        public float duration;

                        public Properties(CrucialEventConditionChecker.CrucialEventType eventType, float duration)
                        {
                            this.eventType = eventType;
                            this.duration = duration;
                        }
                    }
                }
            }
        }

        [System.Serializable]
        public class Symbol
        {
            [SerializeField] int[] wildIds;
            [SerializeField] int freeSpinId;
            [SerializeField] int jackpotId;
            /// <summary>
            /// The empty-array initializer lets GetFreeSpinIds loop over nothing when no alternates
            /// were set.
            /// </summary>
            [SerializeField] int[] altFreeSpinIds = new int[]{};
            [SerializeField] int bonusId = 3;
            [SerializeField] SymbolProperties[] symbolPropertieses;
            [SerializeField] MixSymbolPayProperties[] mixSymbolPayPropertieses;
            [SerializeField] ClimaxInfo[] climaxInfos;

            public int[] WildIds { get { return wildIds; } }
            public int BonusId { get { return bonusId; } }
            public int JackpotId { get { return jackpotId; } }
            
            /// <summary>
            /// Calls InitId with the configured symbolId on each referenced symbol object before
            /// adding it to the result. Entries with no symbol object are logged and skipped, so
            /// the result can be shorter than symbolPropertieses.
            /// </summary>
            public List<Reel.ReelObjectSymbol> GetReelObjectSymbols()
            {
                List<Reel.ReelObjectSymbol> result = new List<Reel.ReelObjectSymbol>();
                for (int i = 0; i < symbolPropertieses.Length; i++)
                {
                    Reel.ReelObjectSymbol symbol = symbolPropertieses[i].reelObjectSymbol;
                    if (symbol == null)
                    {
                        Debug.LogError("DefaultSpec -> Symbol -> GetReelObjectSymbols : detected properties with null reference on symbol object!");
                        continue;
                    }    
                    symbol.InitId(symbolPropertieses[i].symbolId);
                    result.Add(symbol);
                }
                return result;
            }

            /// <summary>
            /// Creates one SymbolCrucialInfo per ClimaxInfo. The arguments are passed in
            /// constructor order: ids, required count, active reel indexes, max reveal count on a
            /// reel, then linked.
            /// </summary>
            public List<Reel.ReelResultPresentExecutor.SymbolCrucialInfo> GetSymbolsClimaxInfos()
            {
                List<Reel.ReelResultPresentExecutor.SymbolCrucialInfo> result = new List<Reel.ReelResultPresentExecutor.SymbolCrucialInfo>();
                for (int i = 0; i < climaxInfos.Length; i++)
                    result.Add(new Reel.ReelResultPresentExecutor.SymbolCrucialInfo(climaxInfos[i].ids, climaxInfos[i].countRequiredToTrigger,climaxInfos[i].activeReelIndexes,climaxInfos[i].maxRevealCountOnReel,climaxInfos[i].linked));
                return result;
            }

            [System.Serializable]
            public class SymbolProperties
            {
                public int symbolId;
                public PayInfo[] payInfos;
                public Reel.ReelObjectSymbol reelObjectSymbol;

                [System.Serializable]
                public class PayInfo
                {
                    public int set;
                    public int count;
                    public int amount;
                }
            }

            [System.Serializable]
            public class MixSymbolPayProperties
            {
                public int[] symbolIds;
                public SymbolProperties.PayInfo[] payInfos;
            }

            [System.Serializable]
            public class ClimaxInfo
            {
                public int[] ids;
                public int[] activeReelIndexes;
                public int countRequiredToTrigger;
                /// <summary>
                /// Defaults to at most one reveal per reel, unlinked.
                /// </summary>
                public int maxRevealCountOnReel = 1;
                public bool linked = false;
            }

            /// <summary>
            /// Single symbols come first, each wrapped in a one-element id array with the flag
            /// false. Mix groups follow with the flag true. A null mixSymbolPayPropertieses is
            /// skipped, while the single-symbol array is indexed directly.
            /// </summary>
            public DynamicPayController.SymbolSetupProperties[] GetPaytableSymbolSetupPropertieses()
            {
                List<DynamicPayController.SymbolSetupProperties> properties = new List<DynamicPayController.SymbolSetupProperties>();
                for (int i = 0; i < symbolPropertieses.Length; i++)
                    properties.Add(new DynamicPayController.SymbolSetupProperties(new int[] { symbolPropertieses[i].symbolId }, false, ConvertToPayInfos(symbolPropertieses[i].payInfos)));
                if (mixSymbolPayPropertieses != null)
                {
                    for (int i = 0; i < mixSymbolPayPropertieses.Length; i++)
                        properties.Add(new DynamicPayController.SymbolSetupProperties(mixSymbolPayPropertieses[i].symbolIds, true, ConvertToPayInfos(mixSymbolPayPropertieses[i].payInfos)));
                }
                return properties.ToArray();
            }
            
            /// <summary>
            /// The primary freeSpinId always comes first, followed by the alternates in array
            /// order.
            /// </summary>
            public int[] GetFreeSpinIds()
            {
                List<int> ids = new List<int>();
                ids.Add(freeSpinId);
                for (int i = 0; i < altFreeSpinIds.Length; i++)
                    ids.Add(altFreeSpinIds[i]);
                return ids.ToArray();
            }

            /// <summary>
            /// Copies set, count and amount one-to-one into the pay symbol's PayInfo type, keeping
            /// the array order and length.
            /// </summary>
            private DynamicPaySymbol.PayInfo[] ConvertToPayInfos(SymbolProperties.PayInfo[] specPayInfos)
            {
                DynamicPaySymbol.PayInfo[] result = new DynamicPaySymbol.PayInfo[specPayInfos.Length];
                for(int i=0; i< specPayInfos.Length; i++)
                {
                    result[i] = new DynamicPaySymbol.PayInfo(specPayInfos[i].set, specPayInfos[i].count, specPayInfos[i].amount);
                }
                return result;
            }
        }

        [System.Serializable]
        public class Line
        {
            [SerializeField] LineController.LinePropertiesHandler.LineProperties[] winLineProperties;
            public LineController.LinePropertiesHandler.LineProperties[] WinLinePorperties { get { return winLineProperties; } }
        }

        [System.Serializable]
        public class Jackpot
        {
            [SerializeField] Sprite jackpotIconSprite;
            /// <summary>
            /// Both jackpot behaviours default to on until the inspector changes them.
            /// </summary>
            [SerializeField] bool showPaytableWhenEnterJackpot = true;
            [SerializeField] bool hidePlayBarWhenEnterJackpot = true;

            public Sprite GetIcon()
            {
                return jackpotIconSprite;
            }

            public bool ShouldShowPaytableContent()
            {
                return showPaytableWhenEnterJackpot;
            }

            public bool ShouldHidePlayBar()
            {
                return hidePlayBarWhenEnterJackpot;
            }
        }
        
        [System.Serializable]
        public class PreFreeSpin
        {
            /// <summary>
            /// Defaults to true until the inspector changes it.
            /// </summary>
            [SerializeField] bool exitPreFreeSpinWhenReceiveRespond = true;

            public bool ExitPreFreeSpinWhenReceiveRespond { get { return exitPreFreeSpinWhenReceiveRespond; } }
        }

        [System.Serializable]
        public class FreeSpin
        {
            public enum EnterBetIdentifier
            {
                TotalBet,
                AverageBet,
            }

            public enum SymbolHighlightVariant
            {
                All,
                None,
                Connected,
            }
            
            /// <summary>
            /// Unset enum fields take their first member, so enterBetIdentifier defaults to
            /// TotalBet and symbolHighlightVariant defaults to All.
            /// </summary>
            [SerializeField] EnterBetIdentifier enterBetIdentifier;
            [SerializeField] bool resumeAutoSpinCheckingOnFinalEnd = true;
            [SerializeField] bool dormantOtherSymbolsOnTrigger;
            [SerializeField] SymbolHighlightVariant symbolHighlightVariant;

            public bool ResumeAutoSpinCheckingOnFinalEnd { get { return resumeAutoSpinCheckingOnFinalEnd; } }

            public EnterBetIdentifier GetEnterBetIdentifier()
            {
                return enterBetIdentifier;
            }

            /// <summary>
            /// The setters let code change these two choices at runtime without going through the
            /// inspector.
            /// </summary>
            public void SetEnterBetIdentifier(EnterBetIdentifier value)
            {
                enterBetIdentifier = value;
            }

            public SymbolHighlightVariant GetSymbolHighlightVariant()
            {
                return symbolHighlightVariant;
            }

            public void SetSymbolHighlightVariant(SymbolHighlightVariant value)
            {
                symbolHighlightVariant = value;
            }
            
            public bool GetIsDormantOtherSymbolsOnTrigger()
            {
                return dormantOtherSymbolsOnTrigger;
            }
        }
    }
}
