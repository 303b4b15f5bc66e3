// Stand-in for the Unity engine: UnityEngine.Collider2D and its shapes (BoxCollider2D, CircleCollider2D,
// PolygonCollider2D), placed in the world by their transform. A box or polygon added to an object with a sprite
// takes the sprite's outline, as in Unity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        static readonly List<Collider2D> registry = new List<Collider2D>();

        public Collider2D() { registry.Add(this); }

        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }

        /// <summary>The Rigidbody2D on this object or the nearest parent that has one.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentRef)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>The world-space box around the collider.</summary>
        public Bounds bounds
        {
            get
            {
                Rect r = WorldShape().Aabb();
                return new Bounds(new Vector3(r.center.x, r.center.y, transform.position.z), new Vector3(r.width, r.height, 0f));
            }
        }

        internal virtual Shape2D WorldShape() { return Shape2D.Polygon(); }

        internal Vector2 ToWorld(Vector2 local)
        {
            Vector3 w = transform.TransformPoint(new Vector3(local.x, local.y, 0f));
            return new Vector2(w.x, w.y);
        }
        internal Vector2[] ToWorld(IEnumerable<Vector2> local) { return local.Select(ToWorld).ToArray(); }

        // The local size of the sprite drawn on this object, if any.
        internal bool SpriteOutline(out Rect rect)
        {
            var sr = GetComponent<SpriteRenderer>();
            if (sr != null && sr.sprite != null)
            {
                Bounds b = sr.sprite.bounds;
                rect = new Rect(b.min.x, b.min.y, b.size.x, b.size.y);
                return true;
            }
            rect = default;
            return false;
        }

        /// <summary>Whether the collider takes part in physics now: alive, enabled, active, in a loaded scene, and its body simulated.</summary>
        internal bool Live
        {
            get
            {
                if (destroyed || !enabled) return false;
                GameObject go = gameObjectRef;
                if (go == null || go.isAsset || !go.activeInHierarchy || !go.scene.isLoaded) return false;
                Rigidbody2D rb = attachedRigidbody;
                return rb == null || rb.simulated;
            }
        }

        internal static List<Collider2D> LiveColliders()
        {
            registry.RemoveAll(c => c.destroyed);
            var list = new List<Collider2D>();
            foreach (Collider2D c in registry) if (c.Live) list.Add(c);
            return list;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2 boxSize = Vector2.one;
        bool fitted;

        void Fit()
        {
            if (fitted) return;
            fitted = true;
            if (SpriteOutline(out Rect r)) { boxSize = r.size; offset = r.center; }
        }

        public Vector2 size { get { Fit(); return boxSize; } set { fitted = true; boxSize = value; } }
        public float edgeRadius { get; set; }

        internal override Shape2D WorldShape()
        {
            Fit();
            Vector2 h = new Vector2(Mathf.Abs(boxSize.x), Mathf.Abs(boxSize.y)) * 0.5f + new Vector2(edgeRadius, edgeRadius);
            Vector2 o = offset;
            return Shape2D.Polygon(ToWorld(new[] { o + new Vector2(-h.x, -h.y), o + new Vector2(h.x, -h.y), o + new Vector2(h.x, h.y), o + new Vector2(-h.x, h.y) }));
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;

        internal override Shape2D WorldShape()
        {
            Vector3 s = transform.lossyScale;
            return Shape2D.Circle(ToWorld(offset), radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)));
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        List<Vector2[]> paths = new List<Vector2[]>();
        bool fitted;

        void Fit()
        {
            if (fitted) return;
            fitted = true;
            // Here the polygon is the sprite's bounding rectangle, unlike Unity, which traces the
            // outline of the sprite's physics shape.
            if (SpriteOutline(out Rect r))
                paths = new List<Vector2[]> { new[] { new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMin), new Vector2(r.xMax, r.yMax), new Vector2(r.xMin, r.yMax) } };
            else
            {
                // Unity's default: a pentagon.
                var pentagon = new Vector2[5];
                for (int i = 0; i < 5; i++)
                {
                    float a = (90f + 72f * i) * Mathf.Deg2Rad;
                    pentagon[i] = new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * 0.5f;
                }
                paths = new List<Vector2[]> { pentagon };
            }
        }

        /// <summary>
        /// Only stored here and never read; in Unity, setting it makes the shape follow a
        /// SpriteRenderer's tiling.
        /// </summary>
        public bool autoTiling { get; set; }

        internal override Shape2D WorldShape()
        {
            Fit();
            Vector2 o = offset;
            return Shape2D.Polygon(paths.Select(p => ToWorld(p.Select(v => v + o))).ToArray());
        }
    }

    public class PhysicsMaterial2D : Object
    {
        public PhysicsMaterial2D() { }
    }
}
