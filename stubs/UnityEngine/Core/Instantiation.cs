// Stand-in for the Unity engine: Instantiate as a deep clone of a hierarchy, copying what Unity serializes
// and remapping references that point inside the clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Instantiation
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        public static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            GameObject clone;
            Engine.Suspended++;
            try
            {
                clone = CloneTree(source, map);
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
                clone.name = source.name + "(Clone)";
                Transform t = clone.transform;
                if (parent != null) t.SetParent(parent, worldSpace && position == null);
                if (position.HasValue) t.position = position.Value;
                if (rotation.HasValue) t.rotation = rotation.Value;
            }
            finally { Engine.Suspended--; }
            if (!Engine.Building && clone.activeInHierarchy) Engine.Activate(clone);
            return original is GameObject ? (Object)clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.CopyFrom(source.transform);
            go.tag = source.tag;
            go.layer = source.layer;
            go.selfActive = source.selfActive;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = go.AttachComponent(c.GetType());
                Engine.OnComponentAdded(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentRef = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        static List<FieldInfo> Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsStatic || f.IsLiteral) continue;
                    if (t == typeof(Component) || (engineType ? f.IsNotSerialized : !Serialized(f))) continue;
                    list.Add(f);
                }
            }
            fieldCache[type] = list;
            return list;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return SerializableType(f.FieldType);
        }

        static bool SerializableType(Type t)
        {
            // Arrays of arrays and lists of lists pass this check and are copied into the clone.
            // Unity's serializer supports neither, so a Unity clone does not carry them over.
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            // decimal counts as serializable here. Unity's serializer does not store decimal
            // fields.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.Assembly == engine && !typeof(Delegate).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType || t.IsInterface || t.IsAbstract) return false;
            return t.IsSerializable;
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map, int depth = 0)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
            if (map.TryGetValue(value, out object done)) return done;
            // Past ten levels of nesting, the original object is shared with the clone instead of
            // being copied. Unity's serializer stops at its depth limit of ten rather than sharing
            // references.
            if (depth > 10) return value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            // Here delegates are carried into the clone and rebound to cloned targets. Unity
            // serializes no C# delegate, so a Unity clone gets none of them.
            if (value is Delegate d)
            {
                Delegate result = null;
                foreach (Delegate part in d.GetInvocationList())
                {
                    Delegate one = part;
                    if (part.Target != null && map.TryGetValue(part.Target, out object target))
                        one = Delegate.CreateDelegate(part.GetType(), target, part.Method);
                    result = Delegate.Combine(result, one);
                }
                return result;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                map[value] = copy;
                foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (t.Assembly == engine || t.IsSerializable)
            {
                object copy = RuntimeHelpers.GetUninitializedObject(t);
                map[value] = copy;
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (FieldInfo f in bt.GetFields(Flags))
                        if (!f.IsStatic && !(f.IsNotSerialized && bt.Assembly == engine)) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }
    }
}
