// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent and UnityEvent<T0>).
// Listeners added while a scene or prefab is being built stand for the listeners a scene file holds
// (Unity's persistent calls): they are copied by Instantiate, with their targets remapped into the
// clone. Listeners added at run time are not copied, and RemoveAllListeners removes only those, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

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
}
