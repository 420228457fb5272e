/*
 * Fills configured positions on one reel with symbols picked at random from a pool, each set to
 * the dormant state. CaptureWinLineEvent must be called before Execute for the ids on the win
 * lines it captured to be left out of the pool. Execute then picks from what remains.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Line;
using static ValbeTia.SlotMachine.UnityUI.Line.WinPresentController;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Room6800
{
    public class Room6800FreeSpinTriggerSymbolReplacer : MonoBehaviour
    {
        [SerializeField] private ReelController reelController;
        [SerializeField] private int[] idsPool;
        [SerializeField] private int targetReelIndex;
        [SerializeField] private int[] targetPosIndex;

        private ReelObject targetReelObject;
        private WinShowPropertiesSet.Properties[] lineProps;

        private void Awake()
        {
            targetReelObject = reelController.GetReelObjects()[targetReelIndex];
        }
        
        /// <summary>
        /// The first event parameter must be an array of win line properties. The array is kept
        /// until the next capture.
        /// </summary>
        public void CaptureWinLineEvent(System.Object[] parameters)
        {
            lineProps = (WinShowPropertiesSet.Properties[])parameters[0];
        }
        
        public void Execute()
        {
            List<int> temp = new List<int>(idsPool);
            // The exclusion is skipped when the target reel is reel 0.
            if (targetReelIndex != 0 && lineProps != null)
            {
                for (int i = 0; i < lineProps.Length; i++)
                {
                    // Remove drops only the first match, so a pool that lists an id twice still
                    // offers it once after one win line removes it.
                    temp.Remove(lineProps[i].winSymbolId);
                }
            }
            
            for (int i = 0; i < targetPosIndex.Length; i++)
            {
                // Ids are not taken out after a pick, so two positions can get the same id. An
                // emptied pool falls back to the fixed id 104.
                var winId = temp.Count == 0 ? 104 : temp[Random.Range(0, temp.Count)];
                targetReelObject.ReplaceForegroundSymbol(winId, targetPosIndex[i])
                    .TriggerState(ReelSymbolState.Dormant);
            }
        }
    }
}
