/*
 * Customizes line-by-line win presentation. After the base class generates the line renderers, the
 * winning symbols of every line are highlighted together instead of being tied to each individual
 * line.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.ClassicDiamondXMas;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Line;
using ValbeTia.SlotMachine.Utils;

namespace ValbeTia.SlotMachine.ClassicDiamond
{
    public class ClassicDiamondXmasLinePresent : LineByLinePresentExecutor
    {
        protected override void Awake()
        {
            base.Awake();
            // This is set after base.Awake, so it takes precedence over any value the base setup
            // assigns.
            bindSymbolHighlightWithLine = false;
        }
        
        /// <summary>
        /// After handle line generate, highlight the winning symbols of all lines
        /// </summary>
        /// <param name="generatedLineRenderers"></param>
        /// <param name="variant"></param>
        protected override void HandleGeneratedLines(List<UnityEngine.LineRenderer>[] generatedLineRenderers, LinePresentVariant variant)
        {
            base.HandleGeneratedLines(generatedLineRenderers, variant);
            // This runs after the base handling, so the highlight is applied once the line
            // renderers have been generated.
            HighlightAllLineWinSymbols(0, true);
        }

        protected override void StopExecutePresentResult()
        {
            base.StopExecutePresentResult();
        }
    }
}
