using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    public class PreGeneratedLinePresentInitiator : LineRendererPresentInitiator
    {
        [SerializeField]
        private LineRenderer[] lineReferences;

        // The lines are drawn in the scene one for each line index; a shown line is a copy of its reference,
        // as the executor destroys the lines it was handed when it cleans up.
        public override System.Collections.Generic.List<LineRenderer>[] ExecuteInitiateLine(LineResultPresentExecutor.LinePresentProperties presentProperties)
        {
            // One list per reel set, in the same order as linePropertiesSet; each list holds one
            // copy per winning line.
            var generatedRendererses = new System.Collections.Generic.List<LineRenderer>[presentProperties.linePropertiesSet.Length];
            for (int reelSetIndex = 0; reelSetIndex < generatedRendererses.Length; reelSetIndex++)
            {
                generatedRendererses[reelSetIndex] = new System.Collections.Generic.List<LineRenderer>();
                var showPropertiesSet = presentProperties.GetWinLineShowPropertiesSet(reelSetIndex);
                // A reel set with no show properties keeps an empty list rather than null.
                for (int i = 0; showPropertiesSet != null && i < showPropertiesSet.properties.Length; i++)
                {
                    // lineIndex indexes lineReferences directly, so it must fall within that
                    // array.
                    LineRenderer reference = lineReferences[showPropertiesSet.properties[i].lineIndex];
                    LineRenderer generatedRenderer = Instantiate(reference, reference.transform.parent);
                    // Copies start hidden, and showing them is left to the caller.
                    generatedRenderer.gameObject.SetActive(false);
                    generatedRendererses[reelSetIndex].Add(generatedRenderer);
                }
            }

            return generatedRendererses;
        }
    }
}
