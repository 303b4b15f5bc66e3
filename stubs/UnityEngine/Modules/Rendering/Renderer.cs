// Stand-in for the Unity engine: UnityEngine.Renderer and its kinds (SpriteRenderer, LineRenderer, MeshRenderer)
// and SortingLayer. They keep their settings; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SpriteDrawMode { Simple = 0, Sliced = 1, Tiled = 2 }

    /// <summary>Sorting layers by name; a name gets an id the first time it is used. "Default" is 0.</summary>
    public struct SortingLayer
    {
        static readonly List<string> names = new List<string> { "Default" };

        /// <summary>
        /// An unknown name gets a new id here, added at the end of the list, so "Default" stays 0;
        /// Unity knows only the layers set up in the project and does not add one for a new name.
        /// </summary>
        public static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            int i = names.IndexOf(name);
            if (i < 0) { names.Add(name); i = names.Count - 1; }
            return i;
        }
        public static string IDToName(int id) { return id >= 0 && id < names.Count ? names[id] : "<unknown layer>"; }
    }

    public class Renderer : Component
    {
        static readonly List<Renderer> registry = new List<Renderer>();

        Material shared;
        Material instance;

        public bool enabled { get; set; } = true;
        public int sortingLayerID { get; set; }
        public string sortingLayerName { get { return SortingLayer.IDToName(sortingLayerID); } set { sortingLayerID = SortingLayer.NameToID(value); } }
        public int sortingOrder { get; set; }

        public Renderer() { registry.Add(this); }

        // Renderers a camera saw at the last check (kept outside the instances so that a clone starts unseen).
        static readonly HashSet<Renderer> seen = new HashSet<Renderer>();

        // Whether its bounds overlap the view of a live camera whose culling mask has its layer.
        bool InView(Camera[] cameras)
        {
            GameObject go = gameObjectRef;
            if (!enabled || destroyed || go == null || go.isAsset || !go.activeInHierarchy || !go.scene.isLoaded) return false;
            Bounds b = bounds;
            if (b.size.x <= 0f && b.size.y <= 0f) return false;
            foreach (Camera cam in cameras)
            {
                if ((cam.cullingMask & (1 << go.layer)) == 0) continue;
                Vector3 lo = cam.WorldToViewportPoint(b.min), hi = cam.WorldToViewportPoint(b.max);
                if (Mathf.Max(lo.x, hi.x) >= 0f && Mathf.Min(lo.x, hi.x) <= 1f && Mathf.Max(lo.y, hi.y) >= 0f && Mathf.Min(lo.y, hi.y) <= 1f) return true;
            }
            return false;
        }

        /// <summary>
        /// Sends OnBecameVisible / OnBecameInvisible to the scripts of each renderer whose visibility changed.
        /// Called from the physics step (each fixed step).
        /// </summary>
        internal static void UpdateVisibility()
        {
            // Unity sends these messages when cameras render; here they follow the fixed step, and
            // a renderer counts as seen when its bounds overlap a camera's viewport rectangle.
            registry.RemoveAll(r => r.destroyed);
            seen.RemoveWhere(r => r.destroyed);
            Camera[] cameras = Camera.allCameras;
            foreach (Renderer r in registry.ToArray())
            {
                if (r.destroyed) continue;
                bool now = r.InView(cameras);
                if (now == seen.Contains(r)) continue;
                if (now) seen.Add(r); else seen.Remove(r);
                string message = now ? "OnBecameVisible" : "OnBecameInvisible";
                foreach (MonoBehaviour mb in r.gameObjectRef.GetComponents<MonoBehaviour>())
                    if (!r.destroyed && Messages.Has(mb, message)) Messages.Send(mb, message);
            }
        }

        public Material sharedMaterial
        {
            get { return shared; }
            set { shared = value; instance = null; }
        }
        /// <summary>This renderer's own copy of its material, made the first time it is asked for.</summary>
        public Material material
        {
            get
            {
                if (instance == null)
                {
                    instance = shared != null ? new Material(shared) : new Material((Shader)null);
                    instance.name = (shared != null ? shared.name : "Default-Material") + " (Instance)";
                    shared = instance;
                }
                return instance;
            }
            set { shared = value; instance = value; }
        }

        /// <summary>World-space box around what it draws: its local box carried through the transform.</summary>
        public Bounds bounds { get { return WorldBounds(); } }

        internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.zero); }
        internal virtual Bounds WorldBounds()
        {
            Bounds local = LocalBox();
            Vector3 min = local.min, max = local.max;
            var world = new Bounds(transform.TransformPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
                world.Encapsulate(transform.TransformPoint(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z)));
            return world;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        Sprite spriteRef;
        Vector2? sizeOverride;

        public Sprite sprite { get { return spriteRef; } set { spriteRef = value; } }
        public Color color { get; set; } = Color.white;
        public SpriteDrawMode drawMode { get; set; }
        public Vector2 size
        {
            get { return sizeOverride ?? (spriteRef != null ? (Vector2)spriteRef.bounds.size : Vector2.zero); }
            set { sizeOverride = value; }
        }

        internal override Bounds LocalBox()
        {
            if (spriteRef == null) return new Bounds(Vector3.zero, Vector3.zero);
            Bounds b = spriteRef.bounds;
            if (drawMode != SpriteDrawMode.Simple && sizeOverride.HasValue) b.size = new Vector3(sizeOverride.Value.x, sizeOverride.Value.y, b.size.z);
            return b;
        }
    }

    public sealed class MeshRenderer : Renderer
    {
        /// <summary>
        /// Every mesh renderer here has a unit cube around its origin as its box; Unity takes the
        /// box from the mesh it draws.
        /// </summary>
        internal override Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.one); }
    }

    /// <summary>A line through points, kept as data.</summary>
    public sealed class LineRenderer : Renderer
    {
        Vector3[] points = { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public int positionCount
        {
            get { return points.Length; }
            set { if (value < 0) value = 0; Array.Resize(ref points, value); }
        }
        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Length) throw new UnityException("LineRenderer.SetPosition index out of bounds!");
            points[index] = position;
        }
        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= points.Length) throw new UnityException("LineRenderer.GetPosition index out of bounds!");
            return points[index];
        }

        internal override Bounds LocalBox()
        {
            if (points.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
            var b = new Bounds(points[0], Vector3.zero);
            foreach (Vector3 p in points) b.Encapsulate(p);
            b.Expand(Mathf.Max(startWidth, endWidth) * widthMultiplier);
            return b;
        }
        internal override Bounds WorldBounds() { return useWorldSpace ? LocalBox() : base.WorldBounds(); }
    }
}
