// Stand-in for the Unity engine: Resources (registered prefabs, text assets from Assets/Resources, blank art),
// folder-backed AssetBundles, TextAsset and ScriptableObject.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text ?? ""; }
        public string text { get { return content; } }
        public override string ToString() { return content; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            // Only Awake is sent here, while Unity's ScriptableObject.CreateInstance also calls
            // OnEnable on the new instance.
            Messages.Send(so, "Awake");
            return so;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Action<GameObject>> prefabs = new Dictionary<string, Action<GameObject>>();
        static readonly Dictionary<(Type, string), Object> cache = new Dictionary<(Type, string), Object>();
        static readonly string[] textExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv" };

        /// <summary>Stand-in entry point: a prefab at a Resources path, built in code the first time it is loaded.</summary>
        public static void RegisterPrefab(string path, Action<GameObject> build) { prefabs[path] = build; }
        public static bool IsRegistered(string path) { return prefabs.ContainsKey(path); }
        internal static void ResetCache() { cache.Clear(); }

        internal static bool IsArt(Type t)
        {
            return t == typeof(Sprite) || typeof(Texture).IsAssignableFrom(t) || t == typeof(AudioClip) || t == typeof(Material)
                || t == typeof(Video.VideoClip) || t == typeof(Font) || t == typeof(Shader) || t == typeof(AnimationClip)
                || typeof(RuntimeAnimatorController).IsAssignableFrom(t) || t == typeof(PhysicsMaterial2D);
        }

        /// <summary>Blank art named as asked for; none for the data's empty-slot marker "none", which names no asset.</summary>
        internal static Object Placeholder(Type t, string path)
        {
            string name = path.Split('/').Last();
            if (name == "none") return null;
            var o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }

        internal static TextAsset ReadText(string pathWithoutExtension)
        {
            foreach (string ext in textExtensions)
                if (File.Exists(pathWithoutExtension + ext)) return new TextAsset(File.ReadAllText(pathWithoutExtension + ext)) { name = Path.GetFileName(pathWithoutExtension) };
            if (File.Exists(pathWithoutExtension)) return new TextAsset(File.ReadAllText(pathWithoutExtension)) { name = Path.GetFileNameWithoutExtension(pathWithoutExtension) };
            return null;
        }

        static GameObject Prefab(string path)
        {
            if (!prefabs.TryGetValue(path, out var build)) return null;
            if (cache.TryGetValue((typeof(GameObject), path), out Object done) && done) return (GameObject)done;
            GameObject go = Engine.BuildAsset(path.Split('/').Last(), build);
            cache[(typeof(GameObject), path)] = go;
            return go;
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type t = systemTypeInstance;
            if (t == typeof(Object) || t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                GameObject prefab = Prefab(path);
                if (prefab != null) return typeof(Component).IsAssignableFrom(t) ? prefab.GetComponent(t) : prefab;
                if (t != typeof(Object)) return null;
            }
            if (t == typeof(Object) || t == typeof(TextAsset))
            {
                if (cache.TryGetValue((typeof(TextAsset), path), out Object text)) return text;
                TextAsset asset = ReadText(Path.Combine(Application.dataPath, "Resources", path));
                if (asset != null) cache[(typeof(TextAsset), path)] = asset;
                return asset;
            }
            if (IsArt(t))
            {
                // Any art path gives a blank named object in this stub, even where no such asset
                // exists, unlike Unity, where Resources.Load returns null for a path with no
                // asset.
                if (!cache.TryGetValue((t, path), out Object art)) cache[(t, path)] = art = Placeholder(t, path);
                return art;
            }
            return null;
        }
    }

    /// <summary>An asset bundle backed by a folder of files.</summary>
    public class AssetBundle : Object
    {
        string folder;

        public static AssetBundle LoadFromFile(string path)
        {
            if (!Directory.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            return new AssetBundle { folder = path, name = Path.GetFileName(path) };
        }

        public string[] GetAllAssetNames()
        {
            // Names are built under a fixed assets/data/ plus bundle-name prefix from the folder's
            // files, while Unity returns each asset's lower-case project path as it was built into
            // the bundle.
            return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => ("assets/data/" + name + "/" + Path.GetFileName(f)).ToLowerInvariant()).ToArray();
        }
        public T LoadAsset<T>(string assetName) where T : Object { return (T)LoadAsset(assetName, typeof(T)); }
        public Object LoadAsset(string assetName, Type type)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                return Resources.IsRegistered(name + "/" + assetName) ? Resources.Load(name + "/" + assetName, type) : null;
            if (type == typeof(TextAsset) || type == typeof(Object))
                return Resources.ReadText(Path.Combine(folder, assetName));
            if (Resources.IsArt(type))
                return Resources.Placeholder(type, assetName);
            return null;
        }
        /// <summary>
        /// unloadAllLoadedObjects is ignored here, so assets already loaded from the bundle stay
        /// alive, unlike Unity, which destroys them when it is true.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string PrefsFile { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(PrefsFile))
                    {
                        var saved = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(PrefsFile));
                        foreach (var pair in saved)
                            values[pair.Key] = pair.Value is long l ? (object)(int)l : pair.Value is double d ? (object)(float)d : pair.Value;
                    }
                }
                return values;
            }
        }
        /// <summary>Forgets the values read, so the next read comes from the file (for tests).</summary>
        public static void Reload() { values = null; }

        public static void Save() { File.WriteAllText(PrefsFile, Newtonsoft.Json.JsonConvert.SerializeObject(Values)); }
        /// <summary>
        /// Every set writes the whole file at once in this stub, while Unity keeps changes in
        /// memory until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        /// <summary>
        /// An int stored under the key is returned as a float here, while Unity gives the default
        /// value for a key that holds another type.
        /// </summary>
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : (v is int i ? i : defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
    }
}
