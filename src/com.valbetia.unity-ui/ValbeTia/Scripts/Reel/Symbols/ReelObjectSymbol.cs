/*
 * Base reel symbol that stores its id, grid indexes and a current/previous ReelSymbolState. It
 * dispatches each state change to canvas sorting, named events, registered callbacks and the
 * OnTriggerState override, in that order. Setup must run before any state change has an effect; it
 * prepares the Canvas and fires Generated and then the default state. A one-shot block can make
 * the next matching TriggerState record the state but skip every side effect.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace ValbeTia.SlotMachine.UnityUI.Reel {
    public class ReelObjectSymbol : MonoBehaviour {
        /// <summary>
        /// Holds a single state for TriggerBlockState to swallow. It is cleared once that state
        /// arrives.
        /// </summary>
        public class BlockStateProperties {
            public ReelSymbolState targetState;

            public BlockStateProperties(ReelSymbolState targetState) {
                this.targetState = targetState;
            }

            public bool IsState(ReelSymbolState targetState) {
                return this.targetState == targetState;
            }
        }

        [SerializeField] private bool useCanvas = true;
        [SerializeField] private int highlightSortingOrder = 2;
        [SerializeField] private int id;
        [SerializeField] private GenericUnityEventTriggerHandler stateEventHandler;
        private Vector2 resultIndex;
        private Vector2 locationIndex;
        private ReelSymbolState currentState;
        private ReelSymbolState previousState;
        private bool idInited;
        private bool setuped;
        public Action<ReelObjectSymbol> onDisableCallback;
        private Action<ReelObjectSymbol, ReelSymbolState> triggerStateCallback;
        private Canvas canvas;
        private BlockStateProperties blockStateProperties;
        private bool isForeground;

        public int Id {
            get { return id; }
        }

        public int HighlightSortingOrder {
            get { return highlightSortingOrder; }
        }

        public Vector2 ResultIndex {
            get { return resultIndex; }
        }

        public Vector2 LocationIndex {
            get { return locationIndex; }
        }

        public bool IsForeground {
            get { return isForeground; }
        }

        /// <summary>
        /// Only the first call sets the id; later calls are ignored.
        /// </summary>
        public void InitId(int id) {
            if (idInited) { return; }
            this.id = id;
            idInited = true;
        }

        /// <summary>
        /// Adds a Canvas if one is missing and starts it without sorting override. The two
        /// TriggerState calls rely on setuped already being true.
        /// </summary>
        public void Setup(ReelSymbolState defaultState, Vector2 foregroundIndex, Vector2 resultIndex,
            bool isForeground) {
            if (useCanvas) {
                canvas = gameObject.GetComponent<Canvas>();
                if (canvas == null) {
                    canvas = gameObject.AddComponent<Canvas>();
                }
                canvas.overrideSorting = false;
            }
            setuped = true;
            locationIndex = foregroundIndex;
            this.isForeground = isForeground;
            this.resultIndex = resultIndex;
            OnSetup();
            TriggerState(ReelSymbolState.Generated);
            TriggerState(defaultState);
        }

        public void SetForegroundIndex(Vector2 foregroundIndex) {
            locationIndex = foregroundIndex;
        }

        /// <summary>
        /// Marks a symbol as off the visible grid by setting the row to negative infinity.
        /// </summary>
        public void SetBackgroundIndex(int reelIndex) {
            locationIndex = new Vector2(reelIndex, float.NegativeInfinity);
        }

        public void RegisterCallback(Action<ReelObjectSymbol, ReelSymbolState> triggerStateCallback) {
            this.triggerStateCallback += triggerStateCallback;
        }

        public void UnRegisterCallback(Action<ReelObjectSymbol, ReelSymbolState> triggerStateCallback) {
            this.triggerStateCallback -= triggerStateCallback;
        }

        /// <summary>
        /// previousState is overwritten by this call, so calling it twice in a row toggles between
        /// the last two states.
        /// </summary>
        public void BackToPreviousState() {
            TriggerState(previousState);
        }

        public bool IsHighProfileState() {
            if (currentState == ReelSymbolState.Activate
                || currentState == ReelSymbolState.Generated
                || currentState == ReelSymbolState.OnReveal
                || currentState == ReelSymbolState.PreColossal
                || currentState == ReelSymbolState.RevealOnCrucialReel) {
                return true;
            }
            return false;
        }

        public void TriggerState(ReelSymbolState state, string extraKey = "") {
            if (!setuped) { return; }
            // The state is recorded even when the block below swallows it, so GetSymbolState
            // reports it regardless.
            previousState = currentState;
            currentState = state;
            if (blockStateProperties != null && blockStateProperties.IsState(state)) {
                blockStateProperties = null;
                return;
            }
            // Generated, Activate and RevealOnCrucialReel raise the canvas to
            // highlightSortingOrder. Dormant and Idle drop the override. Other states keep the
            // current sorting.
            if (useCanvas) {
                if (currentState == ReelSymbolState.Generated || currentState == ReelSymbolState.Activate ||
                    currentState == ReelSymbolState.RevealOnCrucialReel) {
                    canvas.overrideSorting = true;
                    canvas.sortingOrder = highlightSortingOrder;
                } else if (currentState == ReelSymbolState.Dormant || currentState == ReelSymbolState.Idle) {
                    canvas.overrideSorting = false;
                }
            }
            if (stateEventHandler != null) {
                // The event key is the state name, plus "_" and extraKey when one is given. For
                // example, Highlight with "Big" fires "Highlight_Big".
                stateEventHandler.TriggerEvent(state.ToString()+(extraKey!="" ? "_"+extraKey : ""));
            }
            if (triggerStateCallback != null) {
                triggerStateCallback.Invoke(this,state);
            }
            OnTriggerState(state,extraKey);
        }

        /// <summary>
        /// Checks only the plain state name, not any extraKey variant.
        /// </summary>
        public bool HasStateAction(ReelSymbolState targetState) {
            if (stateEventHandler == null) {
                return false;
            }
            return stateEventHandler.HasKey(targetState.ToString());
        }

        public void TriggerBlockState(ReelSymbolState targetState) {
            blockStateProperties = new BlockStateProperties(targetState);
        }

        public void FireEvent(string key) {
            if (stateEventHandler != null) {
                stateEventHandler.TriggerEvent(key);
            }
        }

        /// <summary>
        /// Lets an owner react when this symbol is disabled.
        /// </summary>
        private void OnDisable() {
            if (onDisableCallback != null) {
                onDisableCallback.Invoke(this);
            }
        }

        protected virtual void OnTriggerState(ReelSymbolState state, string extraKey) {
        }

        protected virtual void OnSetup() {
        }

        public ReelSymbolState GetSymbolState() {
            return currentState;
        }
    }
}
