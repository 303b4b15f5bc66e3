// Stand-in for the Unity engine: not a Unity type. The pointer of the UI, driven by the start's typed
// commands (click, rclick, drag, hover) and by tests, in place of the raycasts of StandaloneInputModule.
// It sends the pointer events in the order StandaloneInputModule does, keeping its data in the current
// EventSystem's pointer input module when there is one (ids -1, -2, -3 for left, right, middle).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public static class PointerInput
    {
        static readonly Dictionary<int, PointerEventData> ownData = new Dictionary<int, PointerEventData>();
        static GameObject over;

        /// <summary>When set, IsPointerOverGameObject answers this instead of looking at the hovered object.</summary>
        public static bool? OverUIOverride { get; set; }

        /// <summary>The object the pointer last entered (null when none, or destroyed).</summary>
        public static GameObject Over { get { return over != null ? over : null; } }

        /// <summary>Whether the pointer is over an active UI object (one under a Canvas or with a RectTransform).</summary>
        public static bool IsOverUI
        {
            get
            {
                if (OverUIOverride.HasValue) return OverUIOverride.Value;
                GameObject go = Over;
                return go != null && go.activeInHierarchy && IsUI(go);
            }
        }

        /// <summary>Whether the object is a UI object: under a Canvas, or laid out by a RectTransform.</summary>
        public static bool IsUI(GameObject go)
        {
            if (go == null) return false;
            return go.transform is RectTransform || go.GetComponentInParent<Canvas>(true) != null;
        }

        /// <summary>The screen point of the object's position: as is on an overlay canvas, else through the canvas's (or main) camera.</summary>
        public static Vector2 ScreenPoint(GameObject go)
        {
            if (go == null) return Input.mousePosition;
            Vector3 world = go.transform.position;
            Canvas canvas = go.GetComponentInParent<Canvas>(true);
            if (canvas != null && canvas.renderMode == RenderMode.ScreenSpaceOverlay) return world;
            Camera cam = canvas != null && canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
            return cam != null ? (Vector2)cam.WorldToScreenPoint(world) : (Vector2)world;
        }

        static int IdOf(PointerEventData.InputButton button)
        {
            switch (button)
            {
                case PointerEventData.InputButton.Right: return PointerInputModule.kMouseRightId;
                case PointerEventData.InputButton.Middle: return PointerInputModule.kMouseMiddleId;
                default: return PointerInputModule.kMouseLeftId;
            }
        }

        /// <summary>The pointer data of the button (the module's when the current EventSystem has a pointer module).</summary>
        public static PointerEventData Data(PointerEventData.InputButton button)
        {
            int id = IdOf(button);
            EventSystem es = EventSystem.current;
            PointerInputModule module = es != null ? es.GetComponent<PointerInputModule>() : null;
            PointerEventData data;
            if (module != null) data = module.StandInPointerData(id);
            else if (!ownData.TryGetValue(id, out data))
            {
                data = new PointerEventData(es);
                ownData[id] = data;
            }
            data.button = button;
            return data;
        }

        static void MoveTo(GameObject go)
        {
            Vector2 p = ScreenPoint(go);
            foreach (PointerEventData.InputButton b in new[] { PointerEventData.InputButton.Left, PointerEventData.InputButton.Right, PointerEventData.InputButton.Middle })
            {
                PointerEventData d = Data(b);
                d.delta = p - d.position;
                d.position = p;
            }
            Input.mousePosition = new Vector3(p.x, p.y, 0f);
        }

        /// <summary>The pointer moves onto the object (null: onto nothing): exit for the objects it leaves, enter for those it enters.</summary>
        public static void Hover(GameObject go)
        {
            MoveTo(go);
            PointerEventData left = Data(PointerEventData.InputButton.Left);
            HandlePointerExitAndEnter(left, go);
            foreach (PointerEventData.InputButton b in new[] { PointerEventData.InputButton.Right, PointerEventData.InputButton.Middle })
            {
                PointerEventData d = Data(b);
                d.pointerEnter = left.pointerEnter;
                d.hovered.Clear();
                d.hovered.AddRange(left.hovered);
            }
            over = go;
        }

        /// <summary>Pointer down on the object; returns the object that took the press (or the click handler found).</summary>
        public static GameObject Press(GameObject go, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            if (go != Over) Hover(go);
            PointerEventData data = Data(button);
            data.eligibleForClick = true;
            data.delta = Vector2.zero;
            data.dragging = false;
            data.useDragThreshold = true;
            data.pressPosition = data.position;
            data.Reset();

            EventSystem es = EventSystem.current;
            if (es != null)
            {
                GameObject selectHandler = ExecuteEvents.GetEventHandler<ISelectHandler>(go);
                if (selectHandler != es.currentSelectedGameObject) es.SetSelectedGameObject(null, data);
            }

            GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
            if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);

            float time = Time.unscaledTime;
            if (pressed != null && pressed == data.lastPress && time - data.clickTime < 0.3f) data.clickCount++;
            else data.clickCount = 1;
            data.clickTime = time;

            data.pointerPress = pressed;
            data.rawPointerPress = go;
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            if (data.pointerDrag != null) ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
            return pressed;
        }

        /// <summary>Begins dragging what was pressed (its drag handler).</summary>
        public static void BeginDrag(PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            PointerEventData data = Data(button);
            if (data.pointerDrag == null || data.dragging) return;
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
            data.dragging = true;
        }

        /// <summary>Moves a drag over the object: the pointer enters it and the dragged object gets OnDrag.</summary>
        public static void DragOver(GameObject go, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            Hover(go);
            PointerEventData data = Data(button);
            if (data.pointerDrag == null) return;
            if (!data.dragging) BeginDrag(button);
            if (data.pointerPress != data.pointerDrag)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                data.eligibleForClick = false;
                data.pointerPress = null;
                data.rawPointerPress = null;
            }
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
        }

        /// <summary>Pointer up over the object: up, then click (released where pressed) or drop, then end drag.</summary>
        public static void Release(GameObject go, PointerEventData.InputButton button = PointerEventData.InputButton.Left)
        {
            if (go != Over) Hover(go);
            PointerEventData data = Data(button);
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            GameObject upHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (data.pointerPress != null && data.pointerPress == upHandler && data.eligibleForClick)
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            else if (data.pointerDrag != null && data.dragging)
                ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.dropHandler);
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;
            if (data.pointerDrag != null && data.dragging)
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            data.dragging = false;
            data.pointerDrag = null;
        }

        /// <summary>Forgets the pointer (for tests).</summary>
        public static void Reset()
        {
            ownData.Clear();
            over = null;
            OverUIOverride = null;
        }

        internal static GameObject FindCommonRoot(GameObject g1, GameObject g2)
        {
            if (g1 == null || g2 == null) return null;
            for (Transform t1 = g1.transform; t1 != null; t1 = t1.parent)
                for (Transform t2 = g2.transform; t2 != null; t2 = t2.parent)
                    if (t1 == t2) return t1.gameObject;
            return null;
        }

        internal static void HandlePointerExitAndEnter(PointerEventData data, GameObject newEnterTarget)
        {
            if (newEnterTarget == null || data.pointerEnter == null)
            {
                foreach (GameObject h in data.hovered.ToArray()) ExecuteEvents.Execute(h, data, ExecuteEvents.pointerExitHandler);
                data.hovered.Clear();
                if (newEnterTarget == null)
                {
                    data.pointerEnter = null;
                    return;
                }
            }
            if (data.pointerEnter == newEnterTarget && newEnterTarget) return;

            GameObject commonRoot = FindCommonRoot(data.pointerEnter, newEnterTarget);
            if (data.pointerEnter != null)
            {
                for (Transform t = data.pointerEnter.transform; t != null; t = t.parent)
                {
                    if (commonRoot != null && commonRoot.transform == t) break;
                    ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
                    data.hovered.Remove(t.gameObject);
                }
            }
            data.pointerEnter = newEnterTarget;
            if (newEnterTarget != null)
            {
                for (Transform t = newEnterTarget.transform; t != null && t.gameObject != commonRoot; t = t.parent)
                {
                    ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
                    data.hovered.Add(t.gameObject);
                }
            }
        }
    }
}
