/*
 * Passes a Vector3, either given by the caller or the serialized default, to a UnityEvent. It also
 * declares the serializable Vector3Event type that TransformEventHelper reuses.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class Vector3Helper : MonoBehaviour
    {
        [SerializeField]
        private Vector3 defaultVar;

        [SerializeField]
        private Vector3Event targetEvent;

        public void Execute(Vector3 parameter)
        {
            targetEvent.Invoke(parameter);
        }

        public void Execute()
        {
            targetEvent.Invoke(defaultVar);
        }

        [System.Serializable]
        public class Vector3Event : UnityEngine.Events.UnityEvent<Vector3> { }
    }
}
