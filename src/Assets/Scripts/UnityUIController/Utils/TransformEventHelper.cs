/*
 * Sends a target Transform, or its local or world position, out through serialized UnityEvents.
 * The static import brings in Vector3Helper's nested Vector3Event type.
 */
using UnityEngine;
using static ValbeTia.SlotMachine.UnityUI.Utils.Vector3Helper;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class TransformEventHelper : MonoBehaviour
    {
        [SerializeField]
        private Transform targetTransform;

        [SerializeField]
        private TransformEvent eventTrigger;

        [SerializeField]
        private Vector3Event localPositionEvent;

        public void Execute()
        {
            eventTrigger.Invoke(targetTransform);
        }

        public void ReportLocalPosition()
        {
            localPositionEvent.Invoke(targetTransform.localPosition);
        }

        public void ReportWorldPosition()
        {
            // The world position goes out through the same event as the local one, so listeners
            // cannot tell the two apart.
            localPositionEvent.Invoke(targetTransform.position);
        }

        [System.Serializable]
        public class TransformEvent : UnityEngine.Events.UnityEvent<Transform> { };
    }
}
