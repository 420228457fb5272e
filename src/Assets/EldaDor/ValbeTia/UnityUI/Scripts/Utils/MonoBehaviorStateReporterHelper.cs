/*
 * Forwards this object's Awake, OnEnable and OnDisable messages to stateReporter as the strings
 * "Awake", "OnEnable" and "OnDisable", so listeners can react to lifecycle changes.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class MonoBehaviorStateReporterHelper : MonoBehaviour
    {
        [SerializeField]
        private GenericUnityEventTriggerHandler stateReporter;

        private void Awake()
        {
            // Awake runs once, before the first OnEnable.
            stateReporter.TriggerEvent("Awake");
        }

        private void OnEnable()
        {
            stateReporter.TriggerEvent("OnEnable");
        }

        private void OnDisable()
        {
            stateReporter.TriggerEvent("OnDisable");
        }
    }
}
