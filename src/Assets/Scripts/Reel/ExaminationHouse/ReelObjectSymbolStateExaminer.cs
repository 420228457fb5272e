/*
 * Fires configured UnityEvents when watched reel symbols reach chosen states. Examine clears
 * earlier tracking. For each configured entry, it records a candidate for every given symbol that
 * has an action for that entry's state and subscribes to that symbol's state callback. When a
 * symbol reports a state, the first matching candidate is consumed and its entry's event fires, at
 * most once per entry until the next reset. Awake creates the lists, so it must run before Examine
 * or ResetTracking.
 */
using UnityEngine;
using ValbeTia.SlotMachine;
using System.Collections.Generic;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    public class ReelObjectSymbolStateExaminer : MonoBehaviour
    {
        [System.Serializable]
        public class EventProperties
        {
            public ReelSymbolState targetState;
            public UnityEvent triggerEvent;
        }

        public class CandidateProperties
        {
            public ReelObjectSymbol reelObject;
            public ReelSymbolState targetState;
            public EventProperties targetEvent;

            public CandidateProperties(ReelObjectSymbol reelObject, ReelSymbolState targetState, EventProperties targetEvent)
            {
                this.reelObject = reelObject;
                this.targetState = targetState;
                this.targetEvent = targetEvent;
            }
        }

        [SerializeField]
        private EventProperties[] eventPropertieses;
        /// <summary>
        /// One candidate per match of a symbol and a configured entry, so a symbol can appear
        /// several times here, once for each entry whose state it supports.
        /// </summary>
        private List<CandidateProperties> candidatePropertieses;
        /// <summary>
        /// Entries whose events already fired since the last reset.
        /// </summary>
        private List<EventProperties> firedEvent;

        private void Awake()
        {
            candidatePropertieses = new List<CandidateProperties>();
            firedEvent = new List<EventProperties>();
        }

        public void ResetTracking()
        {
            // Unregisters the handler once for each candidate still in the list, then replaces
            // both lists so the next Examine starts empty.
            for (int i = 0; i < candidatePropertieses.Count; i++)
            {
                candidatePropertieses[i].reelObject.UnRegisterCallback(HandleCandidateState);
            }

            candidatePropertieses = new List<CandidateProperties>();
            firedEvent = new List<EventProperties>();
        }

        public void Examine(ReelObjectSymbol[] examineSymbols)
        {
            ResetTracking();

            for (int i = 0; i < eventPropertieses.Length; i++)
            {
                var testingProperties = eventPropertieses[i];

                for (int j = 0; j < examineSymbols.Length; j++)
                {
                    var symbol = examineSymbols[j];

                    if (symbol.HasStateAction(testingProperties.targetState))
                    {
                        candidatePropertieses.Add(new CandidateProperties(symbol, testingProperties.targetState, testingProperties));
                        // Registration happens once per match, so a symbol that matches two
                        // entries is registered twice.
                        symbol.RegisterCallback(HandleCandidateState);
                    }
                }
            }
        }

        private void HandleCandidateState(ReelObjectSymbol symbolObject, ReelSymbolState state)
        {
            for (int i = 0; i < candidatePropertieses.Count; i++)
            {
                var candidateProperties = candidatePropertieses[i];
                // Only the first candidate matching both symbol and state is consumed. Because the
                // loop breaks right after RemoveAt, removing during the loop does not skip
                // entries.
                if (candidateProperties.reelObject == symbolObject && candidateProperties.targetState == state)
                {
                    FireEvent(candidateProperties.targetEvent);
                    candidatePropertieses.RemoveAt(i);
                    break;
                }
            }
        }

        private void FireEvent(EventProperties targetProperties)
        {
            // Several symbols can share one entry. For example, three candidates for the same
            // entry invoke its event once, and later matches are consumed silently until
            // ResetTracking.
            if (firedEvent.Contains(targetProperties))
            {
                return;
            }

            targetProperties.triggerEvent.Invoke();
            firedEvent.Add(targetProperties);
        }
    }
}
