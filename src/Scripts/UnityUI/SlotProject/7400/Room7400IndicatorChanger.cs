/*
 * Drives two indicator displays: a row of game-counter objects where only one shows at a time, and
 * a row of clover objects that shows how many free-spin collectables are held. After login and on
 * each result, the counter index comes from the sub-feature data: the last feature type after
 * login, the current one on a result. Clovers are redrawn from the "FSCollected" free-spin entry,
 * which reads as 0 while the free-spin layout is up. ResetCloverCounterObject raises
 * hasPreventUpdate, which keeps the clovers hidden through the post-login step, and through
 * Stopped while the value is still 5.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Room7400
{
    public class Room7400IndicatorChanger : ReelResultPresentExecutor
    {
        [SerializeField]
        private SlotMachineController smc;
        /// <summary>
        /// Set to just Stopped in ExecuteSetup and returned by GetInvolvedStates, so this executor
        /// only acts in the Stopped state; it is null until setup runs.
        /// </summary>
        private ExecutorState[] involvedState;

        #region BaseSpinIndicator
        [Header("Base spin Indicator(s)")]
        [SerializeField]
        private GameObject[] gameCounterObject;
        #endregion

        #region FreeSpinIndicator
        [Header("Free spin Indicator(s)")]
        [SerializeField]
        private GameObject[] cloverObject;
        /// <summary>
        /// Raised by every clover reset. While it is true, post-login skips the clover redraw, and
        /// the Stopped step skips it too if the value is still 5.
        /// </summary>
        private bool hasPreventUpdate;

        /// <summary>
        /// Outside the free-spin layout it parses FSCollected as an integer. For example, "3" gives
        /// 3, while "6" gives 0 because anything above 5 empties the row. In the free-spin layout
        /// it returns 0 without reading the data.
        /// </summary>
        public int DefineFSIndicatorValue()
        {
            int result = 0;

            if (!IsFreeSpin())
            {
                result = int.Parse(smc.SlotDataHandler.GetFreeSpinDataClone.freeSpinStateData["FSCollected"]);

                if (result > 5)
                {
                    result = 0;
                }
            }

            return result;
        }

        public int DefineFSCount()
        {
            int result = smc.SlotDataHandler.GetFreeSpinDataClone.freeSpinExecutedCount;

            return result;
        }
        #endregion

        //OnSetup -> forUpdateIndicator (last)
        //OnResult -> forUpdateIndicator(current)
        public int DefineBSCounter(bool onSetup)
        {
            // The result is used directly as an index into gameCounterObject by
            // ChangeGameCounterObject.
            int result = 0;

            if (onSetup)
            {
                result = smc.SlotDataHandler.GetSubFeatureDataClone.lastFeatureType;
            }
            else
            {
                result = smc.SlotDataHandler.GetSubFeatureDataClone.featureType;
            }

            return result;
        }

        public bool IsFreeSpin()
        {
            return smc.GetCurrentLayout() == SlotMachineController.MainLayoutHandler.Layout.FreeSpin;
        }

        /// <summary>
        /// Shows only the object whose index equals num; a num outside the array, such as -1, hides
        /// them all.
        /// </summary>
        public void ChangeGameCounterObject(int num)
        {
            for (int i = 0; i < gameCounterObject.Length; i++)
            {
                if (i == num)
                {
                    gameCounterObject[i].SetActive(true);
                }
                else
                {
                    gameCounterObject[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Shows the first num clovers with their appear flag set and hides the rest; for example,
        /// num 3 shows indices 0 to 2. At num 5 each shown clover also gets has5Clovers. A num of 0
        /// goes through ResetCloverCounterObject instead, which also raises hasPreventUpdate.
        /// </summary>
        public void ChangeCloverObject(int num)
        {
            if (num == 0)
            {
                ResetCloverCounterObject();
                return;
            }

            for (int i = 0; i < cloverObject.Length; i++)
            {
                if (i < num)
                {
                    cloverObject[i].SetActive(true);
                    cloverObject[i].GetComponent<Animator>().SetBool("isAppear", true);
                    if (num == 5)
                    {
                        cloverObject[i].GetComponent<Animator>().SetBool("has5Clovers", true);
                    }
                }
                else
                {
                    cloverObject[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Hides every clover and moves its Animator to the disappear state, clearing the appear
        /// and five-clover flags; every clover needs an Animator component.
        /// </summary>
        public void ResetCloverCounterObject()
        {
            hasPreventUpdate = true;

            for (int i = 0; i < cloverObject.Length; i++)
            {
                cloverObject[i].SetActive(false);
                cloverObject[i].GetComponent<Animator>().SetBool("isDisappear", true);
                cloverObject[i].GetComponent<Animator>().SetBool("isAppear", false);
                cloverObject[i].GetComponent<Animator>().SetBool("has5Clovers", false);
            }
        }


        #region Base votes

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            involvedState = new ExecutorState[] { ExecutorState.Stopped };
        }



        public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
        {
            base.OnAppliedForegroundSymbolGenerated(targetSymbolObj);

        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
            // Nothing is drawn until the free-spin state data exists and holds FSCollected,
            // because DefineFSIndicatorValue parses that entry.
            if (smc.SlotDataHandler.GetFreeSpinDataClone.freeSpinStateData == null) return;
            if (!smc.SlotDataHandler.GetFreeSpinDataClone.freeSpinStateData.ContainsKey("FSCollected")) return;

            if (!hasPreventUpdate) ChangeCloverObject(DefineFSIndicatorValue());

            // After login the counter shows the last feature type rather than the current one.
            ChangeGameCounterObject(DefineBSCounter(true));
        }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            //OnSetup -> forUpdateIndicator (last)
            //OnResult -> forUpdateIndicator(current)

            ChangeGameCounterObject(DefineBSCounter(false));
        }

        /// <summary>
        /// Returns true regardless of state or data.
        /// </summary>
        protected override bool IsPresentationValid()
        {
            return true;
        }
        #endregion



        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            switch (targetState)
            {
                case ExecutorState.Stopped:
                    // Values above 5 read as 0, so the value test only passes at exactly 5; in the
                    // free-spin layout the value is 0 and the else path runs.
                    if (hasPreventUpdate && DefineFSIndicatorValue() >= 5)
                    {
                        //when prevent update is still true and fs is greater than 5.
                        StateExecuteCompleted(targetState);
                    }
                    else
                    {
                        //reset prevent update if its running on 5th free spin or prevent update is false.
                        hasPreventUpdate = false;
                        // When the value is 0, this redraw goes back through
                        // ResetCloverCounterObject, which raises hasPreventUpdate again right
                        // after it was cleared.
                        ChangeCloverObject(DefineFSIndicatorValue());
                        StateExecuteCompleted(targetState);
                    }
                    break;
                default:
                    break;
            }
        }

        protected override void ExecuteSkip()
        {
            //Indicator doesnt require to be executed skip
        }

        protected override ExecutorState[] GetInvolvedStates()
        {
            return involvedState;
        }
    }
}
