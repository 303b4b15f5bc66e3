// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent and UnityEvent<T0..T3>).
// Listeners added while a scene or prefab is being built stand for the listeners a scene file holds
// (Unity's persistent calls): they are copied by Instantiate, with their targets remapped into the
// clone. Listeners added at run time are not copied, and RemoveAllListeners removes only those, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    public enum PersistentListenerMode { EventDefined = 0, Void = 1, Object = 2, Int = 3, Float = 4, String = 5, Bool = 6 }
    public enum UnityEventCallState { Off = 0, EditorAndRuntime = 1, RuntimeOnly = 2 }

    [Serializable]
    public abstract class UnityEventBase
    {
        // The listeners set up with the scene or prefab (copied by Instantiate).
        List<Delegate> m_PersistentCalls = new List<Delegate>();
        // The listeners added at run time (not copied by Instantiate).
        [NonSerialized] List<Delegate> m_RuntimeCalls;

        List<Delegate> Persistent { get { return m_PersistentCalls ?? (m_PersistentCalls = new List<Delegate>()); } }
        List<Delegate> Runtime { get { return m_RuntimeCalls ?? (m_RuntimeCalls = new List<Delegate>()); } }

        protected void AddCall(Delegate call)
        {
            if (call == null) return;
            if (Engine.Building) Persistent.Add(call); else Runtime.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            if (call == null) return;
            Runtime.RemoveAll(d => d.Equals(call));
        }

        /// <summary>Every listener, the persistent ones first, as a snapshot (a listener may change the list).</summary>
        protected Delegate[] Calls()
        {
            var all = new List<Delegate>(Persistent.Count + Runtime.Count);
            all.AddRange(Persistent);
            all.AddRange(Runtime);
            return all.ToArray();
        }

        public void RemoveAllListeners() { Runtime.Clear(); }

        public int GetPersistentEventCount() { return Persistent.Count; }
        public Object GetPersistentTarget(int index)
        {
            return index >= 0 && index < Persistent.Count ? Persistent[index].Target as Object : null;
        }
        public string GetPersistentMethodName(int index)
        {
            return index >= 0 && index < Persistent.Count ? Persistent[index].Method.Name : "";
        }
        public void SetPersistentListenerState(int index, UnityEventCallState state) { }

        public static MethodInfo GetValidMethodInfo(object obj, string functionName, Type[] argumentTypes)
        {
            for (Type t = obj.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(functionName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, argumentTypes, null);
                if (m != null) return m;
            }
            return null;
        }

        public override string ToString() { return base.ToString() + " " + GetType().FullName; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke()
        {
            foreach (Delegate d in Calls()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Calls()) ((UnityAction<T0>)d)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (Delegate d in Calls()) ((UnityAction<T0, T1>)d)(arg0, arg1);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2)
        {
            foreach (Delegate d in Calls()) ((UnityAction<T0, T1, T2>)d)(arg0, arg1, arg2);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3)
        {
            foreach (Delegate d in Calls()) ((UnityAction<T0, T1, T2, T3>)d)(arg0, arg1, arg2, arg3);
        }
    }
}
