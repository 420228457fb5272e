/*
 * During free spins, finds every grid cell showing the symbol in RelevantSymbolsID and asks
 * Room4400_StickyWildManager to spawn a wild object there. OnEnterFreeSpin scans the grid already
 * on screen, and each later result scans the first result set; any match sets bShouldPresent. That
 * flag is what IsPresentationValid reports, and it decides whether newly generated foreground
 * symbols are captured as manager listeners. Entering the Spinning state clears those listeners,
 * and OnExitFreeSpin destroys every spawned object.
 */
using UnityEngine;


using ExecutorState = ValbeTia.SlotMachine.UnityUI.Reel.ReelResultPresentExecutor.ExecutorState;
using ReelResultData = ValbeTia.SlotMachine.UnityUI.Reel.ReelResultData;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class Room4400_StickyWildPresenter : ReelResultPresentExecutor
    {
        /// <summary>
        /// Symbol ID compared with each cell; public, so it can be changed from outside the default
        /// of 61.
        /// </summary>
        public int RelevantSymbolsID = 61;
        /// <summary>
        /// True only after a free-spin result contains at least one matching symbol; read by
        /// IsPresentationValid and OnAppliedForegroundSymbolGenerated.
        /// </summary>
        private bool bShouldPresent = false;
        /// <summary>
        /// Changed only by the OnEnterFreeSpin and OnExitFreeSpin callbacks.
        /// </summary>
        private bool bFreeSpin = false;
        
        //Setup
        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos) {
            // Cleared so nothing from an earlier result is presented.
            bShouldPresent = false;
        }

        //After Login Execution
        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata) { }

        //Execution Result
        protected override void ExecuteResult(ResultPresentProperties presentProperties) {
            // Outside free spins the result is ignored and bShouldPresent keeps whatever value
            // setup or the last free-spin result left.
            if (!bFreeSpin) {
                return;
            }

            // Reset before scanning so a result with no matching symbol yields no presentation.
            bShouldPresent = false;
            // Only the first result set is scanned; the grid is indexed as [reel][row].
            int[][] symbols = presentProperties.resultData[0].symbolIds;

            for (int reelIdx = 0; reelIdx < symbols.Length; reelIdx++) {
                for (int symbolIdx = 0; symbolIdx < symbols[reelIdx].Length; symbolIdx++) {
                    int symbolFromLogin = symbols[reelIdx][symbolIdx];
                    if (RelevantSymbolsID == symbolFromLogin) {
                        bShouldPresent = true;

                        // Called once per match; for example, matches at reel 2 rows 0 and 2 spawn
                        // objects at (2,0) and (2,2).
                        Room4400_StickyWildManager.Get().SpawnWildObject(reelIdx, symbolIdx);
                    }
                }
            }
        }

        //Execution Checker
        protected override bool IsPresentationValid() {
            return bShouldPresent;
        }

        //Execution On State Change
        protected override void ExecuteStateChange(ExecutorState targetState) {
            if(targetState == ExecutorState.Spinning) {
                // Listeners captured for the previous result are dropped as the next spin begins.
                Room4400_StickyWildManager.Get().ClearSymbolListeners();
            }

            // Completion is reported for every target state, including Stopped, which has no work
            // here.
            StateExecuteCompleted(targetState);
        }

        //Execution On Skip
        protected override void ExecuteSkip() { }

        protected override ExecutorState[] GetInvolvedStates() {
            return new ExecutorState[2] { ExecutorState.Spinning, ExecutorState.Stopped };
        }

        public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj) {
            base.OnAppliedForegroundSymbolGenerated(targetSymbolObj);

            // Symbols are handed to the manager only while the current result holds a matching
            // symbol.
            if (bShouldPresent) {
                Room4400_StickyWildManager.Get().CaptureSymbolListener(targetSymbolObj);
            }
        }

        //Callbacks From Manager
        public void OnEnterFreeSpin() {
            bFreeSpin = true;
            // Reads the grid already on the reels rather than result data, so wilds visible when
            // free spins start get objects too.
            int[][] ls_2DResultIds = reelController.GetSymbolIds();

            for (int reelIdx = 0; reelIdx < ls_2DResultIds.Length; reelIdx++) {
                for (int symbolIdx = 0; symbolIdx < ls_2DResultIds[reelIdx].Length; symbolIdx++) {
                    int symbolFromLogin = ls_2DResultIds[reelIdx][symbolIdx];
                    if (RelevantSymbolsID == symbolFromLogin) {
                        // Unlike the call in ExecuteResult, this one passes false as a third
                        // argument.
                        Room4400_StickyWildManager.Get().SpawnWildObject(reelIdx, symbolIdx, false);
                    }
                }
            }
        }

        public void OnExitFreeSpin() {
            bFreeSpin = false;
            // All spawned objects are removed so none remain once free spins end.
            Room4400_StickyWildManager.Get().DestroyAndRemoveAllObjects();
        }

    }
}
