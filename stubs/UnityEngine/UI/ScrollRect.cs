// Stand-in for Unity's ScrollRect: drags move the content, velocity carries it on with deceleration, normalized positions read and set.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// ScrollRect moves the content's anchored position from drags, scroll steps and per-frame
    /// inertia. It measures the content against the view to read or set normalized positions from 0
    /// to 1. LateUpdate decays the velocity and reports any change of position through
    /// onValueChanged.
    /// </summary>
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        [SerializeField] MovementType m_MovementType = MovementType.Elastic;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        Scrollbar hBar, vBar;
        Vector2 lastPosition;
        bool dragging;

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public Vector2 velocity { get; set; }

        protected RectTransform viewRect => m_Viewport != null ? m_Viewport : (RectTransform)transform;

        /// <summary>The content's rect in the view's space, and the view's own rect.</summary>
        void Bounds(out Rect contentRect, out Rect view)
        {
            view = viewRect.rect;
            Rect r = m_Content.rect;
            Vector3 p = m_Content.parent == viewRect ? m_Content.localPosition : viewRect.InverseTransformPoint(m_Content.position);
            contentRect = new Rect(p.x + r.x, p.y + r.y, r.width, r.height);
        }

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get => GetNormalizedPosition(0); set => SetNormalizedPosition(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalizedPosition(1); set => SetNormalizedPosition(value, 1); }

        float GetNormalizedPosition(int axis)
        {
            if (m_Content == null) return 0f;
            Bounds(out Rect c, out Rect v);
            float hidden = c.size[axis] - v.size[axis];
            if (hidden <= 0f) return v.min[axis] > c.min[axis] ? 1f : 0f;
            return (v.min[axis] - c.min[axis]) / hidden;
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            Bounds(out Rect c, out Rect v);
            float hidden = c.size[axis] - v.size[axis];
            float offset = v.min[axis] - value * hidden - c.min[axis];
            Vector2 pos = m_Content.anchoredPosition;
            if (Mathf.Abs(offset) <= 0.01f) return;
            pos[axis] += offset;
            SetContentAnchoredPosition(pos);
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!m_Horizontal) position.x = m_Content.anchoredPosition.x;
            if (!m_Vertical) position.y = m_Content.anchoredPosition.y;
            if (position != m_Content.anchoredPosition) m_Content.anchoredPosition = position;
        }

        /// <summary>Unless unrestricted, brings content that has gone past an end back to it and stops its motion on that axis.</summary>
        void ClampContent()
        {
            // Elastic is handled like Clamped here: content past an end is put back at once.
            // Unity's Elastic mode instead stretches during a drag and springs back over its
            // elasticity time.
            if (m_MovementType == MovementType.Unrestricted || m_Content == null) return;
            for (int axis = 0; axis < 2; axis++)
            {
                float n = GetNormalizedPosition(axis);
                Bounds(out Rect c, out Rect v);
                if (c.size[axis] - v.size[axis] <= 0f) continue;
                if (n < 0f) { SetNormalizedPosition(0f, axis); velocity = Vector2.Scale(velocity, axis == 0 ? new Vector2(0f, 1f) : new Vector2(1f, 0f)); }
                else if (n > 1f) { SetNormalizedPosition(1f, axis); velocity = Vector2.Scale(velocity, axis == 0 ? new Vector2(0f, 1f) : new Vector2(1f, 0f)); }
            }
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null) return;
            float dt = Time.unscaledDeltaTime;
            if (!dragging && velocity != Vector2.zero)
            {
                if (inertia)
                {
                    Vector2 v = velocity * Mathf.Pow(decelerationRate, dt);
                    if (Mathf.Abs(v.x) < 1f) v.x = 0f;
                    if (Mathf.Abs(v.y) < 1f) v.y = 0f;
                    velocity = v;
                    SetContentAnchoredPosition(m_Content.anchoredPosition + v * dt);
                }
                else velocity = Vector2.zero;
                ClampContent();
            }
            if (dragging && inertia && dt > 0f)
                velocity = Vector2.Lerp(velocity, (m_Content.anchoredPosition - lastPosition) / dt, dt * 10f);
            Vector2 now = m_Content.anchoredPosition;
            if (now != lastPosition)
            {
                if (hBar != null) hBar.SetValueWithoutNotify(horizontalNormalizedPosition);
                if (vBar != null) vBar.SetValueWithoutNotify(verticalNormalizedPosition);
                m_OnValueChanged.Invoke(normalizedPosition);
                lastPosition = now;
            }
        }

        protected override void OnEnable() { base.OnEnable(); if (m_Content != null) lastPosition = m_Content.anchoredPosition; }
        protected override void OnDisable() { dragging = false; velocity = Vector2.zero; base.OnDisable(); }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            velocity = Vector2.zero;
        }
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            dragging = true;
        }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            // Unity turns the pointer position into the view's local space before moving the
            // content. This stub adds the raw screen-space delta, so a scaled or camera-rendered
            // canvas drags at a different rate.
            SetContentAnchoredPosition(m_Content.anchoredPosition + eventData.delta);
            if (m_MovementType == MovementType.Clamped) ClampContent();
        }
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            dragging = false;
            ClampContent();
        }
        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null) return;
            Vector2 delta = data.scrollDelta;
            delta.y *= -1f;
            if (m_Vertical && !m_Horizontal) { if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x; delta.x = 0f; }
            if (m_Horizontal && !m_Vertical) { if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y; delta.y = 0f; }
            SetContentAnchoredPosition(m_Content.anchoredPosition + delta * scrollSensitivity);
            // Unity clamps a scroll step only in Clamped mode; here Elastic content is also
            // snapped back.
            ClampContent();
        }
        /// <summary>
        /// This is empty here, whereas Unity's post-layout pass refreshes the bounds and
        /// scrollbars.
        /// </summary>
        public virtual void Rebuild(CanvasUpdate executing) { }
    }
}
