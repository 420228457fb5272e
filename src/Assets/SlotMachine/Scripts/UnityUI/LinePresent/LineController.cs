using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    public class LineController : WinPresentController
    {
        [SerializeField] private LineResultPresentExecutor resultPresentExecutor;

        [SerializeField] private LinePropertiesHandler linePropertiesHandler = new LinePropertiesHandler();
        [SerializeField] private ScatterPropertiesHandler scatterPropertiesHandler = new ScatterPropertiesHandler();

        private Dictionary<int,
            Dictionary<LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties,
                WinShowPropertiesSet.Properties>> presentPropertiesLinkDictionary;

        #region >>>>>>> PUBLIC Interface

        /// <summary>
        /// This method replaces all current line properties with new value
        /// </summary>
        /// <param name="lineProps"></param>
        public void ReplaceLineProperties(LinePropertiesHandler.LineProperties[] lineProps)
        {
            linePropertiesHandler.SetLineProperties(lineProps);
        }

        public LinePropertiesHandler LinePropertiesHandle
        {
            get { return linePropertiesHandler; }
        }

        #endregion

        #region >>>>>>> PROTECTED WinPresentController implementation

        protected override void ExecuteSetup(int totalLinesCount, int[] totalReelCounts, int[] wildIds, object[] parameters)
        {
            var lineProperties = (LinePropertiesHandler.LineProperties[]) parameters[0];
            linePropertiesHandler.Setup(lineProperties, wildIds);
            scatterPropertiesHandler.Setup(wildIds);

            resultPresentExecutor.Setup(totalReelCounts);

            resultPresentExecutor.SetupActions(GetSymbolObject, GetWinLineSymbolProperities,
                GetAllSymbolObjects, GetWinLineProperties, SetBackgroundSymbolsState);

            resultPresentExecutor.SetupCallbacks(OnPresenterLineAppeard, OnLinePresentCompleted);
        }

        protected override void ExecuteUpdateTotalReelsCount(int[] data)
        {
            resultPresentExecutor.SetTotalReelsCount(data);
        }

        protected override void ExecutePresentWin(WinShowPropertiesSet[] winShowPropertiesSet, WinScatterShowPropertiesSet[] winScatterPropertiesSet, LinePresentVariant variant)
        {
            ShowWinLines(winShowPropertiesSet, winScatterPropertiesSet, variant);
        }

        protected override void ExecuteStopPresentWin()
        {
            StopShowWinLines();
        }

        protected override List<Vector2> PerformEvaluateHittedSymbolLocationIndex(int reelSetIndex, WinShowPropertiesSet.Properties[] winLinePropertieses)
        {
            List<Vector2> result = new List<Vector2>();

            for (int j = 0; j < winLinePropertieses.Length; j++)
            {
                var lineProps = linePropertiesHandler.LinePropertieses[winLinePropertieses[j].lineIndex];
                var winSymbolPropertieses = GetWinLineSymbolProperities(reelSetIndex, winLinePropertieses[j]);
                for (int i = 0; i < winSymbolPropertieses.Length; i++)
                {
                    result.Add(new Vector2(winSymbolPropertieses[i].reelIndex, winSymbolPropertieses[i].posIndex));
                }
            }

            return result;
        }

        protected override WinShowPropertiesSet.Properties PeformGetWinShowProperties(int reelSetIndex, object key)
        {
            return presentPropertiesLinkDictionary[reelSetIndex][
                (LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties)key];
        }

        protected override void PerformRegisterExecutorEvent(PresentExecutorActionIdentifier eventType, Action<object[]> callbackAction)
        {
            RegisterResultPresentExecutorEvent(eventType, callbackAction);
        }

        protected override int PerformGetTotalLinesCount()
        {
            return TotalLines;
        }

        #endregion

        /// <summary>
        /// Returns total lines count
        /// </summary>
        public int TotalLines
        {
            get { return linePropertiesHandler.LinePropertieses.Length; }
        }

        /// <summary>
        /// Executes winline presentation action
        /// </summary>
        private void ShowWinLines(WinShowPropertiesSet[] winLinePropertiesSet,
            WinScatterShowPropertiesSet[] winScatterPropertiesSet, LinePresentVariant variant)
        {
            presentPropertiesLinkDictionary = new Dictionary<int, Dictionary<LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties, WinShowPropertiesSet.Properties>>();

            var internalLinePropertiesSet = new LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet[winLinePropertiesSet.Length];
            for (int j = 0; j < winLinePropertiesSet.Length; j++)
            {
                presentPropertiesLinkDictionary.Add(winLinePropertiesSet[j].reelSetIndex, new Dictionary<LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties, WinShowPropertiesSet.Properties>());
                var internalLinePropertieses =
                    new LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties[
                        winLinePropertiesSet[j].properties.Length];

                for (int i = 0; i < winLinePropertiesSet[j].properties.Length; i++)
                {
                    var lineProps = linePropertiesHandler.LinePropertieses[winLinePropertiesSet[j].properties[i].lineIndex];
                    var symbolObjectPropertieses = new LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties.ObjectProperties[
                        lineProps.slotIndexIdentifier.Length];

                    winLinePropertiesSet[j].properties[i].winSymbolId = linePropertiesHandler.ExcludeWilds(GetWinLineSymbolProperities(winLinePropertiesSet[j].reelSetIndex, winLinePropertiesSet[j].properties[i]))[0];

                    for (int k = 0; k < lineProps.slotIndexIdentifier.Length; k++)
                    {
                        symbolObjectPropertieses[k] = new LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties.ObjectProperties(
                            GetSymbolObject(winLinePropertiesSet[j].reelSetIndex, k, lineProps.slotIndexIdentifier[k]), new Vector2(k, lineProps.slotIndexIdentifier[k]), IsTargetedSymbol(winLinePropertiesSet[j].properties[i].winSymbolId, winLinePropertiesSet[j].reelSetIndex, k, lineProps.slotIndexIdentifier[k]));
                    }

                    internalLinePropertieses[i] = new LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties(winLinePropertiesSet[j].properties[i].coinWin, symbolObjectPropertieses);

                    presentPropertiesLinkDictionary[winLinePropertiesSet[j].reelSetIndex].Add(internalLinePropertieses[i], winLinePropertiesSet[j].properties[i]);
                }

                internalLinePropertiesSet[j] = new LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet(winLinePropertiesSet[j].reelSetIndex, internalLinePropertieses);
            }

            var internalScatterPropertiesSet = new LineResultPresentExecutor.LinePresentProperties.ScatterPropertiesSet[winScatterPropertiesSet.Length];
            for (int j = 0; j < winScatterPropertiesSet.Length; j++)
            {
                var internalScatterSet = new LineResultPresentExecutor.LinePresentProperties.ScatterPropertiesSet.Properties[
                    winScatterPropertiesSet[j].properties.Length];

                for (int i = 0; i < winScatterPropertiesSet[j].properties.Length; i++)
                {
                    var currentProps = winScatterPropertiesSet[j].properties[i];
                    var reelSymbols = new ReelObjectSymbol[currentProps.symbolCount];
                    var indexes = scatterPropertiesHandler.CalculateWinIndexes(AcquireAllSymbolIds(winScatterPropertiesSet[j].reelSetIndex),
                        currentProps.symbolIds, currentProps.symbolCount,
                        currentProps.winDirectionSpecified && currentProps.direction != 1);

                    for (int k = 0; k < indexes.Length && k < reelSymbols.Length; k++)
                    {
                        reelSymbols[k] = GetSymbolObject(winScatterPropertiesSet[j].reelSetIndex, Mathf.RoundToInt(indexes[k].x), Mathf.RoundToInt(indexes[k].y));
                    }

                    internalScatterSet[i] =
                        new LineResultPresentExecutor.LinePresentProperties.ScatterPropertiesSet.Properties(
                            winScatterPropertiesSet[j].properties[i].coinWin, reelSymbols);
                }

                internalScatterPropertiesSet[j] =
                    new LineResultPresentExecutor.LinePresentProperties.ScatterPropertiesSet(winScatterPropertiesSet[j].reelSetIndex,
                        internalScatterSet);
            }

            resultPresentExecutor.PresentResult(
                new LineResultPresentExecutor.LinePresentProperties(internalLinePropertiesSet, internalScatterPropertiesSet, winLinePropertiesSet, winScatterPropertiesSet), variant);

            if (winLinePropertiesSet.Length > 0)	TriggerExternalEvent("ShowWinLines_" + variant.ToString());
        }

        /// <summary>
        /// Stops winline presentation
        /// </summary>
        private void StopShowWinLines()
        {
            resultPresentExecutor.StopPresentResult();
        }

        /// <summary>
        /// Registers a function which performs correpsonding event 
        /// </summary>
        private void RegisterResultPresentExecutorEvent(PresentExecutorActionIdentifier eventType, Action<object[]> callbackAction)
        {
            resultPresentExecutor.RegisterEvent(eventType, callbackAction);
        }

        /// <summary>
        /// Returns ReelObjectSymbol for given reel index and line properties
        /// </summary>
        public ReelObjectSymbol GetSymbolObject(int reelSetIndex, LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties lineProperties,
            int reelIndex)
        {
            var winLineProps = GetWinLineProperties(reelSetIndex, lineProperties);
            var posIndex = linePropertiesHandler.GetSlotIndexIdentifier(winLineProps.lineIndex, reelIndex);
            return GetSymbolObject(reelSetIndex, reelIndex, posIndex);
        }

        /// <summary>
        /// Returns target symbol index array according to wined linelist
        /// </summary>
        public WinSymbolProperties[] GetWinLineSymbolProperities(int reelSetIndex, LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties lineProperties)
        {
            var winLineProps = GetWinLineProperties(reelSetIndex, lineProperties);
            return GetWinLineSymbolProperities(reelSetIndex, winLineProps);
        }

        /// <summary>
        /// Returns target symbol indexes array according to wined linelist
        /// </summary>
        public WinSymbolProperties[] GetWinLineSymbolProperities(int reelSetIndex, WinShowPropertiesSet.Properties winLineShowProperties)
        {
            WinSymbolProperties[] indexes;
            if (winLineShowProperties.windirectionSpecified)
            {
                indexes = linePropertiesHandler.CalculateWinId(AcquireAllSymbolIds(reelSetIndex), winLineShowProperties.lineIndex,
                    winLineShowProperties.winSymbolCount,
                    winLineShowProperties.direction == -1);
            }
            else
            {
                indexes = linePropertiesHandler.CalculateWinId(AcquireAllSymbolIds(reelSetIndex), winLineShowProperties.lineIndex,
                    winLineShowProperties.winSymbolCount, false);
            }
            return indexes;
        }

        /// <summary>
        /// Gets called whenever line appears on the screen
        /// </summary>
        private void OnPresenterLineAppeard(int reelSetIndex, LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties[] appeardLines)
        {
            var winShowProperties = new WinShowPropertiesSet.Properties[appeardLines.Length];
            for (int i = 0; i < appeardLines.Length; i++)
            {
                winShowProperties[i] = presentPropertiesLinkDictionary[reelSetIndex][appeardLines[i]];
            }

            var winSymbolsProperties = new WinSymbolProperties[winShowProperties.Length][];
            for (int i = 0; i < winSymbolsProperties.Length; i++)
            {
                winSymbolsProperties[i] = GetWinLineSymbolProperities(reelSetIndex, winShowProperties[i]);
            }

            NotifyPresentationPerformed(CurrentLinePresentVariant, winShowProperties, winSymbolsProperties);
        }

        /// <summary>
        /// Gets called whenever all line presentation is done
        /// </summary>
        private void OnLinePresentCompleted()
        {
            NotifyPresentationCompleted();

            TriggerExternalEvent("OnLinePresentCompleted");
        }

        /// <summary>
        /// We might be implemented this method instead of passing a Func<WinShowPropertiesSet.Properties> to bind method.
        /// </summary>
        private WinShowPropertiesSet.Properties GetWinLineProperties(int reelSetIndex, LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties lineProperties)
        {
            return PeformGetWinShowProperties(reelSetIndex, lineProperties);
        }

        [Serializable]
        public class LinePropertiesHandler
        {
            private LineProperties[] linePropertieses;
            private int[] wildIds;

            public LineProperties[] LinePropertieses
            {
                get { return linePropertieses; }
            }

            public void Setup(LineProperties[] linePropertieses, int[] wildIds)
            {
                SetLineProperties(linePropertieses);
                this.wildIds = wildIds;
            }

            public void SetLineProperties(LineProperties[] linePropertieses)
            {
                this.linePropertieses = linePropertieses;
            }

            /// <summary>
            /// Returns <param name="reelIndex"></param> for given <param name="lineIndex"></param>
            /// </summary>
            public int GetSlotIndexIdentifier(int lineIndex, int reelIndex)
            {
                return linePropertieses[lineIndex].slotIndexIdentifier[reelIndex];
            }

            /// <summary>
            /// Calculates winSymbol indexes according to <param name="winLineIndex"></param>
            /// </summary>
            public WinSymbolProperties[] CalculateWinId(int[][] currentAllSymbolIds, int winLineIndex, int symbolCount,
                bool isReverse)
            {
                var slotIdentifiers = linePropertieses[winLineIndex].slotIndexIdentifier;
                var symbolIndex = isReverse ? slotIdentifiers.Length - 1 : 0;
                var containedWildCount = 0;
                var winCondidateSymbolId = -1;

                for (int i = isReverse ? slotIdentifiers.Length - 1 : 0;
                   isReverse ? i >= 0 : i < slotIdentifiers.Length;
                   i += isReverse ? -1 : 1)
                {
                    var symbolId = currentAllSymbolIds[i][slotIdentifiers[i]];
                    if (!IsWildId(symbolId))
                    {
                        winCondidateSymbolId = symbolId;
                        if (symbolId != winCondidateSymbolId)
                        {
                            symbolIndex = i;
                            winCondidateSymbolId = symbolId;
                        }
                    }
                    else
                    {
                        containedWildCount++;
                    }

                    if (Mathf.Abs(i - symbolIndex) + containedWildCount >= symbolCount - 1)
                    {
                        break;
                    }
                }

                var indexes = new List<WinSymbolProperties>();
                var iterateVar = isReverse ? -1 : 1;
                for (int i = 0; i < symbolCount; i++)
                {
                    var val = i * iterateVar;
#if UNITY_EDITOR
                    if ((symbolIndex + val < 0) || (symbolIndex + val >= currentAllSymbolIds.Length))
                    {
                        Debug.LogError("Wrong win line index! Please check the payline configuration in server!");
                        break;
                    }
#endif
                    var symbolId = currentAllSymbolIds[symbolIndex + val][slotIdentifiers[symbolIndex + val]];
                    indexes.Add(new WinSymbolProperties(symbolId, symbolIndex + val,
                        slotIdentifiers[symbolIndex + val]));
                }
                return indexes.ToArray();
            }

            /// <summary>
            /// Excludes the possible wild ids from being played at animation (at present result there are two things to present; white WIN and animation)
            /// </summary>
            public int[] ExcludeWilds(int[] idSet)
            {
                var res = new List<int>();
                for (int j = 0; j < idSet.Length; j++)
                {
                    bool isWild = false;
                    for (int i = 0; i < wildIds.Length; i++)
                    {
                        if (idSet[j] == wildIds[i])
                        {
                            isWild = true;
                            break;
                        }
                    }

                    if (!isWild)
                    {
                        res.Add(idSet[j]);
                    }
                }

                return res.ToArray();
            }

            /// <summary>Excludes the possible wild ids from being played at animation (at present result there are two things to present; white WIN and animation)</summary>
            public int[] ExcludeWilds(WinSymbolProperties[] symbols)
            {
                var res = new List<int>();

                if (symbols.Length == 0)
                {
                    Debug.LogError("Received empty win symbols!");
                    return new int[0];
                }

                var containedWildIds = 0;
                for (int i = 0; i < symbols.Length; i++)
                {
                    if (IsWildId(symbols[i].symbolId))
                    {
                        containedWildIds++;
                    }
                }

                var acquireExclusion = containedWildIds > 0 && containedWildIds != symbols.Length;

                for (int j = 0; j < symbols.Length; j++)
                {
                    bool isWild = IsWildId(symbols[j].symbolId);
                    if (acquireExclusion && isWild)
                    {
                        continue;
                    }
                    if (!res.Contains(symbols[j].symbolId))
                    {
                        res.Add(symbols[j].symbolId);
                    }
                }

                return res.ToArray();
            }

            private bool IsWildId(int id)
            {
                for (int i = 0; i < wildIds.Length; i++)
                {
                    if (wildIds[i] == id)
                    {
                        return true;
                    }
                }

                return false;
            }

            [Serializable]
            public class LineProperties
            {
                public int[] slotIndexIdentifier;

                public LineProperties()
                {

                }

                public LineProperties(int[] slotIndexIdentifier)
                {
                    this.slotIndexIdentifier = slotIndexIdentifier;
                }
            }
        }

        [Serializable]
        public class ScatterPropertiesHandler
        {
            [SerializeField] private ScatterMode scatterMode;
            private int[] wildIds;

            public void Setup(int[] wildIds)
            {
                this.wildIds = wildIds;
            }

            public enum ScatterMode
            {
                UnRestricted,
                LinkedReelByReel
            }

            /// <summary>
            /// return Vector2 => This contains reelIndex and PosIndex 
            /// </summary>
            public Vector2[] CalculateWinIndexes(int[][] currentAllSymbolIds, int[] winSymbolIds, int symbolCount, bool isReverse)
            {
                if (scatterMode == ScatterMode.UnRestricted)
                {
                    return ResolveUnrestricted(currentAllSymbolIds, winSymbolIds, symbolCount);
                }
                else if (scatterMode == ScatterMode.LinkedReelByReel)
                {
                    return ResolveLinkedReelByReel(currentAllSymbolIds, winSymbolIds, symbolCount, isReverse);
                }
                else
                {
                    Debug.LogError("LineController -> ScatterPropertiesHandlre -> CalculateWinIndexes: " +
                                     "cannot find corresponded resolve method for scatter mode " + scatterMode);
                    return null;
                }
            }

            /// <summary>
            /// Returns all possible scatters on current result set
            /// </summary>
            private Vector2[] ResolveUnrestricted(int[][] currentAllSymbolIds, int[] winSymbolIds, int symbolCount)
            {
                var vectorSet = new List<Vector2>();

                /// Adds all identical to <param name="winSymbolIds"></param> indexes to the list
                for (int i = 0; i < currentAllSymbolIds.Length; i++)
                {
                    for (int j = 0; j < currentAllSymbolIds[i].Length; j++)
                    {
                        if (winSymbolIds.IsListContainsItem(currentAllSymbolIds[i][j]))
                        {
                            vectorSet.Add(new Vector2(i, j));
                        }
                    }
                }

                /// If list is not full as <param name="symbolCount"></param>, adds wild id indexes to fill list
                if (vectorSet.Count < symbolCount)
                {
                    for (int i = 0; i < currentAllSymbolIds.Length; i++)
                    {
                        for (int j = 0; j < currentAllSymbolIds[i].Length; j++)
                        {
                            foreach (var t in wildIds)
                            {
                                if (IsWildId(currentAllSymbolIds[i][j]))
                                {
                                    vectorSet.Add(new Vector2(i, j));
                                    break;
                                }
                            }
                        }
                    }
                }

                return vectorSet.ToArray();
            }

            /// <summary>
            /// Returns list of matched indextes. The differentiate point here is :
            /// Mathced indexes are calculterted interchangeable. 
            /// Means, if first reel match is on 2, second on 4, third on 1 and fourth on 3
            ///     this function won't count the last match because it breaks the chain at third reel
            /// </summary>
            private Vector2[] ResolveLinkedReelByReel(int[][] currentAllSymbolIds, int[] winSymbolIds, int symbolCount,
                bool isReverse)
            {
                var winVector = new List<Vector2>();
                var begining = isReverse ? currentAllSymbolIds.Length - 1 : 0;
                var iterateVal = isReverse ? -1 : 1;
                for (int i = 0; i < currentAllSymbolIds.Length; i++)
                {
                    var ni = begining + (i * iterateVal);
                    for (int j = 0; j < currentAllSymbolIds[ni].Length; j++)
                    {
                        bool hitWinSym = false;
                        if (winSymbolIds.IsListContainsItem(currentAllSymbolIds[ni][j]))
                        {
                            hitWinSym = true;
                        }
                        else if (IsWildId(currentAllSymbolIds[ni][j]))
                        {
                            hitWinSym = true;
                        }

                        if (hitWinSym)
                        {
                            winVector.Add(new Vector2(ni, j));
                            break;
                        }
                    }

                    if (winVector.Count >= symbolCount)
                    {
                        break;
                    }
                }

                return winVector.ToArray();
            }

            private bool IsWildId(int id)
            {
                for (int i = 0; i < wildIds.Length; i++)
                {
                    if (wildIds[i] == id)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

    }
}
