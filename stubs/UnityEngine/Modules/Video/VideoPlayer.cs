// Stand-in for the Unity engine: UnityEngine.Video (VideoPlayer, VideoClip and their enums). Nothing is shown:
// the player keeps its settings and its play state, advances its time each frame by Time.deltaTime while playing,
// and raises its events (started, prepareCompleted, loopPointReached, errorReceived).
using System;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }

    public sealed class VideoClip : Object
    {
        VideoClip() { }

        /// <summary>Length in seconds (a placeholder clip lasts 3 seconds).</summary>
        public double length { get; set; } = 3.0;
        public double frameRate { get; set; } = 30.0;
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);

        public event EventHandler started;
        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event EventHandler seekCompleted;
        public event ErrorEventHandler errorReceived;
        public event FrameReadyEventHandler frameReady;

        /// <summary>How long a video played from a URL lasts here (there is no file to read).</summary>
        public const double UrlLength = 3.0;

        VideoClip clipRef;
        string urlRef = "";
        bool prepared, playing, paused;
        double position;

        public VideoSource source { get; set; } = VideoSource.VideoClip;
        public VideoClip clip { get { return clipRef; } set { if (clipRef != value) { clipRef = value; Unload(); } } }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public bool sendFrameReadyEvents { get; set; }
        public Camera targetCamera { get; set; }

        bool UsesUrl { get { return source == VideoSource.Url; } }
        bool HasSource { get { return UsesUrl ? urlRef.Length > 0 : clipRef != null; } }

        /// <summary>The video's length in seconds (0 with nothing to play).</summary>
        public double length { get { return !HasSource ? 0.0 : UsesUrl ? UrlLength : Math.Max(0.0, clipRef.length); } }
        public float frameRate { get { return UsesUrl || clipRef == null ? 30f : (float)clipRef.frameRate; } }

        public bool isPlaying { get { return playing && !paused; } }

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

        public void Stop()
        {
            playing = false; paused = false; prepared = false; position = 0.0;
        }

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
