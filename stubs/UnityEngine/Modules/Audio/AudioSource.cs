// Stand-in for the Unity engine: UnityEngine.AudioSource, AudioClip and AudioListener. No sound is made:
// a source keeps its settings and whether it plays, on real (unscaled) simulated time.
using System;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum AudioVelocityUpdateMode { Auto = 0, Fixed = 1, Dynamic = 2 }
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }

    public sealed class AudioClip : Object
    {
        AudioClip() { }

        /// <summary>Length in seconds; 0 for a blank placeholder (it then plays until stopped).</summary>
        public float length { get; set; }
        public int samples { get { return (int)(length * frequency); } }
        public int channels { get; private set; } = 2;
        public int frequency { get; private set; } = 44100;
        public bool loadInBackground { get { return false; } }
        public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
        public bool LoadAudioData() { return true; }
        public bool UnloadAudioData() { return true; }
        public bool GetData(float[] data, int offsetSamples) { Array.Clear(data, 0, data.Length); return true; }
        public bool SetData(float[] data, int offsetSamples) { return true; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    public sealed class AudioSource : Behaviour
    {
        AudioClip clipRef;
        bool playing, paused;
        float startedAt;    // unscaled time at which playback (re)started
        float playedBefore; // seconds played before the last resume
        float scheduledAt;  // unscaled time a delayed Play starts

        public AudioClip clip { get { return clipRef; } set { if (clipRef != value) { clipRef = value; Stop(); } } }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool ignoreListenerPause { get; set; }
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
        public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }

        float Now { get { return Time.unscaledTime; } }
        float Rate { get { return Math.Abs(pitch) < 1e-6f ? 0f : Math.Abs(pitch); } }
        float Elapsed
        {
            get
            {
                if (!playing) return 0f;
                if (paused || Now < scheduledAt) return playedBefore;
                return playedBefore + (Now - Math.Max(startedAt, scheduledAt)) * Rate;
            }
        }

        // A clip with a length that does not loop ends when its length has played.
        void Refresh()
        {
            if (playing && !loop && clipRef != null && clipRef.length > 0f && Elapsed >= clipRef.length) { playing = false; paused = false; playedBefore = 0f; }
        }

        public bool isPlaying { get { Refresh(); return playing && !paused && isActiveAndEnabled; } }
        public bool isVirtual { get { return false; } }
        public float time
        {
            get
            {
                Refresh();
                float e = Elapsed;
                return clipRef != null && clipRef.length > 0f && loop ? e % clipRef.length : e;
            }
            set
            {
                playedBefore = Math.Max(0f, value);
                startedAt = Now;
            }
        }
        public int timeSamples
        {
            get { return clipRef == null ? 0 : (int)(time * clipRef.frequency); }
            set { if (clipRef != null && clipRef.frequency > 0) time = (float)value / clipRef.frequency; }
        }

        public void Play() { PlayDelayed(0f); }
        public void Play(ulong delay) { PlayDelayed(delay / 44100f); }
        public void PlayDelayed(float delay)
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            playing = true; paused = false; playedBefore = 0f;
            startedAt = Now; scheduledAt = Now + Math.Max(0f, delay);
        }
        public void PlayScheduled(double time) { PlayDelayed(0f); }
        public void Stop() { playing = false; paused = false; playedBefore = 0f; }
        public void Pause()
        {
            Refresh();
            if (!playing || paused) return;
            playedBefore = Elapsed; paused = true;
        }
        public void UnPause()
        {
            if (!playing || !paused) return;
            paused = false; startedAt = Now; scheduledAt = Now;
        }
        /// <summary>Plays a clip over whatever plays; it does not change isPlaying.</summary>
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip == null) Debug.LogWarning("PlayOneShot was called with a null AudioClip."); }
        public void SetScheduledStartTime(double time) { }
        public void SetScheduledEndTime(double time) { }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            if (clip == null) return;
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length > 0f ? clip.length * Math.Max(Time.timeScale, 0.01f) : 0f);
        }

        void OnEnable() { if (playOnAwake && clipRef != null) Play(); }
        void OnDisable() { Stop(); }
    }
}
