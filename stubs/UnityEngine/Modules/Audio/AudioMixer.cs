// Stand-in for the Unity engine: UnityEngine.Audio (AudioMixer with exposed parameters kept in a dictionary,
// AudioMixerGroup, AudioMixerSnapshot). No sound is mixed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Audio
{
    public enum AudioMixerUpdateMode { Normal = 0, UnscaledTime = 1 }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        readonly List<AudioMixerSnapshot> snapshots = new List<AudioMixerSnapshot>();

        protected AudioMixer() { }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerUpdateMode updateMode { get; set; }

        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
        public bool ClearFloat(string name) { return parameters.Remove(name); }

        /// <summary>The groups under the path (all when the path is empty); a missing group is made.</summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            if (string.IsNullOrEmpty(subPath)) return groups.ToArray();
            var found = groups.Where(g => g.name.Contains(subPath)).ToArray();
            if (found.Length > 0) return found;
            var group = new AudioMixerGroup(this) { name = subPath };
            groups.Add(group);
            return new[] { group };
        }
        public AudioMixerSnapshot FindSnapshot(string name)
        {
            AudioMixerSnapshot s = snapshots.FirstOrDefault(x => x.name == name);
            if (s == null) { s = new AudioMixerSnapshot(this) { name = name }; snapshots.Add(s); }
            return s;
        }
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) { }
    }

    public class AudioMixerGroup : Object
    {
        AudioMixerGroup() { }
        internal AudioMixerGroup(AudioMixer mixer) { audioMixer = mixer; }
        public AudioMixer audioMixer { get; private set; }
    }

    public class AudioMixerSnapshot : Object
    {
        AudioMixerSnapshot() { }
        internal AudioMixerSnapshot(AudioMixer mixer) { audioMixer = mixer; }
        public AudioMixer audioMixer { get; private set; }
        public void TransitionTo(float timeToReach) { }
    }
}
