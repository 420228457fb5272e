/*
 * Drives an array of serialized present executors through an ordered queue of executor states.
 * StartPresentation starts every executor and triggers the first queued state. Each executor
 * reports back through OnExecutorPresentCompleted, which moves to the next state only once every
 * involved executor has finished the current one, and fires the completion callback after the last
 * state. Setup must run first, because that is where executors receive this handler's completion
 * method. The remaining public methods broadcast symbol events to every executor or answer skip
 * and involvement queries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    [Serializable]
    public class ReelResultPresentHandler
    {
        [SerializeField] private ReelResultPresentExecutor[] resultPresentExecutors;

        /// <summary>
        /// The queue and executionIndex together track progress: the index points at the state now
        /// running, and an index equal to the queue length means the presentation has finished.
        /// </summary>
        private ReelResultPresentExecutor.ExecutorState[] executionStateQueue;
        private int executionIndex;
        private ReelResultPresentExecutor.ResultPresentProperties currentPresentProperties;
        
        private Action executorPresentCompletedCallback;
        private Action<ReelResultPresentExecutor.ExecutorState> onExecutorStateUpdated;

        public void Setup
        (
            ReelController reelController,
            ReelObject[] reelObjects,
            ReelResultPresentExecutor.SymbolCrucialInfo[] symbolCrucialInfo,
            Action executorPresentCompletedCallback,
            Action<ReelResultPresentExecutor.ExecutorState> onExecutorStateUpdated
        )
        {
            this.executorPresentCompletedCallback = executorPresentCompletedCallback;
            this.onExecutorStateUpdated = onExecutorStateUpdated;
            
            for (var i = 0; i < resultPresentExecutors.Length; i++)
            {
                // Each executor gets OnExecutorPresentCompleted, so it can report whenever it
                // finishes a state.
                resultPresentExecutors[i].Setup
                (
                    reelController,
                    reelObjects,
                    symbolCrucialInfo,
                    OnExecutorPresentCompleted
                );
            }
        }

        public void TriggerExecutorPostLoginExecution(ReelResultData.ReelData reelData)
        {
            for (var i = 0; i < resultPresentExecutors.Length; i++)
            {
                resultPresentExecutors[i].PostLoginExecution(reelData);
            }
        }
        
        public void StartPresentation
        (
            ReelResultPresentExecutor.ResultPresentProperties presentProperties,
            ReelResultPresentExecutor.ExecutorState[] executionStateQueue
        )
        {
            // The queue must hold at least one state, because index 0 is read directly below.
            executionIndex = 0;
            this.executionStateQueue = executionStateQueue;
            currentPresentProperties = presentProperties;

            // Every executor is started, even one that is not involved in any queued state, before
            // the first state change.
            for (var i = 0; i < resultPresentExecutors.Length; i++)
            {
                resultPresentExecutors[i].StartExecution(currentPresentProperties);
            }
            
            TriggerExecutorState(executionStateQueue[executionIndex]);
        }

        /// <summary>
        /// Executors that already report their result presentation as complete are left untouched.
        /// </summary>
        public void SkipPresentation()
        {
            for (var i = 0; i < resultPresentExecutors.Length; i++)
            {
                if (resultPresentExecutors[i].IsResultPresentCompleted())
                    continue;
                
                resultPresentExecutors[i].SkipExecution();
            }
        }

        /// <summary>
        /// This overload checks only the Spinning state and does not require any executor to be
        /// involved. With no valid executor blocking Spinning, including when the array is empty,
        /// it returns true.
        /// </summary>
        public bool PresentationSkipable()
        {
            for (var i = 0; i < resultPresentExecutors.Length; i++)
            {
                if (resultPresentExecutors[i].TargetStateSkipBlocked(ReelResultPresentExecutor.ExecutorState.Spinning)
                    && resultPresentExecutors[i].PresentationValid)
                {
                    return false;
                }
            }
            
            return true;
        }

        /// <summary>
        /// Unlike the overload above, this returns false when no valid executor is involved in
        /// targetState. For example, if one valid executor is involved and not blocked, the result
        /// is true. If none is involved, the result is false.
        /// </summary>
        public bool PresentationSkipable(ReelResultPresentExecutor.ExecutorState targetState)
        {
            var involvedExecutors = 0;
            for (var i = 0; i < resultPresentExecutors.Length; i++)
            {
                if (resultPresentExecutors[i].IsInvolvedState(targetState) 
                    && resultPresentExecutors[i].PresentationValid)
                {
                    involvedExecutors++;
                    if (resultPresentExecutors[i].TargetStateSkipBlocked(targetState))
                    {
                        return false;
                    }
                }
            }

            if (involvedExecutors <= 0)
                return false;
            
            return true;
        }

        /// <summary>
        /// True as soon as one valid executor is involved in targetState.
        /// </summary>
        public bool PresentationInvolved(ReelResultPresentExecutor.ExecutorState targetState)
        {
            for (var i = 0; i < resultPresentExecutors.Length; i++)
            {
                if (resultPresentExecutors[i].IsInvolvedState(targetState)
                    && resultPresentExecutors[i].PresentationValid)
                {
                    return true;
                }
            }

            return false;
        }

        public void AppliedForegroundSymbolGenerated
        (
            ReelObjectSymbol targetObj
        )
        {
            for (var i = 0; i < resultPresentExecutors.Length; i++)
            {
                resultPresentExecutors[i].OnAppliedForegroundSymbolGenerated(targetObj);
            }
        }

        public void BackgroundSymbolGenerated
        (
            ReelObjectSymbol targetObj
        )
        {
            for (var i = 0; i < resultPresentExecutors.Length; i++)
            {
                resultPresentExecutors[i].OnBackgroundSymbolGenerated(targetObj);
            }
        }

        public void PreForegroundSymbolApplied
        (
            ReelObject reelObject, 
            ReelObject.PendingForegroundGenerateSymbolProperties[] pendingGenerateProperties
        )
        {
            for (var i = 0; i < resultPresentExecutors.Length; i++)
            {
                resultPresentExecutors[i].OnPreReelForegroundSymbolApply(reelObject, pendingGenerateProperties);
            }
        }

        public void SetToFinalForm()
        {
            for (var i = 0; i < resultPresentExecutors.Length; i++)
            {
                resultPresentExecutors[i].SetToFinalForm();
            }
        }

        public void ReelForegroundSymbolApplied(List<ReelObjectSymbol> symbols)
        {
            for (var i = 0; i < resultPresentExecutors.Length; i++)
            {
                resultPresentExecutors[i].OnReelForegroundSymbolApplied(symbols);
            }
        }
        
        /// <summary>
        /// Reports are ignored in three cases: before StartPresentation, after the queue has
        /// finished, or when they name a state other than the current one. This drops stale and
        /// duplicate completions.
        /// </summary>
        private void OnExecutorPresentCompleted(ReelResultPresentExecutor.ExecutorState executorState)
        {
            if (executionStateQueue == null 
                || executionIndex >= executionStateQueue.Length
                || executorState != executionStateQueue[executionIndex])
            {
                return;
            }

            // Executors that are not involved in this state do not hold it back.
            var isCompleted = true;
            for (var i = 0; i < resultPresentExecutors.Length; i++)
            {
                if (!resultPresentExecutors[i].IsInvolvedState(executorState)
                    || resultPresentExecutors[i].IsStateCompleted(executorState))
                {
                    continue;
                }

                isCompleted = false;
                break;
            }
            
            if (isCompleted)
            {
                // The state is finished, so advance. After the last state the index equals the
                // queue length, which keeps later reports ignored.
                executionIndex++;
                
                if (executionIndex >= executionStateQueue.Length)
                {
                    executorPresentCompletedCallback?.Invoke();
                    return;
                }
                
                // This can come back into this method synchronously when the next state has no
                // involved executors.
                TriggerExecutorState(executionStateQueue[executionIndex]);
            }
        }

        private void TriggerExecutorState(ReelResultPresentExecutor.ExecutorState targetState)
        {
            Debug.Log("ReelController -> Change Present State To : " + targetState);
            // The listener is told about the new state before any executor changes to it.
            onExecutorStateUpdated?.Invoke(targetState);
            
            var involvedExecutors = 0;
            for (var i = 0; i < resultPresentExecutors.Length; i++)
            {
                if (!resultPresentExecutors[i].IsInvolvedState(targetState))
                {
                    continue;
                }
                
                resultPresentExecutors[i].ChangeState(targetState);
                involvedExecutors++;
            }

            // When no executor handles the state, it completes at once. With queue [A, B, C] and
            // nobody involved in B, finishing A triggers B, and B then immediately triggers C
            // within the same call.
            if (involvedExecutors == 0)
                OnExecutorPresentCompleted(targetState);
        }

        /// <summary>
        /// Lists the executors that are involved in the current queued state and have not yet
        /// completed it. The list is empty before start, after finish, or when the queue is empty.
        /// </summary>
        public List<ReelResultPresentExecutor> GetIncompletedExecutors()
        {
            List<ReelResultPresentExecutor> incompletedExecutors = new List<ReelResultPresentExecutor>();
            
            if (executionStateQueue == null || executionStateQueue.Length == 0
                                            || executionIndex >= executionStateQueue.Length)
                return incompletedExecutors;

            var currentState = executionStateQueue[executionIndex];
            for (var i = 0; i < resultPresentExecutors.Length; i++)
            {
                if (!resultPresentExecutors[i].IsInvolvedState(currentState)
                    || resultPresentExecutors[i].IsStateCompleted(currentState))
                {
                    continue;
                }
                
                incompletedExecutors.Add(resultPresentExecutors[i]);
            }
            
            return incompletedExecutors;
        }
    }
}
