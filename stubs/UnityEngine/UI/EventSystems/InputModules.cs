// Stand-in for the Unity engine: UnityEngine.EventSystems input modules (BaseInputModule,
// PointerInputModule, StandaloneInputModule). They keep the pointer data that the stand-in's
// PointerInput fills; Process does nothing, as the typed commands drive the pointer.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        [System.NonSerialized] protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();
        [System.NonSerialized] AxisEventData m_AxisEventData;
        [System.NonSerialized] BaseEventData m_BaseEventData;

        protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

        public abstract void Process();

        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            foreach (RaycastResult r in candidates)
                if (r.gameObject != null) return r;
            return new RaycastResult();
        }

        protected static MoveDirection DetermineMoveDirection(float x, float y) { return DetermineMoveDirection(x, y, 0.6f); }
        protected static MoveDirection DetermineMoveDirection(float x, float y, float deadZone)
        {
            if (new Vector2(x, y).sqrMagnitude < deadZone * deadZone) return MoveDirection.None;
            if (Mathf.Abs(x) > Mathf.Abs(y)) return x > 0 ? MoveDirection.Right : MoveDirection.Left;
            return y > 0 ? MoveDirection.Up : MoveDirection.Down;
        }

        protected static GameObject FindCommonRoot(GameObject g1, GameObject g2) { return PointerInput.FindCommonRoot(g1, g2); }

        protected void HandlePointerExitAndEnter(PointerEventData currentPointerData, GameObject newEnterTarget)
        {
            PointerInput.HandlePointerExitAndEnter(currentPointerData, newEnterTarget);
        }

        protected virtual AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
        {
            if (m_AxisEventData == null) m_AxisEventData = new AxisEventData(eventSystem);
            m_AxisEventData.Reset();
            m_AxisEventData.moveVector = new Vector2(x, y);
            m_AxisEventData.moveDir = DetermineMoveDirection(x, y, moveDeadZone);
            return m_AxisEventData;
        }

        protected virtual BaseEventData GetBaseEventData()
        {
            if (m_BaseEventData == null) m_BaseEventData = new BaseEventData(eventSystem);
            m_BaseEventData.Reset();
            return m_BaseEventData;
        }

        public virtual bool IsPointerOverGameObject(int pointerId) { return false; }
        public virtual bool ShouldActivateModule() { return enabled && gameObject.activeInHierarchy; }
        public virtual void DeactivateModule() { }
        public virtual void ActivateModule() { }
        public virtual void UpdateModule() { }
        public virtual bool IsModuleSupported() { return true; }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;
        public const int kMouseRightId = -2;
        public const int kMouseMiddleId = -3;
        public const int kFakeTouchesId = -4;

        [System.NonSerialized] Dictionary<int, PointerEventData> m_PointerDataStore;
        protected Dictionary<int, PointerEventData> m_PointerData { get { return m_PointerDataStore ?? (m_PointerDataStore = new Dictionary<int, PointerEventData>()); } }

        /// <summary>The pointer data for the id; created when asked and missing (then true is returned).</summary>
        protected bool GetPointerData(int id, out PointerEventData data, bool create)
        {
            if (!m_PointerData.TryGetValue(id, out data) && create)
            {
                data = new PointerEventData(eventSystem) { pointerId = id };
                m_PointerData.Add(id, data);
                return true;
            }
            return false;
        }

        protected void RemovePointerData(PointerEventData data) { m_PointerData.Remove(data.pointerId); }

        protected PointerEventData GetLastPointerEventData(int id)
        {
            PointerEventData data;
            GetPointerData(id, out data, false);
            return data;
        }

        internal PointerEventData StandInPointerData(int id)
        {
            PointerEventData data;
            GetPointerData(id, out data, true);
            return data;
        }

        public override bool IsPointerOverGameObject(int pointerId)
        {
            PointerEventData last = GetLastPointerEventData(pointerId);
            return last != null && last.pointerEnter != null;
        }

        protected void ClearSelection()
        {
            BaseEventData baseEventData = GetBaseEventData();
            foreach (PointerEventData pointer in m_PointerData.Values) HandlePointerExitAndEnter(pointer, null);
            m_PointerData.Clear();
            if (eventSystem != null) eventSystem.SetSelectedGameObject(null, baseEventData);
        }

        protected void DeselectIfSelectionChanged(GameObject currentOverGo, BaseEventData pointerEvent)
        {
            GameObject selectHandlerGO = ExecuteEvents.GetEventHandler<ISelectHandler>(currentOverGo);
            if (eventSystem != null && selectHandlerGO != eventSystem.currentSelectedGameObject)
                eventSystem.SetSelectedGameObject(null, pointerEvent);
        }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder("<b>Pointer Input Module of type: </b>" + GetType() + "\n");
            foreach (var pair in m_PointerData) sb.AppendLine("<B>Pointer:</b> " + pair.Key + "\n" + pair.Value);
            return sb.ToString();
        }
    }

    [AddComponentMenu("Event/Standalone Input Module")]
    public class StandaloneInputModule : PointerInputModule
    {
        [SerializeField] string m_HorizontalAxis = "Horizontal";
        [SerializeField] string m_VerticalAxis = "Vertical";
        [SerializeField] string m_SubmitButton = "Submit";
        [SerializeField] string m_CancelButton = "Cancel";
        [SerializeField] float m_InputActionsPerSecond = 10;
        [SerializeField] float m_RepeatDelay = 0.5f;
        [SerializeField] bool m_ForceModuleActive;

        public bool forceModuleActive { get { return m_ForceModuleActive; } set { m_ForceModuleActive = value; } }
        public float inputActionsPerSecond { get { return m_InputActionsPerSecond; } set { m_InputActionsPerSecond = value; } }
        public float repeatDelay { get { return m_RepeatDelay; } set { m_RepeatDelay = value; } }
        public string horizontalAxis { get { return m_HorizontalAxis; } set { m_HorizontalAxis = value; } }
        public string verticalAxis { get { return m_VerticalAxis; } set { m_VerticalAxis = value; } }
        public string submitButton { get { return m_SubmitButton; } set { m_SubmitButton = value; } }
        public string cancelButton { get { return m_CancelButton; } set { m_CancelButton = value; } }

        public override void Process() { }
    }
}
