// Stand-in for Unity's UI layout: layout groups that place their active children in a row, a column or a grid,
// LayoutElement sizes, ContentSizeFitter and LayoutRebuilder.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public virtual bool ignoreLayout { get; set; }
        public virtual float minWidth { get; set; } = -1f;
        public virtual float minHeight { get; set; } = -1f;
        public virtual float preferredWidth { get; set; } = -1f;
        public virtual float preferredHeight { get; set; } = -1f;
        public virtual float flexibleWidth { get; set; } = -1f;
        public virtual float flexibleHeight { get; set; } = -1f;
    }

    public static class LayoutUtility
    {
        /// <summary>A child's preferred size: its LayoutElement's, else a layout group's, a text's or image's, else its rect size.</summary>
        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            // Unity asks every layout element on the rect by priority, takes the largest answer
            // and falls back to 0. This stub takes the first answer, reads Text or Image only
            // beside an enabled ContentSizeFitter, and otherwise falls back to sizeDelta.
            LayoutElement e = rect.GetComponent<LayoutElement>();
            float p = e == null || !e.enabled ? -1f : axis == 0 ? e.preferredWidth : e.preferredHeight;
            if (p >= 0f) return p;
            LayoutGroup g = rect.GetComponent<LayoutGroup>();
            if (g != null && g.enabled) return g.GetPreferred(axis);
            if (rect.GetComponent<ContentSizeFitter>() is ContentSizeFitter f && f.enabled)
            {
                if (rect.GetComponent<Text>() is Text t) return axis == 0 ? t.preferredWidth : t.preferredHeight;
                if (rect.GetComponent<Image>() is Image i) return axis == 0 ? i.preferredWidth : i.preferredHeight;
            }
            return rect.sizeDelta[axis];
        }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
        protected RectTransform rectTransform => transform as RectTransform;

        protected List<RectTransform> rectChildren =>
            rectTransform.children.OfType<RectTransform>()
                .Where(c => c.gameObject.activeInHierarchy && !(c.GetComponent<LayoutElement>() is LayoutElement e && e.enabled && e.ignoreLayout)).ToList();

        /// <summary>The size the group needs for its children on the axis.</summary>
        internal abstract float GetPreferred(int axis);
        /// <summary>Places the children.</summary>
        internal abstract void Arrange();

        public virtual float preferredWidth => GetPreferred(0);
        public virtual float preferredHeight => GetPreferred(1);
        public virtual void SetLayoutHorizontal() => Arrange();
        public virtual void SetLayoutVertical() => Arrange();
        protected void SetDirty() { if (IsActive()) LayoutRebuilder.MarkLayoutForRebuild(rectTransform); }
        protected override void OnEnable() { base.OnEnable(); SetDirty(); }
        protected override void OnTransformParentChanged() => SetDirty();

        /// <summary>Puts a child of the given size with its top-left corner at (x, y) below the group's top-left corner.</summary>
        protected void Place(RectTransform child, float x, float y, Vector2 size)
        {
            Rect r = rectTransform.rect;
            // Children are anchored at the centre here, where Unity's layout groups anchor them to
            // the group's top-left corner.
            child.anchorMin = child.anchorMax = new Vector2(0.5f, 0.5f);
            child.sizeDelta = size;
            child.anchoredPosition = new Vector2(r.xMin + x + size.x * child.pivot.x, r.yMax - y - size.y * (1f - child.pivot.y));
        }
        /// <summary>Where content of the size starts along the axis, by the child alignment.</summary>
        protected float AlignmentOffset(int axis, float required)
        {
            float free = rectTransform.rect.size[axis] - required;
            int a = (int)m_ChildAlignment;
            float f = axis == 0 ? (a % 3) * 0.5f : (a / 3) * 0.5f;
            // Content bigger than the group starts at 0 here, where Unity offsets it by the
            // negative surplus as well.
            return free > 0f ? free * f : 0f;
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;
        public float spacing { get => m_Spacing; set { m_Spacing = value; SetDirty(); } }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
        public bool reverseArrangement { get; set; }
        internal abstract int MainAxis { get; }

        internal override float GetPreferred(int axis)
        {
            List<RectTransform> kids = rectChildren;
            if (kids.Count == 0) return 0f;
            IEnumerable<float> sizes = kids.Select(k => LayoutUtility.GetPreferredSize(k, axis));
            return axis == MainAxis ? sizes.Sum() + m_Spacing * (kids.Count - 1) : sizes.Max();
        }

        internal override void Arrange()
        {
            List<RectTransform> kids = rectChildren;
            if (reverseArrangement) kids.Reverse();
            int main = MainAxis, cross = 1 - main;
            float pos = AlignmentOffset(main, GetPreferred(main));
            float crossSpace = rectTransform.rect.size[cross];
            bool forceCross = cross == 0 ? childControlWidth && childForceExpandWidth : childControlHeight && childForceExpandHeight;
            // Main-axis force-expand is ignored here, while Unity shares spare main-axis space
            // among the children.
            bool control = main == 0 ? childControlWidth : childControlHeight;
            foreach (RectTransform k in kids)
            {
                Vector2 size = k.sizeDelta;
                if (control) size[main] = LayoutUtility.GetPreferredSize(k, main);
                if (forceCross) size[cross] = crossSpace;
                float crossPos = forceCross ? 0f : AlignmentOffset(cross, size[cross]);
                Place(k, main == 0 ? pos : crossPos, main == 0 ? crossPos : pos, size);
                pos += size[main] + m_Spacing;
            }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { internal override int MainAxis => 1; }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
        public enum Axis { Horizontal, Vertical }
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        [SerializeField] protected Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] protected Vector2 m_Spacing = Vector2.zero;
        [SerializeField] protected int m_ConstraintCount = 2;
        public Vector2 cellSize { get => m_CellSize; set { m_CellSize = value; SetDirty(); } }
        public Vector2 spacing { get => m_Spacing; set { m_Spacing = value; SetDirty(); } }
        public Corner startCorner { get; set; }
        public Axis startAxis { get; set; }
        public Constraint constraint { get; set; }

        /// <summary>Columns and rows for the child count, by the constraint or by what fits the width.</summary>
        void Grid(int count, out int cols, out int rows)
        {
            if (constraint == Constraint.FixedColumnCount) { cols = m_ConstraintCount; rows = Mathf.CeilToInt(count / (float)cols); }
            else if (constraint == Constraint.FixedRowCount) { rows = m_ConstraintCount; cols = Mathf.CeilToInt(count / (float)rows); }
            else
            {
                float width = rectTransform.rect.width;
                cols = Mathf.Max(1, Mathf.FloorToInt((width + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
                if (startAxis == Axis.Vertical) { float h = rectTransform.rect.height; rows = Mathf.Max(1, Mathf.FloorToInt((h + m_Spacing.y + 0.001f) / (m_CellSize.y + m_Spacing.y))); cols = Mathf.CeilToInt(count / (float)rows); }
                else rows = Mathf.CeilToInt(count / (float)cols);
            }
            cols = Mathf.Max(1, Mathf.Min(cols, Mathf.Max(1, count))); rows = Mathf.Max(1, rows);
        }

        internal override float GetPreferred(int axis)
        {
            int count = rectChildren.Count;
            Grid(count, out int cols, out int rows);
            // For the flexible constraint this is the grid fitted to the current width, unlike
            // Unity, whose preferred column count is the ceiling of the square root of the child
            // count.
            int n = axis == 0 ? cols : rows;
            return n * m_CellSize[axis] + (n - 1) * m_Spacing[axis];
        }

        internal override void Arrange()
        {
            List<RectTransform> kids = rectChildren;
            Grid(kids.Count, out int cols, out int rows);
            float offX = AlignmentOffset(0, GetPreferred(0)), offY = AlignmentOffset(1, GetPreferred(1));
            bool right = startCorner == Corner.UpperRight || startCorner == Corner.LowerRight;
            bool lower = startCorner == Corner.LowerLeft || startCorner == Corner.LowerRight;
            for (int i = 0; i < kids.Count; i++)
            {
                int col = startAxis == Axis.Horizontal ? i % cols : i / rows;
                int row = startAxis == Axis.Horizontal ? i / cols : i % rows;
                if (right) col = cols - 1 - col;
                if (lower) row = rows - 1 - row;
                Place(kids[i], offX + col * (m_CellSize.x + m_Spacing.x), offY + row * (m_CellSize.y + m_Spacing.y), m_CellSize);
            }
        }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }
        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }

        /// <summary>Sets the rect's size on each fitted axis to its preferred size.</summary>
        public virtual void SetLayoutHorizontal() => Fit(0, horizontalFit);
        public virtual void SetLayoutVertical() => Fit(1, verticalFit);
        void Fit(int axis, FitMode mode)
        {
            var rect = transform as RectTransform;
            if (mode == FitMode.Unconstrained || rect == null) return;
            // MinSize sets 0 here, unlike Unity, which uses the rect's layout min size.
            float size = mode == FitMode.MinSize ? 0f : LayoutUtility.GetPreferredSize(rect, axis);
            rect.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
        }
        protected override void OnEnable() { base.OnEnable(); LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform); }
    }

    public static class LayoutRebuilder
    {
        static readonly HashSet<RectTransform> pending = new HashSet<RectTransform>();

        /// <summary>Fits and arranges the rect and everything under it, the innermost first.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            // Each rect is fitted and arranged only after everything under it, unlike Unity, which
            // works sizes out from the leaves up and then sets layout from the root down.
            foreach (Transform child in layoutRoot.children.ToList())
                if (child is RectTransform r && r.gameObject.activeInHierarchy) ForceRebuildLayoutImmediate(r);
            foreach (ContentSizeFitter f in layoutRoot.GetComponents<ContentSizeFitter>()) if (f.enabled) { f.SetLayoutHorizontal(); f.SetLayoutVertical(); }
            foreach (LayoutGroup g in layoutRoot.GetComponents<LayoutGroup>()) if (g.enabled) g.SetLayoutHorizontal();
        }

        /// <summary>Rebuilds the rect's layout at the end of the frame.</summary>
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            // Only the given rect is rebuilt, where Unity first climbs to the outermost enclosing
            // layout group.
            if (rect == null || !pending.Add(rect)) return;
            EngineLoop.AtEndOfFrame(() => { pending.Remove(rect); if (rect != null) ForceRebuildLayoutImmediate(rect); });
        }
    }
}
