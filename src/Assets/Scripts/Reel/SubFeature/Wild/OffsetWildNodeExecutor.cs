/*
 * Places a generated node at its local destination shifted by a fixed serialized offset. It is one
 * of the executors run after a node is spawned.
 */
using UnityEngine;
namespace ValbeTia.SlotMachine.UnityUI.Reel.Wild
{
    public class OffsetWildNodeExecutor : StickyWildNodeExecutor
    {
        [SerializeField]
        private Vector3 offSet;

        public override void HandlePostGenerate(GameObject generatedNode, Vector3 localizedDestination)
        {
            generatedNode.transform.localPosition = localizedDestination + offSet;
        }
    }
}
