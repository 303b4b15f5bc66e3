// Stand-in for the Unity engine: the typed commands that stand in for the mouse, the keyboard and the
// screen. The start program and the tests hand each line to Execute.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Commands
    {
        /// <summary>Does one command line; a mistaken command prints an error and changes nothing.</summary>
        public static void Execute(string line)
        {
            line = line?.Trim();
            // Every line, blank and # lines included, first advances one frame of 0.02 s, so game
            // time moves only as lines are read, whereas in Unity frames run on the clock whether
            // input comes or not.
            Engine.Step();
            if (string.IsNullOrEmpty(line) || line.StartsWith("#")) return;
            string[] parts = line.Split(new[] { ' ' }, 2);
            string verb = parts[0].ToLowerInvariant();
            string rest = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (verb)
                {
                    case "click": Click(Require(rest), false); break;
                    case "rclick": Click(Require(rest), true); break;
                    case "drag": Drag(rest); break;
                    case "hover": Hover(Require(rest)); break;
                    case "key": Key(rest); break;
                    case "hold": Input.HoldKey(ParseKey(rest), true); Engine.Step(); break;
                    case "release": Input.HoldKey(ParseKey(rest), false); Engine.Step(); break;
                    case "type": TypeText(rest); break;
                    case "set": SetValue(rest); break;
                    case "wait": Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                    case "show": Console.Write(Screen()); break;
                    case "quit": Application.Quit(); break;
                    default: throw new ArgumentException("unknown command '" + verb + "'");
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                Console.WriteLine("Error: " + e.Message);
            }
            catch (Exception e)
            {
                // what a script throws while handling the input is logged, as the engine does, and the loop goes on
                Debug.LogException(e);
            }
        }

        /// <summary>The active object named NAME, or at the path Parent/Child; NAME[N] is the N-th of several with that name.</summary>
        public static GameObject Find(string name)
        {
            IEnumerable<GameObject> live = Engine.SceneObjects().Where(g => g.activeInHierarchy);
            int nth = 1, open = name.LastIndexOf('[');
            if (name.EndsWith("]") && open > 0 && int.TryParse(name.Substring(open + 1, name.Length - open - 2), out int n) && n > 0
                && !live.Any(g => g.name == name))
            {
                name = name.Substring(0, open);
                nth = n;
            }
            if (!name.Contains("/")) return live.Where(g => g.name == name).Skip(nth - 1).FirstOrDefault();
            string[] path = name.Split('/');
            return live.Where(g => Matches(g.transform, path, path.Length - 1)).Skip(nth - 1).FirstOrDefault();
        }

        static bool Matches(Transform t, string[] path, int i)
        {
            if (t == null || t.name != path[i]) return false;
            return i == 0 || Matches(t.parentRef, path, i - 1);
        }

        static GameObject Require(string name)
        {
            if (name.Length == 0) throw new ArgumentException("an object name is needed");
            GameObject go = Find(name);
            if (go == null) throw new ArgumentException("no active object named '" + name + "'");
            if (!Shown(go)) throw new ArgumentException("'" + name + "' is not shown");
            return go;
        }

        static Vector2 WorldScreenPosition(GameObject go)
        {
            Camera cam = Camera.main;
            Collider2D col = go.GetComponent<Collider2D>();
            Vector3 world = col != null ? col.bounds.center : go.transform.position;
            return cam == null ? (Vector2)world : (Vector2)cam.WorldToScreenPoint(world);
        }

        static bool IsUi(GameObject go) { return (go.GetComponent<Collider2D>() == null || go.GetComponent<Graphic>() != null) && PointerInput.IsUI(go); }

        static void Click(GameObject go, bool right)
        {
            if (IsUi(go))
            {
                var button = right ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left;
                KeyCode key = right ? KeyCode.Mouse1 : KeyCode.Mouse0;
                if (go != PointerInput.Over) PointerInput.Hover(go); // the pointer comes over it before the button goes down
                Input.PointerButton(key, true);
                PointerInput.Press(go, button);
                Engine.Step();
                Input.PointerButton(key, false);
                PointerInput.Release(go, button);
                Engine.Step();
                return;
            }
            KeyCode mouse = right ? KeyCode.Mouse1 : KeyCode.Mouse0;
            if (PointerInput.Over != null) PointerInput.Hover(null); // the mouse leaves the UI it was over
            Input.mousePosition = WorldScreenPosition(go);
            Input.HoldKey(mouse, true);
            Engine.Step();
            Input.HoldKey(mouse, false);
            Engine.Step();
        }

        static void Drag(string args)
        {
            string[] names = args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (names.Length != 2) throw new ArgumentException("drag needs FROM and TO");
            GameObject from = Require(names[0]), to;
            if (!IsUi(from))
            {
                // a world object: the mouse presses it, moves to TO for a while (longer than a click) and lets go
                to = Require(names[1]);
                Input.mousePosition = WorldScreenPosition(from);
                Input.HoldKey(KeyCode.Mouse0, true);
                Engine.Step();
                Input.mousePosition = WorldScreenPosition(to);
                Engine.Run(0.2f);
                Input.HoldKey(KeyCode.Mouse0, false);
                Engine.Step();
                return;
            }
            Input.PointerButton(KeyCode.Mouse0, true);
            PointerInput.Press(from);
            Engine.Step();
            PointerInput.BeginDrag();
            // TO is looked for once the drag has begun: a drop zone may show only while dragging.
            try { to = Require(names[1]); }
            catch (ArgumentException) { Input.PointerButton(KeyCode.Mouse0, false); PointerInput.Release(null); Engine.Step(); throw; }
            PointerInput.DragOver(to);
            Engine.Step();
            Input.PointerButton(KeyCode.Mouse0, false);
            PointerInput.Release(to);
            Engine.Step();
        }

        static void Hover(GameObject go)
        {
            if (IsUi(go)) PointerInput.Hover(go);
            else
            {
                if (PointerInput.Over != null) PointerInput.Hover(null);
                Input.mousePosition = WorldScreenPosition(go);
            }
            Engine.Step();
        }

        static KeyCode ParseKey(string name)
        {
            if (!Enum.TryParse(name, true, out KeyCode key) || key == KeyCode.None) throw new ArgumentException("unknown key '" + name + "'");
            return key;
        }

        static void Key(string name)
        {
            KeyCode key = ParseKey(name);
            Input.PressKey(key);
            Engine.Step();
            Engine.Step();
        }

        static void TypeText(string text)
        {
            InputField field = InputField.FindFocused();
            if (field == null) throw new ArgumentException("no input field is selected");
            field.SimulateEndEdit(text);
            Engine.Step();
        }

        static void SetValue(string args)
        {
            int space = args.LastIndexOf(' ');
            if (space <= 0) throw new ArgumentException("set needs NAME and VALUE");
            GameObject go = Require(args.Substring(0, space));
            string value = args.Substring(space + 1);
            float number;
            if (go.GetComponent<Slider>() is Slider slider) slider.value = float.Parse(value, CultureInfo.InvariantCulture);
            else if (go.GetComponent<Scrollbar>() is Scrollbar bar) bar.value = float.Parse(value, CultureInfo.InvariantCulture);
            else if (go.GetComponent<Toggle>() is Toggle toggle) toggle.isOn = value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase) || value.Equals("on", StringComparison.OrdinalIgnoreCase);
            else if (go.GetComponent<Dropdown>() is Dropdown dropdown)
            {
                int index = float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (int)number : dropdown.options.FindIndex(o => o.text == value);
                if (index < 0 || index >= dropdown.options.Count) throw new ArgumentException("no option '" + value + "'");
                dropdown.value = index;
            }
            else throw new ArgumentException("'" + go.name + "' has no Slider, Scrollbar, Toggle or Dropdown");
            Engine.Step();
        }

        /// <summary>The loaded scenes, then every active Text and interactable Button, in hierarchy order.</summary>
        public static string Screen()
        {
            var sb = new System.Text.StringBuilder();
            var names = new List<string>();
            for (int i = 0; i < SceneManager.sceneCount; i++) names.Add(SceneManager.GetSceneAt(i).name);
            sb.AppendLine("Scenes: " + string.Join(", ", names));
            foreach (GameObject root in Engine.SceneObjects().Where(g => g.transform.parentRef == null && g.activeInHierarchy).ToList())
                foreach (Component c in root.GetComponentsInChildren<Component>())
                {
                    if (!c.gameObject.activeInHierarchy || !Shown(c.gameObject)) continue;
                    if (c is Text text && text.enabled && !string.IsNullOrEmpty(text.text) && text.GetComponentInParent<Button>() == null)
                        sb.AppendLine("  [" + text.name + "] " + text.text.Replace("\n", " / "));
                    else if (c is Button button && button.enabled && button.IsInteractable())
                    {
                        Text caption = button.GetComponentInChildren<Text>();
                        sb.AppendLine("  <" + button.name + ">" + (caption != null && caption.enabled ? " " + caption.text : ""));
                    }
                }
            return sb.ToString();
        }

        /// <summary>Whether every canvas above the object is enabled (a disabled canvas shows nothing and takes no click).</summary>
        public static bool Shown(GameObject go)
        {
            foreach (Canvas canvas in go.GetComponentsInParent<Canvas>(true))
                if (!canvas.enabled) return false;
            return true;
        }
    }
}
