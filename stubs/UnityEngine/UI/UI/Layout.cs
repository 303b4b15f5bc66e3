// Stand-in for the Unity engine: UnityEngine.UI layout (layout groups and LayoutElement). The settings are
// kept; nothing is laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;

        /// <summary>
        /// Unity marks the layout for rebuild when spacing changes; this setter only stores the
        /// value.
        /// </summary>
        public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected HorizontalLayoutGroup() { } }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected VerticalLayoutGroup() { } }

    public class LayoutElement : UIBehaviour
    {
        [SerializeField] float m_MinWidth = -1f;
        [SerializeField] float m_MinHeight = -1f;

        protected LayoutElement() { }

        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
    }
}
