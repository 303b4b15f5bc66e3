// Stand-in for the Unity engine: the object registry, the messages' order and the frame loop.
// Engine is the stand-in's entry point for the start program and the tests (not a Unity type).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each Step advances time by exactly this amount, unlike Unity, where frame time follows
        /// the real clock.
        /// </summary>
        public const float FrameTime = 0.02f;

        // As in the Unity editor, the working folder is the project's: the one that holds Assets.
        static Engine() { System.IO.Directory.SetCurrentDirectory(AppContext.BaseDirectory); }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> pendingStart = new List<Component>();
        static readonly List<Component> components = new List<Component>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static float fixedAccumulator;

        internal static bool BuildingAsset;
        internal static SceneData BuildingScene;
        internal static int Suspended;
        internal static bool Building { get { return BuildingAsset || BuildingScene != null || Suspended > 0; } }

        /// <summary>Raised at the end of each frame (the start and the tests hook input here).</summary>
        public static event Action FrameEnded;
        public static bool QuitRequested { get; internal set; }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            go.isAsset = BuildingAsset;
            go.sceneRef = BuildingScene != null ? new Scene(BuildingScene) : SceneManager.ActiveOrDefault();
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.isAsset && go.scene.isLoaded) yield return go;
        }
        internal static IEnumerable<GameObject> AllLive() { return objects.Where(o => !o.destroyed); }

        internal static void OnRootChanged(GameObject go, bool isRoot) { }

        // ---- Lifecycle -------------------------------------------------------------------------

        internal static void OnComponentAdded(Component c)
        {
            components.Add(c);
            if (Building || c.gameObjectRef.isAsset) return;
            if (c.gameObjectRef.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                if (!components.Contains(c)) components.Add(c);
                Messages.Send(c, "Awake");
                if (c.destroyed || !c.gameObjectRef.activeInHierarchy) return;
            }
            if (c is Behaviour b && b.enabled)
            {
                Messages.Send(c, "OnEnable");
                if (!started.Contains(c) && !pendingStart.Contains(c)) pendingStart.Add(c);
            }
        }
        static readonly HashSet<Component> started = new HashSet<Component>();

        /// <summary>Awake and OnEnable for every component under root that is active, in hierarchy order.</summary>
        internal static void Activate(GameObject root)
        {
            if (!root.activeInHierarchy) return;
            foreach (Component c in root.components.ToArray()) Wake(c);
            foreach (Transform child in root.transform.children.ToArray())
                if (child.gameObject.selfActive) Activate(child.gameObject);
        }

        static void Deactivate(GameObject root)
        {
            foreach (Component c in root.components.ToArray())
                if (c.awoken && c is Behaviour b && b.enabled) Messages.Send(c, "OnDisable");
            Coroutines.StopFor(root);
            foreach (Transform child in root.transform.children.ToArray())
                if (child.gameObject.selfActive) Deactivate(child.gameObject);
        }

        internal static void OnActiveChanged(GameObject go, bool active)
        {
            if (Building || go.isAsset) return;
            if (active) Activate(go); else Deactivate(go);
        }

        internal static void OnEnabledChanged(Behaviour b, bool enabled)
        {
            if (Building || b.gameObjectRef.isAsset) return;
            if (enabled) Wake(b); else Messages.Send(b, "OnDisable");
        }

        // ---- Destroy ---------------------------------------------------------------------------

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj.destroyQueued && delay <= 0f && destroyQueue.Exists(d => d.obj == (object)obj && d.at <= Time.time)) return;
            obj.destroyQueued = true;
            destroyQueue.Add((obj, Time.time + Math.Max(0f, delay)));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            // Destroying a Transform removes its whole GameObject in this stub, whereas Unity
            // refuses and logs an error.
            if (obj is GameObject go) DestroyGameObject(go, true);
            else if (obj is Transform t) DestroyGameObject(t.gameObject, true);
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject go, bool detach)
        {
            if (go.destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (Transform child in go.transform.children.ToArray()) DestroyGameObject(child.gameObject, false);
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken && active && c is Behaviour b && b.enabled) Messages.Send(c, "OnDisable");
                if (c.awoken) Messages.Send(c, "OnDestroy");
            }
            Coroutines.StopFor(go);
            foreach (Component c in go.components) { c.destroyed = true; components.Remove(c); pendingStart.Remove(c); started.Remove(c); }
            if (detach && go.transform.parentRef != null) go.transform.parentRef.children.Remove(go.transform);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.awoken && c is Behaviour b && b.isActiveAndEnabled) Messages.Send(c, "OnDisable");
            if (c.awoken) Messages.Send(c, "OnDestroy");
            if (c is MonoBehaviour mb) { Coroutines.Stop(mb, _ => true); Invokes.Cancel(mb, null); }
            c.destroyed = true;
            c.gameObjectRef.components.Remove(c);
            components.Remove(c);
            pendingStart.Remove(c);
            started.Remove(c);
        }

        static void ProcessDestroyQueue()
        {
            foreach (var d in destroyQueue.ToArray())
            {
                if (d.at > Time.time) continue;
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
        }

        internal static void DestroyScene(SceneData scene)
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.isAsset && go.transform.parentRef == null && go.sceneRef.data == scene) DestroyGameObject(go, true);
        }

        // ---- Frame loop ------------------------------------------------------------------------

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                Component[] batch = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (Component c in batch)
                {
                    // As in Unity, a component destroyed before its first frame never starts.
                    if (c.destroyed || started.Contains(c) || destroyQueue.Exists(d => d.obj == (object)c && d.at <= Time.time)) continue;
                    if (!(c is Behaviour b) || !b.isActiveAndEnabled) { continue; }
                    started.Add(c);
                    Messages.Send(c, "Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            foreach (Component c in components.ToArray())
                if (!c.destroyed && c.awoken && started.Contains(c) && c is Behaviour b && b.isActiveAndEnabled && Messages.Has(c, message))
                    Messages.Send(c, message);
        }

        /// <summary>Runs one frame of simulated time.</summary>
        public static void Step()
        {
            Time.Advance(FrameTime);
            Input.BeginFrame();
            fixedAccumulator += Time.deltaTime;
            RunStarts();
            while (Time.timeScale > 0f && fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Coroutines.Tick(Phase.Fixed);
            }
            Input.DispatchMouse();
            RunStarts();
            Broadcast("Update");
            Invokes.Tick();
            Coroutines.Tick(Phase.Update);
            Broadcast("LateUpdate");
            Coroutines.Tick(Phase.EndOfFrame);
            ProcessDestroyQueue();
            SceneManager.ProcessRequests();
            FrameEnded?.Invoke();
        }

        /// <summary>Runs frames for that much scaled game time (at least one frame; real frames when paused).</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds - FrameTime / 2f;
            int realFrames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; !QuitRequested; i++)
            {
                if (Time.timeScale > 0f ? Time.time >= end && i > 0 : i >= realFrames) break;
                Step();
            }
        }

        /// <summary>Builds a prefab or other asset: no message runs and the objects are in no scene.</summary>
        public static GameObject BuildAsset(string name, Action<GameObject> build)
        {
            bool was = BuildingAsset;
            BuildingAsset = true;
            try
            {
                var go = new GameObject(name);
                build(go);
                return go;
            }
            finally { BuildingAsset = was; }
        }

        internal static void Quit()
        {
            Broadcast("OnApplicationQuit");
            QuitRequested = true;
        }

        /// <summary>Forgets every object, scene and timer (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects.Clear(); components.Clear(); pendingStart.Clear(); started.Clear(); destroyQueue.Clear();
            Coroutines.Clear(); Invokes.Clear();
            SceneManager.ResetAll();
            Resources.ResetCache();
            Time.ResetAll();
            Input.ResetAll();
            EventSystems.PointerInput.Reset();
            fixedAccumulator = 0f;
            Suspended = 0;
            QuitRequested = false;
        }
    }
}
