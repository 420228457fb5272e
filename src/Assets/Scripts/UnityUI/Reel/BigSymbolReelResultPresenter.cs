/*
 * Draws oversized overlay objects over slot reels wherever consecutive reel symbols share an id
 * configured in symbolProperties, and keeps each overlay on the last symbol of its run every
 * frame. Runs are found two ways. Foreground symbols are grouped per reel in display order, and
 * incomplete runs are padded with generated symbols. Background symbols feed
 * PendingGenerateSymbolProperties accumulators, which build an overlay once they hold
 * size.x*size.y matching symbols. Each overlay is a GeneratedSymbolProperties that listens to its
 * symbols' state callbacks, forwards state names to its pooled object, and reports back when its
 * symbols are all destroyed. ExecuteSetup must run before the other members, because it builds the
 * pool and both lists they read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// Reel result executor that adds no result presentation of its own. Its work happens in setup,
    /// post-login, refresh and the reel symbol callbacks, all of which create or clear overlays.
    /// </summary>
    public class BigSymbolReelResultPresenter : ReelResultPresentExecutor
    {
        /// <summary>
        /// Set to an empty array in ExecuteSetup and returned by GetInvolvedStates, so this
        /// executor declares no states.
        /// </summary>
        private ReelResultPresentExecutor.ExecutorState[] involvedStates;


        /// <summary>
        /// Ids that replace the symbols of a cleared or clipped overlay, one picked per cell with
        /// Random.Range(0, Length), whose int upper bound is exclusive. The array needs at least
        /// one entry, or the index lookup fails.
        /// </summary>
        [SerializeField]
        private int[] substitudeDeflectedSymbolIds = new int[] { 101 };

        /// <summary>
        /// Per-id big symbol settings. Ids must be unique, because SetupObjectPool adds them as
        /// dictionary keys and Dictionary.Add throws on a duplicate. Element 0 also decides holder
        /// choice in DetermineHoldersTransform.
        /// </summary>
        [SerializeField]
        private BigSymbolReelResultPresenter.SymbolProperties[] symbolProperties;
        /// <summary>
        /// Open background accumulators. The list stays null until SetupPendingGenerateHandling,
        /// and OnBackgroundSymbolGenerated checks for that.
        /// </summary>
        private List<BigSymbolReelResultPresenter.PendingGenerateSymbolProperties> pendingGenerateSymbolProps;

        /// <summary>
        /// Parents for overlay objects, indexed by reel index (the x of a symbol's LocationIndex).
        /// </summary>
        [SerializeField]
        private Transform[] holders;

        /// <summary>
        /// Overlays currently shown. Each entry owns one pooled object and the reel symbols it
        /// covers.
        /// </summary>
        private List<GeneratedSymbolProperties> generatedSymbolProps;

        /// <summary>
        /// Read from reelController during setup and handed to every GeneratedSymbolProperties.
        /// </summary>
        private float symbolHeight;

        [SerializeField]
        private ObjectPool objectPool;

        /// <summary>
        /// First substitutes the symbols of overlays that touch the foreground, then rescans every
        /// reel's foreground symbols so overlays are rebuilt from the current layout.
        /// </summary>
        public void Refresh()
        {
            ClearForegroundBigSymbols();
            RefreshForegroundSymbolApply();
        }
        /// <summary>
        /// Snapshots every overlay's symbols and locations. It must come before RepairSymbol, which
        /// compares each overlay against this snapshot.
        /// </summary>
        public void PreRepairSymbol()
        {

            for (int i = 0; i < generatedSymbolProps.Count; i++)
            {
                generatedSymbolProps[i].PreRepairHandling();
            }
        }

        /// <summary>
        /// Restores each overlay's symbol list against the snapshot from PreRepairSymbol. Symbols
        /// lost since then are replaced by whatever now sits at their recorded location.
        /// </summary>
        public void RepairSymbol()
        {

            for (int i = 0; i < generatedSymbolProps.Count; i++)
            {
                generatedSymbolProps[i].PerformRepair();
            }
        }
        /// <summary>
        /// Sends the "Idle" key to each overlay object. In ExecuteSetup it runs last, so it reaches
        /// overlays created from background symbols during that setup.
        /// </summary>
        public void ResumeBigSymbolLayer()
        {
            for (int i = 0; i < generatedSymbolProps.Count; i++)
            {
                generatedSymbolProps[i].generatedObject.GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey("Idle");
            }
        }

        /// <summary>
        /// Order matters here. The pool must exist before any overlay is acquired. The generated
        /// list must exist before pending handling, because accumulators that fill up add overlays
        /// to it and SymbolIsInvolved reads it.
        /// </summary>
        protected override void ExecuteSetup(ReelResultPresentExecutor.SymbolCrucialInfo[] symbolCrucialInfos)
        {
            // An empty array, so GetInvolvedStates reports no states for this executor.
            involvedStates = new ExecutorState[] { };
            SetupObjectPool();
            SetupGenerateSymbolHandling();
            SetupPendingGenerateHandling();
            ResumeBigSymbolLayer();
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
            // Builds foreground overlays from the reel layout given in the login result data.
            FirstTimeForegroundSymbolApply(resultdata);
        }

        protected override void ExecuteResult(ReelResultPresentExecutor.ResultPresentProperties presentProperties)
        {

        }

        protected override bool IsPresentationValid()
        {
            return false;
        }

        protected override void ExecuteStateChange(ReelResultPresentExecutor.ExecutorState targetState)
        {
            // Completes any requested state at once, since this executor has no state of its own
            // to animate.
            StateExecuteCompleted(targetState);
        }

        protected override void ExecuteSkip()
        {

        }

        protected override ReelResultPresentExecutor.ExecutorState[] GetInvolvedStates()
        {
            return involvedStates;
        }

        /// <summary>
        /// Runs the base handling first. Calls that arrive before setup, while the pending list is
        /// still null, are ignored.
        /// </summary>
        public override void OnBackgroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
        {
            base.OnBackgroundSymbolGenerated(targetSymbolObj);
            if (pendingGenerateSymbolProps == null) return;
            PendingGeneratePropertiesHandlingGeneratedBackgroundSymbol(targetSymbolObj);
        }

        public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
        {
            base.OnAppliedForegroundSymbolGenerated(targetSymbolObj);
        }

        public override void OnPreReelForegroundSymbolApply(ReelObject reelObject, ReelObject.PendingForegroundGenerateSymbolProperties[] pendingGenerateProperties)
        {
            base.OnPreReelForegroundSymbolApply(reelObject, pendingGenerateProperties);
        }

        /// <summary>
        /// Groups the newly applied symbols into overlays, then clips overlays on the reel of the
        /// first applied symbol. Indexing element 0 means the list must not be empty.
        /// </summary>
        public override void OnReelForegroundSymbolApplied(List<ReelObjectSymbol> appliedSymbols)
        {
            base.OnReelForegroundSymbolApplied(appliedSymbols);
            ReelGeneratedForegroundSymbolHandling(appliedSymbols);
            DestroyDeflectedBigSymbols((int)appliedSymbols[0].LocationIndex.x);
        }
        /// <summary>
        /// Every frame, each overlay is moved to the world position of its last involved symbol, so
        /// it follows the reel while it spins.
        /// </summary>
        private void Update()
        {
            for (int i = 0; i < generatedSymbolProps.Count; i++)
            


            {
                generatedSymbolProps[i].generatedObject.transform.position = generatedSymbolProps[i].GetRefPosition();
            }
        }

        /// <summary>
        /// Linear search that returns the first entry with the id. Null means the symbol is
        /// ordinary, and every caller treats null that way.
        /// </summary>
        private SymbolProperties GetSymbolProperties(int targetId)
        {
            for (int i = 0; i < this.symbolProperties.Length; i++)
            {
                if (symbolProperties[i].symbolId == targetId)
                {
                    return symbolProperties[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Row counts come from the result data. Result reels beyond ReelObjects.Length add no
        /// symbols, so their empty list yields no overlay info.
        /// </summary>
        private void FirstTimeForegroundSymbolApply(ReelResultData.ReelData resultdata)
        {
            List<ForegroundSymbolGenerateInfo> totalSymbolGenerateInfo = new List<ForegroundSymbolGenerateInfo>();
            for (int i = 0; i < resultdata.symbolIds.Length; i++)



            {
                List<ReelObjectSymbol> reelRelatedSymbols = new List<ReelObjectSymbol>();
                for (int n = 0; n < resultdata.symbolIds[i].Length; n++)
                {
                    if (i < this.ReelObjects.Length)
                    {
                        reelRelatedSymbols.Add(ReelObjects[i].GetSymbolObject(n));
                    }
                    
                }
                totalSymbolGenerateInfo.AddRange(ConstructForegroundSymbolGenerateInfoByReel(reelRelatedSymbols));
            }
            GenerateForegroundBigSymbols(totalSymbolGenerateInfo);
        }

        /// <summary>
        /// Like FirstTimeForegroundSymbolApply, but the row count per reel is the current
        /// foreground symbol count rather than result data.
        /// </summary>
        private void RefreshForegroundSymbolApply()
        {
            List<ForegroundSymbolGenerateInfo> totalSymbolGenerateInfo = new List<ForegroundSymbolGenerateInfo>();
            for (int i = 0; i < ReelObjects.Length; i++)
            {
                List<ReelObjectSymbol> reelRelatedSymbols = new List<ReelObjectSymbol>();

                for (int n = 0; n < ReelObjects[i].GetForegroundSymbolObjects().Count; n++)
                {
                    if (i < ReelObjects.Length)
                    {
                        reelRelatedSymbols.Add(ReelObjects[i].GetSymbolObject(n));
                    }
                }
                totalSymbolGenerateInfo.AddRange(ConstructForegroundSymbolGenerateInfoByReel(reelRelatedSymbols));
            }
            GenerateForegroundBigSymbols(totalSymbolGenerateInfo);
        }
        /// <summary>
        /// Walks the list backwards and substitutes the symbols of each overlay that has a
        /// foreground symbol. It does not dispose objects or remove entries itself.
        /// </summary>
        private void ClearForegroundBigSymbols()
        {
            for (int i = generatedSymbolProps.Count - 1; i >= 0; i--)
            {
                if (generatedSymbolProps[i].HasForegroundInvolved())
                    PostDestroytedSubstitudeRemainingInvolvedSymbols(generatedSymbolProps[i].involvedSymbols);
            }
        }

        
        private void ReelGeneratedForegroundSymbolHandling(List<ReelObjectSymbol> appliedSymbols)
        {
            List<ForegroundSymbolGenerateInfo> generateInfo = ConstructForegroundSymbolGenerateInfoByReel(appliedSymbols);
            GenerateForegroundBigSymbols(generateInfo);
        }

        /// <summary>
        /// Missing cells are filled before the overlay is built, so GenerateBigSymbol receives the
        /// padded symbol list.
        /// </summary>
        private void GenerateForegroundBigSymbols(List<ForegroundSymbolGenerateInfo> infos)
        {
            for (int i = 0; i < infos.Count; i++)
            {
                PreGenerateForegroundSymbolReplacement(infos[i]);
                GenerateBigSymbol(infos[i].targetProp, infos[i].involvedSymbols);
            }
        }


        /// <summary>
        /// Splits one reel's symbols, in order, into runs of a configured id and closes each run as
        /// an overlay info. Example with id 7, size.y 3 and ids [7,7,7,7,2]. Indices 0 to 2 reach 3
        /// and close as Whole. Index 3 starts a new run. Index 4 is unconfigured, so the run [7]
        /// closes as MissingBottom. A run still open at the last index closes with fromTop true
        /// instead. An empty list yields no infos.
        /// </summary>
        private List<ForegroundSymbolGenerateInfo> ConstructForegroundSymbolGenerateInfoByReel(List<ReelObjectSymbol> appliedSymbols)
        {
            List<ForegroundSymbolGenerateInfo> infos = new List<ForegroundSymbolGenerateInfo>();
            List<ReelObjectSymbol> workingGroup = new List<ReelObjectSymbol>();
            for (int i = 0; i < appliedSymbols.Count; i++)
            {
                ReelObjectSymbol currentSymbol = appliedSymbols[i];
                SymbolProperties currentProp = GetSymbolProperties(currentSymbol.Id);

                if (workingGroup.Count > 0)
                {
                    // A run breaks on an ordinary symbol or a different configured id. It closes
                    // using its own first symbol's settings, and a configured breaker starts the
                    // next run.
                    if (currentProp == null || workingGroup[0].Id != currentSymbol.Id)
                    {
                        infos.Add(ConstructForegroundSymbolGenerateInfo(GetSymbolProperties(workingGroup[0].Id), workingGroup, false));
                        workingGroup.Clear();
                        if (currentProp != null) workingGroup.Add(currentSymbol);
                    }
                    else if (currentProp != null && workingGroup[0].Id == currentSymbol.Id)
                    {
                        workingGroup.Add(currentSymbol);
                    }
                }
                else
                {
                    if (currentProp != null)
                    {
                        workingGroup.Add(currentSymbol);
                    }
                }
                // A run also closes when it reaches size.y. At the list's end it closes
                // regardless, and Whole wins there whenever the count is already full.
                if (currentProp != null)
                {
                    if (i == appliedSymbols.Count - 1)
                    {
                        infos.Add(ConstructForegroundSymbolGenerateInfo(currentProp, workingGroup, true));
                        workingGroup.Clear();
                    }
                    else if (workingGroup.Count >= currentProp.size.y)
                    {
                        infos.Add(ConstructForegroundSymbolGenerateInfo(currentProp, workingGroup, false));
                        workingGroup.Clear();
                    }
                }
            }
            return infos;
        }

        /// <summary>
        /// Whole when the run has exactly size.y symbols. Otherwise fromTop chooses MissingTop or
        /// MissingBottom. The list is copied so that clearing the caller's working group leaves the
        /// info intact.
        /// </summary>
        private ForegroundSymbolGenerateInfo ConstructForegroundSymbolGenerateInfo(SymbolProperties targetProp, List<ReelObjectSymbol> involvedSymbols, bool fromTop)
        {
            ForegroundSymbolGenerateInfo.GenerateMode generateMode;
            if (targetProp.size.y == involvedSymbols.Count)
                generateMode = ForegroundSymbolGenerateInfo.GenerateMode.Whole;
            else
                generateMode = fromTop ? ForegroundSymbolGenerateInfo.GenerateMode.MissingTop : ForegroundSymbolGenerateInfo.GenerateMode.MissingBottom;

            // The reel index is taken from the first symbol's LocationIndex.x.
            return new ForegroundSymbolGenerateInfo(generateMode, (int)involvedSymbols[0].LocationIndex.x, new List<ReelObjectSymbol>(involvedSymbols), targetProp);
        }

        /// <summary>
        /// Pads a partial run up to size.y with symbols of the run's id. Example: size.y 3 with one
        /// symbol gives missingCount 2. MissingTop appends generated symbols at the background
        /// positions after the last symbol. MissingBottom walks backwards from the position before
        /// the first symbol.
        /// </summary>
        private void PreGenerateForegroundSymbolReplacement(ForegroundSymbolGenerateInfo generateInfo)
        {
            if (generateInfo.mode == ForegroundSymbolGenerateInfo.GenerateMode.Whole) return;
            int missingCount = Mathf.Abs(generateInfo.involvedSymbols.Count - generateInfo.targetProp.size.y);

            ReelObject reelObj = reelController.GetReelObjects()[generateInfo.reelIndex];
            if (generateInfo.mode == ForegroundSymbolGenerateInfo.GenerateMode.MissingTop)
            {
                // Replacements go at consecutive background indices starting right after the run's
                // last symbol, and are appended so the list stays in order.
                int appendedIndex = reelObj.GetSymbolBackgroundPosIndex(generateInfo.involvedSymbols[generateInfo.involvedSymbols.Count - 1]) + 1;
                for (int i = 0; i < missingCount; i++)
                {
                    ReelObjectSymbol replacementObj = reelObj.GenerateSymbol(generateInfo.targetProp.symbolId, appendedIndex + i, ReelObject.GenerateSymbolVariant.Replace, ReelSymbolState.Idle, -1, Vector2.zero);
                    generateInfo.involvedSymbols.Add(replacementObj);
                }

            }
            else
            {
                // Example: first symbol at background position 1 with missingCount 2. Position 0
                // is filled, then -1 is skipped, so only one symbol is added. A first symbol at
                // position 0 adds nothing.
                int reBeginIndex = reelObj.GetSymbolBackgroundPosIndex(generateInfo.involvedSymbols[0]) - 1;
                if (reBeginIndex < 0) return;
                for (int i = 0; i < missingCount; i++)
                {
                    int replaceAt = reBeginIndex - i;
                    if (replaceAt < 0) continue;
                    ReelObjectSymbol cachedSymbol = reelObj.GetBackgroundSymbolObject(replaceAt);
                    // A foreground symbol already at that position is reused rather than replaced.
                    // Either way it is inserted at the front to keep top-to-bottom order.
                    if (cachedSymbol.IsForeground)
                    {
                        generateInfo.involvedSymbols.Insert(0, cachedSymbol);
                    }
                    else
                    {
                        ReelObjectSymbol replacementObj = reelObj.GenerateSymbol(generateInfo.targetProp.symbolId, replaceAt, ReelObject.GenerateSymbolVariant.Replace, ReelSymbolState.Idle, -1, Vector2.zero);
                        generateInfo.involvedSymbols.Insert(0, replacementObj);
                    }
                }
            }
        }

        #region PendingGeneratingHandling
        /// <summary>
        /// Creates the accumulator list before scanning, because the scan adds accumulators to it.
        /// </summary>
        void SetupPendingGenerateHandling()
        {
            pendingGenerateSymbolProps = new List<BigSymbolReelResultPresenter.PendingGenerateSymbolProperties>();
            FirstTimeBackgroundSymbolApply();
        }

        /// <summary>
        /// Clears configured symbols from the visible rows first. Then every background symbol at
        /// index MaxSymbolDisplay and beyond is fed to the accumulators, as if it had just been
        /// generated.
        /// </summary>
        void FirstTimeBackgroundSymbolApply()
        {
            ClearDeflectedBackgroundSymbols();
            for (int i = 0; i < this.ReelObjects.Length; i++)
            {
                for (int n = ReelObjects[i].MaxSymbolDisplay; n < ReelObjects[i].GetBackgroundSymbolObjectsCount(); n++)
                {
                    PendingGeneratePropertiesHandlingGeneratedBackgroundSymbol(ReelObjects[i].GetBackgroundSymbolObject(n));
                }
            }
        }

        /// <summary>
        /// Within each reel's first MaxSymbolDisplay background positions, records the start of
        /// every non-foreground configured symbol and jumps size.y positions, so each run is
        /// recorded once. size.y must be positive or the scan never advances. Replacement happens
        /// only after all reels are scanned. Example: size.y 3 found at position 1 replaces
        /// positions 1, 2 and 3.
        /// </summary>
        void ClearDeflectedBackgroundSymbols()
        {
            Dictionary<Vector2Int, SymbolProperties> matchedCaches = new Dictionary<Vector2Int, SymbolProperties>();
            for (int i = 0; i < ReelObjects.Length; i++)
            {
                List<ReelObjectSymbol> symbols = ReelObjects[i].GetBackgroundSymbolObjects();
                int n = 0;
                while (n < ReelObjects[i].MaxSymbolDisplay)
                {
                    SymbolProperties prop = GetSymbolProperties(symbols[n].Id);
                    if (prop != null && (!symbols[n].IsForeground))
                    {
                        matchedCaches.Add(new Vector2Int(i, n), prop);
                        n += prop.size.y;
                    }
                    else
                    {

                        n++;
                    }

                }



            }
            foreach (var kvp in matchedCaches)
            {
                for (int n = 0; n < kvp.Value.size.y; n++)
                {
                    // Each cell gets an id drawn separately from substitudeDeflectedSymbolIds.
                    ReelObjects[kvp.Key.x].GenerateSymbol(substitudeDeflectedSymbolIds[UnityEngine.Random.Range(0, substitudeDeflectedSymbolIds.Length)], kvp.Key.y + n, ReelObject.GenerateSymbolVariant.Replace, ReelSymbolState.Idle, -1, Vector2.zero);
                }
            }
        }

        /// <summary>
        /// Symbols already covered by an overlay are ignored. Otherwise the symbol joins a matching
        /// accumulator, or, when none matches and its id is configured, starts a new one.
        /// </summary>
        void PendingGeneratePropertiesHandlingGeneratedBackgroundSymbol(ReelObjectSymbol generatedSymbol)
        {
            BigSymbolReelResultPresenter.PendingGenerateSymbolProperties candidate = GetSuitablePendingProperties(generatedSymbol);
            if (SymbolIsInvolved(generatedSymbol))
            {
                return;
            }
            if (candidate == null)
            {
                BigSymbolReelResultPresenter.SymbolProperties candidateProp = GetSymbolProperties(generatedSymbol.Id);
                if (candidateProp != null)
                {
                    pendingGenerateSymbolProps.Add(new BigSymbolReelResultPresenter.PendingGenerateSymbolProperties(candidateProp, generatedSymbol, OnPendingGeneratePropertiesSymbolsCountMatched));
                }
            }
            else
            {
                candidate.AddSymbol(generatedSymbol);
            }
        }




        /// <summary>
        /// Returns the first accumulator with the same id whose first symbol lies fewer than size.x
        /// reels away. Example: size.x 2 with the first symbol on reel 1 accepts reels 0, 1 and 2.
        /// </summary>
        private BigSymbolReelResultPresenter.PendingGenerateSymbolProperties GetSuitablePendingProperties(ReelObjectSymbol targetSymbol)
        {
            for (int i = 0; i < this.pendingGenerateSymbolProps.Count; i++)
            {
                if (pendingGenerateSymbolProps[i].targetProperties.symbolId == targetSymbol.Id && pendingGenerateSymbolProps[i].WithinLocationRange(targetSymbol.LocationIndex))
                {
                    return pendingGenerateSymbolProps[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Invoked from inside AddSymbol once enough symbols have gathered. It builds the overlay
        /// from the accumulated list, then drops the accumulator.
        /// </summary>
        void OnPendingGeneratePropertiesSymbolsCountMatched(PendingGenerateSymbolProperties pendingGenerateProp, SymbolProperties symbolProp, List<ReelObjectSymbol> involvedObjects)
        {
            GenerateBigSymbol(symbolProp, involvedObjects);
            pendingGenerateSymbolProps.Remove(pendingGenerateProp);
        }
        #endregion


        /// <summary>
        /// On a repeat setup, previous overlay objects go back to the pool before the list is
        /// recreated. Their symbols are not substituted.
        /// </summary>
        void SetupGenerateSymbolHandling()
        {
            if (generatedSymbolProps != null)
            {
                for (int i = 0; i < generatedSymbolProps.Count; i++)
                {
                    objectPool.DisposeObject(generatedSymbolProps[i].generatedObject);

                }
            }
            generatedSymbolProps = new List<GeneratedSymbolProperties>();
            symbolHeight = reelController.GetAverageSymbolHeight();

        }

        /// <summary>
        /// Defaults to holder 0. The last involved symbol whose x is not negative infinity and
        /// whose id equals symbolProperties[0].symbolId picks the holder by its reel index. For any
        /// other id, holder 0 is used.
        /// </summary>
        private Transform DetermineHoldersTransform(List<ReelObjectSymbol> involvedSymbol)
        {
            int holderIndex = 0;

            for (int i = 0; i < involvedSymbol.Count; i++)
            {
                if (!(involvedSymbol[i].LocationIndex.x == float.NegativeInfinity) && involvedSymbol[i].Id == symbolProperties[0].symbolId)
                {
                    holderIndex = (int)involvedSymbol[i].LocationIndex.x;
                }
            }

            return holders[holderIndex];

        }

        /// <summary>
        /// Acquires a pooled object for the id, parents it to the reel's holder, resets its scale,
        /// and registers it. It is placed immediately so it sits on its symbols before the next
        /// Update.
        /// </summary>
        void GenerateBigSymbol(SymbolProperties symbolProp, List<ReelObjectSymbol> involvedSymbols)
        {
            GenericUnityEventTriggerHandler genObject = objectPool.AcquireObject(symbolProp.symbolId);
            genObject.transform.SetParent(DetermineHoldersTransform(involvedSymbols));
            genObject.transform.localScale = Vector3.one;

            generatedSymbolProps.Add(new GeneratedSymbolProperties(genObject, symbolProp, involvedSymbols, this.symbolHeight,
                 OnGeneratedSymbolAllSymbolDestroyed, reelController));
            genObject.transform.position = generatedSymbolProps[generatedSymbolProps.Count - 1].GetRefPosition();
        }

        /// <summary>
        /// Called by an overlay once its last symbol is destroyed. It returns the object to the
        /// pool and removes the matching entry, searching backwards and stopping at the first
        /// match.
        /// </summary>
        void OnGeneratedSymbolAllSymbolDestroyed(GeneratedSymbolProperties targetProp)
        {
            for (int i = generatedSymbolProps.Count - 1; i >= 0; i--)
            {
                if (generatedSymbolProps[i] == targetProp)
                {
                    objectPool.DisposeObject(targetProp.generatedObject);
                    PostDestroytedSubstitudeRemainingInvolvedSymbols(targetProp.involvedSymbols);
                    generatedSymbolProps.RemoveAt(i);
                    break;
                }
            }
        }
        /// <summary>
        /// Returns every overlay object to the pool and substitutes each overlay's symbols, then
        /// empties the list, which stays reusable.
        /// </summary>
        void DestroyAllGeneratedObjects()
        {
            if (generatedSymbolProps == null) return;
            for (int i = 0; i < generatedSymbolProps.Count; i++)
            {
                objectPool.DisposeObject(generatedSymbolProps[i].generatedObject);

                PostDestroytedSubstitudeRemainingInvolvedSymbols(generatedSymbolProps[i].involvedSymbols);
            }
            generatedSymbolProps.Clear();
        }

        /// <summary>
        /// Reference comparison against every symbol of every overlay, which is how background
        /// symbols already covered are recognised.
        /// </summary>
        private bool SymbolIsInvolved(ReelObjectSymbol targetSymbol)
        {
            for (int i = 0; i < generatedSymbolProps.Count; i++)
            {
                for (int n = 0; n < generatedSymbolProps[i].involvedSymbols.Count; n++)
                {
                    if (generatedSymbolProps[i].involvedSymbols[n] == targetSymbol)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Works on a copy, so the loop is unaffected if the overlay's own list shrinks while its
        /// symbols are replaced. Each symbol still found on its reel is replaced in place by a
        /// substitute id. A position of -1 means it is no longer there, and that is logged instead.
        /// </summary>
        private void PostDestroytedSubstitudeRemainingInvolvedSymbols(List<ReelObjectSymbol> involvedSymbols)
        {
            List<ReelObjectSymbol> symbols = new List<ReelObjectSymbol>(involvedSymbols);
            for (int n = 0; n < symbols.Count; n++)
            {
                int t_reelIndex = (int)symbols[n].LocationIndex.x;
                int  t_posIndex = ReelObjects[t_reelIndex].GetSymbolBackgroundPosIndex(symbols[n]);
                if (t_posIndex != -1)
                    ReelObjects[t_reelIndex].GenerateSymbol(substitudeDeflectedSymbolIds[UnityEngine.Random.Range(0, substitudeDeflectedSymbolIds.Length)], ReelObjects[t_reelIndex].GetSymbolBackgroundPosIndex(symbols[n]), ReelObject.GenerateSymbolVariant.Replace, ReelSymbolState.Idle, -1, Vector2.zero);
                else
                    Debug.LogError("aahahsd " + t_posIndex);
            }
        }

        /// <summary>
        /// Reused between calls and cleared at the start of each one.
        /// </summary>
        private List<GeneratedSymbolProperties> matchedDeflectedProps = new List<GeneratedSymbolProperties>();
        /// <summary>
        /// Finds overlays on this reel that are partial and pushed past the reel's row count, then
        /// substitutes their symbols. Matches are collected first so the substitution cannot
        /// disturb the scan.
        /// </summary>
        private void DestroyDeflectedBigSymbols(int reelIndex)
        {
            matchedDeflectedProps.Clear();
            for (int i = generatedSymbolProps.Count - 1; i >= 0; i--)
            {
                if (generatedSymbolProps[i].IsSymbolDeflected(reelIndex, this.reelController))
                {
                    matchedDeflectedProps.Add(generatedSymbolProps[i]);
                }
            }
            for (int i = 0; i < matchedDeflectedProps.Count; i++)
            {

                PostDestroytedSubstitudeRemainingInvolvedSymbols(matchedDeflectedProps[i].involvedSymbols);
            }
        }
        /// <summary>
        /// Maps each configured id to its sample object for the pool. Null is passed as the default
        /// holder, so the pool keeps its serialized holder and otherwise has none.
        /// </summary>
        void SetupObjectPool()
        {
            Dictionary<int, GenericUnityEventTriggerHandler> objRefs = new Dictionary<int, GenericUnityEventTriggerHandler>();
            
            for (int i = 0; i < symbolProperties.Length; i++)
            {
                objRefs.Add(symbolProperties[i].symbolId, symbolProperties[i].sampleObject);
            }
            objectPool.Setup(null, objRefs);
        }


        #region SerializedClasses

        /// <summary>
        /// Settings for one big symbol. size.x is its width in reels and size.y its height in rows,
        /// which together set grouping limits and the accumulator count.
        /// </summary>
        [Serializable]
        public class SymbolProperties
        {
            public int symbolId;
            public Vector2Int size;
            public GenericUnityEventTriggerHandler sampleObject;
            public ReelSymbolState[] symbolStatesToListen;
        }

        /// <summary>
        /// One displayed overlay with the reel symbols it covers. The list shrinks as symbols are
        /// destroyed and is rebuilt by PerformRepair.
        /// </summary>
        [Serializable]
        public class GeneratedSymbolProperties
        {
            public GenericUnityEventTriggerHandler generatedObject;
            public SymbolProperties symbolProp;

            public List<ReelObjectSymbol> involvedSymbols;

            private Action<GeneratedSymbolProperties> onAllSymbolDestroyed;

            public ReelSymbolState currentSymbolState = ReelSymbolState.Idle;

            int deltaCount;
            float symbolHeight;
            int originalInvolvedSymbolsCount;
            ReelController reelControllerRef;

            List<PreRepairSymbolProperties> preRepairSymbolProps = new List<PreRepairSymbolProperties>();
            /// <summary>
            /// Keeps the caller's list itself rather than a copy, and registers the state callback
            /// on each symbol so destruction and state changes reach this overlay.
            /// </summary>
            public GeneratedSymbolProperties(GenericUnityEventTriggerHandler generatedObject, SymbolProperties symbolProp, List<ReelObjectSymbol> involvedSymbols, float symbolHeight,
                Action<GeneratedSymbolProperties> onAllSymbolDestroyed, ReelController reelControllerRef)
            {
                this.generatedObject = generatedObject;
                this.symbolProp = symbolProp;
                this.onAllSymbolDestroyed = onAllSymbolDestroyed;
                this.involvedSymbols = involvedSymbols;
                this.symbolHeight = symbolHeight;
                this.reelControllerRef = reelControllerRef;
                originalInvolvedSymbolsCount = involvedSymbols.Count;
                if (involvedSymbols == null || involvedSymbols.Count == 0)
                {
                    Debug.LogError("what the fuck");
                }
                for (int i = 0; i < involvedSymbols.Count; i++)
                {

                    involvedSymbols[i].RegisterCallback(OnSymbolStateTracking);
                }
            }

            /// <summary>
            /// Uses the last symbol in the list as the anchor, so the list must be non-empty.
            /// </summary>
            public Vector3 GetRefPosition()
            {
                return involvedSymbols[involvedSymbols.Count - 1].transform.position;
            }

            /// <summary>
            /// Returns false as soon as any symbol's LocationIndex.y is not negative infinity.
            /// Otherwise it is true only if a symbol's background position is at or beyond the
            /// total row count, the first symbol lies on reelIndex, and the overlay holds fewer
            /// than size.y symbols. Example: size.y 3, two symbols, one at position 5 with 5 rows
            /// gives true.
            /// </summary>
            public bool IsSymbolDeflected(int reelIndex, ReelController rc)
            {
                bool edgeSymbolHit = false;
                for (int i = 0; i < this.involvedSymbols.Count; i++)
                {

                    if (involvedSymbols[i].LocationIndex.y != float.NegativeInfinity)
                    {
                        return false;
                    }
                    if (rc.GetReelObjects()[(int)involvedSymbols[i].LocationIndex.x].GetSymbolBackgroundPosIndex(involvedSymbols[i]) >= rc.GetTotalRowCount())
                    {
                        edgeSymbolHit = true;
                        break;
                    }
                }
                return edgeSymbolHit && (involvedSymbols[0].LocationIndex.x == reelIndex) && symbolProp.size.y != involvedSymbols.Count;
            }
            /// <summary>
            /// True if at least one involved symbol is in the foreground.
            /// </summary>
            public bool HasForegroundInvolved()
            {
                for (int i = 0; i < involvedSymbols.Count; i++)
                {
                    if (involvedSymbols[i].IsForeground) return true;
                }
                return false;
            }
            /// <summary>
            /// A destroyed symbol is dropped and unregistered. When none remain, the owner is
            /// notified and nothing else runs. State changes count only from a foreground symbol
            /// with the overlay's id. If any involved symbol of that id is in WinIdle, WinIdle
            /// wins. The chosen state's name is then sent as the event key.
            /// </summary>
            void OnSymbolStateTracking(ReelObjectSymbol targetSymbol, ReelSymbolState targetState)
            {
                if (targetState == ReelSymbolState.Destroyed && involvedSymbols.Contains(targetSymbol))
                {
                    involvedSymbols.Remove(targetSymbol);
                    targetSymbol.UnRegisterCallback(OnSymbolStateTracking);
                    if (involvedSymbols.Count == 0)
                    {
                        onAllSymbolDestroyed(this);
                        return;
                    }
                }

                if (targetSymbol.IsForeground && targetSymbol.Id == symbolProp.symbolId)
                {
                    currentSymbolState = targetState;
                    for (int i = 0; i < involvedSymbols.Count; i++)
                    {
                        if (targetSymbol.IsForeground && targetSymbol.Id == symbolProp.symbolId)
                        {



                            if (involvedSymbols[i].Id == symbolProp.symbolId)
                            {

                                ReelSymbolState tss = involvedSymbols[i].GetSymbolState();
                                if (tss == ReelSymbolState.WinIdle)
                                {
                                    currentSymbolState = tss;
                                    break;
                                }
                            }
                        }
                    }

                    if (currentSymbolState == ReelSymbolState.WinIdle)
                    {
                        generatedObject.TriggerEventWithKey(currentSymbolState.ToString());

                        return;
                    }
                    else
                    {
                        if (currentSymbolState == ReelSymbolState.Dormant)
                        {
                            generatedObject.TriggerEventWithKey(currentSymbolState.ToString());
                        }
                        else
                        {
                            generatedObject.TriggerEventWithKey(currentSymbolState.ToString());
                        }
                    }

                }

            }

            /// <summary>
            /// Records each symbol with its current location and list index, replacing any earlier
            /// snapshot.
            /// </summary>
            public void PreRepairHandling()
            {
                preRepairSymbolProps = new List<PreRepairSymbolProperties>();
                for (int i = 0; i < involvedSymbols.Count; i++)
                {
                    preRepairSymbolProps.Add(new PreRepairSymbolProperties(involvedSymbols[i], involvedSymbols[i].LocationIndex, i));
                }
            }

            public class PreRepairSymbolProperties
            {
                public ReelObjectSymbol symbolObject;
                public int originInvolvedSymbolIndex;
                public Vector2 originLocationIndex;

                public PreRepairSymbolProperties(ReelObjectSymbol symbolObject, Vector2 originLocationIndex, int originInvolvedSymbolIndex)
                {
                    this.symbolObject = symbolObject;
                    this.originLocationIndex = originLocationIndex;
                    this.originInvolvedSymbolIndex = originInvolvedSymbolIndex;
                }
            }
            /// <summary>
            /// Nothing is done when no symbol was lost or no snapshot exists. Otherwise the list is
            /// rebuilt in snapshot order. Example: snapshot [A,B,C] and current list [A,C]. A is
            /// kept, B's place takes the symbol now at B's recorded location with a new callback,
            /// and C is kept. The snapshot is then cleared.
            /// </summary>
            public void PerformRepair()
            {
                if(involvedSymbols.Count == preRepairSymbolProps.Count || preRepairSymbolProps.Count == 0)
                {
                    preRepairSymbolProps = new List<PreRepairSymbolProperties>();
                    return;
                }
                List<ReelObjectSymbol> newLeagueSymbols = new List<ReelObjectSymbol>();
                int involvedMatchIndex = 0;
                for (int i = 0; i < preRepairSymbolProps.Count; i++)
                {
                    if (involvedSymbols.Count == 0)
                    {
                        newLeagueSymbols.Add(reelControllerRef.GetSymbolObject((int)preRepairSymbolProps[i].originLocationIndex.x, (int)preRepairSymbolProps[i].originLocationIndex.y));
                        newLeagueSymbols[newLeagueSymbols.Count - 1].RegisterCallback(OnSymbolStateTracking);
                    }
                    else if ((involvedMatchIndex < involvedSymbols.Count) && preRepairSymbolProps[i].symbolObject == involvedSymbols[involvedMatchIndex])
                    {
                        newLeagueSymbols.Add(involvedSymbols[involvedMatchIndex]);
                        involvedMatchIndex++;
                    }
                    else
                    {
                        newLeagueSymbols.Add(reelControllerRef.GetSymbolObject((int)preRepairSymbolProps[i].originLocationIndex.x, (int)preRepairSymbolProps[i].originLocationIndex.y));
                        newLeagueSymbols[newLeagueSymbols.Count - 1].RegisterCallback(OnSymbolStateTracking);
                    }

                }
                preRepairSymbolProps = new List<PreRepairSymbolProperties>();
                involvedSymbols = newLeagueSymbols;

            }
        }

        /// <summary>
        /// A run of one reel's symbols ready to become an overlay, with the mode that says whether
        /// padding is needed and on which side.
        /// </summary>
        public class ForegroundSymbolGenerateInfo
        {
            public GenerateMode mode;
            public int reelIndex;
            public List<ReelObjectSymbol> involvedSymbols;
            public SymbolProperties targetProp;

            public ForegroundSymbolGenerateInfo(GenerateMode mode, int reelIndex, List<ReelObjectSymbol> involvedSymbols,
             SymbolProperties targetProp)
            {
                this.mode = mode;
                this.reelIndex = reelIndex;
                this.involvedSymbols = involvedSymbols;
                this.targetProp = targetProp;
            }

            public enum GenerateMode
            {
                MissingBottom = 0,
                MissingTop = 1,
                Whole = 2,
            }
        }

        /// <summary>
        /// Collects background symbols of one id until there are enough to build an overlay.
        /// </summary>
        [Serializable]
        public class PendingGenerateSymbolProperties
        {
            public SymbolProperties targetProperties;
            public List<ReelObjectSymbol> accumulatedSymbols;
            Action<PendingGenerateSymbolProperties, SymbolProperties, List<ReelObjectSymbol>> onSymbolAcquiredEnoughCallback;


            int countRequired;
            public PendingGenerateSymbolProperties(SymbolProperties targetProperties, ReelObjectSymbol firstSymbol,
             Action<PendingGenerateSymbolProperties, SymbolProperties, List<ReelObjectSymbol>> onSymbolAcquiredEnoughCallback)
            {
                this.targetProperties = targetProperties;
                this.onSymbolAcquiredEnoughCallback = onSymbolAcquiredEnoughCallback;
                accumulatedSymbols = new List<ReelObjectSymbol>();
                // Example: size 2x3 needs 6 symbols.
                this.countRequired = targetProperties.size.x * targetProperties.size.y;
                AddSymbol(firstSymbol);
            }

            /// <summary>
            /// Symbols of another id are logged and rejected. The callback fires when the count is
            /// reached and receives this object's own list, not a copy.
            /// </summary>
            public void AddSymbol(ReelObjectSymbol targetSymbol)
            {
                if (targetProperties.symbolId != targetSymbol.Id)
                {
                    Debug.LogError("PendingGenerateBackgroundProperties -> AddSymbol -> Received incompatible symbol");
                    return;
                }
                accumulatedSymbols.Add(targetSymbol);
                if (accumulatedSymbols.Count >= this.countRequired)
                {
                    onSymbolAcquiredEnoughCallback(this, targetProperties, accumulatedSymbols);
                }
            }

            /// <summary>
            /// Compares reel indices against the first accumulated symbol only, so rows are not
            /// checked.
            /// </summary>
            public bool WithinLocationRange(Vector2 locationIndex)
            {
                return Mathf.Abs(accumulatedSymbols[0].LocationIndex.x - locationIndex.x) < targetProperties.size.x;
            }
        }

        /// <summary>
        /// Per-id pool of overlay objects. An object counts as free only while it is inactive and
        /// parented to the pool's holder.
        /// </summary>
        [Serializable]
        public class ObjectPool
        {
            [SerializeField]
            private int baseCount = 5;
            [SerializeField]
            private Transform holder;

            Dictionary<int, List<GenericUnityEventTriggerHandler>> objectPool;
            Dictionary<int, GenericUnityEventTriggerHandler> refDictionary;

            /// <summary>
            /// Instantiate the reference objects into the pool.
            /// </summary>
            /// <param name="defaultHolder">The holder's reference.</param>
            /// <param name="objectReferences">The references of the instantiated objects.</param>
            public void Setup(Transform defaultHolder, Dictionary<int, GenericUnityEventTriggerHandler> objectReferences)
            {
                // The serialized holder takes precedence over the argument, which is used only
                // when none is set.
                if (holder == null)
                    holder = defaultHolder;
                refDictionary = objectReferences;
                objectPool = new Dictionary<int, List<GenericUnityEventTriggerHandler>>();
                foreach (KeyValuePair<int, GenericUnityEventTriggerHandler> kvp in objectReferences)
                {
                    List<GenericUnityEventTriggerHandler> objSet = new List<GenericUnityEventTriggerHandler>();
                    // baseCount inactive instances are created up front for each id.
                    for (int i = 0; i < baseCount; i++)
                    {
                        GenericUnityEventTriggerHandler obj = CreateObject(kvp.Value);
                        obj.gameObject.SetActive(false);
                        objSet.Add(obj);
                    }
                    objectPool.Add(kvp.Key, objSet);
                }
            }

            /// <summary>
            /// Unknown ids are logged and return null. When no instance is free, a new one is
            /// created and added to that id's list.
            /// </summary>
            public GenericUnityEventTriggerHandler AcquireObject(int id)
            {
                if (!objectPool.ContainsKey(id))
                {
                    Debug.LogError("trying to get unexisted object in pool! id: " + id);
                    return null;
                }
                List<GenericUnityEventTriggerHandler> objectSet = objectPool[id];
                for (int i = 0; i < objectSet.Count; i++)
                {
                    GenericUnityEventTriggerHandler currentObj = objectSet[i];
                    if (!currentObj.gameObject.activeSelf && currentObj.transform.parent == this.holder)
                    {
                        currentObj.gameObject.SetActive(true);
                        return currentObj;
                    }
                }
                return AppendNewObj(id);
            }

            /// <summary>
            /// Deactivating and reparenting to the holder is what makes the object free for
            /// AcquireObject again.
            /// </summary>
            public void DisposeObject(GenericUnityEventTriggerHandler targetObj)
            {
                targetObj.gameObject.SetActive(false);
                targetObj.transform.SetParent(holder);
            }

            private GenericUnityEventTriggerHandler AppendNewObj(int id)
            {
                GenericUnityEventTriggerHandler newObj = CreateObject(refDictionary[id]);
                objectPool[id].Add(newObj);
                return newObj;
            }

            /// <summary>
            /// Every new instance is parented to the holder with unit scale and is sent the
            /// "Spining" key before use.
            /// </summary>
            private GenericUnityEventTriggerHandler CreateObject(GenericUnityEventTriggerHandler objRef)
            {
                GenericUnityEventTriggerHandler obj = GameObject.Instantiate(objRef);
                obj.transform.SetParent(holder);
                obj.transform.localScale = Vector3.one;
                obj.TriggerEventWithKey("Spining");
                return obj;
            }
        }
        #endregion


    }

}
