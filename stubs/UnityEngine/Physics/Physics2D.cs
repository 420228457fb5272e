// Stand-in for Unity's Physics2D: ray casts and overlap queries against the 2D colliders' world bounds, and the
// step the frame loop runs each frame: 2D bodies move, and overlapping colliders get OnTriggerEnter2D/Stay2D/Exit2D
// or OnCollisionEnter2D/Stay2D/Exit2D (at least one of the two has a Rigidbody2D, as in Unity).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;

        static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders(int layerMask) =>
            EngineLoop.AllGameObjects().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
                .SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.Live && (queriesHitTriggers || !c.isTrigger)).ToList();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) => RaycastAll(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) => RaycastAll(origin, direction, distance, DefaultRaycastLayers);

        /// <summary>The colliders the ray meets within the distance, nearest first; a zero direction finds those holding the origin.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            Vector2 dir = direction.sqrMagnitude > 0f ? direction.normalized : Vector2.zero;
            foreach (Collider2D c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                float enter = 0f, exit = float.PositiveInfinity;
                Vector2 normal = -dir;
                bool hit = true;
                for (int axis = 0; axis < 2 && hit; axis++)
                {
                    float o = origin[axis], d = dir[axis], min = b.min[axis], max = b.max[axis];
                    if (Math.Abs(d) < 1e-9f) { hit = o >= min && o <= max; continue; }
                    float t1 = (min - o) / d, t2 = (max - o) / d;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > enter) { enter = t1; normal = axis == 0 ? new Vector2(-Math.Sign(d), 0f) : new Vector2(0f, -Math.Sign(d)); }
                    exit = Math.Min(exit, t2);
                    hit = enter <= exit;
                }
                if (!hit || enter > distance || (enter == 0f && !queriesStartInColliders && dir != Vector2.zero)) continue;
                hits.Add(new RaycastHit2D(c, origin + dir * enter, enter == 0f ? -dir : normal, enter, float.IsInfinity(distance) ? 0f : enter / distance));
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static Collider2D OverlapPoint(Vector2 point) => OverlapPointAll(point).FirstOrDefault();
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) => OverlapPointAll(point, layerMask).FirstOrDefault();
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) => Colliders(layerMask).Where(c => c.OverlapPoint(point)).ToArray();

        public static Collider2D OverlapCircle(Vector2 point, float radius) => OverlapCircleAll(point, radius).FirstOrDefault();
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) => OverlapCircleAll(point, radius, layerMask).FirstOrDefault();
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers) =>
            Colliders(layerMask).Where(c =>
            {
                Bounds b = c.bounds;
                float dx = Math.Max(b.min.x - point.x, Math.Max(0f, point.x - b.max.x)), dy = Math.Max(b.min.y - point.y, Math.Max(0f, point.y - b.max.y));
                return dx * dx + dy * dy <= radius * radius;
            }).ToArray();

        /// <summary>One physics step of the frame loop: moves the bodies, then sends the contact messages.</summary>
        internal static void Step(float dt, List<Component> components)
        {
            foreach (Rigidbody2D body in components.OfType<Rigidbody2D>().Where(b => b.gameObject.activeInHierarchy).ToList()) if (!body.destroyed) body.Step(dt);
            StepContacts(contacts, components.OfType<Collider2D>().Where(c => c.Live).ToList(), (a, b) =>
            {
                Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                // Any pair where at least one collider has a body gets messages, including two
                // kinematic bodies or a kinematic and a static one, where Unity by default sends
                // no collision messages for those pairs.
                return (ra != null || rb != null) && (ra == null || ra != rb) && a.Overlaps2D(b);
            }, Send);
        }

        /// <summary>The pairs of colliders that touch this step, each sent its phase: Exit where it touched the step before and no longer does, Enter where it is new, else Stay; the contacts kept for the next step.</summary>
        internal static void StepContacts<T>(HashSet<(T, T)> contacts, List<T> all, Func<T, T, bool> touch, Action<(T, T), string> send)
        {
            if (all.Count == 0 && contacts.Count == 0) return;
            var now = new HashSet<(T, T)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                    if (touch(all[i], all[j])) now.Add((all[i], all[j]));
            foreach (var pair in contacts.Where(p => !now.Contains(p)).ToList()) { contacts.Remove(pair); send(pair, "Exit"); }
            foreach (var pair in now) send(pair, contacts.Add(pair) ? "Enter" : "Stay");
        }

        internal static void Reset() => contacts.Clear();

        static void Send((Collider2D a, Collider2D b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            Deliver(pair.a, pair.b, trigger, phase);
            Deliver(pair.b, pair.a, trigger, phase);
        }

        static void Deliver(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            if (self.gameObject == null || self.gameObject.destroyed) return;
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            object arg = trigger ? (object)other : new Collision2D(self, other);
            // Only scripts on the collider's own object get the message; Unity also sends it to
            // the object that holds the attached Rigidbody2D.
            foreach (MonoBehaviour mb in self.gameObject.GetComponents<MonoBehaviour>())
                if (!mb.destroyed && EngineLoop.FindMethod(mb.GetType(), message, 1) != null) EngineLoop.CallByName(mb, message, arg);
        }
    }

    public struct RaycastHit2D
    {
        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance, float fraction)
        {
            this.collider = collider; this.point = point; this.normal = normal; this.distance = distance; this.fraction = fraction;
        }
        public Collider2D collider { get; }
        public Vector2 point { get; }
        public Vector2 normal { get; }
        public float distance { get; }
        public float fraction { get; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D self, Collider2D other)
        {
            otherCollider = self; collider = other;
            Bounds a = self.bounds, b = other.bounds;
            Vector2 point = (Vector2.Max(a.min, b.min) + Vector2.Min(a.max, b.max)) * 0.5f;
            // There is one contact, at the centre of the two bounds' overlap, with its normal
            // along the line between their centres; Unity computes contact points and normals from
            // the real shapes.
            contacts = new[] { new ContactPoint2D(point, ((Vector2)(a.center - b.center)).normalized, other, self) };
        }
        public Collider2D collider { get; }
        public Collider2D otherCollider { get; }
        public Rigidbody2D rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public ContactPoint2D[] contacts { get; }
    }

    public struct ContactPoint2D
    {
        internal ContactPoint2D(Vector2 point, Vector2 normal, Collider2D collider, Collider2D otherCollider)
        {
            this.point = point; this.normal = normal; this.collider = collider; this.otherCollider = otherCollider;
        }
        public Vector2 point { get; }
        public Vector2 normal { get; }
        public Collider2D collider { get; }
        public Collider2D otherCollider { get; }
    }
}
