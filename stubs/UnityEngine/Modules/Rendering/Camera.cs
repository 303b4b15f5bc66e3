// Stand-in for the Unity engine: UnityEngine.Camera, with real orthographic (and simple perspective)
// maths between screen, viewport and world space. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> registry = new List<Camera>();

        public Camera() { registry.Add(this); }

        /// <summary>
        /// A camera here starts orthographic; a camera added in Unity starts in perspective.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public int cullingMask { get; set; } = -1;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        float? aspectOverride;
        public float aspect
        {
            get { return aspectOverride ?? (Screen.height == 0 ? 1f : (float)pixelWidth / pixelHeight); }
            set { aspectOverride = value; }
        }

        public int pixelWidth { get { return Math.Max(1, (int)(Screen.width * rect.width)); } }
        public int pixelHeight { get { return Math.Max(1, (int)(Screen.height * rect.height)); } }
        public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } }

        /// <summary>The first enabled camera tagged "MainCamera" in a loaded scene.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in Live())
                    if (c.gameObject.CompareTag("MainCamera")) return c;
                return null;
            }
        }
        public static Camera[] allCameras { get { return Live().ToArray(); } }

        static IEnumerable<Camera> Live()
        {
            registry.RemoveAll(c => c.destroyed);
            foreach (Camera c in registry.ToArray())
            {
                GameObject go = c.gameObjectRef;
                if (go == null || go.isAsset || !c.enabled || !go.activeInHierarchy || !go.scene.isLoaded) continue;
                yield return c;
            }
        }

        // Half the size of the view, in world units, at a distance along the view direction.
        Vector2 HalfExtents(float distance)
        {
            float halfHeight = orthographic ? orthographicSize : Mathf.Abs(distance) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(halfHeight * aspect, halfHeight);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 half = HalfExtents(position.z);
            var local = new Vector3((position.x * 2f - 1f) * half.x, (position.y * 2f - 1f) * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfExtents(local.z);
            float x = half.x == 0f ? 0.5f : local.x / half.x * 0.5f + 0.5f;
            float y = half.y == 0f ? 0.5f : local.y / half.y * 0.5f + 0.5f;
            return new Vector3(x, y, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3((position.x - p.x) / p.width, (position.y - p.y) / p.height, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }
        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            if (orthographic)
                return new Ray(ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
    }
}
