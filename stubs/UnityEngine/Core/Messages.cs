// Stand-in for the Unity engine: the messages (Awake, Update, ...) found by reflection, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        // The most-derived declaration of a method of that name, private ones included.
        public static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) { found = m; break; }
                if (found != null) break;
            }
            cache[(type, name)] = found;
            return found;
        }

        public static bool Has(Component c, string name) { return Find(c.GetType(), name) != null; }

        public static object Send(Object c, string name, object arg = null)
        {
            MethodInfo m = Find(c.GetType(), name);
            if (m == null) return null;
            object result = null;
            try
            {
                result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            catch (ArgumentException e) { Debug.LogException(e); return null; }
            // Here any message that returns an enumerator runs as a coroutine, Update included.
            // Unity reports an error for Update, LateUpdate and FixedUpdate written as coroutines.
            if (result is IEnumerator routine && c is MonoBehaviour mb && mb.isActiveAndEnabled)
                return Coroutines.Start(mb, routine, name);
            return result;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal string MethodName;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal int SuspendedFrame;
        internal float WakeAt;
        internal bool Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartup + time; }
        public float waitTime { get; set; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public bool isDone { get { return done; } }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Complete() { done = true; completed?.Invoke(this); }
    }

    internal enum Phase { Update, Fixed, EndOfFrame }

    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();

        public static void Clear() { running.Clear(); }

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var co = new Coroutine { Owner = owner, MethodName = methodName };
            co.Stack.Push(routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        public static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine co in running.ToArray())
                if (co.Owner == (object)owner && which(co)) { co.Done = true; running.Remove(co); }
        }

        public static void StopFor(GameObject go)
        {
            foreach (Coroutine co in running.ToArray())
                if ((object)co.Owner.gameObjectRef == go) { co.Done = true; running.Remove(co); }
        }

        // Runs the coroutine until it yields something to wait for.
        static void Advance(Coroutine co)
        {
            while (!co.Done)
            {
                if (co.Owner.destroyed) { Finish(co); return; }
                IEnumerator top = co.Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.Done) return;
                if (!more)
                {
                    co.Stack.Pop();
                    if (co.Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested && !(current is Coroutine)) { co.Stack.Push(nested); continue; }
                co.Waiting = current;
                co.SuspendedFrame = Time.frameCount;
                if (current is WaitForSeconds w) co.WakeAt = Time.time + w.Seconds;
                return;
            }
        }

        static void Finish(Coroutine co) { co.Done = true; running.Remove(co); }

        static bool Ready(Coroutine co, Phase phase)
        {
            object w = co.Waiting;
            switch (w)
            {
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case WaitForFixedUpdate _: return phase == Phase.Fixed;
                case WaitForSeconds _: return phase == Phase.Update && Time.time >= co.WakeAt && Time.frameCount > co.SuspendedFrame;
                case Coroutine c: return phase == Phase.Update && c.Done;
                case AsyncOperation op: return phase == Phase.Update && op.isDone;
                default: return phase == Phase.Update && Time.frameCount > co.SuspendedFrame;
            }
        }

        public static void Tick(Phase phase)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.Done || !Ready(co, phase)) continue;
                if (!co.Owner || !co.Owner.gameObject.activeInHierarchy) { Finish(co); continue; }
                Advance(co);
            }
        }
    }

    internal static class Invokes
    {
        class Entry { public MonoBehaviour Owner; public string Method; public float At; public float Repeat; }
        static readonly List<Entry> entries = new List<Entry>();

        public static void Clear() { entries.Clear(); }
        public static void Add(MonoBehaviour owner, string method, float delay, float repeat)
        {
            entries.Add(new Entry { Owner = owner, Method = method, At = Time.time + delay, Repeat = repeat });
        }
        public static void Cancel(MonoBehaviour owner, string method)
        {
            entries.RemoveAll(e => e.Owner == (object)owner && (method == null || e.Method == method));
        }
        public static void Tick()
        {
            foreach (Entry e in entries.ToArray())
            {
                if (!entries.Contains(e) || Time.time < e.At) continue;
                if (e.Owner.destroyed) { entries.Remove(e); continue; }
                if (e.Repeat > 0f) e.At += e.Repeat; else entries.Remove(e);
                if (e.Owner.gameObject.activeInHierarchy) Messages.Send(e.Owner, e.Method);
            }
        }
    }
}
