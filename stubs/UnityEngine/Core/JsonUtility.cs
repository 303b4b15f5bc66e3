// Stand-in for the Unity engine: JsonUtility with Unity's rules (public and [SerializeField] fields, no properties
// or dictionaries, enums as numbers, defaults kept for missing keys), handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        sealed class UnityFieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsNotSerialized || f.IsInitOnly) continue;
                        if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        if (!Supported(f.FieldType)) continue;
                        members.Add(f);
                    }
                return members;
            }

            static bool Supported(Type t)
            {
                if (t.IsArray) return Supported(t.GetElementType());
                // Nested lists and arrays of arrays are accepted here. Unity's JsonUtility skips
                // them.
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Supported(t.GetGenericArguments()[0]);
                if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
                if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
                if (t.IsGenericType || t.IsInterface || t.IsAbstract) return false;
                return t.IsSerializable || t.Assembly == typeof(Object).Assembly;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null || objectType.GetConstructor(Type.EmptyTypes) == null && !objectType.IsValueType)
                {
                    c.DefaultCreator = () => objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is ConstructorInfo ctor
                        ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(objectType);
                    c.CreatorParameters.Clear();
                    c.OverrideCreator = null;
                }
                return c;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            Error = (sender, args) => { if (args.CurrentObject != args.ErrorContext.OriginalObject) args.ErrorContext.Handled = true; },
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            // Every value goes straight to Newtonsoft.Json, so a top-level array, list or
            // primitive comes out as a JSON array or value. Unity's JsonUtility handles only
            // objects at the top level and gives {} for those.
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }
        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            object target = type.IsValueType ? Activator.CreateInstance(type)
                : type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is ConstructorInfo ctor
                    ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
            if (type.IsValueType) return JsonConvert.DeserializeObject(json, type, settings);
            JsonConvert.PopulateObject(json, target, settings);
            return target;
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }
    }
}
