// Stand-in for the Unity engine: UnityEngine.EventSystems.EventSystem (current, selection, pointer-over test).
// The pointer itself is moved by the stand-in's PointerInput (the typed commands), not by Update.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();

        /// <summary>The first enabled EventSystem.</summary>
        public static EventSystem current
        {
            get
            {
                m_EventSystems.RemoveAll(e => e == null);
                return m_EventSystems.Count > 0 ? m_EventSystems[0] : null;
            }
            set
            {
                int index = m_EventSystems.IndexOf(value);
                if (index > 0)
                {
                    m_EventSystems.RemoveAt(index);
                    m_EventSystems.Insert(0, value);
                }
            }
        }

        [SerializeField] GameObject m_FirstSelected;

        [System.NonSerialized] GameObject m_CurrentSelected;
        [System.NonSerialized] bool m_SelectionGuard;
        [System.NonSerialized] BaseEventData m_DummyData;

        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        public bool alreadySelecting { get { return m_SelectionGuard; } }

        BaseEventData baseEventDataCache { get { return m_DummyData ?? (m_DummyData = new BaseEventData(this)); } }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, baseEventDataCache); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected) return;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally { m_SelectionGuard = false; }
        }

        /// <summary>
        /// Both overloads ignore the pointer id and answer from PointerInput.IsOverUI, whereas
        /// Unity asks the current input module whether that pointer is over a UI object.
        /// </summary>
        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(PointerInputModule.kMouseLeftId); }
        /// <summary>Whether the stand-in pointer is over an active UI object (or PointerInput.OverUIOverride says so).</summary>
        public bool IsPointerOverGameObject(int pointerId) { return PointerInput.IsOverUI; }

        protected override void Start()
        {
            base.Start();
            if (m_FirstSelected != null && m_CurrentSelected == null) SetSelectedGameObject(m_FirstSelected);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!m_EventSystems.Contains(this)) m_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            m_EventSystems.Remove(this);
            base.OnDisable();
        }

        public override string ToString() { return "Selected: " + currentSelectedGameObject; }
    }
}
