/*
 * Moves a generated node to its local destination by setting the end position on its UI
 * transition's move executor and showing it. Optionally the node's current local position becomes
 * the start. Nodes without a transition handler are left untouched.
 */
using UnityEngine;
using ValbeTia.Utils.UI;
namespace ValbeTia.SlotMachine.UnityUI.Reel.Wild
{
    public class UITransitionMoverWildNodeExecutor : StickyWildNodeExecutor
    {
        [SerializeField]
        private bool useCurrentPosAsStartPos;

        public override void HandlePostGenerate(GameObject generatedNode, Vector3 localizedDestination)
        {
            UITransitionHandler uiTransition = generatedNode.GetComponent<UITransitionHandler>();
            if (uiTransition == null)
            {
                return;
            }
            if (useCurrentPosAsStartPos)
            {
                // When this option is on, executor order matters: an executor earlier in the
                // array, such as an offset placer, decides where the move begins.
                uiTransition.transformMoveTransitionExecutor.startPos = generatedNode.transform.localPosition;
            }
            uiTransition.transformMoveTransitionExecutor.endPos = localizedDestination;
            uiTransition.Show();
        }
    }
}
