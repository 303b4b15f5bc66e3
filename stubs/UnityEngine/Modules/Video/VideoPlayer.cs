// Stand-in for the Unity engine: UnityEngine.Video (VideoPlayer, VideoClip and their enums). Nothing is shown:
// the player keeps its settings and its play state, advances its time each frame by Time.deltaTime while playing,
// and raises its events (started, prepareCompleted, loopPointReached, errorReceived).
using System;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }
    public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2, APIOnly = 3 }
    public enum VideoAspectRatio { NoScaling = 0, FitVertically = 1, FitHorizontally = 2, FitInside = 3, FitOutside = 4, Stretch = 5 }
    public enum VideoTimeSource { AudioDSPTimeSource = 0, GameTimeSource = 1 }
    public enum VideoTimeReference { Freerun = 0, InternalTime = 1, ExternalTime = 2 }

    public sealed class VideoClip : Object
    {
        VideoClip() { }

        /// <summary>Length in seconds (a placeholder clip lasts 3 seconds).</summary>
        public double length { get; set; } = 3.0;
        public double frameRate { get; set; } = 30.0;
        public ulong frameCount { get { return (ulong)Math.Max(0.0, Math.Round(length * frameRate)); } }
        public uint width { get; set; } = 1920;
        public uint height { get; set; } = 1080;
        public ushort audioTrackCount { get; set; } = 1;
        public string originalPath { get { return name; } }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);
        public delegate void TimeEventHandler(VideoPlayer source, double seconds);

        public event EventHandler started;
        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event EventHandler seekCompleted;
        public event EventHandler frameDropped;
        public event ErrorEventHandler errorReceived;
        public event FrameReadyEventHandler frameReady;
        public event TimeEventHandler clockResyncOccurred;

        /// <summary>How long a video played from a URL lasts here (there is no file to read).</summary>
        public const double UrlLength = 3.0;

        VideoClip clipRef;
        string urlRef = "";
        bool prepared, playing, paused;
        double position;
        AudioSource[] targetAudio = new AudioSource[1];

        public VideoSource source { get; set; } = VideoSource.VideoClip;
        public VideoClip clip { get { return clipRef; } set { if (clipRef != value) { clipRef = value; Unload(); } } }
        public string url { get { return urlRef; } set { value = value ?? ""; if (urlRef != value) { urlRef = value; Unload(); } } }
        public bool playOnAwake { get; set; } = true;
        public bool waitForFirstFrame { get; set; } = true;
        public bool isLooping { get; set; }
        public bool skipOnDrop { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public bool sendFrameReadyEvents { get; set; }
        public VideoRenderMode renderMode { get; set; } = VideoRenderMode.CameraFarPlane;
        public Camera targetCamera { get; set; }
        public float targetCameraAlpha { get; set; } = 1f;
        public RenderTexture targetTexture { get; set; }
        public Renderer targetMaterialRenderer { get; set; }
        public string targetMaterialProperty { get; set; } = "_MainTex";
        public VideoAspectRatio aspectRatio { get; set; } = VideoAspectRatio.FitHorizontally;
        public VideoAudioOutputMode audioOutputMode { get; set; } = VideoAudioOutputMode.Direct;
        public VideoTimeSource timeSource { get; set; } = VideoTimeSource.GameTimeSource;
        public VideoTimeReference timeReference { get; set; }
        public double externalReferenceTime { get; set; }
        public ushort controlledAudioTrackCount { get; set; } = 1;
        public ushort audioTrackCount { get { return (ushort)(HasSource ? 1 : 0); } }
        public Texture texture { get { return targetTexture; } }

        bool UsesUrl { get { return source == VideoSource.Url; } }
        bool HasSource { get { return UsesUrl ? urlRef.Length > 0 : clipRef != null; } }

        /// <summary>The video's length in seconds (0 with nothing to play).</summary>
        public double length { get { return !HasSource ? 0.0 : UsesUrl ? UrlLength : Math.Max(0.0, clipRef.length); } }
        public float frameRate { get { return UsesUrl || clipRef == null ? 30f : (float)clipRef.frameRate; } }
        public ulong frameCount { get { return (ulong)Math.Round(length * frameRate); } }
        public uint width { get { return clipRef != null && !UsesUrl ? clipRef.width : 0u; } }
        public uint height { get { return clipRef != null && !UsesUrl ? clipRef.height : 0u; } }

        public bool isPrepared { get { return prepared; } }
        public bool isPlaying { get { return playing && !paused; } }
        public bool isPaused { get { return playing && paused; } }
        public bool canSetTime { get { return true; } }
        public bool canSetPlaybackSpeed { get { return true; } }
        public bool canStep { get { return true; } }
        public bool canSetTimeSource { get { return true; } }
        public bool canSetSkipOnDrop { get { return true; } }
        public bool canSetDirectAudioVolume { get { return true; } }

        public double time
        {
            get { return position; }
            set { position = Math.Max(0.0, Math.Min(value, length)); seekCompleted?.Invoke(this); }
        }
        public long frame
        {
            get { return (long)Math.Floor(position * frameRate + 1e-9); }
            set { time = frameRate > 0f ? value / (double)frameRate : 0.0; }
        }

        void Unload()
        {
            playing = false; paused = false; prepared = false; position = 0.0;
        }

        /// <summary>Makes the video ready to play and raises prepareCompleted (at once: nothing is read).</summary>
        public void Prepare()
        {
            if (prepared) return;
            if (!HasSource) { errorReceived?.Invoke(this, "VideoPlayer cannot play: no " + (UsesUrl ? "URL" : "video clip") + " is set."); return; }
            prepared = true;
            prepareCompleted?.Invoke(this);
        }

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("VideoPlayer.Play: cannot play a disabled VideoPlayer."); return; }
            if (playing && !paused) return;
            if (!prepared) Prepare();
            if (!prepared || (playing && !paused)) return;
            bool resuming = playing && paused;
            if (!resuming && position >= length) position = 0.0;
            playing = true; paused = false;
            if (!resuming) started?.Invoke(this);
        }

        public void Pause()
        {
            if (!prepared) Prepare();
            if (!prepared) return;
            playing = true; paused = true;
        }

        public void Stop()
        {
            playing = false; paused = false; prepared = false; position = 0.0;
        }

        public void StepForward()
        {
            if (!prepared) return;
            paused = true; playing = true;
            time = position + 1.0 / Math.Max(1f, frameRate);
        }

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
            if (trackIndex >= targetAudio.Length) Array.Resize(ref targetAudio, trackIndex + 1);
            targetAudio[trackIndex] = source;
        }
        public AudioSource GetTargetAudioSource(ushort trackIndex) { return trackIndex < targetAudio.Length ? targetAudio[trackIndex] : null; }
        public void EnableAudioTrack(ushort trackIndex, bool enabled) { }
        public bool IsAudioTrackEnabled(ushort trackIndex) { return true; }
        public void SetDirectAudioVolume(ushort trackIndex, float volume) { directVolume = volume; }
        public float GetDirectAudioVolume(ushort trackIndex) { return directVolume; }
        public void SetDirectAudioMute(ushort trackIndex, bool mute) { directMute = mute; }
        public bool GetDirectAudioMute(ushort trackIndex) { return directMute; }
        float directVolume = 1f;
        bool directMute;

        // ---- Messages from the frame loop -------------------------------------------------------

        void OnEnable() { if (playOnAwake && HasSource) Play(); }
        void OnDisable() { Stop(); }

        // While playing, time runs on by Time.deltaTime; at the end loopPointReached is raised and the video
        // starts over when looping, else stops there (time stays at the end).
        void Update()
        {
            if (!playing || paused) return;
            double len = length;
            position += Time.deltaTime * playbackSpeed;
            if (sendFrameReadyEvents) frameReady?.Invoke(this, frame);
            if (len <= 0.0 || position < len) return;
            if (isLooping)
            {
                position = len > 0.0 ? position % len : 0.0;
                loopPointReached?.Invoke(this);
            }
            else
            {
                position = len;
                playing = false; paused = false;
                loopPointReached?.Invoke(this);
            }
        }
    }
}
