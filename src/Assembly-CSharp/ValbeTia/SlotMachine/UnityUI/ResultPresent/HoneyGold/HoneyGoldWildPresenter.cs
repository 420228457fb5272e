/*
 * Finds reels whose top four rows all hold relevant symbols, makes only those reels generate
 * symbol 1 as background symbols, and tells the reel-by-reel presenter to skip them for climax.
 * ExecuteSetup builds the relevant id set, caches the reel objects, builds a per-reel defaults
 * array from the "Normal" reel properties and fills a reference array to those properties through
 * a ref call. Each result (ExecuteResult) or login (OnPlayerLogin) runs ValidateForPresentation
 * and then SetupPoolObject, which restores every reel from the defaults before overriding the
 * matched ones. On entering Spinning it waits DelayBeforeStoppingSpin seconds before reporting
 * completion, and a skip ends that wait at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.ResultPresent.HoneyGold
{
    public class HoneyGoldWildPresenter : ReelResultPresentExecutor
    {
        public GameObject SpawnWildPresenterPrefab;
        /// <summary>
        /// Seconds waited after entering Spinning before that state is reported completed.
        /// </summary>
        public float DelayBeforeStoppingSpin = 1f;
        public ReelByReelReelResultPresentor ReelByReelResultPresenterReference;
        /// <summary>
        /// Symbol ids that count toward a full column; a null or empty array becomes {1} in
        /// ExecuteSetup.
        /// </summary>
        public int[] RelevantSymbols;
        
        /// <summary>
        /// Symbol ids indexed [reel][row]; only rows 0 to 3 of each reel are read.
        /// </summary>
        private int[][] m_CacheSymbolsDatas;
        private ReelObject[] m_CacheReelObjects;
        /// <summary>
        /// Reels whose first four rows are all relevant, rebuilt on every validation.
        /// </summary>
        private HashSet<int> m_ReelThatNeedsPresentation;
        private HashSet<int> m_RelevantSymbolSet = new HashSet<int>();
        private HashSet<GameObject> m_AllSpawnedObjects = new HashSet<GameObject>();
        private SymbolsDistributionHandler.ReelProperties[] m_NormalReelPropertiesReference;
        /// <summary>
        /// Restored onto every reel by SetupPoolObject before overrides, so a reel matched on the
        /// previous spin loses its single-symbol list.
        /// </summary>
        private SymbolsDistributionHandler.ReelProperties[] m_DefaultCopyProperties;
        
        /// <summary>
        /// Kept so ExecuteSkip can stop the pending delay.
        /// </summary>
        private Coroutine m_DelayExecutionCoroutine;

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            if (RelevantSymbols == null || RelevantSymbols.Length == 0)
            {
                RelevantSymbols = new int[] {1};
            }

            foreach (int id in RelevantSymbols)
            {
                m_RelevantSymbolSet.Add(id);
            }

            m_CacheReelObjects = reelController.GetReelObjects();

            // The array has one slot per "Normal" reel, and each slot gets a new ReelProperties
            // built from that reel's entry.
            m_DefaultCopyProperties = new SymbolsDistributionHandler.ReelProperties[reelController.GetSymbolsDistributionHandler().GetReelPropertieses("Normal").Length];
            
            for (int i = 0; i < reelController.GetSymbolsDistributionHandler().GetReelPropertieses("Normal").Length; i++)
            {
                m_DefaultCopyProperties[i] = new SymbolsDistributionHandler.ReelProperties(reelController
                    .GetSymbolsDistributionHandler().GetReelPropertieses("Normal")[i]);
            }
            
            reelController.GetSymbolsDistributionHandler().GetReelPropertiesesInReference("Normal", ref m_NormalReelPropertiesReference);
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
            
        }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            // Only the first resultData entry is inspected.
            m_CacheSymbolsDatas = presentProperties.resultData[0].symbolIds;
           
            // Must run first: SetupPoolObject and the ignore list below both read
            // m_ReelThatNeedsPresentation.
            ValidateForPresentation();
            SetupPoolObject();

            // When no reel matched, an empty array is passed.
            int[] ignoreReel = new int[m_ReelThatNeedsPresentation.Count];
            m_ReelThatNeedsPresentation.CopyTo(ignoreReel);
            ReelByReelResultPresenterReference.SetClimaxReelIndexToIgnore(ignoreReel);
        }

        protected override bool IsPresentationValid()
        {
            return m_ReelThatNeedsPresentation.Count > 0;
        }

        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            switch (targetState)
            {
                // Only Spinning is handled; entering any other state does nothing here.
                case ExecutorState.Spinning:
                    
                    m_DelayExecutionCoroutine = StartCoroutine(DelayExecuteComplete(targetState, DelayBeforeStoppingSpin));
                    return;
            }
        }

        protected override void ExecuteSkip()
        {
            // Acts only once a delay has been started, reporting Spinning completed without
            // waiting.
            if (m_DelayExecutionCoroutine != null)
            {
                StopCoroutine(m_DelayExecutionCoroutine);
                StateExecuteCompleted(ExecutorState.Spinning);
            }
        }

        protected override ExecutorState[] GetInvolvedStates()
        {
            // A one-element array holding the enum's default (zero) value.
            return new ExecutorState[1];
        }

        public void OnPlayerLogin()
        {
            // Reads the current symbols from the reel controller instead of a result payload, and
            // sets no climax ignore list.
            m_CacheSymbolsDatas = reelController.GetSymbolIds();
            ValidateForPresentation();
            SetupPoolObject();
        }
        
        protected IEnumerator DelayExecuteComplete(ExecutorState TargetedState, float DelayAmount)
        {
            yield return new WaitForSeconds(DelayAmount);
            
            StateExecuteCompleted(TargetedState);
        }
        
        private void ValidateForPresentation()
        {
            // First pass keeps only reels whose top row (index 0) is relevant, so only those get
            // the full four-row check.
            HashSet<int> colIndexHash = new HashSet<int>();
            m_ReelThatNeedsPresentation = new HashSet<int>();
            for (int i = 0; i < m_CacheSymbolsDatas.Length; i++)
            {
                int id = m_CacheSymbolsDatas[i][0];
                if (m_RelevantSymbolSet.Contains(id))
                {
                    colIndexHash.Add(i);
                }
            }

            foreach (int col in colIndexHash)
            {
                bool isValid = true;

                // Expects at least four rows per reel. With RelevantSymbols {1}, rows {1,1,1,5}
                // fail on the fourth row while {1,1,1,1} add the reel.
                for (int i = 0; i < 4; i++)
                {
                    int id = m_CacheSymbolsDatas[col][i];
                    isValid &= m_RelevantSymbolSet.Contains(id);
       
                }

                if (isValid)
                {
                    m_ReelThatNeedsPresentation.Add(col);
                }
            }
        }

        private void SpawnPresenterInReelThatNeedsPresentation()
        {
            m_AllSpawnedObjects = new HashSet<GameObject>();
            foreach (int reelIndex in m_ReelThatNeedsPresentation)
            {
                // The prefab is parented to the reel and centred, so it needs a RectTransform.
                GameObject spawned = Instantiate(SpawnWildPresenterPrefab,
                    m_CacheReelObjects[reelIndex].transform);
                spawned.SetActive(true);
                spawned.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
                m_AllSpawnedObjects.Add(spawned);
            }
        }

        private void SetupPoolObject()
        {
            // Every reel returns to its default symbol list, then Setup and a background refresh
            // make the reel show it.
            for (int i = 0; i < m_NormalReelPropertiesReference.Length; i++)
            {
                m_NormalReelPropertiesReference[i].SetSymbolProperties(m_DefaultCopyProperties[i].GetSymbolProperties());
                m_NormalReelPropertiesReference[i].Setup();
                reelController.RefreshGenerateBackgroundSymbol(i);
            }
            
            // Symbol id 1 with strength 1, whatever RelevantSymbols holds; one instance is shared
            // by all matched reels.
            SymbolsDistributionHandler.ReelProperties.SymbolProperties sp =
                new SymbolsDistributionHandler.ReelProperties.SymbolProperties();
            
            sp.symbolId = 1;
            sp.distributeStrength = 1;

            foreach (int i in m_ReelThatNeedsPresentation)
            {
                SymbolsDistributionHandler.ReelProperties.SymbolProperties[] singleSPs =
                    new SymbolsDistributionHandler.ReelProperties.SymbolProperties[] {sp};
                
                // A one-entry list means this reel's background symbols are all symbol 1.
                m_NormalReelPropertiesReference[i].SetSymbolProperties(singleSPs);
                m_NormalReelPropertiesReference[i].Setup();
                reelController.RefreshGenerateBackgroundSymbol(i);
            }
        }
    }
}
