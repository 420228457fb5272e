// Stand-in for Unity's Physics, Ray, Ray2D and RaycastHit: ray casts against the 3D colliders' world bounds, and the
// step the frame loop runs each frame: overlapping colliders, one a trigger, get OnTriggerEnter/Stay/Exit (at least
// one of the two has a Rigidbody, as in Unity).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = RaycastAll(ray, maxDistance, layerMask).FirstOrDefault();
            return hitInfo.collider != null;
        }
        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            // Each collider is hit as its axis-aligned world bounds box, unlike Unity, which casts
            // against the exact shape. A sphere is therefore hit at its box's corners too.
            foreach (Collider c in EngineLoop.AllGameObjects().Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.GetComponents<Collider>()))
            {
                if (!c.enabled) continue;
                Bounds b = c.bounds;
                float enter = 0f, exit = float.PositiveInfinity;
                bool hit = true;
                for (int axis = 0; axis < 3 && hit; axis++)
                {
                    float o = ray.origin[axis], d = ray.direction[axis];
                    if (Math.Abs(d) < 1e-9f) { hit = o >= b.min[axis] && o <= b.max[axis]; continue; }
                    float t1 = (b.min[axis] - o) / d, t2 = (b.max[axis] - o) / d;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                    hit = enter <= exit;
                }
                // A ray that starts inside a box hits it with enter 0 and point at the origin.
                // Unity instead ignores colliders that contain the ray's origin.
                if (hit && enter <= maxDistance) hits.Add(new RaycastHit(c, ray.GetPoint(enter), enter));
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        /// <summary>One physics step of the frame loop: sends the trigger messages of the colliders that overlap.</summary>
        internal static void Step(List<Component> components)
        {
            Physics2D.StepContacts(contacts, components.OfType<Collider>().Where(c => c.Live).ToList(), (a, b) =>
            {
                Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                return (a.isTrigger || b.isTrigger) && (ra != null || rb != null) && (ra == null || ra != rb) && a.Overlaps(b);
            }, Send);
        }

        internal static void Reset() => contacts.Clear();

        static void Send((Collider a, Collider b) pair, string phase)
        {
            Deliver(pair.a, pair.b, "OnTrigger" + phase);
            Deliver(pair.b, pair.a, "OnTrigger" + phase);
        }

        static void Deliver(Collider self, Collider other, string message)
        {
            if (self.gameObject == null || self.gameObject.destroyed) return;
            foreach (MonoBehaviour mb in self.gameObject.GetComponents<MonoBehaviour>())
                if (!mb.destroyed && EngineLoop.FindMethod(mb.GetType(), message, 1) != null) EngineLoop.CallByName(mb, message, other);
        }
    }

    public struct RaycastHit
    {
        internal RaycastHit(Collider collider, Vector3 point, float distance) { this.collider = collider; this.point = point; this.distance = distance; }
        public Collider collider { get; }
        public Vector3 point { get; }
        public float distance { get; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public struct Ray
    {
        Vector3 dir;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get => dir; set => dir = value.normalized; }
        public Vector3 GetPoint(float distance) => origin + dir * distance;
        public override string ToString() => "Origin: " + origin + ", Dir: " + dir;
    }

    public struct Ray2D
    {
        Vector2 dir;
        public Ray2D(Vector2 origin, Vector2 direction) { this.origin = origin; dir = direction.normalized; }
        public Vector2 origin { get; set; }
        public Vector2 direction { get => dir; set => dir = value.normalized; }
        public Vector2 GetPoint(float distance) => origin + dir * distance;
    }
}
