// Stand-in for the Unity engine: UnityEngine.AudioSource, AudioClip and AudioListener. No sound is made:
// a source keeps its settings and whether it plays, on real (unscaled) simulated time.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        AudioClip() { }

        /// <summary>Length in seconds; 0 for a blank placeholder (it then plays until stopped).</summary>
        public float length { get; set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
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
        public bool playOnAwake { get; set; } = true;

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

        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay)
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            playing = true; paused = false; playedBefore = 0f;
            startedAt = Now; scheduledAt = Now + Math.Max(0f, delay);
        }
        public void Stop() { playing = false; paused = false; playedBefore = 0f; }

        void OnEnable() { if (playOnAwake && clipRef != null) Play(); }
        void OnDisable() { Stop(); }
    }
}
