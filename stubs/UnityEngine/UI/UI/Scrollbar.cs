// Stand-in for the Unity engine: UnityEngine.UI.Scrollbar (value kept between 0 and 1, stepped by
// numberOfSteps; setting a new value fires onValueChanged).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler, IInitializePotentialDragHandler
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        [Range(0f, 1f)] [SerializeField] float m_Value;
        [Range(0, 11)] [SerializeField] int m_NumberOfSteps = 0;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

        protected Scrollbar() { }

        /// <summary>Between 0 and 1; setting a new value fires onValueChanged.</summary>
        public float value
        {
            get
            {
                float val = m_Value;
                if (m_NumberOfSteps > 1) val = Mathf.Round(val * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1);
                return val;
            }
            set { Set(value); }
        }


        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        void Set(float input, bool sendCallback = true)
        {
            float currentValue = value;
            m_Value = Mathf.Clamp01(input);
            if (currentValue == value) return;
            if (sendCallback) m_OnValueChanged.Invoke(value);
        }

        /// <summary>
        /// In Unity, dragging moves the handle and changes the value; these handlers do nothing
        /// here, so value changes only through its setter.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }
    }
}
