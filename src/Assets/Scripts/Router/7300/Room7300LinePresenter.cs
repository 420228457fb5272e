/*
 * Shows line wins in one of two modes. In ShowAll mode it first highlights every winning symbol. A
 * coroutine then shows the trail lines one at a time, while parallel coroutines spawn flash
 * prefabs along each line's winning symbols, and it reports completion after a final wait. In
 * ShowOneByOne mode it reports completion at once and then cycles through the win lines without
 * end, showing a line object and a win amount label on each. StopExecutePresentResult stops every
 * coroutine the presenter started and hides all line visuals. Colours, trail materials and flash
 * prefabs per symbol come from a table looked up by symbol id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using ValbeTia.SlotMachine.UnityUI.Line;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom7300
{
    public class Room7300LinePresenter : LineResultPresentExecutor
    {
        [SerializeField] private SlotMachineController smc;

        /// <summary>
        /// Indexed directly by each win's lineIndex, so it needs an entry for every line index that
        /// can win; normalLineReference is indexed the same way.
        /// </summary>
        [SerializeField] private Room7300LineNode[] lineReferences;
        [SerializeField] private GameObject[] normalLineReference;

        /// <summary>
        /// Searched in order by GetPresentProperties, so when several entries share a symbolId only
        /// the first is used.
        /// </summary>
        [SerializeField] private SymbolPresentProperties[] symbolPresentPropertieses;

        /// <summary>
        /// Seconds each trail line stays visible before it is hidden and the next one appears.
        /// </summary>
        [SerializeField] private float trailLineInterval;
        /// <summary>
        /// Seconds between flash spawns along one line, and the wait after the last line before
        /// PresentCompleted.
        /// </summary>
        [SerializeField] private float symbolHighlightInterval;
        [SerializeField] private float postSpawnEndTime;

        [SerializeField] private GameObject winAmountReportObject;


        /// <summary>
        /// The one main presentation coroutine; the per-line flash coroutines go into highlightCrs
        /// so that StopExecutePresentResult can halt them too.
        /// </summary>
        private Coroutine presentationCr;
        private List<Coroutine> highlightCrs = new List<Coroutine>();

        protected override void ExecutePresentResult(LineResultPresentExecutor.LinePresentProperties linePresentProperties,
            LinePresentVariant variant)

        {
            if (variant == LinePresentVariant.ShowAll)
            {
                // Only set 0 is read here and throughout this presenter.
                this.HighlightAllLineWinSymbols(linePresentProperties.linePropertiesSet[0].properties);

                this.presentationCr = base.StartCoroutine(this.DoPresentTrailLine(linePresentProperties));
            }
            else if (variant == LinePresentVariant.ShowOneByOne)
            {
                presentationCr = base.StartCoroutine(DoPresentNormalWinLine(linePresentProperties));
            }
        }

        protected override void StopExecutePresentResult()
        {
            if (this.presentationCr != null)
            {
                StopCoroutine(this.presentationCr);
            }

            for (int i = 0; i < highlightCrs.Count; i++)
            {
                if (highlightCrs[i] != null)
                    StopCoroutine(highlightCrs[i]);
            }
            // Cleared after stopping so that handles do not build up across presentations.
            highlightCrs.Clear();

            // Every line and the label are hidden, not just the active one, so the next
            // presentation starts with nothing visible.
            for (int i = 0; i < lineReferences.Length; i++)
                lineReferences[i].Hide();

            for (int i = 0; i < normalLineReference.Length; i++)
                normalLineReference[i].SetActive(false);

            winAmountReportObject.SetActive(false);
        }

        // This is needed as the original presenter of SlotMachineController is a generic one.
        private void Awake()
        {
            if (smc == null)
            {
                smc = FindObjectOfType<SlotMachineController>();
            }
        }

        private IEnumerator DoPresentTrailLine(LinePresentProperties presentProps)
        {
            // i indexes both winLineShowPropertiesSet[0] and linePropertiesSet[0], so the two
            // arrays must be in the same order and have the same length.
            for (int i = 0; i < presentProps.winLineShowPropertiesSet[0].properties.Length; i++)
            {
                var winProps = presentProps.winLineShowPropertiesSet[0].properties[i];

                // Only a direction of -1 counts as backward; any other value is drawn forward.
                bool winDirForward = !(winProps.direction == -1);
                if (!winDirForward)
                {
                    this.lineReferences[winProps.lineIndex].ShowBackward(winProps.coinWin, GetTextColor(winProps.winSymbolId));
                }
                else
                {
                    this.lineReferences[winProps.lineIndex].ShowForward(winProps.coinWin, GetTextColor(winProps.winSymbolId));
                }

                this.lineReferences[winProps.lineIndex].SetTrailMaterial(winDirForward, this.GetTrailMaterial(winProps.winSymbolId));

                // Runs alongside this loop, so a line's flashes can keep spawning after the line
                // is hidden and the next line is shown.
                this.highlightCrs.Add(this.StartCoroutine(this.DoHighlightSymbols(winProps, presentProps.linePropertiesSet[0].properties[i],
                    GetPresentProperties(winProps.winSymbolId))));

                yield return new WaitForSeconds(trailLineInterval);

                // Hiding before the next pass keeps one trail line visible at a time. With 3
                // lines, trailLineInterval 1 and postSpawnEndTime 0.5, PresentCompleted runs after
                // 3.5 seconds.
                this.lineReferences[winProps.lineIndex].Hide();
            }

            yield return new WaitForSeconds(this.postSpawnEndTime);

            this.PresentCompleted();

            // this snippet is to cut off sticky flick sound
            if (!smc.GetMainLayoutHandler.IsCurrentLayoutWinAmountSliding())
            {
                smc.GetAudioHandler.SetSpinBgmVolume(SlotMachineController.MainLayoutHandler.Layout.Normal, 0.0f, false, false, false);
            }
        }

        private IEnumerator DoPresentNormalWinLine(LinePresentProperties presentProps)
        {
            // Completion is reported before the endless loop below, so callers do not wait on it.
            this.PresentCompleted();

            this.HighlightAllLineWinSymbols(presentProps.linePropertiesSet[0].properties);

            yield return new WaitForSeconds(0.2f);

            // present normally
            while (true)
            {
                for (int i = 0; i < presentProps.winLineShowPropertiesSet[0].properties.Length; i++)
                {
                    GameObject line = normalLineReference[presentProps.winLineShowPropertiesSet[0].properties[i].lineIndex];
                    line.SetActive(true);

                    winAmountReportObject.SetActive(true);

                    winAmountReportObject.GetComponent<Text>().text = presentProps.winLineShowPropertiesSet[0].properties[i].coinWin.ToString();

                    winAmountReportObject.GetComponent<GenericUnityEventTriggerHandler>().TriggerEvent("Show");

                    // Places the label at the line's third point object, so each line needs at
                    // least three points.
                    winAmountReportObject.transform.position = presentProps.linePropertiesSet[0].properties[i].pointObjects[2].symbolObject.transform.position;

                    FireShowIndividualWinLineEvent(0, this.GetLinePresentProperties().linePropertiesSet[0].properties[i]);
                    HighlightSingleWinLineSymbol(presentProps.linePropertiesSet[0].properties[i]);
                    // Reports the single index i in set 0 as the line that is now shown.
                    OnPresentLineAppeared(0, new[] { i });

                    yield return new WaitForSeconds(2.0f);

                    line.SetActive(false);

                    winAmountReportObject.SetActive(false);
                }
            }
        }

        private IEnumerator DoHighlightSymbols(WinPresentController.WinShowPropertiesSet.Properties showProps,
            LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties lineProps,
            SymbolPresentProperties presentProps)
        {
            // For backward wins the points are reversed, so the first winSymbolCount entries are
            // counted from the right end. With 5 points, direction -1 and a count of 3, the
            // flashes land on original points 4, 3 and 2.
            var objectRefs = (showProps.direction == -1) ?
                CommonFunction.ReverseArrayDirection(lineProps.pointObjects) : lineProps.pointObjects;

            for (int i = 0; i < showProps.winSymbolCount; i++)
            {
                this.SpawnHighlightObject(objectRefs[i].symbolObject.transform.position, presentProps.flashPrefab);

                yield return new WaitForSeconds(this.symbolHighlightInterval);
            }
        }

        private void SpawnHighlightObject(Vector3 position, GameObject objectPrefab)
        {
            GameObject instance = GameObject.Instantiate(objectPrefab);

            instance.transform.position = position;
            // The world position set above is kept, and the local scale is then forced back to one
            // under this parent. Instances are not destroyed here.
            instance.transform.SetParent(this.transform);
            instance.transform.localScale = Vector3.one;
            instance.SetActive(true);
        }

        // Class definition can introduce complexity but can improve readability and stability.
        [System.Serializable]
        public class SymbolPresentProperties
        {
            /// <summary>
            /// The key that GetPresentProperties matches against a win's winSymbolId.
            /// </summary>
            public int symbolId;
            public Material trailMeterial;
            public GameObject flashPrefab;
            public Color textColor;
        }

        private Material GetTrailMaterial(int symbolId)
        {
            return GetPresentProperties(symbolId).trailMeterial;
        }

        private Color GetTextColor(int symbolId)
        {
            SymbolPresentProperties presentProps = GetPresentProperties(symbolId);
            // When no table entry matches the symbol, the label falls back to white.
            if (presentProps == null)
            {
                return Color.white;
            }

            return presentProps.textColor;
        }

        private GameObject GetFlashPrefab(int symbolId)
        {
            return GetPresentProperties(symbolId).flashPrefab;
        }

        /// <summary>
        /// Linear scan that returns the first entry whose symbolId matches, or null when none does.
        /// </summary>
        private SymbolPresentProperties GetPresentProperties(int symbolId)
        {
            for (int i = 0; i < symbolPresentPropertieses.Length; i++)
            {
                if (symbolPresentPropertieses[i].symbolId == symbolId)
                {
                    return symbolPresentPropertieses[i];
                }
            }
            return null;
        }

        private void HighlightAllLineWinSymbols(
            LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties[] lineProps)
        {
            List<ReelObjectSymbol> allSymbolObjects = this.GetAllSymbolObjects(0);
            List<ReelObjectSymbol> onHighlightObjs = new List<ReelObjectSymbol>();
            List<ReelObjectSymbol> dormantObjs = new List<ReelObjectSymbol>();

            for (int i = 0; i < allSymbolObjects.Count; i++)
            {
                var symbol = allSymbolObjects[i].GetComponent<ReelObjectSymbol>();
                // A symbol is highlighted if its ResultIndex (x is the reel, y is the position) is
                // a winning cell on any of the given lines; every other symbol is set to Dormant.
                if (this.IsIndexWithinLineProps(symbol.ResultIndex, lineProps))
                {
                    onHighlightObjs.Add(symbol);
                }
                else
                {
                    dormantObjs.Add(symbol);
                }
            }

            for (int i = 0; i < onHighlightObjs.Count; i++)
            {
                onHighlightObjs[i].TriggerState(ReelSymbolState.Highlight, "");
            }

            for (int i = 0; i < dormantObjs.Count; i++)
            {
                dormantObjs[i].TriggerState(ReelSymbolState.Dormant, "");
            }
        }

        private void HighlightSingleWinLineSymbol(LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties lineProp)
        {
            List<ReelObjectSymbol> allSymbolObjects = this.GetAllSymbolObjects(0);
            List<ReelObjectSymbol> winObjs = new List<ReelObjectSymbol>();
            List<ReelObjectSymbol> wininMultipleLinesObjs = new List<ReelObjectSymbol>();

            for (int i = 0; i < allSymbolObjects.Count; i++)
            {
                var symbol = allSymbolObjects[i].GetComponent<ReelObjectSymbol>();
                // Symbols on this one line get WinLineOn followed by Highlight; all the others get
                // WinLineOff.
                if (this.IsIndexWithinLineProp(symbol.ResultIndex, lineProp))
                {
                    winObjs.Add(symbol);
                }
                else
                {
                    wininMultipleLinesObjs.Add(symbol);
                }
            }

            for (int i = 0; i < winObjs.Count; i++)
            {
                winObjs[i].TriggerState(ReelSymbolState.WinLineOn, "");
                winObjs[i].TriggerState(ReelSymbolState.Highlight, "");
            }

            for (int i = 0; i < wininMultipleLinesObjs.Count; i++)
            {
                wininMultipleLinesObjs[i].TriggerState(ReelSymbolState.WinLineOff, "");
            }
        }


        private bool IsIndexWithinLineProp(Vector2 targetIndex,
            LinePresentProperties.LinePropertiesSet.Properties lineProp)
        {
            WinPresentController.WinSymbolProperties[] winSymbolProps = this.GetWinLineSymbolPropertieses(0, lineProp);
            for (int i = 0; i < winSymbolProps.Length; i++)
            {
                // Compares the float components of ResultIndex with the reel and position indices,
                // so a match needs exact whole-number coordinates.
                if (winSymbolProps[i].reelIndex == targetIndex.x && winSymbolProps[i].posIndex == targetIndex.y)
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsIndexWithinLineProps(Vector2 targetIndex,
            LinePresentProperties.LinePropertiesSet.Properties[] lineProps)
        {
            for (int i = 0; i < lineProps.Length; i++)
            {
                // Stops at the first line that contains the index.
                if (IsIndexWithinLineProp(targetIndex, lineProps[i]))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
