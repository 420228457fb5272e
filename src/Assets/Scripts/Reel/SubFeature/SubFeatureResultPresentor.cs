/*
 * Base for reel result presenters that act only when the result carries sub-feature data of a
 * configured type. ExecuteResult reads the first parameter as SubFeatureData and sets a validity
 * flag. While that flag is set, later state changes and skips go to the abstract sub-feature
 * hooks; otherwise a state change is reported complete at once. Subclasses report completion of
 * the Spinning and Stopped states through the two public completion methods, and can collect the
 * foreground symbols that match the main target id.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel.SubFeature
{
    public abstract class SubFeatureResultPresentor : ReelResultPresentExecutor
    {
        [SerializeField]
        private int mainTargetSymbolId;
        [SerializeField]
        private int activeSubFeatureId;

        private SlotDataController.SubFeatureData subFeatureData;
        /// <summary>
        /// Set by each ExecuteResult call and kept until the next one. It gates state changes,
        /// skips and IsPresentationValid.
        /// </summary>
        private bool currentPresentationValid;
        protected abstract void ExecuteSubFeatureResult(ResultPresentProperties presentProperties);
        protected abstract void ExecuteSubFeatureChangeState(ExecutorState targetState);
        protected abstract void ExecuteSubFeatureSkip();
        protected int MainTargetSymbolId { get { return mainTargetSymbolId; } }
        protected SlotDataController.SubFeatureData CurrentSubFeatureData { get { return subFeatureData; } }
        public void SpiningPresentationCompleted()
        {
            StateExecuteCompleted(ExecutorState.Spinning);
        }
        public void StoppedPresentationCompleted()
        {
            StateExecuteCompleted(ExecutorState.Stopped);
        }
        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            if (presentProperties.parameters == null || presentProperties.parameters[0] == null)
            {
                Debug.LogError("SubFeatureResultPresentProperties : ExecuteResult : required parameters not found!");
            }
            // The flag is set true before the type check, so data for another feature type leaves
            // it false.
            currentPresentationValid = true;
            subFeatureData = (SlotDataController.SubFeatureData)presentProperties.parameters[0];
            // A result whose feature type differs from activeSubFeatureId marks the presentation
            // invalid. For example, featureType 2 with activeSubFeatureId 1 never reaches
            // ExecuteSubFeatureResult.
            if (subFeatureData.featureType != activeSubFeatureId)
            {
                currentPresentationValid = false;
                return;
            }
            ExecuteSubFeatureResult(presentProperties);
        }
        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
        }
        protected override bool IsPresentationValid()
        {
            return currentPresentationValid;
        }
        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            if (currentPresentationValid)
            {
                ExecuteSubFeatureChangeState(targetState);
                return;
            }
            // When the presentation is invalid, the state is reported completed straight away and
            // the sub-feature hook is not called.
            StateExecuteCompleted(targetState);
        }
        protected override void ExecuteSkip()
        {
            if (currentPresentationValid)
            {
                ExecuteSubFeatureSkip();
                stateReporter.TriggerEvent("ExecuteSubFeatureSkip");
            }
        }
        /// <summary>
        /// Declares Spinning and Stopped as the states this presenter takes part in, which matches
        /// the two public completion methods.
        /// </summary>
        protected override ExecutorState[] GetInvolvedStates()
        {
            return new ExecutorState[] { ExecutorState.Spinning, ExecutorState.Stopped };
        }
        /// <summary>
        /// Scans each reel's foreground symbols, in reel order, and collects those whose Id equals
        /// mainTargetSymbolId. The list is empty when nothing matches.
        /// </summary>
        protected List<ReelObjectSymbol> GetSwitcherSymbolObjects()
        {
            List<ReelObjectSymbol> switchTargetSymbolObjects = new List<ReelObjectSymbol>();
            for (int i = 0; i < ReelObjects.Length; i++)
            {
                List<ReelObjectSymbol> allActiveSymbols = ReelObjects[i].GetForegroundSymbolObjects();
                for (int j = 0; j < allActiveSymbols.Count; j++)
                {
                    if (allActiveSymbols[j].Id == mainTargetSymbolId)
                    {
                        switchTargetSymbolObjects.Add(allActiveSymbols[j]);
                    }
                }
            }
            return switchTargetSymbolObjects;
        }
    }
}
