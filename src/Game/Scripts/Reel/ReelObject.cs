/*
 * Drives one slot-machine reel column: it keeps an ordered background strip of symbol objects
 * (`symbols`, slot 0 at the bottom) and a set of result symbols (`foregroundSymbols`, one per
 * visible slot). Callers must run `SetupCallbacks` first, then `Setup`, then
 * `SetupForegroundSymbol`, because generation goes through the injected factory and destroyer
 * delegates. While `spinning` is set, `FixedUpdate` shifts every strip symbol by `spinSpeed`,
 * culls symbols whose top edge falls below `yStartPos` and refills them near `yTopEndPos`. On
 * stop, pending result symbols are written into the strip through
 * `ApplyPendingForegroundSymbolUpdate`. They are then reparented under `foregroundHolder` and
 * driven through state triggers, with lifecycle callbacks and named external events fired along
 * the way.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.Reel.SubFeature;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// Subclasses supply the reel geometry, the in-frame query, the top spawnable slot lookup and
    /// the area test through the four Execute hooks; all strip bookkeeping below is shared.
    /// </summary>
    public abstract class ReelObject : MonoBehaviour
    {
        /// <summary>
        /// Number of visible result slots: `SetupForegroundSymbol` demands exactly this many ids,
        /// and the background-only state loops skip this many leading strip slots.
        /// </summary>
        [SerializeField] protected int  maxSymbolDisplay = 3;
        [SerializeField] protected GameObject container;
        [SerializeField] protected GameObject foregroundHolder;

        /// <summary>
        /// Local units per second added to every strip symbol's y on each physics step;
        /// `HardSetToFinalPresentForm` sets it to zero.
        /// </summary>
        public float          spinSpeed = 20;
        [SerializeField] protected Event               eventProperties;
        [SerializeField] protected GenericUnityEventTriggerHandler externalEventTriggerer;

        /// <summary>
        /// Only reverses the order used by `ActivateForegroundSymbol` and the `TriggerSymbolState`
        /// overloads; the location-index and dormant methods always walk slots in natural order.
        /// </summary>
        [SerializeField] protected bool               reverseSymbolStateExecutionOrder;
        [SerializeField] protected SymbolLayerHandler symbolLayerHandler;

        protected int                reelIndex;
        protected bool               spinning;
        /// <summary>
        /// Background strip ordered bottom to top, where slot i rests at `GetSlotIndexPos(i)`;
        /// entries can become null after `DestroyForegroundSymbol` or a moving
        /// `ReplaceForegroundSymbol`, which is why several loops skip nulls.
        /// </summary>
        protected List<ReelObjectSymbol> symbols;
        /// <summary>
        /// Result symbols indexed by visible slot; when made through `GenerateSymbol` with Replace
        /// they are the same objects as strip entries, so both lists can hold one instance.
        /// </summary>
        protected List<ReelObjectSymbol> foregroundSymbols;
        protected float              symbolHeight;
        /// <summary>
        /// `yStartPos` is the lower edge of strip slot 0 and the culling line; `yTopEndPos` is the
        /// reference height where culled symbols re-enter during spinning.
        /// </summary>
        protected float              yStartPos;
        protected float              yTopEndPos;
        protected Vector2            symbolSize;

        /// <summary>
        /// Strip size produced by `Setup`; `FixedUpdate` refills a culled symbol only while the
        /// strip holds this many symbols or fewer.
        /// </summary>
        private int                                                   symbolIdGenerateCount;
        protected Func<int, ReelObjectSymbol>                         generateSymbolFunc;
        protected Action<ReelObjectSymbol>                            destroySymbolFunc;
        protected Action<ReelObjectSymbol>                            foregroundSymbolApplyGeneratedCallback;
        protected Action<ReelObjectSymbol>                            backgroundSymbolGeneratedCallback;
        protected SymbolsDistributionHandler.ReelProperties           symbolGenerateInfoGetter;
        /// <summary>
        /// `StartSpin` always resets this to false, so culling must be disabled again after every
        /// spin start if needed.
        /// </summary>
        protected bool                                                disableSymbolCulling;
        protected PendingForegroundGenerateSymbolProperties[]         pendingForegorundSymbolReferences;
        public Action<List<ReelObjectSymbol>>                         reelStopMaturedCallback;
        public Action<ReelObject, PendingForegroundGenerateSymbolProperties[]> preForegroundSymbolsApplyCallback;
        public Action<List<ReelObjectSymbol>>                         foregroundSymbolsAppliedCallback;
        public Action<List<ReelObjectSymbol>>                         foregroundActivatedCallback;
        public Action<List<ReelObjectSymbol>>                         foregroundDeactivatedCallback;
        public Action<List<ReelObjectSymbol>>                         backgorundSymbolsUpdatedCallback;
        public Action<ReelResultPresentExecutor.ExecutorState, List<ReelObjectSymbol>> reelStateUpdatedCallback;
        
        /// <summary>
        /// Handed unchanged to the subclass top-slot lookup; it stays null until
        /// `SetRestrictReplaceLocationIndexes` is called.
        /// </summary>
        private List<int> restrictReplaceLocationIndexes;
        
        /* Accessor */
        public int MaxSymbolDisplay => maxSymbolDisplay;
        public int ReelIndex => reelIndex;
        public bool Spinning => spinning;
        public float SymbolHeight => symbolHeight;
        
        protected abstract void ExecuteCaptureReelSizingProperties(int symbolIdGenerateCount);
        protected abstract List<ReelObjectSymbol> ExecuteGetInFrameSymbols();
        protected abstract int ExecuteGetTopClosestSpawnableSymbolIndex(List<int> restrictReplaceLocationIndexes);
        protected abstract bool ExecuteCheckIsSymbolWithinForegroundReelArea(ReelObjectSymbol            targetSymbol);

        protected virtual void OnSymbolGenerated(ReelObjectSymbol symbolObject)
        {

        }

        /// <summary>
        /// Rebuilds the reel from scratch: destroys old symbols, stores the index and id source,
        /// lets the subclass capture sizing, then fills the strip with `symbolIdGenerateCount` idle
        /// symbols drawn in order from the id source.
        /// </summary>
        public void Setup(int reelIndex, int symbolIdGenerateCount, SymbolsDistributionHandler.ReelProperties symbolGenerateInfoGetter)
        {
            // Must run before the lists are replaced, since it walks the old lists; it does
            // nothing if no destroy delegate has been set yet.
            ClearAllSymbols();
            
            this.reelIndex                = reelIndex;
            this.symbolIdGenerateCount    = symbolIdGenerateCount;
            this.symbolGenerateInfoGetter = symbolGenerateInfoGetter;
            
            // Runs before generation because `GenerateSymbol` positions each symbol from
            // `yStartPos` and `symbolHeight`.
            ExecuteCaptureReelSizingProperties(symbolIdGenerateCount);
            
            spinning                      = false;

            symbols = new List<ReelObjectSymbol>();

            // Generate background symbols
            for (int i = 0; i < symbolIdGenerateCount; i++)
            {
                // The strip was just emptied, so index i always equals the count and each symbol
                // is appended at slot i.
                var generateSymbol = GenerateSymbol(symbolGenerateInfoGetter.GetNextSymbolId(), i, GenerateSymbolVariant.Normal, ReelSymbolState.Idle);

                if(backgroundSymbolGeneratedCallback != null) backgroundSymbolGeneratedCallback(generateSymbol);
            }
            
            // The result list starts empty; `ApplyPendingForegroundSymbolUpdate` and the
            // index-based getters need `SetupForegroundSymbol` to fill it first.
            foregroundSymbols = new List<ReelObjectSymbol>();
        }

        /// <summary>
        /// Must be called before `Setup`, which generates symbols through `generateSymbolFunc` and
        /// can only clear old ones once `destroySymbolFunc` is set.
        /// </summary>
        public void SetupCallbacks(Func<int, ReelObjectSymbol> generateSymbolFunc, Action<ReelObjectSymbol> destroySymbolFunc, Action<ReelObjectSymbol> foregroundSymbolApplyGeneratedCallback, Action<ReelObjectSymbol> backgroundSymbolGeneratedCallback)
        {
            this.generateSymbolFunc                = generateSymbolFunc;
            this.destroySymbolFunc                 = destroySymbolFunc;
            this.foregroundSymbolApplyGeneratedCallback = foregroundSymbolApplyGeneratedCallback;
            this.backgroundSymbolGeneratedCallback = backgroundSymbolGeneratedCallback;
        }
        
        public void SetSymbolGenerateInfoGetter(SymbolsDistributionHandler.ReelProperties symbolGenerateInfoGetter)
        {
            this.symbolGenerateInfoGetter = symbolGenerateInfoGetter;
        }
        
        /// <summary>
        /// Creates the visible result symbols and parks them under the foreground holder; a length
        /// mismatch logs an error and leaves everything unchanged.
        /// </summary>
        public void SetupForegroundSymbol(int[] symbolIds)
        {
            if (symbolIds.Length != maxSymbolDisplay)
            {
                Debug.LogError($"incompatible betweem symbol ids count and reel symbol display count, requested count: {symbolIds.Length}, setted count: {maxSymbolDisplay}");
                return;
            }

            for (int i = 0; i < maxSymbolDisplay; i++)
            {
                // The Replace variant at strip index i destroys the strip symbol there and puts
                // the new one in its place and position, so result slot i and strip slot i share
                // one object.
                foregroundSymbols.Add(GenerateSymbol(symbolIds[i], i, GenerateSymbolVariant.Replace, ReelSymbolState.Idle, i, new Vector2(reelIndex, i)));
            }
            
            SetForegroundActivation(true);
        }

        public void StartSpin()
        {
            spinning             = true;
            disableSymbolCulling = false;
            TriggerExternalEvent("StartSpin");
            
            // Moves result symbols back under the strip container so they travel with the spinning
            // strip instead of staying fixed on the foreground holder.
            SetForegroundActivation(false);
        }
        
        public void StopSpin()
        {
            spinning             = false;
            TriggerExternalEvent("StopSpin");

            // Runs after `spinning` is cleared, on whatever result symbols are current at that
            // moment.
            WholeReelSymbolRevealChecking();
        }

        public void OnReelSpinExecutionMatured()
        {
            TriggerExternalEvent("SpinMatured");
            TriggerAllSymbolState(ReelSymbolState.Spining);
        }

        public void OnReelPreStop()
        {
            TriggerExternalEvent("PreStop");
        }

        /// <summary>
        /// Order matters to listeners: the stop callback sees the result symbols first, then every
        /// strip symbol gets ExitSpin, then the external event fires, and finally the inspector
        /// event receives an array copy.
        /// </summary>
        public void OnReelStopMatured()
        {
            if(reelStopMaturedCallback != null)
                reelStopMaturedCallback(foregroundSymbols);

            TriggerAllSymbolState(ReelSymbolState.ExitSpin);
            
            TriggerExternalEvent("StopMatured");
            if(eventProperties.onStopMatured != null)
                eventProperties.onStopMatured.Invoke(foregroundSymbols.ToArray());
        }

        /// <summary>
        /// `SetParent` with one argument keeps world positions, so reparenting moves no symbol on
        /// screen; null result slots are skipped.
        /// </summary>
        public void SetForegroundActivation(bool toActive)
        {
            Transform targetParent = toActive ? foregroundHolder.transform : container.transform;
            for (int i = 0; i < foregroundSymbols.Count; i++)
            {
                if (foregroundSymbols[i] == null) continue;
                foregroundSymbols[i].transform.SetParent(targetParent);
            }
            
            if (toActive)
            {
                if(foregroundActivatedCallback != null)
                    foregroundActivatedCallback(foregroundSymbols);
            }
            else
            {
                // The deactivation listener receives the background strip rather than the result
                // list.
                if(foregroundDeactivatedCallback != null)
                    foregroundDeactivatedCallback(symbols);
            }
        }

        public void UpdateForegroundSymbolPendingInfo(PendingForegroundGenerateSymbolProperties[] pendingForegorundSymbolReferences)
        {
            this.pendingForegorundSymbolReferences = pendingForegorundSymbolReferences;
        }

        /// <summary>
        /// Applies pending results with no exclusions; see the two-argument overload.
        /// </summary>
        public void ApplyPendingForegroundSymbolUpdate(bool toReelTop)
        {
            ApplyPendingForegroundSymbolUpdate(toReelTop, null);
        }
        
        /// <summary>
        /// Writes the pending result symbols into the strip and the result list, either at the
        /// bottom or just above the topmost spawnable strip slot;
        /// `UpdateForegroundSymbolPendingInfo` must have been called with an array no longer than
        /// `foregroundSymbols`.
        /// </summary>
        public void ApplyPendingForegroundSymbolUpdate(bool toReelTop, List<int> exceptionIds)
        {
            // Listeners run before the loop and get the same array instance, so changes they make
            // to its entries are what gets applied.
            if(preForegroundSymbolsApplyCallback != null)
                preForegroundSymbolsApplyCallback(this, pendingForegorundSymbolReferences);
            
            // Example: if the subclass reports top spawnable index 5 and three results are
            // pending, they land at strip indices 6, 7 and 8; with `toReelTop` false they replace
            // indices 0, 1 and 2 in place.
            int gapCounter = toReelTop ? GetReelTopClosestSpawnableSymbolIndex() + 1 : 0;
            for(int i = 0; i < pendingForegorundSymbolReferences.Length; i++)
            {
                int spawnTargetIndex = gapCounter + i;
                
                // A pending id in `exceptionIds` leaves the existing result symbol in that slot
                // untouched; its result index passes through the implicit `Vector2Int` to
                // `Vector2` conversion.
                if(exceptionIds == null || !exceptionIds.Contains(pendingForegorundSymbolReferences[i].symbolReference.Id))
                    foregroundSymbols[i] = GenerateSymbol(pendingForegorundSymbolReferences[i].symbolReference.Id, spawnTargetIndex, GenerateSymbolVariant.Replace, ReelSymbolState.Idle, i, pendingForegorundSymbolReferences[i].resultIndex);
                
                // Called for every slot, including excluded ones, so this delegate must be set and
                // receives whichever symbol occupies the slot.
                foregroundSymbolApplyGeneratedCallback(foregroundSymbols[i]);
            }
            
            if(foregroundSymbolsAppliedCallback != null)
                foregroundSymbolsAppliedCallback(foregroundSymbols);
        }

        public bool ActivateForegroundSymbol(int symbolId)
        {
            return ActivateForegroundSymbol(new int[] {symbolId});
        }
        
        /// <summary>
        /// Puts every result symbol whose id is listed into Activate, walking a copy so a reversed
        /// order never alters the stored list. It returns true if at least one matched, false for
        /// an empty id array. An id listed twice triggers Activate twice on the same symbol.
        /// </summary>
        public bool ActivateForegroundSymbol(int[] symbolIds)
        {
            List<ReelObjectSymbol> copyForSort = new List<ReelObjectSymbol>(foregroundSymbols);
            if (reverseSymbolStateExecutionOrder) copyForSort.Reverse();
            bool anyFound = false;
            for (int i = 0; i < copyForSort.Count; i++)
            {
                ReelObjectSymbol symbol = copyForSort[i];
                for(int j = 0; j < symbolIds.Length; j++)
                {
                    if (symbol.Id == symbolIds[j])
                    {
                        symbol.TriggerState(ReelSymbolState.Activate, "");
                        anyFound = true;
                    }
                }
            }

            return anyFound;
        }
        
        /// <summary>
        /// Treats the array as a set of result slot positions: listed slots go to Activate, every
        /// other slot goes to Dormant. Example: `[0, 2]` on three slots gives Activate, Dormant,
        /// Activate.
        /// </summary>
        public void ActivateForegroundSymbolByLocationIndex(int[] locationIndexes)
        {
            for (int i = 0; i < foregroundSymbols.Count; i++)
            {
                bool match = false;
                for(int j = 0; j < locationIndexes.Length; j++)
                {
                    if (i == locationIndexes[j])
                    {
                        match = true;
                        break;
                    }    
                }

                if (match)
                {
                    foregroundSymbols[i].TriggerState(ReelSymbolState.Activate, "");
                    
                }
                else
                {
                    foregroundSymbols[i].TriggerState(ReelSymbolState.Dormant, "");
                }
            }
        }
        
        public void SetForegroundSymbolDormantExcept(int exceptId)
        {
            SetForegroundSymbolDormantExcept(new int[]{exceptId});
        }
        
        /// <summary>
        /// Sends Dormant to every result symbol whose id is not listed; symbols with listed ids
        /// receive no state change at all.
        /// </summary>
        public void SetForegroundSymbolDormantExcept(int[] exceptIds)
        {
            for(int i = 0; i < foregroundSymbols.Count; i++)
            {
                ReelObjectSymbol symbol = foregroundSymbols[i];
                
                bool consider = false;
                for(int j = 0; j < exceptIds.Length; j++)
                {
                    if (symbol.Id == exceptIds[j])
                    {
                        consider = true;
                        break;
                    }
                }
                if (!consider) 
                    symbol.TriggerState(ReelSymbolState.Dormant, "");
            }
        }

        /// <summary>
        /// Each result symbol is triggered at most once, because the inner loop breaks on the first
        /// matching id.
        /// </summary>
        public void TriggerSymbolState(int[] ids, ReelSymbolState symbolState)
        {
            List<ReelObjectSymbol> symbolsRef = new List<ReelObjectSymbol>(foregroundSymbols);
            if(reverseSymbolStateExecutionOrder) symbolsRef.Reverse();
            
            for (int i = 0; i < symbolsRef.Count; i++)
            {
                for (int j = 0; j < ids.Length; j++)
                {
                    if (symbolsRef[i].Id == ids[j])
                    {
                        symbolsRef[i].TriggerState(symbolState, "");
                        break;
                    }
                }
            }
        }
        
        public void TriggerSymbolState(ReelSymbolState symbolState)
        {
            List<ReelObjectSymbol> symbolsRef = new List<ReelObjectSymbol>(foregroundSymbols);
            if(reverseSymbolStateExecutionOrder) symbolsRef.Reverse();
            
            for (int i = 0; i < symbolsRef.Count; i++)
            {
                if (symbolsRef[i] == null) continue;
                
                symbolsRef[i].TriggerState(symbolState, "");
            }
        }
        
        /// <summary>
        /// Skips the first `maxSymbolDisplay` strip slots. Example: with 3 visible slots and 10
        /// strip symbols, -1 triggers slots 3 to 9, while 2 triggers slots 3 and 4. Callers must
        /// keep `maxSymbolDisplay + specificCount` within the strip count.
        /// </summary>
        public void TriggerBackgroundSymbolState(ReelSymbolState symbolState, int specificCount = -1)
        {
            int start = maxSymbolDisplay;
            var end = specificCount == -1 ? symbols.Count : start + specificCount;
            
            for(int i = start; i < end; i++)
                symbols[i].TriggerState(symbolState, "");
        }

        public void TriggerAllSymbolState(ReelSymbolState symbolState)
        {
            for(int i = 0; i < symbols.Count; i++)
                symbols[i].TriggerState(symbolState, "");
        }

        /// <summary>
        /// Converts a slot's local position into world space using the holder's lossy scale and
        /// position only, ignoring rotation. Example: slot 1 with `yStartPos` 0 and height 100
        /// gives (0,150,0); at scale 0.5 with the holder at (2,0,0), the result is (2,75,0).
        /// </summary>
        public Vector3 GetIndexGlobalPos(int targetIndex)
        {
            Vector3 targetPosition = GetSlotIndexPos(targetIndex);
            targetPosition.Scale(foregroundHolder.transform.lossyScale);
            return targetPosition + foregroundHolder.transform.position;
        }
        
        public Vector3 GetSymbolPos(int symbolPosIndex)
        {
            return foregroundSymbols[symbolPosIndex].transform.position;
        }

        public bool IsSymbolWithTargetedPosIndexIsTargetedSymbol(int symbolPosIndex, int targetedSymbolId)
        {
            return foregroundSymbols[symbolPosIndex].Id == targetedSymbolId;
        }

        public GameObject GetSymbolGameObject(int symbolPosIndex)
        {
            if (foregroundSymbols[symbolPosIndex] == null) return null;
            return foregroundSymbols[symbolPosIndex].gameObject;
        }

        public ReelObjectSymbol GetSymbolObject(int symbolPosIndex)
        {
            return foregroundSymbols[symbolPosIndex];
        }

        public ReelObjectSymbol GetBackgroundSymbolObject(int symbolPosIndex)
        {
            return symbols[symbolPosIndex];
        }
        
        public List<ReelObjectSymbol> GetBackgroundSymbolObjects()
        {
            return new List<ReelObjectSymbol>(symbols);
        }

        public List<ReelObjectSymbol> GetForegroundSymbolObjects()
        {
            return new List<ReelObjectSymbol>(foregroundSymbols);
        }
        
        /// <summary>
        /// Returns -1 for a slot emptied by `DestroyForegroundSymbol` or a moving replacement.
        /// </summary>
        public int GetSymbolId(int symbolPosIndex)
        {
            if (foregroundSymbols[symbolPosIndex] != null)
                return foregroundSymbols[symbolPosIndex].Id;

            return -1;
        }

        public bool CheckIsSymbolWithinForegroundReelArea(ReelObjectSymbol targetSymbol)
        {
            return ExecuteCheckIsSymbolWithinForegroundReelArea(targetSymbol);
        }
        
        public void TriggerExternalEvent(string key)
        {
            externalEventTriggerer.TriggerEvent(key);
        }
        
        public bool Contains(ReelObjectSymbol targetSymbolObject)
        {
            for (int i = 0; i < foregroundSymbols.Count; i++)
            {
                if (foregroundSymbols[i] == targetSymbolObject)
                    return true;
            }

            return false;
        }
        
        public void SetSymbolCullingActivation(bool toActivate)
        {
            disableSymbolCulling = !toActivate;
        }
        
        /// <summary>
        /// Jumps straight to the resting result without spin movement. `StopSpin` runs the
        /// whole-reel check on the results present before the pending ones are written at the
        /// bottom. The strip is then compacted and the results are parented to the foreground
        /// holder.
        /// </summary>
        public void HardSetToFinalPresentForm()
        {
            StopSpin();
            spinSpeed = 0;
            ApplyPendingForegroundSymbolUpdate(false);
            HardSetForegroundSymbolsPosition();
            SetForegroundActivation(true);
        }
        
        /// <summary>
        /// Centre of strip slot `index`, measured up from `yStartPos`. Example: with `yStartPos`
        /// -150 and height 100, slot 0 sits at -100 and slot 2 at 100.
        /// </summary>
        public Vector3 GetSlotIndexPos(int index)
        {
            return new Vector3(0, yStartPos + symbolHeight / 2 + index * symbolHeight, 0);
        }
        
        /// <summary>
        /// Removes strip symbols whose centre is below `yStartPos`, appends the same number of
        /// fresh ids at the top, then snaps every survivor to its slot so the strip is contiguous
        /// again.
        /// </summary>
        public void ResetSymbolsPosition()
        {
            int generateCount = 0;
            for (int i = symbols.Count - 1; i >= 0; i--)
            {
                if (symbols[i] == null) continue;
                
                if (symbols[i].transform.localPosition.y < yStartPos)
                {
                    DestroySymbol(symbols[i]);
                    symbols.RemoveAt(i);
                    generateCount++;
                }
            }
            
            // Re-generate
            for (int i = 0; i < generateCount; i++)
            {
                var generateSymbol = GenerateSymbol(symbolGenerateInfoGetter.GetNextSymbolId(), symbols.Count, GenerateSymbolVariant.Normal, ReelSymbolState.Idle);

                if(backgroundSymbolGeneratedCallback != null) backgroundSymbolGeneratedCallback(generateSymbol);
            }
            
            for (int i = 0; i < symbols.Count; i++)
            {
                if (symbols[i] == null) continue;
                
                // Replaces the whole local position, so any z offset is reset to 0, unlike
                // `HardSetForegroundSymbolsPosition`.
                symbols[i].transform.localPosition = GetSlotIndexPos(i);
            }
        }

        /// <summary>
        /// Drops every strip symbol below the first result symbol, appends the same number of new
        /// ones at the top, then snaps all slots. Example: if result slot 0 sits at strip index 4
        /// in a 12-symbol strip, indices 0 to 3 are removed and replaced, and the results end up at
        /// indices 0 onward.
        /// </summary>
        public void HardSetForegroundSymbolsPosition()
        {
            int generateCount = 0;
            // If result slot 0 is not in the strip, this is -1 and nothing is removed; only the
            // snap pass runs.
            int foregroundStartIndex = GetSymbolLocationIndex(foregroundSymbols[0]);
            for (int i = symbols.Count - 1; i >= 0; i--)
            {
                if (i < foregroundStartIndex)
                {
                    DestroySymbol(symbols[i]);
                    symbols.RemoveAt(i);
                    generateCount++;
                }
            }

            for (int i = 0; i < generateCount; i++)
            {
                int symbolId = symbolGenerateInfoGetter.GetNextSymbolId();
                var generateSymbol = GenerateSymbol(symbolId, symbols.Count, GenerateSymbolVariant.Normal, ReelSymbolState.Idle);

                if(backgroundSymbolGeneratedCallback != null) backgroundSymbolGeneratedCallback(generateSymbol);
            }
            
           for (int i = 0; i < symbols.Count; i++)
            {
                var slotIndexPos = GetSlotIndexPos(i);
                // Keeps each symbol's current z so any depth layering survives the snap.
                symbols[i].transform.localPosition = new Vector3(slotIndexPos.x, slotIndexPos.y, symbols[i].transform.localPosition.z);
            }
        }
        
        public List<ReelObjectSymbol> GetInFrameSymbols()
        {
            return ExecuteGetInFrameSymbols();
        }

        public void DestroySymbolObject(int symbolPosIndex)
        {
            DestroySymbol(foregroundSymbols[symbolPosIndex]);
        }

        public void OnReelPresentState(ReelResultPresentExecutor.ExecutorState executorState)
        {
            if(reelStateUpdatedCallback == null) return;
            
            if(executorState == ReelResultPresentExecutor.ExecutorState.Stopped)
                reelStateUpdatedCallback(ReelResultPresentExecutor.ExecutorState.Stopped, foregroundSymbols);
        }

        /// <summary>
        /// Replaces strip slots from `maxSymbolDisplay + 1` upward in place with fresh ids in the
        /// Spining state, keeping their positions. Example: 3 visible slots and 10 strip symbols
        /// refresh indices 4 to 9.
        /// </summary>
        public void RefreshGenerateBackgroundSymbols()
        {
            for (int i = maxSymbolDisplay + 1; i < symbols.Count; i++)
            {
                var generateSymbol = GenerateSymbol(symbolGenerateInfoGetter.GetNextSymbolId(), i, GenerateSymbolVariant.Replace, ReelSymbolState.Spining);
                if(backgroundSymbolGeneratedCallback != null) backgroundSymbolGeneratedCallback(generateSymbol);
            }
        }

        public int GetSymbolBackgroundPosIndex(ReelObjectSymbol targetSymbolObject)
        {
            for (int i = 0; i < symbols.Count; i++)
            {
                if (symbols[i] == targetSymbolObject)
                    return i;
            }

            return -1;
        }

        public int GetBackgroundSymbolObjectsCount()
        {
            return symbols.Count;
        }

        public void SetRestrictReplaceLocationIndexes(List<int> targetValue)
        {
            restrictReplaceLocationIndexes = targetValue;
        }

        /// <summary>
        /// Physics-step spin loop: moves the strip, culls and refills, then notifies listeners once
        /// per step if anything was refilled.
        /// </summary>
        private void FixedUpdate()
        {
            if (spinning)
            {
                float deltaSpinSpeed = spinSpeed * Time.fixedDeltaTime;

                List<RegenerateCulledSymbolProperties> regenerateCulledSymbolPropertiesCollection = new List<RegenerateCulledSymbolProperties>();
                // Walks backward so `RemoveAt` during culling never shifts the entries still to be
                // visited.
                for (int i = symbols.Count - 1; i >= 0; i--)
                {
                    if (symbols[i] == null) continue;
                    
                    symbols[i].transform.localPosition += new Vector3(0, deltaSpinSpeed, 0);

                    // Culls once a symbol's top edge is below the culling line, as long as culling
                    // has not been disabled.
                    if (!disableSymbolCulling && symbols[i].transform.localPosition.y + symbolHeight / 2 < yStartPos)
                    {
                        float lastYPos = symbols[i].transform.localPosition.y;
                        
                        DestroySymbol(symbols[i]);
                        symbols.RemoveAt(i);

                        // Culled symbols beyond the original strip size are dropped without a
                        // replacement, which shrinks an oversized strip back.
                        if (symbols.Count <= symbolIdGenerateCount)
                        {
                            // The culled symbol's overshoot below the line carries over to the
                            // re-entry point. Example: with `yStartPos` 0, height 100,
                            // `yTopEndPos` 500 and last y -60, the overshoot is -10 and the new
                            // centre is 500 - 10 - 50 = 440.
                            float culledOffsetY     = ((lastYPos + (symbolHeight / 2)) - yStartPos);
                            Vector3 proceedPosition = new Vector3(0, yTopEndPos + culledOffsetY - symbolHeight / 2);
                            
                            regenerateCulledSymbolPropertiesCollection.Add(new RegenerateCulledSymbolProperties(symbolGenerateInfoGetter.GetNextSymbolId(), proceedPosition.y));
                        }
                    }
                }

                // Generation waits until the cull loop ends, because appending inside the backward
                // loop would disturb its indices.
                for (int i = 0; i < regenerateCulledSymbolPropertiesCollection.Count; i++)
                {
                    var regenerateCulledSymbolProperties = regenerateCulledSymbolPropertiesCollection[i];
                    // Index 0 with Normal always appends to the end of the strip, and the computed
                    // slot position is overwritten on the next line.
                    var generateSymbol = GenerateSymbol(regenerateCulledSymbolProperties.symbolId, 0, GenerateSymbolVariant.Normal, ReelSymbolState.Spining);
                    generateSymbol.transform.localPosition = new Vector3(0, regenerateCulledSymbolProperties.yPos, 0);
                    
                    backgroundSymbolGeneratedCallback(generateSymbol);
                }
                
                if(regenerateCulledSymbolPropertiesCollection != null && regenerateCulledSymbolPropertiesCollection.Count != 0)
                {
                    if(backgorundSymbolsUpdatedCallback != null)
                        backgorundSymbolsUpdatedCallback(symbols);
                }
            }
        }

        /// <summary>
        /// Builds a symbol through the factory, parents it to the container and initialises it. The
        /// `foregroundIndex` argument decides whether the symbol gets a real reel coordinate with
        /// the result flag set, or a negative-infinity row with the flag cleared. It then places
        /// the symbol in the strip according to the variant; a null from the factory returns null
        /// with no strip change.
        /// </summary>
        public ReelObjectSymbol GenerateSymbol(int id, int index, GenerateSymbolVariant generateVariant, ReelSymbolState defaultState, int foregroundIndex = -1,Vector2 resultIndex = default)
        {
            var symbolObject = generateSymbolFunc(id);
            if (symbolObject == null) return null;

            symbolObject.transform.SetParent(container.transform);
            symbolObject.transform.localScale = Vector3.one;
            symbolObject.Setup(defaultState, foregroundIndex != -1 ? new Vector2(reelIndex, foregroundIndex) : new Vector2(reelIndex, float.NegativeInfinity), resultIndex, foregroundIndex != -1 ? true : false);
            
            symbolObject.transform.localPosition = new Vector3(0, yStartPos + symbolHeight / 2 + index * symbolHeight, 0);
            
            // Any index at or past the end appends, whatever the variant.
            if (index >= symbols.Count)
            {
                // Normal count
                symbols.Add(symbolObject);
            }
            else if (generateVariant == GenerateSymbolVariant.Replace)
            {
                // Replace
                Vector3 original = symbols[index].transform.localPosition;
                DestroySymbol(symbols[index]);
                
                symbols[index] = symbolObject;
                symbolObject.transform.localPosition = original;
                
            }
            else if (generateVariant == GenerateSymbolVariant.Ammend)
            {
                // Add
                symbols.Insert(index, symbolObject);
                // Ammend inserts the symbol and pushes every symbol above it up by one slot height
                // to make room.
                for (int i = index + 1; i < symbols.Count; i++)
                {
                    symbols[i].transform.localPosition += new Vector3(0, symbolHeight, 0);
                }
            }
            else
            {
                // Normal with an in-range index still appends at the end, while keeping the
                // position computed from `index`.
                symbols.Add(symbolObject);
            }
            
            OnSymbolGenerated(symbolObject);
            
            return symbolObject;
        }

        public ReelObjectSymbol ReplaceForegroundSymbol(int id, int index, Vector2 resultIndex = default)
        {
            var symbolObject = generateSymbolFunc(id);
            if (symbolObject == null) return null;
            
            return ReplaceForegroundSymbol(symbolObject, index, -1, true, resultIndex);
        }
        
        /// <summary>
        /// Swaps result slot `index` for a given symbol, updating both lists and destroying the
        /// previous occupant. The new symbol is parented to the foreground holder and set to Idle.
        /// A non-negative `originalForegroundIndex` clears that slot in both lists, using it as
        /// both the result slot and the strip index.
        /// </summary>
        public ReelObjectSymbol ReplaceForegroundSymbol(ReelObjectSymbol symbolObject, int index, int originalForegroundIndex = -1,
            bool followLegacyPos = true, Vector2 resultIndex = default)
        {
            if (symbolObject == null) return null;

            // Fallback position used when the slot is empty and `followLegacyPos` is true.
            Vector3 original = new Vector3(0f, 10000f, 0f);
            int locationIndex = index;
            if (foregroundSymbols[index] != null)
            {
                original = foregroundSymbols[index].transform.localPosition;
                locationIndex = GetSymbolLocationIndex(foregroundSymbols[index]);
                DestroySymbol(foregroundSymbols[index]);
            }

            symbolObject.transform.SetParent(foregroundHolder.transform);
            symbolObject.transform.localScale = Vector3.one;
            symbolObject.Setup(ReelSymbolState.Idle, new Vector2(reelIndex, index), resultIndex, true);


            foregroundSymbols[index] = symbolObject;
            // The strip is updated only when the old symbol was found in it; for an empty slot the
            // strip index defaults to `index`.
            if (locationIndex != -1)
                symbols[locationIndex] = symbolObject;

            if (followLegacyPos)
            {
                symbolObject.transform.localPosition = original;
            }

            if (originalForegroundIndex != -1)
            {
                foregroundSymbols[originalForegroundIndex] = null;
                symbols[originalForegroundIndex] = null;
            }

            return symbolObject;
        }

        public int GetSymbolLocationIndex(ReelObjectSymbol symbolObject)
        {
            for (int i = 0; i < symbols.Count; i++)
            {
                if (symbols[i] == symbolObject)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Destroys old symbols without the Destroyed state trigger, and only once a destroy
        /// delegate exists.
        /// </summary>
        private void ClearAllSymbols()
        {
            if (destroySymbolFunc == null) return;
            
            if (foregroundSymbols != null)
            {
                for (var i = 0; i < foregroundSymbols.Count; i++)
                {
                    if (foregroundSymbols[i] == null) continue;
                    // Result symbols that also sit in the strip are destroyed in the strip pass
                    // instead, so no object is destroyed twice.
                    if (symbols != null && symbols.Contains(foregroundSymbols[i])) continue;
                    destroySymbolFunc(foregroundSymbols[i]);
                }
            }

            if (symbols != null)
            {
                for (var i = 0; i < symbols.Count; i++)
                {
                    if (symbols[i] == null) continue;
                    destroySymbolFunc(symbols[i]);
                }
            }
        }
        
        /// <summary>
        /// Destroys a result symbol and nulls its entries in both lists, keeping list lengths and
        /// slot indices stable for later lookups.
        /// </summary>
        public void DestroyForegroundSymbol(int index)
        {
            if (foregroundSymbols[index] != null)
            {
                int locationIndex = GetSymbolLocationIndex(foregroundSymbols[index]);
                DestroySymbol(foregroundSymbols[index]);
                if (locationIndex != -1)
                    symbols[locationIndex] = null;
                foregroundSymbols[index] = null;
            }
        }

        /// <summary>
        /// Triggers Destroyed first so the symbol can react before it is handed to the destroy
        /// delegate.
        /// </summary>
        private void DestroySymbol(ReelObjectSymbol symbol)
        {
            symbol.TriggerState(ReelSymbolState.Destroyed, "");
            destroySymbolFunc(symbol);
        }

        /// <summary>
        /// Fires `WholeReelSymbol/&lt;id&gt;` when every result symbol shares the id of slot 0.
        /// Example: ids 7,7,7 fire `WholeReelSymbol/7`, while 7,3,7 fire nothing. The result list
        /// must be non-empty and free of nulls.
        /// </summary>
        private void WholeReelSymbolRevealChecking()
        {
            int targetSymbolId = foregroundSymbols[0].Id;
            bool all = true;
            for (int i = 1; i < foregroundSymbols.Count; i++)
            {
                if(foregroundSymbols[i].Id != targetSymbolId)
                {
                    all = false;
                    break;
                }
            }

            if (all)
            {
                OnWholeReelSymbolRevealed(targetSymbolId);
            }
        }

        private void OnWholeReelSymbolRevealed(int symbolId)
        {
            externalEventTriggerer.TriggerEvent("WholeReelSymbol/" + symbolId);
        }

        private int GetReelTopClosestSpawnableSymbolIndex()
        {
            return ExecuteGetTopClosestSpawnableSymbolIndex(restrictReplaceLocationIndexes);
        }
        
        /// <summary>
        /// Placement modes for `GenerateSymbol`: Normal appends, Replace swaps an existing slot in
        /// place, and Ammend inserts and shifts the slots above.
        /// </summary>
        public enum GenerateSymbolVariant
        {
            Normal,
            Replace,
            Ammend
        }
        
        /// <summary>
        /// Pending result entry: only the referenced symbol's id is read, and `resultIndex` becomes
        /// the new symbol's result coordinate.
        /// </summary>
        public class PendingForegroundGenerateSymbolProperties
        {
            public ReelObjectSymbol   symbolReference;
            public Vector2Int resultIndex;

            public PendingForegroundGenerateSymbolProperties(ReelObjectSymbol symbolReference, Vector2Int resultIndex)
            {
                this.symbolReference = symbolReference;
                this.resultIndex     = resultIndex;
            }
        }
        
        /// <summary>
        /// Deferred refill record: the id is drawn during the cull loop and `yPos` is the local y
        /// the new symbol gets once it is appended.
        /// </summary>
        public class RegenerateCulledSymbolProperties
        {
            public int symbolId;
            public float yPos;

            public RegenerateCulledSymbolProperties(int symbolId, float yPos)
            {
                this.symbolId = symbolId;
                this.yPos    = yPos;
            }
        }
        
        /// <summary>
        /// Inspector-bound event; `onStopMatured` is given an array copy of the result symbols when
        /// the stop matures.
        /// </summary>
        [Serializable]
        public class Event
        {
            public SymbolObjectsEvent onStopMatured;
        }
    }
}
