/*
 * Scans each spin result for configured symbol IDs and has a MovingStickyWildManager spawn a
 * moving sticky wild at every match. It also raises static events that listeners can subscribe to
 * without holding a reference to this presenter. As a result-present executor it takes part in the
 * Spinning, Stopping and Stopped states. Spinning is completed at once when neither the manager
 * nor the scan found anything to show. Stopping forwards to a static event. Other states tell the
 * manager the reels stopped and stop the panel sparks. A skip completes all three states together.
 * The current bet value is kept in a static property.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class MovingStickyWildPresenter : ReelResultPresentExecutor
    {
        [Serializable]
        public delegate void EventDel(int SymbolID, int ReelNumber, int Position);
        [Serializable]
        public delegate void ExecuteResultEvent(int[][] SymbolData);
        [Serializable]
        public delegate void VoidDel();
        /// <summary>
        /// s_SpinningEvent is raised at most once per result, for the first match found.
        /// </summary>
        public static event EventDel s_SpinningEvent;
        public static event ExecuteResultEvent s_ExecuteSpins;
        public static event VoidDel s_ExecuteStoppingSpin;
        public static event VoidDel s_ExecuteSkipSpin;
        public static event VoidDel s_OnBetValueChangedEvent;

        [SerializeField]
        private MovingStickyWildManager m_MovingStickyWildManager;

        [SerializeField]
        private int[] m_SymbolIdsToLookFor = { 8021, 8041 };

        [SerializeField]
        private ParticleSystem m_PanelSparks;

        bool bNoWildSymbol = true;
        bool bSentSpinningSignal = false;
        /// <summary>
        /// Only the first three rows of each reel are scanned, so every reel's symbol array must
        /// hold at least three entries.
        /// </summary>
        private const int m_NumberOfSymbolsInReels = 3;
        public static long s_CurrentBetValue { get; private set; }

        public UnityEvent OnExecuteSkipSpin;

        void Awake()
        {
            // Falls back to a manager on the same GameObject when none is assigned.
            if (m_MovingStickyWildManager == null)
            {
                m_MovingStickyWildManager = GetComponent<MovingStickyWildManager>();
            }
        }

        // Start is called before the first frame update
        void Start()
        {

        }

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            m_MovingStickyWildManager.Init(this, ReelObjects);
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
        }
        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            bNoWildSymbol = true;
            // Only the first result data entry is used; the array is indexed [reel][row].
            int[][] ResultSymbolsID = presentProperties.resultData[0].symbolIds;
            int ReelCount = ResultSymbolsID.Length;
            // The manager receives the full grid before any spawn call for this result.
            m_MovingStickyWildManager.OnReceiveResult(ResultSymbolsID);

            for (int i = 0; i < ReelCount; i++)
            {
                for (int j = 0; j < m_NumberOfSymbolsInReels; j++)
                {
                    int Symbol = ResultSymbolsID[i][j];
                    for (int a = 0; a < m_SymbolIdsToLookFor.Length; a++)
                    {
                        if (Symbol == m_SymbolIdsToLookFor[a])
                        {
                            // Example: matches at reel 1 row 2 and reel 3 row 0 raise
                            // s_SpinningEvent once, with (id, 1, 2), while both positions get a
                            // spawn.
                            SendingSpinningSignal(Symbol, i, j);
                            m_MovingStickyWildManager.SpawnMovingStickyWild(i, j);
                            bNoWildSymbol = false;
                        }
                    }
                }
            }
            // Cleared after the scan so the next result can raise the event again.
            ResetSentSpinningSignal();
            if (s_ExecuteSpins != null) s_ExecuteSpins(presentProperties.resultData[0].symbolIds);
        }
        protected override bool IsPresentationValid()
        {
            // Sparks start only when the manager says there is something to present.
            bool bValid = m_MovingStickyWildManager.ShouldPresent();
            if (bValid)
            {
                m_PanelSparks.Play();
            }
            return bValid;
        }
        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            if (targetState == ExecutorState.Spinning)
            {
                // Ends the Spinning state early when there is nothing to present. Otherwise the
                // return leaves Spinning open until ForceCompleteSpinning or another caller
                // completes it.
                if (!m_MovingStickyWildManager.bShouldPresent && bNoWildSymbol)
                {
                    ForceCompleteSpinning();
                }
                return;
            }
            else if (s_ExecuteStoppingSpin != null && targetState == ExecutorState.Stopping)
            {
                // When no listener is subscribed, a Stopping request falls through to the else
                // branch instead.
                s_ExecuteStoppingSpin();
            }
            else
            {
                m_MovingStickyWildManager.OnReelStoppedSpinning();
                m_PanelSparks.Stop();
            }

            // Every state except Spinning is completed right after its work.
            StateExecuteCompleted(targetState);
        }
        protected override void ExecuteSkip()
        {
            m_MovingStickyWildManager.OnExecutingSkip();
            if (s_ExecuteSkipSpin != null) s_ExecuteSkipSpin();
            if (OnExecuteSkipSpin != null)
            {
                OnExecuteSkipSpin.Invoke();
            }
            // All three involved states are completed together, so nothing waits on this executor
            // after a skip.
            StateExecuteCompleted(ExecutorState.Spinning);
            StateExecuteCompleted(ExecutorState.Stopping);
            StateExecuteCompleted(ExecutorState.Stopped);
        }
        protected override ReelResultPresentExecutor.ExecutorState[] GetInvolvedStates()
        {
            return new ExecutorState[]
            {
                ExecutorState.Spinning,
                ExecutorState.Stopping,
                ExecutorState.Stopped
            };
        }
        void SendingSpinningSignal(int SymbolID, int ReelNumber, int Position)
        {
            if (!bSentSpinningSignal)
            {
                if (s_SpinningEvent != null)
                {
                    s_SpinningEvent(SymbolID, ReelNumber, Position);
                    // The flag is set only when a listener exists, so with no subscriber later
                    // matches still try to raise the event.
                    bSentSpinningSignal = true;
                }
            }
        }
        void ResetSentSpinningSignal()
        {
            bSentSpinningSignal = false;
        }

        // Getter
        public ReelObject[] GetReelObjects()
        {
            return ReelObjects;
        }

        public void ForceCompleteSpinning()
        {
            StateExecuteCompleted(ExecutorState.Spinning);
        }

        // On Value Change Event
        public void OnBetValueChanged(object[] BetAmount)
        {
            // The first element must be a boxed long; unboxing any other type throws
            // InvalidCastException.
            ChangeBetValue((long)(BetAmount[0]));
        }

        void ChangeBetValue(long NewVal)
        {
            s_CurrentBetValue = NewVal;
        }
    }
}
