// Stand-in for the Unity engine: UnityEngine.UI.Graphic and MaskableGraphic (colour and raycast target
// kept; nothing is drawn, so cross-fades apply at once).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        protected Graphic() { }

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer r = GetComponent<CanvasRenderer>();
                return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        /// <summary>Tints the canvas renderer (not <see cref="color"/>), at once.</summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha) return;
            CanvasRenderer r = canvasRenderer;
            Color current = r.GetColor();
            if (!useRGB) targetColor = new Color(current.r, current.g, current.b, targetColor.a);
            if (!useAlpha) targetColor = new Color(targetColor.r, targetColor.g, targetColor.b, current.a);
            r.SetColor(targetColor);
        }
        /// <summary>Nothing reads the canvas renderer's alpha back, so it is not kept.</summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
        }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
