/*
 * Holds one slot result's line presentation and gives subclasses the lookups they need while
 * presenting it. Callers first call Setup, which stores each reel set's reel count and creates the
 * event handler used by RegisterEvent and the fire methods. SetupActions then injects the
 * delegates that find symbol objects, win symbols, win show data and background symbols, and
 * SetupCallbacks sets the notifications. PresentResult stores the properties and variant before
 * handing them to the subclass, and StopPresentResult or PresentCompleted end the presentation
 * through the subclass's stop logic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    public abstract class LineResultPresentExecutor : MonoBehaviour
    {
        /// <summary>
        /// Returns the symbol object at one point of a line; GetSymbolObjects calls it once per
        /// point with that point's index.
        /// </summary>
        public delegate ReelObjectSymbol SymbolObjectAcquireFunction(int reelSetIndex, LinePresentProperties.LinePropertiesSet.Properties lineProperties, int xIndex);

        public delegate WinPresentController.WinSymbolProperties[] AcquireWinLineSymbolPropertiesfunction(int reelSetIndex, LinePresentProperties.LinePropertiesSet.Properties lineProperties);

        /// <summary>
        /// Result data for one presentation: line wins, scatter wins and their show data, each
        /// array holding one set per reel set.
        /// </summary>
        public class LinePresentProperties
        {
            public LinePropertiesSet[] linePropertiesSet;
            public ScatterPropertiesSet[] scatterPropertiesSet;

            public WinPresentController.WinShowPropertiesSet[] winLineShowPropertiesSet;
            public WinPresentController.WinScatterShowPropertiesSet[] winScatterShowPropertiesSet;

            public LinePresentProperties(LinePropertiesSet[] linePropertiesSet, ScatterPropertiesSet[] scatterPropertiesSet, WinPresentController.WinShowPropertiesSet[] winLineShowPropertiesSet, WinPresentController.WinScatterShowPropertiesSet[] winScatterShowPropertiesSet)
            {
                this.linePropertiesSet = linePropertiesSet;
                this.scatterPropertiesSet = scatterPropertiesSet;

                this.winLineShowPropertiesSet = winLineShowPropertiesSet;
                this.winScatterShowPropertiesSet = winScatterShowPropertiesSet;
            }

            /// <summary>
            /// Searches linearly on the reelSetIndex field rather than the array position, so sets
            /// may be stored in any order. The first match is returned, or null when no set has
            /// that index. The three lookups below work the same way.
            /// </summary>
            public LinePropertiesSet GetLinePropertiesSet(int reelSetIndex)
            {
                for (int i = 0; i < linePropertiesSet.Length; i++)
                {
                    var currentSet = linePropertiesSet[i];
                    if (currentSet.reelSetIndex == reelSetIndex)
                    {
                        return currentSet;
                    }
                }
                return null;
            }

            public ScatterPropertiesSet GetScatterPropertiesSet(int reelSetIndex)
            {
                for (int i = 0; i < scatterPropertiesSet.Length; i++)
                {
                    var currentSet = scatterPropertiesSet[i];
                    if (currentSet.reelSetIndex == reelSetIndex)
                    {
                        return currentSet;
                    }
                }
                return null;
            }

            public WinPresentController.WinShowPropertiesSet GetWinLineShowPropertiesSet(int reelSetIndex)
            {
                for (int i = 0; i < winLineShowPropertiesSet.Length; i++)
                {
                    var currentSet = winLineShowPropertiesSet[i];
                    if (currentSet.reelSetIndex == reelSetIndex)
                    {
                        return currentSet;
                    }
                }
                return null;
            }

            public WinPresentController.WinScatterShowPropertiesSet GetWinScatterShowPropertiesSet(int reelSetIndex)
            {
                for (int i = 0; i < winScatterShowPropertiesSet.Length; i++)
                {
                    var currentSet = winScatterShowPropertiesSet[i];
                    if (currentSet.reelSetIndex == reelSetIndex)
                    {
                        return currentSet;
                    }
                }
                return null;
            }

            public class LinePropertiesSet
            {
                public int reelSetIndex;
                public Properties[] properties;

                public LinePropertiesSet(int reelSetIndex, Properties[] properties)
                {
                    this.reelSetIndex = reelSetIndex;
                    this.properties = properties;
                }

                public class Properties
                {
                    public long winAmount;

                    /// <summary>
                    /// One entry per point of the line; its length sets how many symbol objects
                    /// GetSymbolObjects returns.
                    /// </summary>
                    public ObjectProperties[] pointObjects;

                    public Properties(int winAmount, ObjectProperties[] pointObjects)
                    {
                        this.winAmount = winAmount;
                        this.pointObjects = pointObjects;
                    }

                    public class ObjectProperties
                    {
                        public ReelObjectSymbol symbolObject;
                        public Vector2 locationIndex;
                        public bool isHighlight;

                        public ObjectProperties(ReelObjectSymbol symbolObject, Vector2 locationIndex, bool isHighlight)
                        {
                            this.symbolObject = symbolObject;
                            this.locationIndex = locationIndex;
                            this.isHighlight = isHighlight;
                        }
                    }
                }
            }

            public class ScatterPropertiesSet
            {
                public int reelSetIndex;
                public Properties[] properties;

                public ScatterPropertiesSet(int reelSetIndex, Properties[] properties)
                {
                    this.reelSetIndex = reelSetIndex;
                    this.properties = properties;
                }

                public class Properties
                {
                    public long winAmount;
                    /// <summary>
                    /// Symbols to highlight for this scatter win; SetAllWiningScatterHighlight logs
                    /// an error and skips the entry when this is null.
                    /// </summary>
                    public ReelObjectSymbol[] targetObjects;

                    public Properties(int winAmount, ReelObjectSymbol[] targetObjects)
                    {
                        this.winAmount = winAmount;
                        this.targetObjects = targetObjects;
                    }
                }
            }

        }

        private GenericEventHandler eventHandler;
        /// <summary>
        /// Set by PresentResult and cleared by StopPresentResult; the index-based lookups below
        /// dereference it, so they work only during a presentation.
        /// </summary>
        private LinePresentProperties linePresentProperties;

        private LinePresentVariant variant;

        /// <summary>
        /// check if devided symbol machine type.
        /// </summary>
        private int[] totalReelCounts;

        /// <summary>
        /// Delegates injected by SetupActions. Invoking one that was never set throws a
        /// NullReferenceException; only the win show lookup is checked first.
        /// </summary>
        private SymbolObjectAcquireFunction symbolObjectAcquireFunction;
        private AcquireWinLineSymbolPropertiesfunction acquireWinLineSymbolPropertiesfunction;
        private Func<int, List<ReelObjectSymbol>> getAllSymbolObjectAction;
        private Func<int, LinePresentProperties.LinePropertiesSet.Properties, WinPresentController.WinShowPropertiesSet.Properties> winLineShowPropertiesAcquireAction;
        private Action<int, ReelSymbolState, int> setBackgroundSymbolStateAction;
        /// <summary>
        /// Both callbacks are optional and are null-checked before being called.
        /// </summary>
        private Action<int, LinePresentProperties.LinePropertiesSet.Properties[]> onLineAppearedCallback;
        private Action onCompletedCallback;

        #region abstract methods

        protected abstract void ExecutePresentResult(LinePresentProperties linePresentProperties, LinePresentVariant variant);
        protected abstract void StopExecutePresentResult();

        #endregion

        #region result show properties management

        protected LinePresentProperties GetLinePresentProperties()
        {
            return linePresentProperties;
        }

        protected LinePresentVariant Variant
        {
            get { return variant; }
        }

        protected int[] TotalReelCounts
        {
            get { return totalReelCounts; }
        }

        #endregion

        #region setup methods

        /// <summary>
        /// Must run before RegisterEvent or any fired event because it creates the event handler.
        /// Calling it again replaces the handler, and callbacks registered on the old one are lost.
        /// </summary>
        public void Setup(int[] totalReelCounts)
        {
            SetTotalReelsCount(totalReelCounts);

            eventHandler = new GenericEventHandler();
        }

        public void SetTotalReelsCount(int[] totalReelCounts)
        {
            this.totalReelCounts = totalReelCounts;
        }

        public void SetupActions(SymbolObjectAcquireFunction symbolObjectAcquireFunction, AcquireWinLineSymbolPropertiesfunction acquireWinLineSymbolPropertiesfunction,
            Func<int, List<ReelObjectSymbol>> getAllSymbolObjectAction, Func<int, LinePresentProperties.LinePropertiesSet.Properties, WinPresentController.WinShowPropertiesSet.Properties> winLineShowPropertiesAcquireAction,
            Action<int, ReelSymbolState, int> setBackgroundSymbolStateAction)
        {
            this.symbolObjectAcquireFunction = symbolObjectAcquireFunction;
            this.acquireWinLineSymbolPropertiesfunction = acquireWinLineSymbolPropertiesfunction;
            this.getAllSymbolObjectAction = getAllSymbolObjectAction;
            this.winLineShowPropertiesAcquireAction = winLineShowPropertiesAcquireAction;
            this.setBackgroundSymbolStateAction = setBackgroundSymbolStateAction;
        }

        public void SetupCallbacks(Action<int, LinePresentProperties.LinePropertiesSet.Properties[]> onLineAppearedCallback, Action onCompletedCallback)
        {
            this.onLineAppearedCallback = onLineAppearedCallback;
            this.onCompletedCallback = onCompletedCallback;
        }

        #endregion
        /// <summary>
        /// The properties and variant are stored first so that helpers the subclass calls during
        /// ExecutePresentResult can read them.
        /// </summary>
        public void PresentResult(LinePresentProperties linePresentProperties, LinePresentVariant variant)
        {
            this.linePresentProperties = linePresentProperties;
            this.variant = variant;

            ExecutePresentResult(linePresentProperties, variant);
        }

        /// <summary>
        /// The properties are cleared only after the subclass stops, so its cleanup can still look
        /// up lines and symbols.
        /// </summary>
        public void StopPresentResult()
        {
            StopExecutePresentResult();

            linePresentProperties = null;
        }

        public void RegisterEvent(PresentExecutorActionIdentifier eventType, Action<object[]> callbackAction)
        {
            eventHandler.RegisterEvent(eventType, callbackAction);
        }

        /// <summary>
        /// Unlike StopPresentResult, keeps the present properties after stopping, then calls the
        /// completion callback if one is set.
        /// </summary>
        protected void PresentCompleted()
        {
            StopExecutePresentResult();

            if(onCompletedCallback != null)
            {
                onCompletedCallback();
            }
        }

        /// <summary>
        /// Fires ShowIndividual with the line properties as the first event parameter and the
        /// reel-set index as the second.
        /// </summary>
        protected void FireShowIndividualWinLineEvent(int reelSetIndex, LinePresentProperties.LinePropertiesSet.Properties lineProp)
        {
            eventHandler.FireEvent(PresentExecutorActionIdentifier.ShowIndividual, lineProp, reelSetIndex);
        }

        protected void FireEvent(PresentExecutorActionIdentifier eventType, params object[] parameters)
        {
            eventHandler.FireEvent(eventType, parameters);
        }

        /// <summary>
        /// Looks up the line by its position in the reel set's properties array and asks the
        /// injected delegate for each point. Entries are whatever the delegate returns, possibly
        /// null. A line set must exist for the reel set.
        /// </summary>
        protected ReelObjectSymbol[] GetSymbolObjects(int reelSetIndex, int linePropertiesIndex)
        {
            var currentProperties = linePresentProperties.GetLinePropertiesSet(reelSetIndex).properties[linePropertiesIndex];

            ReelObjectSymbol[] symbolObjects = new ReelObjectSymbol[currentProperties.pointObjects.Length];

            for (int yIndex = 0; yIndex < currentProperties.pointObjects.Length; yIndex++)
            {
                symbolObjects[yIndex] = symbolObjectAcquireFunction(reelSetIndex, currentProperties, yIndex);
            }

            return symbolObjects;
        }

        /// <summary>
        /// Same as above for a line the caller already holds, so it does not need the stored
        /// properties.
        /// </summary>
        protected ReelObjectSymbol[] GetSymbolObjects(int reelSetIndex, LinePresentProperties.LinePropertiesSet.Properties lineProperties)
        {
            ReelObjectSymbol[] symbolObjects = new ReelObjectSymbol[lineProperties.pointObjects.Length];

            for (int yIndex = 0; yIndex < lineProperties.pointObjects.Length; yIndex++)
            {
                symbolObjects[yIndex] = symbolObjectAcquireFunction(reelSetIndex, lineProperties, yIndex);
            }

            return symbolObjects;
        }

        protected ReelObjectSymbol GetSymbolObject(int reelSetIndex, LinePresentProperties.LinePropertiesSet.Properties lineProperties, int xIndex)
        {
            return symbolObjectAcquireFunction(reelSetIndex, lineProperties, xIndex);
        }

        protected WinPresentController.WinSymbolProperties[] GetWinLineSymbolPropertieses(int reelSetIndex, LinePresentProperties.LinePropertiesSet.Properties lineProperties)
        {
            return acquireWinLineSymbolPropertiesfunction(reelSetIndex, lineProperties);
        }

        protected WinPresentController.WinSymbolProperties[] GetWinLineSymbolPropertieses(int reelSetIndex, int linePropertiesIndex)
        {
            var lineProperties = linePresentProperties.GetLinePropertiesSet(reelSetIndex).properties[linePropertiesIndex];
            return acquireWinLineSymbolPropertiesfunction(reelSetIndex, lineProperties);
        }

        /// <summary>
        /// The default of -1 is passed on unchanged; what a count means is decided by the injected
        /// delegate.
        /// </summary>
        protected void SetBackgroundSymbolsState(int reelSetIndex, ReelSymbolState targetState, int specificCount = -1)
        {
            setBackgroundSymbolStateAction(reelSetIndex, targetState, specificCount);
        }

        /// <summary>
        /// Maps line indexes to their properties in the same order and passes them to the appeared
        /// callback if one is set. For example, indexes {2} give a one-element array holding the
        /// third line.
        /// </summary>
        protected void OnPresentLineAppeared(int reelSetIndex, int[] lineIndexes)
        {
            LinePresentProperties.LinePropertiesSet.Properties[] appearingLines = new LinePresentProperties.LinePropertiesSet.Properties[lineIndexes.Length];

            for (int i = 0; i < appearingLines.Length; i++)
            {
                appearingLines[i] = linePresentProperties.GetLinePropertiesSet(reelSetIndex).properties[lineIndexes[i]];
            }

            if(onLineAppearedCallback != null)
            {
                onLineAppearedCallback(reelSetIndex, appearingLines);
            }
        }

        protected List<ReelObjectSymbol> GetAllSymbolObjects(int reelSetIndex)
        {
            return getAllSymbolObjectAction(reelSetIndex);
        }

        /// <summary>
        /// Logs an error and returns null when no lookup was injected; otherwise returns the
        /// delegate's result as is.
        /// </summary>
        protected WinPresentController.WinShowPropertiesSet.Properties GetWinLineShowProperties(int reelSetIndex, LinePresentProperties.LinePropertiesSet.Properties lineProperties)
        {
            if(winLineShowPropertiesAcquireAction == null)
            {
                Debug.LogError(string.Format("on {0} : {1}, passing null parameter for {2}", gameObject.name, "GetWinLineShowProperties", "lineProperties"));
                return null;
            }
            return winLineShowPropertiesAcquireAction(reelSetIndex, lineProperties);
        }
    }
}
