/*
 * A reel result presenter that places an extra sticky wild on every cell of the first result's
 * symbol grid whose id equals RelevantSymbolsID, and reports itself valid only when it finds at
 * least one. The shared Room4400_StickyWildManager is initialised with the reel objects at setup,
 * filled in ExecuteResult, and cleared on Stopped or on skip. While the free spin flag is set,
 * results spawn nothing and state changes complete at once, so the manager's wilds are left as
 * they are until OnExitFreeSpin.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class Room4400_ExtraWildPresenter : ReelResultPresentExecutor
    {
        public int RelevantSymbolsID = 1;
        /// <summary>
        /// Set only in ExecuteResult when a matching id is found, and read by IsPresentationValid.
        /// </summary>
        bool bShouldPresent = false;
        /// <summary>
        /// Toggled only by OnEnterFreeSpin and OnExitFreeSpin; while it is true, result, state
        /// change and skip handling leave the sticky wild manager untouched.
        /// </summary>
        bool bFreeSpin = false;

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            bShouldPresent = false;
            Room4400_StickyWildManager.Get().Init(ReelObjects);
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
        }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            if(bFreeSpin)
            {
                //  No need to execute Sticky wild from second times
                return;
            }

            // Reset on each spin so that a hit from a previous spin cannot make this spin's
            // presentation valid.
            bShouldPresent = false;
            //  NOTE: For this room, it uses the data from Payload directly
            int[][] resultSymbolIds = presentProperties.resultData[0].symbolIds;

            // The outer index is the column and the inner index is the row, passed as (column,
            // index); for example, id 1 at symbolIds[2][0] spawns a wild at column 2, row 0.
            for(int column = 0; column < resultSymbolIds.Length; column++)
            {
                for(int index=0; index < resultSymbolIds[column].Length; index++)
                {
                    int id = resultSymbolIds[column][index];

                    if(RelevantSymbolsID == id)
                    {
                        bShouldPresent = true;
                        //   Spawn the sticky wild at that position
                        Room4400_StickyWildManager.Get().SpawnWildObject(column, index, true, "Appear_Extra");
                    }
                }
            }
        }

        protected override bool IsPresentationValid()
        {
            return bShouldPresent;
        }


        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            if(bFreeSpin)
            {
                StateExecuteCompleted(targetState);
                return;
            }

            // On Stopped, the wilds are removed with a delay argument of 0; every other state
            // completes without any change.
            if(targetState == ExecutorState.Stopped)
            {
                Room4400_StickyWildManager.Get().DestroyAndRemoveAllObjects(0);
                StateExecuteCompleted(targetState);
            }
            else {
                StateExecuteCompleted(targetState);
            }
        }

        protected override void ExecuteSkip()
        {
            if(!bFreeSpin)
            {
                // Passes 0.5 here instead of the 0 used on Stopped.
                Room4400_StickyWildManager.Get().DestroyAndRemoveAllObjects(0.5f);
            }
        }

        protected override ExecutorState[] GetInvolvedStates()
        {
            return new ExecutorState[]
            {
                ExecutorState.Spinning,
                ExecutorState.Stopped
            };
        }

        public void OnEnterFreeSpin()
        {
            bFreeSpin = true;
        }

        public void OnExitFreeSpin()
        {
            bFreeSpin = false;
        }
    }
}
