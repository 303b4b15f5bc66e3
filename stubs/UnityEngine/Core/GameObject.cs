// Stand-in for the Unity engine: UnityEngine.GameObject, its components, activation and tags.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true;
        internal Scene sceneRef;
        internal bool isAsset;
        Transform transformRef;

        /// <summary>
        /// Any string can be set as a tag in this stub. Unity throws when the tag is not defined in
        /// the tag manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here. Unity accepts only 0 to 31 and reports an error for
        /// anything else.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Engine.Register(this);
            bool rect = types.Any(t => typeof(RectTransform).IsAssignableFrom(t));
            transformRef = (Transform)AttachComponent(rect ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in types)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        public Transform transform { get { return transformRef; } }
        public GameObject gameObject { get { return this; } }
        public Scene scene { get { return transformRef.root.gameObject.sceneRef; } }
        public bool activeSelf { get { return selfActive; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = transformRef; t != null; t = t.parentRef)
                    if (!t.gameObject.selfActive) return false;
                return true;
            }
        }

        internal Component AttachComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = this;
            components.Add(c);
            if (type == typeof(RectTransform) || type == typeof(Transform)) transformRef = (Transform)c;
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transformRef is RectTransform)) return ReplaceTransform();
                return transformRef;
            }
            foreach (var req in componentType.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>())
                foreach (Type r in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (r != null && GetComponent(r) == null) AddComponent(r);
            Component c = AttachComponent(componentType);
            Engine.OnComponentAdded(c);
            return c;
        }

        Component ReplaceTransform()
        {
            Transform old = transformRef;
            var rt = (RectTransform)AttachComponent(typeof(RectTransform));
            components.Remove(rt);
            components[components.IndexOf(old)] = rt;
            rt.CopyFrom(old);
            rt.parentRef = old.parentRef;
            if (old.parentRef != null) old.parentRef.children[old.parentRef.children.IndexOf(old)] = rt;
            rt.children.AddRange(old.children);
            foreach (Transform child in rt.children) child.parentRef = rt;
            old.destroyed = true;
            return rt;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (!c.destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var found = new List<Component>();
            CollectInChildren(transformRef, type, includeInactive, found);
            return found.ToArray();
        }
        static void CollectInChildren(Transform t, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.GetComponents(type));
            foreach (Transform child in t.children.ToArray()) CollectInChildren(child, type, includeInactive, found);
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
        public Component GetComponentInParent(Type type) { return GetComponentInParent(type, false); }
        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = transformRef; t != null; t = t.parentRef)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (Transform t = transformRef; t != null; t = t.parentRef)
                if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents<T>());
            return found.ToArray();
        }

        public void SetActive(bool value)
        {
            if (selfActive == value || destroyed) return;
            bool wasActive = activeInHierarchy;
            selfActive = value;
            bool nowActive = activeInHierarchy;
            if (wasActive != nowActive) Engine.OnActiveChanged(this, nowActive);
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject go in Engine.SceneObjects())
                    if (go.transform.parentRef == null && go.name == parts[0] && go.activeInHierarchy)
                    {
                        Transform t = go.transform.Find(parts[1]);
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return Engine.SceneObjects().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        /// <summary>
        /// A tag that is not defined gives an empty array here, and null from
        /// FindGameObjectWithTag. Unity throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.SceneObjects().Where(go => go.tag == tag && go.activeInHierarchy).ToArray();
        }
    }
}
