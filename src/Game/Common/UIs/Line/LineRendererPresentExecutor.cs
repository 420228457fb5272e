/*
 * Draws win lines for a slot result and keeps the symbols on those lines highlighted in step with
 * them. When a result is presented, the injected initiator builds one list of line renderers per
 * reel set, and the lists are padded to the reel-set count. Each renderer is paired with a hidden
 * win-amount text placed along it. The pairs are kept in generatedLines and passed to the
 * subclass's HandleGeneratedLines, which decides when lines show. Subclasses show lines through
 * SetLineActive or SetAllGeneratedLinesActive, which also drive symbol states and appearance
 * callbacks. Stopping clears highlights first and then destroys every generated object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    /// <summary>
    /// LineRenderer을 이용하여 피드백을 제공하는 executor를 생성하기 위한 base class
    /// </summary>
    public abstract class LineRendererPresentExecutor : LineResultPresentExecutor
    {
        #region class properties

        /// <summary>
        /// Pairs a drawn line with the text that reports its win; both GameObjects are created per
        /// presentation and destroyed together by CleanUp.
        /// </summary>
        public class GeneratedLine
        {
            public LineRenderer lineRenderer;
            public Text winAmountReporter;

            public GeneratedLine(LineRenderer lineRenderer, Text winAmountReporter)
            {
                this.lineRenderer = lineRenderer;
                this.winAmountReporter = winAmountReporter;
            }

            /// <summary>
            /// Line and text visibility are set separately, so a caller can show a line while
            /// keeping its amount hidden, as SetAllGeneratedLinesActive does.
            /// </summary>
            public void SetActive(bool active, bool showText = true)
            {
                lineRenderer.gameObject.SetActive(active);
                winAmountReporter.gameObject.SetActive(showText);
            }

            /// <summary>
            /// Destroys both GameObjects; the instance must not be used afterwards, and
            /// ClearAllGeneratedLineRenderers drops it right after.
            /// </summary>
            public void CleanUp()
            {
                Destroy(lineRenderer.gameObject);
                Destroy(winAmountReporter.gameObject);
            }
        }

        #endregion

        #region inspector variables

        [SerializeField]
        private LineRendererPresentInitiator initiator;
        /// <summary>
        /// States triggered, in array order, on a symbol when it is highlighted; the default array
        /// has one element holding the enum's default value.
        /// </summary>
        [SerializeField]
        private ReelSymbolState[] highlightOnSymbolState = new ReelSymbolState[1];
        /// <summary>
        /// States triggered, in array order, when a highlight is removed.
        /// </summary>
        [SerializeField]
        private ReelSymbolState[] highlightOffSymbolState = new ReelSymbolState[] { ReelSymbolState.Dormant };
        /// <summary>
        /// When set, showing or hiding a line also highlights or unhighlights the winning symbols
        /// on it, and stopping turns all win-symbol highlights off.
        /// </summary>
        [SerializeField]
        protected bool bindSymbolHighlightWithLine;
        /// <summary>
        /// When set, each symbol that is highlighted or unhighlighted is moved one unit off its
        /// line's z position; see ExecuteHighlightSymbol.
        /// </summary>
        [SerializeField]
        private bool applyPosZOffsetWhileHighlight = true;
        [SerializeField]
        private GenericUnityEventTriggerHandler externalEventTrigger;

        #endregion

        #region member variables

        /// <summary>
        /// The outer index is the reel set and the inner index is the line in that set. The inner
        /// order matches both the initiator's renderer order and that reel set's line properties
        /// array.
        /// </summary>
        protected List<GeneratedLine>[] generatedLines;

        #endregion

        #region Unity built-in methods

        /// <summary>
        /// Starts as an empty array, so stopping or activating before the first presentation loops
        /// over nothing instead of hitting a null.
        /// </summary>
        protected virtual void Awake()
        {
            generatedLines = new List<GeneratedLine>[0];
        }

        #endregion

        /// <summary>
        /// Builds and stores all lines for a result, then hands control to the subclass. The j-th
        /// renderer of reel set i is paired with properties[j] of reel set i's line set, so the
        /// initiator must return renderers in that order.
        /// </summary>
        protected override void ExecutePresentResult(LinePresentProperties linePresentProperties, LinePresentVariant variant)
        {
            var lineRendererLists = initiator.ExecuteInitiateLine(linePresentProperties);

            // Pads the per-reel-set lists so every reel set has a list. For example, with three
            // reel sets and one list returned, sets 1 and 2 get empty lists and so draw no lines.
            if(lineRendererLists.Length < TotalReelCounts.Length)
            {
                var extended = new List<LineRenderer>[TotalReelCounts.Length];
                for(int i = 0; i < lineRendererLists.Length; i++)
                {
                    extended[i] = lineRendererLists[i];
                }
                for(int i = 0; i < TotalReelCounts.Length - lineRendererLists.Length; i++)
                {
                    extended[lineRendererLists.Length + i] = new List<LineRenderer>();
                }
                lineRendererLists = extended;
            }

            var newGeneratedLines = new List<GeneratedLine>[lineRendererLists.Length];

            for(int i = 0; i < lineRendererLists.Length; i++)
            {
                var line = new List<GeneratedLine>();
                for(int j = 0; j < lineRendererLists[i].Count; j++)
                {
                    var lineRenderer = lineRendererLists[i][j];
                    var winShowProperties = GetWinLineShowProperties(i, linePresentProperties.GetLinePropertiesSet(i).properties[j]);
                    long winAmount = winShowProperties.coinWin;
                    // The text is created hidden and placed along the renderer using this reel
                    // set's reel count and the win's symbol count and direction.
                    var generatedText = GenerateTextReporter(lineRenderer, winAmount, TotalReelCounts[i], winShowProperties.winSymbolCount, winShowProperties.direction);
                    line.Add(new GeneratedLine(lineRenderer, generatedText));
                }
                newGeneratedLines[i] = line;

                // Variant initial symbol states apply only when the result has at least one line
                // set; the check is on the whole result, not on reel set i.
                if(linePresentProperties.linePropertiesSet.Length > 0)
                {
                    HandlerVariantInitState(i, variant);
                }
            }

            // Replaced only after every line is built, so the helpers called from
            // HandleGeneratedLines see the new lines.
            generatedLines = newGeneratedLines;

            HandleGeneratedLines(lineRendererLists, variant);
        }

        /// <summary>
        /// Receives the same padded lists that were paired into generatedLines, so indexes taken
        /// from them are valid for SetLineActive.
        /// </summary>
        protected abstract void HandleGeneratedLines(List<LineRenderer>[] generatedLineRenderers, LinePresentVariant variant);

        /// <summary>
        /// Highlights are turned off before the lines are destroyed because unhighlighting reads
        /// each line's renderer for the z offset. The base StopPresentResult clears the present
        /// properties only after this returns.
        /// </summary>
        protected override void StopExecutePresentResult()
        {
            if(bindSymbolHighlightWithLine)
            {
                for(int i = 0; i < generatedLines.Length; i++)
                {
                    HighlightAllLineWinSymbols(i, false);
                }
            }
            
            ClearAllGeneratedLineRenderers();
        }

        /// <summary>
        /// Shows or hides one line together with its amount text. Only showing reports the line,
        /// through the appeared callback, the ShowIndividual event and the external LineActive
        /// trigger; hiding only changes visibility and highlight.
        /// </summary>
        protected void SetLineActive(int reelSetIndex, int lineIndex, bool isActive)
        {
            generatedLines[reelSetIndex][lineIndex].SetActive(isActive, isActive);

            if(bindSymbolHighlightWithLine)
            {
                HighlightSymbolsOnLine(reelSetIndex, lineIndex, isActive);
            }

            if(isActive)
            {
                OnPresentLineAppeared(reelSetIndex, new int[] { lineIndex });
                FireShowIndividualWinLineEvent(reelSetIndex, GetLinePresentProperties().GetLinePropertiesSet(reelSetIndex).properties[lineIndex]);
                externalEventTrigger.TriggerEvent("LineActive");
            }
        }

        /// <summary>
        /// Destroys every generated line and text and resets the array to empty, which makes later
        /// SetAllGeneratedLinesActive calls return early.
        /// </summary>
        private void ClearAllGeneratedLineRenderers()
        {
            for(int i = 0; i < generatedLines.Length; i++)
            {
                for(int j = 0; j < generatedLines[i].Count; j++)
                {
                    generatedLines[i][j].CleanUp();
                }
            }

            generatedLines = new List<GeneratedLine>[0];
        }

        /// <summary>
        /// Toggles every line of one reel set at once, with all amount texts hidden. The appeared
        /// callback receives every line index, for example 0, 1 and 2 for three lines, whether
        /// lines are shown or hidden; LineActive fires only on showing.
        /// </summary>
        protected void SetAllGeneratedLinesActive(int reelSetIndex, bool isActive)
        {
            if(generatedLines.Length == 0)
            {
                return;
            }

            if(bindSymbolHighlightWithLine)
            {
                HighlightAllLineWinSymbols(reelSetIndex, isActive);
            }

            var lineIndexes = new int[generatedLines[reelSetIndex].Count];
            for(int i = 0; i < generatedLines[reelSetIndex].Count; i++)
            {
                generatedLines[reelSetIndex][i].SetActive(isActive, false);
                lineIndexes[i] = i;
            }

            OnPresentLineAppeared(reelSetIndex, lineIndexes);

            if(isActive)
            {
                externalEventTrigger.TriggerEvent("LineActive");
            }
        }

        /// <summary>
        /// Highlights or unhighlights the symbols of every scatter win in one reel set. The early
        /// return compares the index with the array length, so a reel-set index at or beyond the
        /// number of scatter sets does nothing.
        /// </summary>
        protected void SetAllWiningScatterHighlight(int reelSetIndex, bool toHighlight)
        {
            if(reelSetIndex >= GetLinePresentProperties().scatterPropertiesSet.Length)
            {
                return;
            }

            var scatterProperties = GetLinePresentProperties().GetScatterPropertiesSet(reelSetIndex).properties;

            // When there are no win-line show sets at all, every symbol is first reset to Dormant
            // so that only the scatter symbols stand out.
            if(GetLinePresentProperties().winLineShowPropertiesSet.Length == 0)
            {
                SetAllSymbolObjectsState(reelSetIndex, ReelSymbolState.Dormant);
            }

            for(int scatterIndex = 0; scatterIndex < scatterProperties.Length; scatterIndex++)
            {
                var targetObjects = scatterProperties[scatterIndex].targetObjects;

                if(targetObjects == null)
                {
                    Debug.LogError("Received null scatter targeted objects!");
                    continue;
                }

                for(int objIndex = 0; objIndex < targetObjects.Length; objIndex++)
                {
                    CallHighlightSymbolState(targetObjects[objIndex], toHighlight);
                }
            }
        }

        /// <summary>
        /// Compares the result position of each symbol on one line with that line's win symbols.
        /// Matching symbols take the requested highlight and all others are forced off, so this
        /// call never leaves a non-winning symbol on the line highlighted.
        /// </summary>
        protected void HighlightSymbolsOnLine(int reelSetIndex, int lineIndex, bool isActive)
        {
            ReelObjectSymbol[] symbolObjects = GetSymbolObjects(reelSetIndex, lineIndex);
            var winSymbolProperties = GetWinLineSymbolPropertieses(reelSetIndex, lineIndex);

            for (int i = 0; i < symbolObjects.Length; i++)
            {
                var symbolObj = symbolObjects[i].GetComponent<ReelObjectSymbol>();
                bool executableObject = false;
                for (int j = 0; j < winSymbolProperties.Length; j++)
                {
                    var currentProperties = winSymbolProperties[j];

                    if (symbolObj.ResultIndex.x == currentProperties.reelIndex && symbolObj.ResultIndex.y == currentProperties.posIndex)
                    {
                        executableObject = true;
                        break;
                    }
                }

                if (executableObject)
                {
                    ExecuteHighlightSymbol(symbolObj, isActive, generatedLines[reelSetIndex][lineIndex].lineRenderer);
                }
                else
                {
                    ExecuteHighlightSymbol(symbolObj, false, generatedLines[reelSetIndex][lineIndex].lineRenderer);
                }
            }
        }

        /// <summary>
        /// Applies the highlight to the winning symbols of every line in a reel set. Null symbols
        /// are skipped, and a symbol is touched only when generatedLines holds a line at the same
        /// index, because that line's renderer sets the z offset. A symbol on several winning lines
        /// is handled once per line, so the last line processed decides its z position.
        /// </summary>
        protected void HighlightAllLineWinSymbols(int reelSetIndex, bool isActive)
        {
            var linePresentProperties = GetLinePresentProperties();

            if(linePresentProperties == null || linePresentProperties.GetLinePropertiesSet(reelSetIndex) == null)
            {
                return;
            }

            for (int i = 0; i < linePresentProperties.GetLinePropertiesSet(reelSetIndex).properties.Length; i++)
            {
                var winProperties = GetWinLineSymbolPropertieses(reelSetIndex, i);
                var symbolObjects = GetSymbolObjects(reelSetIndex, i);

                for (int iObject = 0; iObject < symbolObjects.Length; iObject++)
                {
                    if(symbolObjects[iObject] == null)
                    {
                        continue;
                    }

                    var symbolObj = symbolObjects[iObject];

                    for (int j = 0; j < winProperties.Length; j++)
                    {
                        var currentProperties = winProperties[j];

                        if (symbolObj.ResultIndex.x == currentProperties.reelIndex && symbolObj.ResultIndex.y == currentProperties.posIndex
                            && generatedLines != null && generatedLines[reelSetIndex].Count > i)
                        {
                            ExecuteHighlightSymbol(symbolObjects[iObject], isActive, generatedLines[reelSetIndex][i].lineRenderer);
                        }
                    }

                }
            }
        }

        protected void HighlightAllSymbolsWithId(int reelSetIndex, int symbolId, bool toHighlight)
        {
            var allSymbolObjects = GetAllSymbolObjects(reelSetIndex);

            for(int i = 0; i < allSymbolObjects.Count; i++)
            {
                var symbolObj = allSymbolObjects[i];
                if(symbolObj.Id == symbolId)
                {
                    CallHighlightSymbolState(symbolObj, toHighlight);
                }
            }
        }

        /// <summary>
        /// Unlike the highlight helpers, triggers one given state directly on the win symbols of
        /// every line and leaves z positions unchanged.
        /// </summary>
        protected void SetAllWinLineSymbolState(int reelSetIndex, ReelSymbolState targetState)
        {
            var linePresentProperties = GetLinePresentProperties();

            if(linePresentProperties == null)
            {
                return;
            }

            for(int i = 0; i < linePresentProperties.GetLinePropertiesSet(reelSetIndex).properties.Length; i++)
            {
                var winProperties = GetWinLineSymbolPropertieses(reelSetIndex, i);
                var symbolObjects = GetSymbolObjects(reelSetIndex, i);

                foreach(var symbolObj in symbolObjects)
                {
                    for(int j = 0; j < winProperties.Length; j++)
                    {
                        var currentProperties = winProperties[j];

                        if(symbolObj.ResultIndex.x == currentProperties.reelIndex && symbolObj.ResultIndex.y == currentProperties.posIndex)
                        {
                            symbolObj.TriggerState(targetState);
                        }
                    }
                }
            }
        }

        protected void SetSymbolState(int reelSetIndex, int id, ReelSymbolState targetState)
        {
            var symbolObjects = GetAllSymbolObjects(reelSetIndex);

            for(int i = 0; i < symbolObjects.Count; i++)
            {
                var symbolObj = symbolObjects[i];
                if(symbolObj.Id == id)
                {
                    symbolObj.TriggerState(targetState);
                }
            }
        }

        protected void SetAllSymbolObjectsState(int reelSetIndex, ReelSymbolState targetState)
        {
            var symbolObjects = GetAllSymbolObjects(reelSetIndex);
            for(int i = 0; i < symbolObjects.Count; i++)
            {
                symbolObjects[i].TriggerState(targetState);
            }
        }

        protected void HighlightAllSymbols(int reelSetIndex, bool toHighlight)
        {
            var symbolObjects = GetAllSymbolObjects(reelSetIndex);

            for(int i = 0; i < symbolObjects.Count; i++)
            {
                CallHighlightSymbolState(symbolObjects[i], toHighlight);
            }
        }

        /// <summary>
        /// Example: with the line at local z 5, a highlighted symbol moves to z 4 and an
        /// unhighlighted one to z 6; x and y are kept.
        /// </summary>
        private void ExecuteHighlightSymbol(ReelObjectSymbol symbolObject, bool highlight, LineRenderer lineRenderer)
        {
            CallHighlightSymbolState(symbolObject, highlight);

            if (applyPosZOffsetWhileHighlight)
            {
                symbolObject.transform.localPosition = new Vector3(symbolObject.transform.localPosition.x, symbolObject.transform.localPosition.y, lineRenderer.transform.localPosition.z + (highlight ? -1 : 1));
            }
        }

        private void HandleDisabledHighlighSymbol(ReelObjectSymbol symbolObject)
        {
            symbolObject.onDisableCallback -= HandleDisabledHighlighSymbol;
        }

        /// <summary>
        /// Null symbols are ignored; otherwise every state in the chosen array is triggered in
        /// order.
        /// </summary>
        private void CallHighlightSymbolState(ReelObjectSymbol symbolObject, bool isHighlight)
        {
            if(symbolObject == null)
            {
                return;
            }

            var targetStates = isHighlight ? highlightOnSymbolState : highlightOffSymbolState;
            for(int i = 0; i < targetStates.Length; i++)
            {
                symbolObject.TriggerState(targetStates[i]);
            }
        }

        /// <summary>
        /// Creates a hidden win-amount text under this object and places it on a point of the line.
        /// Amounts above 1,000,000 are shown in thousands using integer division: 2,345,678 becomes
        /// "2,345K", while exactly 1,000,000 shows in full.
        /// </summary>
        private Text GenerateTextReporter(LineRenderer targetedLine, long winAmount, int totalReelCount, int symbolWinCount, int direction)
        {
            Text createdReopter = Instantiate(amountReporterPrefab).GetComponent<Text>();

            createdReopter.transform.SetParent(transform);
            createdReopter.transform.localScale = Vector3.one;
            createdReopter.transform.localPosition = Vector3.zero;

            if (winAmount > 1000000)
            {
                long winS = winAmount / 1000;
                createdReopter.text = winS.ToString("###,###,###,##0") + "K";
            }
            else
            {
                createdReopter.text = winAmount.ToString("###,###,###,##0");
            }

            // The point is chosen relative to the middle of the line. With 5 reels and 5 points,
            // the middle point is 2 and the middle reel index is 3. A 2-symbol win with direction
            // 1 gives offset -1 and point 1; with direction -1 it gives point 3. Wins of 3 or more
            // symbols keep point 2. The resulting index must lie within the line's position count.
            int middlePointIndex = Mathf.FloorToInt(targetedLine.positionCount / 2.0f);
            int middleReelIndex = Mathf.FloorToInt(totalReelCount / 2.0f) + 1;

            int offsetAmount = 0;
            if (symbolWinCount < middleReelIndex)
            {
                offsetAmount = symbolWinCount - middleReelIndex;
                offsetAmount = offsetAmount * direction;
            }
            var pointOnLine = targetedLine.GetPosition(middlePointIndex + offsetAmount);

            // The inspector's vertical offset lifts the text above the chosen point; the text
            // stays hidden until its line is shown with text.
            createdReopter.transform.localPosition = new Vector3(pointOnLine.x, pointOnLine.y + amountReporterYOffset, pointOnLine.z);
            createdReopter.gameObject.SetActive(false);

            return createdReopter;
        }

        [SerializeField]
        private Text amountReporterPrefab;
        [SerializeField]
        private float amountReporterYOffset;

        #region variant initial symbol state management

        /// <summary>
        /// Initial symbol states per variant; only the first entry matching the presented variant
        /// is used.
        /// </summary>
        [SerializeField]
        private VariantInitSymbolStateProperties[] variantInitSymbolStates;

        [Serializable]
        public class VariantInitSymbolStateProperties
        {
            public LinePresentVariant variant;
            public ReelSymbolState initState;
            /// <summary>
            /// A positive value also sets that many background symbols to the init state; zero or
            /// less leaves background symbols alone.
            /// </summary>
            public int includesBackgroundSymbolCount;
        }

        /// <summary>
        /// Runs once per reel set during ExecutePresentResult, before the subclass shows any line,
        /// so line highlights are applied on top of this state.
        /// </summary>
        private void HandlerVariantInitState(int reelSetIndex, LinePresentVariant currentVariant)
        {
            for(int i = 0; i < variantInitSymbolStates.Length; i++)
            {
                var currentProperties = variantInitSymbolStates[i];
                if(currentProperties.variant == currentVariant)
                {
                    SetAllSymbolObjectsState(reelSetIndex, currentProperties.initState);

                    if (currentProperties.includesBackgroundSymbolCount > 0)
                    {
                        SetBackgroundSymbolsState(reelSetIndex, currentProperties.initState, currentProperties.includesBackgroundSymbolCount);
                    }

                    break;
                }
            }
        }

        #endregion
    }
}
