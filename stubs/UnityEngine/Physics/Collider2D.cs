// Stand-in for Unity's 2D colliders: each gives its world bounds from its shape and its transform, which
// Physics2D's queries and the frame loop's trigger and collision messages use.
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
        public Bounds bounds
        {
            get
            {
                Vector3[] corners = LocalCorners().Select(c => transform.TransformPoint(c)).ToArray();
                var b = new Bounds(corners[0], Vector3.zero);
                foreach (Vector3 c in corners) b.Encapsulate(c);
                return b;
            }
        }

        /// <summary>Corners of the shape's box in the collider's own space.</summary>
        internal virtual Vector3[] LocalCorners() => Box(offset, Vector2.zero);

        internal static Vector3[] Box(Vector2 center, Vector2 size)
        {
            Vector2 h = size * 0.5f;
            return new Vector3[] { center + new Vector2(-h.x, -h.y), center + new Vector2(h.x, -h.y), center + new Vector2(h.x, h.y), center + new Vector2(-h.x, h.y) };
        }

        internal bool Live => enabled && gameObject != null && gameObject.activeInHierarchy && !destroyed;
        internal bool Overlaps2D(Collider2D other)
        {
            Bounds a = bounds, b = other.bounds;
            return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
        }

        /// <summary>
        /// This tests only the world bounds box, unlike Unity, which tests the exact shape. A point
        /// in a circle's corner area therefore counts as inside here.
        /// </summary>
        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }
        internal override Vector3[] LocalCorners() => Box(offset, size + Vector2.one * (2f * edgeRadius));
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// A circle is treated as the box around it, so once rotated its bounds grow: at 45
        /// degrees, radius 0.5 spans about 1.41 across, where Unity keeps 1.
        /// </summary>
        internal override Vector3[] LocalCorners() => Box(offset, Vector2.one * (2f * radius));
    }

    public class CapsuleCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(0.5f, 1f);
        public CapsuleDirection2D direction { get; set; }
        internal override Vector3[] LocalCorners() => Box(offset, size);
    }

    public enum CapsuleDirection2D { Vertical, Horizontal }
}
