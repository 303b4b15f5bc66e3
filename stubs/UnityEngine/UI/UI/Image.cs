// Stand-in for the Unity engine: UnityEngine.UI.Image (sprite and fill kept).
using System;

namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [NonSerialized] Sprite m_OverrideSprite;
        [Range(0, 1)] [SerializeField] float m_FillAmount = 1f;

        protected Image() { }

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        /// <summary>Shown instead of <see cref="sprite"/> while set (a sprite-swap transition sets it); reads as the sprite shown.</summary>
        public Sprite overrideSprite { get { return activeSprite; } set { m_OverrideSprite = value; } }
        Sprite activeSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } }
        /// <summary>Kept between 0 and 1.</summary>
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }
}
