/*
 * Declares the fields of ResultPresentHandler: the action property sets, generic action list
 * executor, custom present candidates and hold-first flag set in the inspector, and the delegates,
 * timing values, flags and index that hold runtime state. Two read-only properties expose the
 * free-spin stop flag and the current execution action index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.ResultPresent;
using ValbeTia.SlotMachine.UnityUI.Line;
using ValbeTia.SlotMachine.UnityUI.PopOut;


namespace ValbeTia.SlotMachine.UnityUI
{
    public partial class SlotMachineController
    {
        [Serializable]
        public partial class ResultPresentHandler
        {
            public bool StopPresentationWhenEnterFreeSpin => stopPresentationWhenEnterFreespin;
            public int CurrentExecutionActionIndex => currentExecutionActionIndex;

            [SerializeField]
            private ActionPropertiesSet[] actionPropertieses;

            [SerializeField]
            private GenericActionListExecutor actionListExecutor;            
            
            [SerializeField]
            private CustomResultPresentCandidate[] customPresentCandidates;

            [SerializeField]
            private bool holdFirstPresentation;

            /// <summary>
            /// None of these delegate fields has an initializer, so each is null until something
            /// assigns it.
            /// </summary>
            private TriggerCrucialEventDelegate checkCrucialEventTriggeredAction;
            private System.Action<CrucialEventConditionChecker.CrucialEventType, int> triggerCrucialEventHandlerAction;
            private Action<LinePresentVariant> triggerShowLineAction;
            private Action completedCallback;
            private Action resultMaturedCallback;
            private Action<ActionIdentifier, bool> OnResultPresentActionTriggered;
            private Func<bool> checkLinePresentationAvailableAction;
            private MonoBehaviour monoAuthority;

            private float minPresentMatureTime;
            private float startPresentTime;
            private ActionPropertiesSet currentProperties;
            private bool currentPopoutCompleted;
            private bool currentLinePresentCompleted;
            private PopOutController.PopOutType listenedPopoutType;
            /// <summary>
            /// This handler is a plain serializable class rather than a MonoBehaviour, so any
            /// coroutine it keeps a handle to must run on a MonoBehaviour such as monoAuthority.
            /// </summary>
            private Coroutine delayCr;
            private Variant currentVariant;
            private string currentVariantKey;
            private bool firstPresentChecker;
            private bool presentationMatured;
            private int currentExecutionActionIndex;
            private bool skipCrucialEventTriggerDelay;
            /// <summary>
            /// A float per crucial event type; with no field initializer the dictionary is null
            /// until it is created.
            /// </summary>
            private Dictionary<CrucialEventConditionChecker.CrucialEventType, float> crucialEventTriggerDelayDictionary;
        }
    }
}
