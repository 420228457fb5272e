/*
 * Plays the win highlight for ways wins as timed coroutines, using the base executor's helpers. A
 * new presentation first stops any running coroutine. ShowAll then highlights every win together
 * once and reports completion. Normal cycles through the wins one at a time until it is stopped.
 * Both read the win list stored by the base class and work on reel set 0 only.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    public class SymbolsBySymbolsWaysPresentExecutor : WaysLinePresentExecutor {
        /// <summary>
        /// Seconds a highlight stays on before its symbols go back to dormant.
        /// </summary>
        [SerializeField]
        private float aliveTime = 2.0f;
        /// <summary>
        /// Seconds of pause before the first Normal highlight and between consecutive ones.
        /// </summary>
        [SerializeField]
        private float intervalTime = 0.5f;

        /// <summary>
        /// Handle of the running presentation coroutine, kept so that a new or stop request can end
        /// it.
        /// </summary>
        private Coroutine executingCoroutine;

        protected override void ExecutePresentation(WinPresentController.WinShowPropertiesSet.Properties[] winShowPropertieses, WinPresentController.WinScatterShowPropertiesSet.Properties[] winScatterPropertieses, LinePresentVariant variant)
        {
            // Only one coroutine runs at a time, so the old one is stopped before a new variant
            // starts; variants other than ShowAll and Normal start nothing.
            if (executingCoroutine != null)
            {
                StopCoroutine(executingCoroutine);
            }

            if (variant == LinePresentVariant.ShowAll)
            {
                executingCoroutine = StartCoroutine(ExecuteShowAll());
            }
            else if(variant == LinePresentVariant.Normal)
            {
                executingCoroutine = StartCoroutine(ExecuteNormal());
            }
                
        }

        protected override void ExecuteStopPresentation()
        {
            if (executingCoroutine != null)
            {
                StopCoroutine(executingCoroutine);
            }
        }

        private IEnumerator ExecuteShowAll()
        {
            // Every symbol is made dormant first, so only the winning ones stand out once
            // highlighted.
            SetSymbolsState(GetAllSymbolObjects(0), ReelSymbolState.Dormant);
            
            List<int> targetWinShowPropertiesIndexes = new List<int>();
            for (int i = 0; i < WinShowPropertieses.Length; i++)
            {
                targetWinShowPropertiesIndexes.Add(i);
            }

            // Indexes 0 to Length-1 gather the symbols of all wins; a symbol shared by several
            // wins appears once per win in the list.
            var targetedSymbolObjects = GetWinSymbolObjects(0, targetWinShowPropertiesIndexes);
            SetSymbolsState(targetedSymbolObjects, ReelSymbolState.Highlight);

            NotifyPresentationPerformed(targetWinShowPropertiesIndexes, targetedSymbolObjects);
            yield return new WaitForSeconds(aliveTime);
            SetSymbolsState(targetedSymbolObjects, ReelSymbolState.Dormant);
            
            NotifyPresentationCompleted();
        }

        private IEnumerator ExecuteNormal()
        {
            yield return new WaitForSeconds(intervalTime);

            int index = 0;
            var indexParameter = new List<int>();
            var winSymbolOjbects = new List<ReelObjectSymbol>();

            indexParameter.Add(index);

            while (true)
            {
                winSymbolOjbects = GetWinSymbolObjects(0, indexParameter);
                SetSymbolsState(winSymbolOjbects, ReelSymbolState.Highlight);
                NotifyPresentationPerformed(new List<int> {index}, winSymbolOjbects);

                yield return new WaitForSeconds(aliveTime);
                SetSymbolsState(winSymbolOjbects, ReelSymbolState.Dormant);
                // Wraps back to the first win, e.g. with 3 wins the order is 0, 1, 2, 0, and so
                // on; the loop has no exit and ends only when the coroutine is stopped.
                index = (index + 1) % WinShowPropertieses.Length;
                // The single-element list is reused as the query for the next win.
                indexParameter[0] = index;
                yield return new WaitForSeconds(intervalTime);
            }
        }
    }
}
