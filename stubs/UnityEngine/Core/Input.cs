// Stand-in for the Unity engine: Input, fed by the start program's typed commands and by tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        static readonly Queue<Action> pending = new Queue<Action>();
        static readonly HashSet<KeyCode> releaseNext = new HashSet<KeyCode>();
        static GameObject mouseOver, mousePressed;

        public static Vector3 mousePosition { get; set; }
        public static bool anyKey { get { return held.Count > 0; } }
        public static string inputString { get; private set; } = "";
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException(nameof(index)); }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        // ---- Stand-in entry points ---------------------------------------------------------------

        /// <summary>The key is down for the next frame and up the frame after.</summary>
        public static void PressKey(KeyCode key) { pending.Enqueue(() => { SetKey(key, true); releaseNext.Add(key); }); }
        /// <summary>Holds or releases a key (or mouse button) from the next frame on.</summary>
        public static void HoldKey(KeyCode key, bool pressed) { pending.Enqueue(() => SetKey(key, pressed)); }
        /// <summary>
        /// A mouse button pressed or let go by a pointer event now: the pointer handlers that run at
        /// once see it (GetKey, GetKeyDown/Up), and so does the next frame, as in Unity, where the
        /// event system handles the press in the frame the button goes down.
        /// </summary>
        public static void PointerButton(KeyCode key, bool pressed)
        {
            // let go in a later frame than it went down: no longer down, as in Unity's release frame
            if (!pressed) down.Remove(key);
            SetKey(key, pressed);
            pending.Enqueue(() => { if (pressed == held.Contains(key)) (pressed ? down : up).Add(key); });
        }

        static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && held.Add(key)) down.Add(key);
            if (!pressed && held.Remove(key)) up.Add(key);
        }

        internal static void BeginFrame()
        {
            down.Clear(); up.Clear(); inputString = "";
            foreach (KeyCode k in releaseNext.ToArray())
                if (held.Contains(k)) { releaseNext.Remove(k); SetKey(k, false); }
            // a key pressed this frame is released at the next one
            int count = pending.Count;
            for (int i = 0; i < count; i++)
            {
                Action a = pending.Dequeue();
                a();
            }
        }

        /// <summary>OnMouseEnter/Exit/Down/Drag/Up for the collider under the mouse (button 0).</summary>
        internal static void DispatchMouse()
        {
            Camera cam = Camera.main;
            GameObject over = null;
            if (cam != null)
            {
                Collider2D hit = Physics2D.OverlapPoint(cam.ScreenToWorldPoint(mousePosition));
                if (hit != null) over = hit.gameObject;
            }
            if (over != mouseOver)
            {
                if (mouseOver != null) SendMouse(mouseOver, "OnMouseExit");
                mouseOver = over;
                if (over != null) SendMouse(over, "OnMouseEnter");
            }
            else if (over != null) SendMouse(over, "OnMouseOver");
            if (GetMouseButtonDown(0) && over != null) { mousePressed = over; SendMouse(over, "OnMouseDown"); }
            else if (GetMouseButton(0) && mousePressed != null) SendMouse(mousePressed, "OnMouseDrag");
            if (GetMouseButtonUp(0) && mousePressed != null)
            {
                GameObject pressed = mousePressed;
                mousePressed = null;
                SendMouse(pressed, "OnMouseUp");
                if (pressed == over) SendMouse(pressed, "OnMouseUpAsButton");
            }
        }

        static void SendMouse(GameObject go, string message)
        {
            if (go == null) return;
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>())
                if (b.isActiveAndEnabled) Messages.Send(b, message);
        }

        internal static void ResetAll()
        {
            held.Clear(); down.Clear(); up.Clear(); pending.Clear(); releaseNext.Clear();
            mouseOver = null; mousePressed = null; mousePosition = Vector3.zero; inputString = "";
        }
    }
}
