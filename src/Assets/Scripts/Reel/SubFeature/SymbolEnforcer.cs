/*
 * Turns sub-feature state changes into start and end calls for an enforcer presentation. On
 * Spinning it passes the current main-target symbols to StartEnforcerPresentation, and on Stopped
 * to EndEnforcerPresentation, then raises a matching state-reporter trigger after each. Setup and
 * result handling do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel.SubFeature
{
    public abstract class SymbolEnforcer : SubFeatureResultPresentor
    {
        protected abstract void StartEnforcerPresentation(List<ReelObjectSymbol> targetedSymbolObjects);
        protected abstract void EndEnforcerPresentation(List<ReelObjectSymbol> targetedSymbolObjects);

        protected override void ExecuteSubFeatureChangeState(ExecutorState targetState)
        {
            if (targetState == ExecutorState.Spinning)
            {
                // Symbols are gathered again at each state, so the end call sees the foreground as
                // it is after stopping.
                StartEnforcerPresentation(GetSwitcherSymbolObjects());
                stateReporter.TriggerEvent("StartEnforcerPresentation");
            }
            else if (targetState == ExecutorState.Stopped)
            {
                EndEnforcerPresentation(GetSwitcherSymbolObjects());
                stateReporter.TriggerEvent("EndEnforcerPresentation");
            }
        }

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
        }

        protected override void ExecuteSubFeatureResult(ResultPresentProperties presentProperties)
        {
        }
    }

}
