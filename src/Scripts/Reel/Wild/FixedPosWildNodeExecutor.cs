/*
 * Places each generated sticky-wild node at the world position of a configured reference
 * Transform, ignoring the computed destination.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel.Wild {
	public class FixedPosWildNodeExecutor : StickyWildNodeExecutor {
        [SerializeField] private Transform refPos;

        public override void HandlePostGenerate(GameObject generatedNode, Vector3 localizedDestination) {
            generatedNode.transform.position = refPos.position;
        }
    }
}
