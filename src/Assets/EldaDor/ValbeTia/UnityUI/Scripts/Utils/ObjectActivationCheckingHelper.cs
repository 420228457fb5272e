/*
 * Branches on whether a target object is active in the hierarchy, invoking one of two Unity events
 * when Execute is called.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ObjectActivationCheckingHelper : MonoBehaviour
    {
        [SerializeField]
        private GameObject targetObject;
        [SerializeField]
        private UnityEvent whenActiveEvent;
        [SerializeField]
        private UnityEvent whenDeactiveEvent;

        private void Awake()
        {
            // Falls back to this object when no target is assigned.
            if (targetObject == null)
            {
                targetObject = this.gameObject;
            }
        }

        public void Execute()
        {
            // activeInHierarchy is false whenever any parent is inactive, even if the target
            // itself is set active.
            if (targetObject.activeInHierarchy)
            {
                whenActiveEvent.Invoke();
            }
            else
            {
                whenDeactiveEvent.Invoke();
            }

        }
    }
}
