/*
 * FindColossal scans each result for the first block of one symbol that fills a pattern;
 * ExecuteResult stores it and raises ReceivedExecuteResultEvent. When the executor reaches Stopped
 * with a block, onReelStopped receives it, and the stopped state stays open until
 * ForceCompleteState completes it. With no block, IsPresentationValid is false and any state
 * completes at once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// The reel result presenter of the colossal effect: looks in each result for a block of one symbol that fills a
    /// pattern ("2x3": reels x rows), and when the reels have stopped hands the block found to its ColossalManager
    /// (onReelStopped), which plays the effect and calls ForceCompleteState when it is done.
    /// </summary>
    public class ColossalPresenter : ReelResultPresentExecutor
    {
        [Serializable]
        public class ColossalDataEvent : UnityEvent<ColossalData> { }

        public event Action<ResultPresentProperties> ReceivedExecuteResultEvent;

        [SerializeField] private string[] patternTypes = { "2x3" };
        [SerializeField] private int[] colossalSymbolIds;
        [SerializeField] private ColossalDataEvent onReelStopped = new ColossalDataEvent();

        private ColossalData foundColossal;
        /// <summary>
        /// Set only while a stopped state waits on the listeners, so ForceCompleteState does
        /// nothing outside that wait or when called twice.
        /// </summary>
        private bool waitingForCompletion;

        public ReelObject[] GetReelObjects()
        {
            return ReelObjects;
        }

        public void ForceCompleteState()
        {
            if (!waitingForCompletion)
            {
                return;
            }

            waitingForCompletion = false;
            StateExecuteCompleted(ExecutorState.Stopped);
        }

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
        }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            foundColossal = FindColossal(symbolIds);
            if (ReceivedExecuteResultEvent != null)
            {
                ReceivedExecuteResultEvent(presentProperties);
            }
        }

        protected override bool IsPresentationValid()
        {
            return foundColossal != null;
        }

        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            if (targetState == ExecutorState.Stopped && foundColossal != null)
            {
                waitingForCompletion = true;
                onReelStopped.Invoke(foundColossal);
                // Returning here skips StateExecuteCompleted, which then runs only when
                // ForceCompleteState is called.
                return;
            }

            StateExecuteCompleted(targetState);
        }

        protected override void ExecuteSkip()
        {
        }

        protected override ExecutorState[] GetInvolvedStates()
        {
            // Stopped is the only state this executor takes part in.
            return new ExecutorState[] { ExecutorState.Stopped };
        }

        private ColossalData FindColossal(int[][] ids)
        {
            for (int p = 0; p < patternTypes.Length; p++)
            {
                // A pattern is "widthxheight" in reels by rows, so "2x3" spans 2 reels and 3 rows.
                string[] size = patternTypes[p].Split('x');
                int width = int.Parse(size[0]);
                int height = int.Parse(size[1]);
                // Patterns are tried in array order, and positions reel by reel, then row by row,
                // so the first full block found wins.
                for (int x = 0; x + width <= ids.Length; x++)
                {
                    for (int y = 0; y + height <= ids[x].Length; y++)
                    {
                        int id = ids[x][y];
                        // An empty colossalSymbolIds list lets any symbol start a block.
                        if (colossalSymbolIds != null && colossalSymbolIds.Length != 0 && Array.IndexOf(colossalSymbolIds, id) < 0)
                        {
                            continue;
                        }

                        List<Vector2Int> positions = new List<Vector2Int>();
                        for (int i = x; i < x + width; i++)
                        {
                            // Each reel's column stops at the first differing id, so the count
                            // reaches width*height only if every cell matches the top-left one;
                            // for example, 2x3 at reel 0 row 1 needs rows 1 to 3 of reels 0 and 1.
                            for (int j = y; j < y + height && j < ids[i].Length && ids[i][j] == id; j++)
                            {
                                positions.Add(new Vector2Int(i, j));
                            }
                        }

                        if (positions.Count == width * height)
                        {
                            return new ColossalData { PatternType = patternTypes[p], SymbolID = id, AllSymbolPosition = positions };
                        }
                    }
                }
            }

            return null;
        }
    }
}
