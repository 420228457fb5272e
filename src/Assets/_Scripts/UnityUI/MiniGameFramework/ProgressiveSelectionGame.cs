/*
 * Runs a pick game in stages. Each entry of the round result is one stage, and each stage is a
 * ProgressNode whose items are the only interactable ones while it is active. Setup resets every
 * item and node, then opens stage 0. Each selected reveal closes the current stage and reports its
 * key, then either opens the next stage at once or, when waitForCustomPresentationBetweenProgress
 * is set, waits for NotifyCustomPresentationBetweenProgressCompleted. currentProgress and
 * maxProgress are shared by these paths to track which stage is next and when all stages are done.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame
{
    public class ProgressiveSelectionGame : RevealSelectionBase
    {
        [SerializeField]
        ProgressNode[] progressNodeReferences;
        [SerializeField]
        bool waitForCustomPresentationBetweenProgress;

        /// <summary>
        /// Index of the stage awaiting a pick; it passes maxProgress once every stage has been
        /// revealed.
        /// </summary>
        int currentProgress;
        int maxProgress;

        protected override void ExecuteSetup(object[] parameters)
        {
            base.ExecuteSetup(parameters);
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            for(int i = 0; i < SelectableItemReferences.Length; ++i)
            {
                SelectableItemReferences[i].FireState("Reset");
            }

            for(int i = 0; i < progressNodeReferences.Length; ++i)
            {
                progressNodeReferences[i].TriggerEvent("Reset");
            }

            UpdateItemRequiredCount(Result.result.Count);

            // One stage per result entry: 3 entries give stages 0 to 2, so progressNodeReferences
            // needs at least that many nodes.
            maxProgress = Result.result.Count - 1;
            currentProgress = 0;
            NotifyGroupActive(0);
        }

        protected override void ExecuteSelectedItemRevealResult(SelectableItem selectedObject, object[] resultParameter)
        {
            base.ExecuteSelectedItemRevealResult(selectedObject, resultParameter);

            // The first result parameter is the state key. Here it is reported for the game; for
            // unselected items it is fired on the item itself.
            string targetKey = resultParameter[0] as string;

            selectedObject.HandleResultParameters(resultParameter, "");
            ReportState(targetKey);
            progressNodeReferences[currentProgress].TriggerEvent("ExitSelection");

            // Passing false turns off the items of every group, not just this one, so nothing can
            // be picked until a stage is opened again.
            SetItemGroupActive(currentProgress, false);

            ++currentProgress;
            // With 3 stages, the third pick leaves currentProgress at 3, past maxProgress 2, so no
            // further stage opens.
            if(currentProgress <= maxProgress && waitForCustomPresentationBetweenProgress == false)
            {
                NotifyGroupActive(currentProgress);
            }
        }

        protected override void ExecuteUnselectedItemRevealResult(SelectableItem selectedObject, object[] resultParameter)
        {
            base.ExecuteUnselectedItemRevealResult(selectedObject, resultParameter);

            string targetKey = resultParameter[0] as string;

            selectedObject.HandleResultParameters(resultParameter, "");
            selectedObject.FireState(targetKey);
        }

        /// <summary>
        /// Opens the pending stage after a custom presentation, and does nothing once all stages
        /// are done.
        /// </summary>
        public void NotifyCustomPresentationBetweenProgressCompleted()
        {
            if(currentProgress > maxProgress)
            {
                return;
            }

            NotifyGroupActive(currentProgress);
        }

        /// <summary>
        /// Returns the index of the first node whose items contain targetItem by reference, or -1
        /// if no node does.
        /// </summary>
        int GetItemBelongedProgressGroupIndex(SelectableItem targetItem)
        {
            for(int i = 0; i < progressNodeReferences.Length; ++i)
            {
                var node = progressNodeReferences[i];
                for(int j = 0; j < node.items.Length; ++j)
                {
                    if(node.items[j] == targetItem)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        void SetItemGroupActive(int targetIndex, bool toActive)
        {
            for(int i = 0; i < progressNodeReferences.Length; ++i)
            {
                var node = progressNodeReferences[i];

                // When activating, only the target group becomes interactable; when deactivating,
                // targetIndex is ignored.
                bool toActiveFinalized = (toActive ? (i == targetIndex ? true : false) : false);

                for(int j = 0; j < node.items.Length; ++j)
                {
                    node.items[j].SetInteractable(toActiveFinalized);
                }
            }
        }

        void NotifyGroupActive(int targetIndex)
        {
            progressNodeReferences[targetIndex].TriggerEvent("EnterSelection");

            SetItemGroupActive(targetIndex, true);

        }

        [Serializable]
        public class ProgressNode
        {
            public GenericUnityEventTriggerHandler stateReporter;
            public SelectableItem[] items;

            public void TriggerEvent(string key)
            {
                // A node without a reporter skips the event, but its items are still switched on
                // and off.
                if(stateReporter != null)
                {
                    stateReporter.TriggerEvent(key);
                }
            }
        }
    }
}
