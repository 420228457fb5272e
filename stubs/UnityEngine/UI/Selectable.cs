// Stand-in for Unity's Selectable: interactable state, selection state from pointer and selection, and its transitions (colour tint, sprite swap).
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Selectable works out a state from its interactable flag, pointer press, selection and hover,
    /// in that order of priority. It then shows that state by tinting the target graphic or
    /// swapping the image's override sprite, fading unless the change is instant.
    /// </summary>
    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        static readonly List<Selectable> enabledSelectables = new List<Selectable>();

        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;
        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        bool pointerInside, pointerDown, hasSelection;

        /// <summary>
        /// Unity reruns the state transition when navigation or spriteState is set; this stub does
        /// not, so a new sprite shows only at the next state change.
        /// </summary>
        public Navigation navigation { get; set; } = Navigation.defaultNavigation;
        public Transition transition { get => m_Transition; set { m_Transition = value; OnSetProperty(); } }
        public ColorBlock colors { get => m_Colors; set { m_Colors = value; OnSetProperty(); } }
        public SpriteState spriteState { get; set; }
        public Graphic targetGraphic { get => m_TargetGraphic; set { m_TargetGraphic = value; OnSetProperty(); } }
        public Image image { get => m_TargetGraphic as Image; set => targetGraphic = value; }
        public bool interactable
        {
            get => m_Interactable;
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!value && EventSystem.existing != null && EventSystem.existing.currentSelectedGameObject == gameObject)
                    EventSystem.existing.SetSelectedGameObject(null);
                OnSetProperty();
            }
        }

        /// <summary>Interactable, and allowed by every CanvasGroup above it.</summary>
        public virtual bool IsInteractable() => m_Interactable && CanvasGroup.Allows(gameObject, g => g.interactable);

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (pointerDown) return SelectionState.Pressed;
                if (hasSelection) return SelectionState.Selected;
                if (pointerInside) return SelectionState.Highlighted;
                return SelectionState.Normal;
            }
        }

        protected override void Awake() { base.Awake(); if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); }
        protected override void OnEnable()
        {
            base.OnEnable();
            enabledSelectables.Add(this);
            if (EventSystem.existing != null && EventSystem.existing.currentSelectedGameObject == gameObject) hasSelection = true;
            DoStateTransition(currentSelectionState, true);
        }
        protected override void OnDisable() { enabledSelectables.Remove(this); InstantClearState(); base.OnDisable(); }
        protected override void OnCanvasGroupChanged() => OnSetProperty();

        void OnSetProperty() { if (isActiveAndEnabled) DoStateTransition(currentSelectionState, false); }
        void EvaluateAndTransitionToSelectionState() { if (IsActive() && IsInteractable()) DoStateTransition(currentSelectionState, false); }

        protected virtual void InstantClearState()
        {
            pointerInside = pointerDown = hasSelection = false;
            DoStateTransition(SelectionState.Normal, true);
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant)
        {
            if (!gameObject.activeInHierarchy) return;
            // Transition.Animation matches no case here and sets no trigger; Unity would fire that
            // state's animator trigger.
            switch (m_Transition)
            {
                case Transition.ColorTint:
                    Color tint;
                    switch (state)
                    {
                        case SelectionState.Highlighted: tint = m_Colors.highlightedColor; break;
                        case SelectionState.Pressed: tint = m_Colors.pressedColor; break;
                        case SelectionState.Selected: tint = m_Colors.selectedColor; break;
                        case SelectionState.Disabled: tint = m_Colors.disabledColor; break;
                        default: tint = m_Colors.normalColor; break;
                    }
                    if (m_TargetGraphic != null) m_TargetGraphic.CrossFadeColor(tint * m_Colors.colorMultiplier, instant ? 0f : m_Colors.fadeDuration, true, true);
                    break;
                case Transition.SpriteSwap:
                    Sprite s;
                    switch (state)
                    {
                        case SelectionState.Highlighted: s = spriteState.highlightedSprite; break;
                        case SelectionState.Pressed: s = spriteState.pressedSprite; break;
                        case SelectionState.Selected: s = spriteState.selectedSprite; break;
                        case SelectionState.Disabled: s = spriteState.disabledSprite; break;
                        default: s = null; break;
                    }
                    if (image != null) image.overrideSprite = s;
                    break;
            }
        }


        public virtual void Select()
        {
            if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            pointerDown = true;
            EvaluateAndTransitionToSelectionState();
        }
        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            pointerDown = false;
            EvaluateAndTransitionToSelectionState();
        }
        public virtual void OnPointerEnter(PointerEventData eventData) { pointerInside = true; EvaluateAndTransitionToSelectionState(); }
        public virtual void OnPointerExit(PointerEventData eventData) { pointerInside = false; EvaluateAndTransitionToSelectionState(); }
        public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; EvaluateAndTransitionToSelectionState(); }
        public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; EvaluateAndTransitionToSelectionState(); }
        /// <summary>
        /// This is empty, so move events navigate nowhere; Unity would select the neighbouring
        /// Selectable in the move direction.
        /// </summary>
        public virtual void OnMove(AxisEventData eventData) { }
    }
}
