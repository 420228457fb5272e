/*
 * Turns every reel whose rows all show targetId into an overlay wild reel that persists across
 * respins. HandleSpinResult finds the matching reels and gives each a random up/down orientation,
 * which is kept while the reel keeps matching. Reel-stop callbacks spawn one overlay per matching
 * reel. Symbols generated on those reels then forward their state changes to the overlay as keyed
 * events. Overlays and orientations are torn down at spin start or result maturity once a
 * presented result is followed by a respin count of zero. The presentation waits
 * presentationDuration only when a match exists and a respin remains.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom7300
{
    public class Room7300WildPresenter : ReelResultPresentExecutor
    {
        [SerializeField]
        private int targetId;
        [SerializeField]
        private GenericUnityEventTriggerHandler wildReelPrefab;
        [SerializeField]
        private float presentationDuration;
        [SerializeField]
        private SlotMachineController smc;

        /// <summary>
        /// isDown picks the row that shows the actual sprite (row 2 if down, row 0 if up) and the
        /// OnGenerated event. freshData turns false once a reel matches again in a later spin, so
        /// its sprites are not reassigned.
        /// </summary>
        public class WildPresentProperties
        {
            public bool isDown;
            public bool freshData;

            public WildPresentProperties(bool isDown)
            {
                this.isDown = isDown;
                freshData = true;
            }
        }

        /// <summary>
        /// True only when at least one reel matched and a respin is still pending.
        /// </summary>
        private bool isPresentationValid;
        private List<int> matchedIdReelIndexes;
        private Vector3[] wildSpawnPositions;

        /// <summary>
        /// Both dictionaries are keyed by reel index, and each reel has at most one overlay.
        /// </summary>
        private Dictionary<int, GenericUnityEventTriggerHandler> generatedWildReelObjects;
        private Dictionary<int, WildPresentProperties> generatedWildPresentPropertieses;
        
        private List<ReelObjectSymbol> listenedSymbols;
        private bool lastResultPresented = false;
        
        /// <summary>
        /// Rebuilds the wild state from the reels' current symbols when a respin is pending. It
        /// then runs the reel-stop handler for every reel, so overlays appear without waiting for
        /// stop events. It relies on ExecuteSetup having already created the collections.
        /// </summary>
        public void DoInitChecking()
        {
            if (smc.SlotDataHandler.GetRespinDataClone.nextRespin == 0)
            {
                // if there is actually no respin, treat like normal
                // not loged in
                return;
            }
            HandleSpinResult(reelController.GetSymbolIds());
            // if has actually wild, fire checking
            isPresentationValid = matchedIdReelIndexes.Count != 0;
            for (int i = 0; i < ReelObjects.Length; i++)
            {
                HandleReelStopMatured(i);
            }
        }

        public void OnSpinStarted()
        {
            ClearListnedSymbolObjects();
            // lastResultPresented still holds whether the previous result was presented. If it was
            // and no respin is pending, the sequence has ended and the overlays go.
            if (lastResultPresented && smc.SlotDataHandler.GetRespinDataClone.nextRespin == 0)
            {
                DestroyGeneratedWildReelObjects();
            }

            foreach (KeyValuePair<int, GenericUnityEventTriggerHandler> pair in generatedWildReelObjects)
            {
                // Resets three symbol slots per overlay, matching the row indexes 0 to 2 used
                // elsewhere.
                for (int i = 0; i < 3; i++)
                {
                    pair.Value.TriggerEventWithKey("Symbol" + i + ":" + "WildStickReset");
                }
            }
            // isPresentationValid at this point still describes the previous result.
            lastResultPresented = isPresentationValid;
        }

        public void OnResultMatured()
        {
            // fade out bgm in
            if (lastResultPresented && smc.SlotDataHandler.GetRespinDataClone.nextRespin == 0)
            {
                // Example: the last respin's result arrives with nextRespin 0 while
                // lastResultPresented is true, so the emphasis BGM fades out and the overlays are
                // removed.
                smc.FadeOutNormalEmpBGM();
                DestroyGeneratedWildReelObjects();
            }
        }

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            generatedWildPresentPropertieses = new Dictionary<int, WildPresentProperties>();
            generatedWildReelObjects = new Dictionary<int, GenericUnityEventTriggerHandler>();
            wildSpawnPositions = new Vector3[ReelObjects.Length];
            listenedSymbols = new List<ReelObjectSymbol>();
            // init generated wild reel holder
            for (int i = 0; i < ReelObjects.Length; i++)
            {
                int targetIndex = i;
                // A copy of the index is captured, because a for-loop variable is shared by all
                // the lambdas and would end at ReelObjects.Length.
                ReelObjects[i].reelStopMaturedCallback += x => HandleReelStopMatured(targetIndex);
                // Each overlay spawns at the global position of its reel's index 1.
                wildSpawnPositions[i] = ReelObjects[i].GetIndexGlobalPos(1);
            }
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
        }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            // Only the first result data entry is examined.
            HandleSpinResult(presentProperties.resultData[0].symbolIds);
        }
        
        protected override bool IsPresentationValid()
        {            
            return isPresentationValid;
        }
        
        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            // Runs only for Stopped, the sole state listed by GetInvolvedStates. When valid, the
            // state completes after presentationDuration, otherwise immediately.
            if (isPresentationValid)
            {
                StartCoroutine(NotifyPresentationCompleted());
            }
            else
            {
                StateExecuteCompleted(ExecutorState.Stopped);
            }
        }
        
        protected override void ExecuteSkip()
        {
        }
        
        protected override ExecutorState[] GetInvolvedStates()
        {
            return new ExecutorState[]
            {
                ExecutorState.Stopped,
            };
        }

        public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
        {
            base.OnAppliedForegroundSymbolGenerated(targetSymbolObj);
            // set generated reel states
            int xIndex = (int) targetSymbolObj.ResultIndex.x;
            if (!matchedIdReelIndexes.Contains(xIndex) || !generatedWildPresentPropertieses.ContainsKey(xIndex))
            {
                return;
            }
            if (generatedWildPresentPropertieses[xIndex].freshData)
            {
                WildPresentProperties properties = generatedWildPresentPropertieses[xIndex];
                int yIndex = (int) targetSymbolObj.ResultIndex.y;
                // Example: with isDown false, row 0 gets SetActualSprite while rows 1 and 2 get
                // SetRandomSprite. With isDown true, only row 2 gets the actual sprite.
                if ((!properties.isDown && yIndex == 0) || (properties.isDown && yIndex == 2))
                {
                    targetSymbolObj.FireEvent("SetActualSprite");
                }
                else
                {
                    targetSymbolObj.FireEvent("SetRandomSprite");
                }
            }
            // The callback is registered even when freshData is false, so the overlay still
            // receives state changes. The symbol is kept in the list so it can be unregistered
            // before the next spin.
            targetSymbolObj.RegisterCallback(HandleSymbolStateChange);
            listenedSymbols.Add(targetSymbolObj);
        }

        private void HandleSpinResult(int[][] resultSymbolIds)
        {
            // filter valid token id presence
            matchedIdReelIndexes = new List<int>();
            for (int i = 0; i < resultSymbolIds.Length; i++)
            {
                bool valid = true;
                // A reel matches only if every row equals targetId. An empty reel array would
                // leave valid true and count as a match.
                for (int j = 0; j < resultSymbolIds[i].Length; j++)
                {
                    if (resultSymbolIds[i][j] != targetId)
                    {
                        valid = false;
                        break;
                    }
                }
                if (valid)
                {
                    matchedIdReelIndexes.Add(i);
                    // A reel matching for the first time gets a random orientation. A repeat match
                    // keeps its orientation and is marked not fresh.
                    if (!generatedWildPresentPropertieses.ContainsKey(i))
                    {
                        // if this index's symbol first implemented, init new wild property
                        generatedWildPresentPropertieses.Add(i, ConstructNewPresentProperties());
                    }
                    else
                    {
                        // may be either spin is continuous from respin, 
                        // or - spin of loged in from big win fullscreen end
                        // so, stop regenerate wilds
                        generatedWildPresentPropertieses[i].freshData = false;
                    }
                }
            }

            isPresentationValid = matchedIdReelIndexes.Count != 0 && smc.SlotDataHandler.GetRespinDataClone.nextRespin != 0;
        }

        private void HandleReelStopMatured(int reelIndex)
        {
            // The ContainsKey check stops a second overlay from spawning when a reel that already
            // has one stops again during respins.
            if (matchedIdReelIndexes.Contains(reelIndex) && !generatedWildReelObjects.ContainsKey(reelIndex))
            {
                GenerateWildReel(reelIndex);
                smc.FadeInNormalEmpBGM();
            }
        }

        private void ClearListnedSymbolObjects()
        {
            if (listenedSymbols == null || listenedSymbols.Count == 0)
            {
                return;
            }
            for (int i = 0; i < listenedSymbols.Count; i++)
            {
                listenedSymbols[i].UnRegisterCallback(HandleSymbolStateChange);
            }
            listenedSymbols.Clear();
        }
        
        private void GenerateWildReel(int targetIndex)
        {
            GenericUnityEventTriggerHandler newWildObj = Instantiate(wildReelPrefab).GetComponent<GenericUnityEventTriggerHandler>();
            newWildObj.transform.SetParent(transform);
            newWildObj.transform.localScale = Vector3.one;
            // Position is set after parenting, and in world space, so it matches the stored global
            // reel position.
            newWildObj.transform.position = wildSpawnPositions[targetIndex];
            newWildObj.gameObject.SetActive(true);
            if (generatedWildPresentPropertieses[targetIndex].isDown)
            {
                // init up or down
                newWildObj.TriggerEvent("OnGenerated:Down");
            }
            else
            {
                newWildObj.TriggerEvent("OnGenerated:Up");
            }
            generatedWildReelObjects.Add(targetIndex, newWildObj);
        }
        
        private void HandleSymbolStateChange(ReelObjectSymbol symbol, ReelSymbolState state)
        {
            NotifyWildObjectOfSymbolStateChange((int) symbol.ResultIndex.x, (int) symbol.ResultIndex.y, state);
        }
        
        private void NotifyWildObjectOfSymbolStateChange(int targetWildObjectIndex, int posIndex, ReelSymbolState state)
        {
            // The event key has the form "Symbol" + row + ":" + state, for example "Symbol2:"
            // followed by the state name.
            generatedWildReelObjects[targetWildObjectIndex].TriggerEventWithKey("Symbol" + posIndex + ":" + state);
        }

        private void DestroyGeneratedWildReelObjects()
        {
            foreach (var targetObj in generatedWildReelObjects)
            {
                targetObj.Value.TriggerEventWithKey("OnDestroyed");
            }
            generatedWildReelObjects.Clear();
            // Clearing the orientations makes the next match after a finished sequence start
            // fresh.
            generatedWildPresentPropertieses.Clear();
            ClearListnedSymbolObjects();
        }
        
        private WildPresentProperties ConstructNewPresentProperties()
        {
            // Random.Range with ints excludes the upper bound, giving 0 or 1 with equal odds. A 0
            // produces properties with isDown true.
            int rand = Random.Range(0, 2);
            bool closeToUp;
            if (rand == 0)
            {
                closeToUp = true;
            }
            else
            {
                closeToUp = false;
            }
            return new WildPresentProperties(closeToUp);
        }
        
        private IEnumerator NotifyPresentationCompleted()
        {
            yield return new WaitForSeconds(presentationDuration);
            StateExecuteCompleted(ExecutorState.Stopped);
        }
    }
}
