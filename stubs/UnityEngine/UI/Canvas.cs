// Stand-in for the Unity engine: the UI module of UnityEngine (Canvas, CanvasGroup, CanvasRenderer,
// RectTransformUtility, RenderMode). Nothing is drawn; the values are kept for the scripts.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] Camera m_Camera;
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] int m_SortingLayerID;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
        public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        /// <summary>
        /// Setting the name here leaves sortingLayerID unchanged, and setting the id leaves the
        /// name unchanged; in Unity the two stay in step.
        /// </summary>
        public string sortingLayerName { get { return m_SortingLayerName; } set { m_SortingLayerName = value ?? "Default"; } }
        public int sortingLayerID { get { return m_SortingLayerID; } set { m_SortingLayerID = value; } }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] bool m_IgnoreParentGroups;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }
    }

    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;

        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
    }

    /// <summary>Screen and rectangle conversions. The screen point of a world point is the point itself
    /// without a camera (an overlay canvas), else the camera's WorldToScreenPoint.</summary>
    public sealed class RectTransformUtility
    {
        RectTransformUtility() { }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector2.zero;
            if (rect == null) return false;
            float z = rect.position.z;
            if (cam == null) worldPoint = new Vector3(screenPoint.x, screenPoint.y, z);
            else
            {
                // The camera is taken to look along the world z axis, so the depth passed is just
                // the z gap to the rectangle; Unity intersects a ray from the camera with the
                // rectangle's plane.
                Vector3 w = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, z - cam.transform.position.z));
                worldPoint = new Vector3(w.x, w.y, z);
            }
            // Any rectangle that is not null gives true here; Unity returns false when the
            // camera's ray does not meet the rectangle's plane.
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

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            Vector2 local;
            if (!ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local)) return false;
            return rect.rect.Contains(local);
        }
    }
}
