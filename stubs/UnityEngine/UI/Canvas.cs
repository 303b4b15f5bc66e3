// Stand-in for the Unity engine: the UI module of UnityEngine (Canvas, CanvasGroup, CanvasRenderer,
// RectTransformUtility, RenderMode). Nothing is drawn; the values are kept for the scripts.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    [System.Flags]
    public enum AdditionalCanvasShaderChannels { None = 0, TexCoord1 = 1, TexCoord2 = 2, TexCoord3 = 4, Normal = 8, Tangent = 16 }

    public sealed class Canvas : Behaviour
    {
        public delegate void WillRenderCanvases();
        public static event WillRenderCanvases willRenderCanvases;

        [SerializeField] RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] Camera m_Camera;
        [SerializeField] int m_SortingOrder;
        [SerializeField] bool m_OverrideSorting;
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] int m_SortingLayerID;
        [SerializeField] float m_ScaleFactor = 1f;
        [SerializeField] float m_ReferencePixelsPerUnit = 100f;
        [SerializeField] float m_PlaneDistance = 100f;
        [SerializeField] bool m_PixelPerfect;
        [SerializeField] int m_TargetDisplay;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value ?? "Default"; } }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }
        public float planeDistance { get { return m_PlaneDistance; } set { m_PlaneDistance = value; } }
        public bool pixelPerfect { get { return m_PixelPerfect; } set { m_PixelPerfect = value; } }
        public int targetDisplay { get { return m_TargetDisplay; } set { m_TargetDisplay = value; } }
        public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }
        public int renderOrder { get { return m_SortingOrder; } }
        public int cachedSortingLayerValue { get { return m_SortingLayerID; } }

        /// <summary>The nearest enclosing canvas above this one (null for a root canvas).</summary>
        Canvas ParentCanvas
        {
            get
            {
                for (Transform t = transform.parent; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null) return c;
                }
                return null;
            }
        }
        public bool isRootCanvas { get { return ParentCanvas == null; } }
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                for (Canvas p = ParentCanvas; p != null; p = p.ParentCanvas) root = p;
                return root;
            }
        }
        public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

        public static void ForceUpdateCanvases() { willRenderCanvases?.Invoke(); }
        public static Material GetDefaultCanvasMaterial() { return null; }
        public static Material GetETC1SupportedCanvasMaterial() { return null; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_BlocksRaycasts = true;
        [SerializeField] bool m_IgnoreParentGroups;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return blocksRaycasts; }
    }

    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;
        float m_Alpha = 1f;

        public bool cull { get; set; }
        public bool hasMoved { get { return false; } }
        public int absoluteDepth { get { return 0; } }
        public int materialCount { get; set; }
        public bool cullTransparentMesh { get; set; }

        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        public void SetAlpha(float alpha) { m_Alpha = alpha; }
        public float GetAlpha() { return m_Alpha; }
        public float GetInheritedAlpha()
        {
            float a = m_Alpha;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                    if (g.enabled) a *= g.alpha;
            return a;
        }
        public void SetMaterial(Material material, int index) { }
        public void SetMaterial(Material material, Texture texture) { }
        public Material GetMaterial() { return null; }
        public Material GetMaterial(int index) { return null; }
        public void SetTexture(Texture texture) { }
        public void Clear() { }
    }

    /// <summary>Screen and rectangle conversions. The screen point of a world point is the point itself
    /// without a camera (an overlay canvas), else the camera's WorldToScreenPoint.</summary>
    public sealed class RectTransformUtility
    {
        RectTransformUtility() { }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            return cam.WorldToScreenPoint(worldPoint);
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            if (rect == null) return false;
            float z = rect.position.z;
            if (cam == null) worldPoint = new Vector3(screenPoint.x, screenPoint.y, z);
            else
            {
                Vector3 w = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, z - cam.transform.position.z));
                worldPoint = new Vector3(w.x, w.y, z);
            }
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint)
        {
            return RectangleContainsScreenPoint(rect, screenPoint, null);
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local)) return false;
            return rect.rect.Contains(local);
        }

        public static Vector2 PixelAdjustPoint(Vector2 point, Transform elementTransform, Canvas canvas) { return point; }
        public static Rect PixelAdjustRect(RectTransform rectTransform, Canvas canvas) { return rectTransform.rect; }
        public static Bounds CalculateRelativeRectTransformBounds(Transform root, Transform child)
        {
            var corners = new Vector3[4];
            var bounds = new Bounds(Vector3.zero, Vector3.zero);
            RectTransform rt = child as RectTransform;
            if (rt == null) return bounds;
            rt.GetWorldCorners(corners);
            bool first = true;
            foreach (Vector3 c in corners)
            {
                Vector3 p = root.InverseTransformPoint(c);
                if (first) { bounds = new Bounds(p, Vector3.zero); first = false; }
                else bounds.Encapsulate(p);
            }
            return bounds;
        }
        public static Bounds CalculateRelativeRectTransformBounds(Transform trans) { return CalculateRelativeRectTransformBounds(trans, trans); }
    }
}
