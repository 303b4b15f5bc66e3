// Stand-in for the Unity engine: UnityEngine.Physics2D (ray and overlap queries over the live colliders, and the
// fixed step that moves bodies and sends trigger messages) and RaycastHit2D.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct RaycastHit2D
    {
        internal Collider2D m_Collider;

        public Vector2 centroid { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get { return m_Collider; } }
        /// <summary>The transform of the collider's Rigidbody2D when it has one, else the collider's.</summary>
        public Transform transform
        {
            get
            {
                if (m_Collider == null) return null;
                Rigidbody2D rb = m_Collider.attachedRigidbody;
                return rb != null ? rb.transform : m_Collider.transform;
            }
        }

        public static implicit operator bool(RaycastHit2D hit) { return hit.m_Collider != null; }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;

        // ---- Filtering ---------------------------------------------------------------------------

        static bool Accept(Collider2D c, int layerMask, float minDepth, float maxDepth)
        {
            if (!queriesHitTriggers && c.isTrigger) return false;
            if ((layerMask & (1 << c.gameObject.layer)) == 0) return false;
            float z = c.transform.position.z;
            return z >= minDepth && z <= maxDepth;
        }

        static IEnumerable<Collider2D> Candidates(int layerMask, float minDepth, float maxDepth)
        {
            return Collider2D.LiveColliders().Where(c => Accept(c, layerMask, minDepth, maxDepth));
        }

        // Results of overlap queries come by increasing z, as in Unity.
        static Collider2D[] ByDepth(IEnumerable<Collider2D> found)
        {
            return found.OrderBy(c => c.transform.position.z).ToArray();
        }

        // ---- Raycasts ----------------------------------------------------------------------------

        static RaycastHit2D[] Cast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            if (distance < 0f) distance = 0f;
            Vector2 dir = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Candidates(layerMask, minDepth, maxDepth))
            {
                Shape2D shape = c.WorldShape();
                if (!queriesStartInColliders && shape.Contains(origin)) continue;
                if (!shape.Cast(origin, dir, distance, out float d, out Vector2 n)) continue;
                Vector2 p = origin + dir * d;
                hits.Add(new RaycastHit2D
                {
                    m_Collider = c,
                    point = p,
                    centroid = p,
                    normal = n,
                    distance = d,
                    fraction = float.IsInfinity(distance) || distance <= 0f ? 0f : d / distance,
                });
            }
            return hits.Select((h, i) => (h, i)).OrderBy(x => x.h.distance).ThenBy(x => x.h.collider.transform.position.z).ThenBy(x => x.i).Select(x => x.h).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, Mathf.Infinity); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return Raycast(origin, direction, distance, layerMask, float.NegativeInfinity, float.PositiveInfinity); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            RaycastHit2D[] hits = Cast(origin, direction, distance, layerMask, minDepth, maxDepth);
            return hits.Length > 0 ? hits[0] : default;
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction) { return RaycastAll(origin, direction, Mathf.Infinity); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) { return RaycastAll(origin, direction, distance, DefaultRaycastLayers); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) { return RaycastAll(origin, direction, distance, layerMask, float.NegativeInfinity, float.PositiveInfinity); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            return Cast(origin, direction, distance, layerMask, minDepth, maxDepth);
        }

        // ---- Overlaps ----------------------------------------------------------------------------

        public static Collider2D OverlapPoint(Vector2 point) { return OverlapPoint(point, DefaultRaycastLayers); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) { return OverlapPoint(point, layerMask, float.NegativeInfinity, float.PositiveInfinity); }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask, float minDepth, float maxDepth = float.PositiveInfinity)
        {
            return OverlapPointAll(point, layerMask, minDepth, maxDepth).FirstOrDefault();
        }
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask, float minDepth, float maxDepth = float.PositiveInfinity)
        {
            return ByDepth(Candidates(layerMask, minDepth, maxDepth).Where(c => c.WorldShape().Contains(point)));
        }

        static Collider2D[] OverlapShape(Shape2D shape, int layerMask, float minDepth, float maxDepth)
        {
            Rect box = shape.Aabb();
            return ByDepth(Candidates(layerMask, minDepth, maxDepth).Where(c =>
            {
                Shape2D s = c.WorldShape();
                return s.Aabb().Overlaps(Grow(box)) && (s.Overlaps(shape) || s.Contains(box.center));
            }));
        }
        static Rect Grow(Rect r) { return new Rect(r.x - 1e-4f, r.y - 1e-4f, r.width + 2e-4f, r.height + 2e-4f); }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return OverlapCircleAll(point, radius, DefaultRaycastLayers); }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) { return OverlapCircleAll(point, radius, layerMask, float.NegativeInfinity, float.PositiveInfinity); }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask, float minDepth, float maxDepth = float.PositiveInfinity)
        {
            return OverlapShape(Shape2D.Circle(point, radius), layerMask, minDepth, maxDepth);
        }

        /// <summary>
        /// Nothing here adds to this set or to ignoredPairs. GetIgnoreLayerCollision is therefore
        /// false for every pair of layers, and no pair of colliders is ever skipped. In Unity, the
        /// project's layer collision matrix and the IgnoreLayerCollision and IgnoreCollision calls
        /// fill them.
        /// </summary>
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static readonly HashSet<(Collider2D, Collider2D)> ignoredPairs = new HashSet<(Collider2D, Collider2D)>();
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignoredLayers.Contains((Math.Min(layer1, layer2), Math.Max(layer1, layer2))); }

        // ---- The fixed step ----------------------------------------------------------------------

        // Pairs of colliders overlapping at the last step, keyed with the lower instance id first.
        static readonly Dictionary<(int, int), (Collider2D a, Collider2D b)> touching = new Dictionary<(int, int), (Collider2D, Collider2D)>();

        /// <summary>
        /// Called by the frame loop each fixed step: moves every simulated body by its velocity, then sends
        /// OnTriggerEnter2D / OnTriggerExit2D for pairs of colliders that started or stopped overlapping, where one
        /// of them is a trigger and one has a Rigidbody2D; then the renderers' OnBecameVisible / OnBecameInvisible.
        /// </summary>
        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D body in Rigidbody2D.LiveBodies())
                if (body.Live) body.Step(dt);

            ignoredPairs.RemoveWhere(p => p.Item1 == null || p.Item2 == null);
            List<Collider2D> live = Collider2D.LiveColliders();
            var shapes = new Dictionary<Collider2D, (Shape2D shape, Rect box, Rigidbody2D body)>();
            foreach (Collider2D c in live)
            {
                Shape2D s = c.WorldShape();
                shapes[c] = (s, Grow(s.Aabb()), c.attachedRigidbody);
            }

            // Only trigger overlaps are tracked here. Unlike Unity, no OnTriggerStay2D is sent
            // while a pair stays overlapping, and two solid colliders raise no OnCollisionEnter2D,
            // OnCollisionStay2D or OnCollisionExit2D.
            var now = new Dictionary<(int, int), (Collider2D, Collider2D)>();
            foreach (Collider2D a in live)
            {
                var sa = shapes[a];
                if (sa.body == null) continue;
                foreach (Collider2D b in live)
                {
                    if (a == (object)b || (!a.isTrigger && !b.isTrigger)) continue;
                    var sb = shapes[b];
                    if (sb.body == (object)sa.body) continue;
                    int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                    var key = ia < ib ? (ia, ib) : (ib, ia);
                    if (now.ContainsKey(key)) continue;
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || ignoredPairs.Contains((a, b))) continue;
                    if (!sa.box.Overlaps(sb.box) || !sa.shape.Overlaps(sb.shape)) continue;
                    now[key] = ia < ib ? (a, b) : (b, a);
                }
            }

            var entered = now.Where(p => !touching.ContainsKey(p.Key)).Select(p => p.Value).ToList();
            var exited = touching.Where(p => !now.ContainsKey(p.Key)).Select(p => p.Value).ToList();
            touching.Clear();
            foreach (var p in now) touching[p.Key] = p.Value;

            foreach (var (a, b) in exited)
            {
                if (!Object.IsAlive(a) || !Object.IsAlive(b)) continue;
                SendPair(a, b, "OnTriggerExit2D");
            }
            foreach (var (a, b) in entered)
            {
                if (!a.Live || !b.Live) continue;
                SendPair(a, b, "OnTriggerEnter2D");
            }

            Renderer.UpdateVisibility();
        }

        static void SendPair(Collider2D a, Collider2D b, string message)
        {
            SendTo(a, b, message);
            if (Object.IsAlive(a) && Object.IsAlive(b)) SendTo(b, a, message);
        }

        // As in Unity: a trigger collider's side gets it on the collider's object and on its Rigidbody2D's object;
        // the side that touches a trigger gets it on its Rigidbody2D's object, or the collider's when it has none.
        static void SendTo(Collider2D self, Collider2D other, string message)
        {
            var targets = new List<GameObject>();
            Rigidbody2D rb = self.attachedRigidbody;
            if (self.isTrigger || rb == null) targets.Add(self.gameObject);
            if (rb != null && !targets.Contains(rb.gameObject)) targets.Add(rb.gameObject);
            foreach (GameObject go in targets)
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    if (!Object.IsAlive(self) || !Object.IsAlive(other)) return;
                    if (Object.IsAlive(mb)) Messages.Send(mb, message, other);
                }
        }
    }
}
