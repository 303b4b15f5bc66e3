// Stand-in for the Unity engine: UnityEngine.EventSystems input modules (BaseInputModule,
// PointerInputModule, StandaloneInputModule). They keep the pointer data that the stand-in's
// PointerInput fills, as the typed commands drive the pointer.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;
        public const int kMouseRightId = -2;
        public const int kMouseMiddleId = -3;

        [System.NonSerialized] Dictionary<int, PointerEventData> m_PointerDataStore;
        protected Dictionary<int, PointerEventData> m_PointerData { get { return m_PointerDataStore ?? (m_PointerDataStore = new Dictionary<int, PointerEventData>()); } }

        /// <summary>The pointer data for the id; created when asked and missing (then true is returned).</summary>
        protected bool GetPointerData(int id, out PointerEventData data, bool create)
        {
            if (!m_PointerData.TryGetValue(id, out data) && create)
            {
                data = new PointerEventData(eventSystem);
                m_PointerData.Add(id, data);
                return true;
            }
            return false;
        }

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
    }
}
