/*
 * Stores, for each state id, a map from transition id to target state id; Convert.ToInt32 turns
 * enum values and other objects into ints, so states and transitions may come from different
 * enums. SetCurrentState must come before ApplyTransition, which moves only along a stored edge
 * and then calls onStateChange.
 */
using System;
using System.Collections.Generic;

namespace Common.Fsm {
    /// <summary>
    /// A finite state machine over enum states and transitions: a transition applied in a state
    /// that has it moves to its target state and raises onStateChange; any other is ignored.
    /// </summary>
    public class FiniteStateMachine {
        public delegate void OnStateChange(int fromState, int toState, int transition);

        public OnStateChange onStateChange;

        private readonly Dictionary<int, Dictionary<int, int>> states = new Dictionary<int, Dictionary<int, int>>();
        /// <summary>
        /// -1 means no state is set yet; ApplyTransition returns false from here unless a state
        /// with id -1 was added.
        /// </summary>
        private int currentState = -1;

        public void AddAllStates(Type enumType) {
            foreach (object state in Enum.GetValues(enumType)) {
                AddState(state);
            }
        }

        public void AddState(object state) {
            int id = Convert.ToInt32(state);
            if (!states.ContainsKey(id)) {
                states.Add(id, new Dictionary<int, int>());
            }
        }

        public void AddStateTransition(object fromState, object toState, object transition) {
            AddState(fromState);
            AddState(toState);
            // A second call with the same fromState and transition replaces the target; e.g.
            // states Idle=0, Run=1 and transition Go=5 store states[0][5] = 1.
            states[Convert.ToInt32(fromState)][Convert.ToInt32(transition)] = Convert.ToInt32(toState);
        }

        public void SetCurrentState(object state) {
            currentState = Convert.ToInt32(state);
        }

        public int GetCurrentState() {
            return currentState;
        }

        public bool ApplyTransition(object transition) {
            Dictionary<int, int> transitions;
            int toState;
            int id = Convert.ToInt32(transition);
            if (!states.TryGetValue(currentState, out transitions) || !transitions.TryGetValue(id, out toState)) {
                return false;
            }
            // currentState changes before the callback, so a handler calling GetCurrentState sees
            // the new state.
            int fromState = currentState;
            currentState = toState;
            if (onStateChange != null) {
                onStateChange(fromState, toState, id);
            }
            return true;
        }
    }
}
