// Stand-in for the Unity engine: UnityEngine.Animator (parameters kept in dictionaries, the current state and its
// time on simulated time; no state machine runs), AnimatorStateInfo, AnimationClip and RuntimeAnimatorController.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimationClip : Object
    {
        public AnimationClip() { }
        public float length { get; set; } = 1f;
        public float frameRate { get; set; } = 60f;
        public bool legacy { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool isLooping { get; set; }
        public bool empty { get { return false; } }
    }

    public class RuntimeAnimatorController : Object
    {
        protected RuntimeAnimatorController() { }
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public sealed class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
        public int nameHash { get { return Animator.StringToHash(name); } }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        internal float stateTime;
        internal float stateLength;
        internal bool looping;

        public int fullPathHash { get { return Animator.StringToHash("Base Layer." + stateName); } }
        public int shortNameHash { get { return Animator.StringToHash(stateName); } }
        public int nameHash { get { return fullPathHash; } }
        public int tagHash { get { return 0; } }
        public float normalizedTime { get { return stateLength > 0f ? stateTime / stateLength : 0f; } }
        public float length { get { return stateLength; } }
        public float speed { get { return 1f; } }
        public float speedMultiplier { get { return 1f; } }
        public bool loop { get { return looping; } }
        public bool IsName(string name) { return name == stateName || name == "Base Layer." + stateName; }
        public bool IsTag(string tag) { return false; }
    }

    public class Animator : Behaviour
    {
        // Parameters by name: floats, ints, bools and triggers (a trigger stays set until reset).
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, bool> triggers = new Dictionary<string, bool>();
        static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();

        string stateName = "";
        float stateTime;
        float stateLength = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool keepAnimatorStateOnDisable { get; set; }
        public bool keepAnimatorControllerStateOnDisable { get { return keepAnimatorStateOnDisable; } set { keepAnimatorStateOnDisable = value; } }
        public bool isInitialized { get { return isActiveAndEnabled; } }
        public bool hasBoundPlayables { get { return runtimeAnimatorController != null; } }
        public int layerCount { get { return 1; } }
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                var list = new List<AnimatorControllerParameter>();
                foreach (var p in floats) list.Add(new AnimatorControllerParameter { name = p.Key, type = AnimatorControllerParameterType.Float });
                foreach (var p in ints) list.Add(new AnimatorControllerParameter { name = p.Key, type = AnimatorControllerParameterType.Int });
                foreach (var p in bools) list.Add(new AnimatorControllerParameter { name = p.Key, type = AnimatorControllerParameterType.Bool });
                foreach (var p in triggers) list.Add(new AnimatorControllerParameter { name = p.Key, type = AnimatorControllerParameterType.Trigger });
                return list.ToArray();
            }
        }
        public int parameterCount { get { return floats.Count + ints.Count + bools.Count + triggers.Count; } }

        public static int StringToHash(string name)
        {
            // A stable hash (FNV-1a), remembered so the int overloads can find the name.
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
                int id = (int)h;
                hashNames[id] = name ?? "";
                return id;
            }
        }
        static string Name(int id) { return hashNames.TryGetValue(id, out string n) ? n : "#" + id; }

        public void SetTrigger(string name) { triggers[name] = true; }
        public void SetTrigger(int id) { SetTrigger(Name(id)); }
        public void ResetTrigger(string name) { triggers[name] = false; }
        public void ResetTrigger(int id) { ResetTrigger(Name(id)); }
        public void SetBool(string name, bool value) { if (triggers.ContainsKey(name)) triggers[name] = value; else bools[name] = value; }
        public void SetBool(int id, bool value) { SetBool(Name(id), value); }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool b) ? b : triggers.TryGetValue(name, out bool t) && t; }
        public bool GetBool(int id) { return GetBool(Name(id)); }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public void SetInteger(int id, int value) { SetInteger(Name(id), value); }
        public int GetInteger(string name) { return ints.TryGetValue(name, out int i) ? i : 0; }
        public int GetInteger(int id) { return GetInteger(Name(id)); }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetFloat(int id, float value) { SetFloat(Name(id), value); }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float f) ? f : 0f; }
        public float GetFloat(int id) { return GetFloat(Name(id)); }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            this.stateName = stateName ?? "";
            stateLength = LengthOf(this.stateName);
            stateTime = float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime * stateLength;
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(Name(stateNameHash), layer, normalizedTime); }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = 0f) { Play(stateName, layer, 0f); stateTime = fixedTime; }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f) { Play(stateName, layer, normalizedTimeOffset); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) { PlayInFixedTime(stateName, layer, fixedTimeOffset); }
        public void Rebind() { stateTime = 0f; }
        public bool HasState(int layerIndex, int stateID) { return true; }
        public string GetLayerName(int layerIndex) { return "Base Layer"; }
        public float GetLayerWeight(int layerIndex) { return 1f; }
        public void SetLayerWeight(int layerIndex, float weight) { }
        public bool IsInTransition(int layerIndex) { return false; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { stateName = stateName, stateTime = stateTime, stateLength = stateLength };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default; }

        float LengthOf(string state)
        {
            if (runtimeAnimatorController != null)
                foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
                    if (clip != null && clip.name == state) return clip.length;
            return 1f;
        }

        // The frame loop's Update message: the current state's time runs on.
        void Update() { stateTime += Time.deltaTime * speed; }
    }
}
