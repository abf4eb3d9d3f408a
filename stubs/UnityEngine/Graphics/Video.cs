// Stand-in for UnityEngine.Video: VideoClip (length from its frame count and rate) and VideoPlayer
// (keeps every setting; prepares at once, plays with the clock, raises started, loopPointReached and
// the other events; a non-looping video pauses at its end as the engine's player does). No frame is
// decoded or shown.
using System;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }
    public enum VideoAspectRatio { NoScaling = 0, FitVertically = 1, FitHorizontally = 2, FitInside = 3, FitOutside = 4, Stretch = 5 }

    public sealed class VideoClip : Object
    {
        internal VideoClip() { }

        public string originalPath { get; internal set; }
        public ulong frameCount { get; internal set; }
        public double frameRate { get; internal set; } = 30.0;
        public double length { get { return frameRate > 0 ? frameCount / frameRate : 0.0; } }
    }

    public sealed class VideoPlayer : Behaviour, IMediaTicked
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event EventHandler started;
        public event ErrorEventHandler errorReceived;
        public event EventHandler seekCompleted;

        // playback state (not copied by Instantiate)
        [NonSerialized] bool m_prepared, m_playing, m_paused, m_startedSent;
        [NonSerialized] double m_time;
        [NonSerialized] float m_lastSync;

        public VideoPlayer() { MediaClock.Register(this); }

        public VideoSource source { get; set; } = VideoSource.VideoClip;
        public string url { get; set; }
        public VideoClip clip { get; set; }
        public VideoRenderMode renderMode { get; set; } = VideoRenderMode.MaterialOverride;
        public Camera targetCamera { get; set; }
        public VideoAspectRatio aspectRatio { get; set; } = VideoAspectRatio.FitHorizontally;
        public bool playOnAwake { get; set; } = true;
        public bool waitForFirstFrame { get; set; } = true;
        public bool isLooping { get; set; }
        public float playbackSpeed { get; set; } = 1f;

        float Clock { get { return Time.time; } }
        /// <summary>
        /// A URL source has length 0 here, so once it plays, the first Sync after time has passed
        /// pauses it at 0 and raises loopPointReached; Unity reads the real length of the video at
        /// the URL.
        /// </summary>
        double Length { get { return source == VideoSource.VideoClip && clip != null ? clip.length : 0.0; } }

        bool HasContent { get { return source == VideoSource.VideoClip ? clip != null : !string.IsNullOrEmpty(url); } }

        public bool isPaused { get { Sync(); return m_paused; } }
        public double time
        {
            get { Sync(); return m_time; }
            // Here a seek finishes at once and raises seekCompleted before returning, whereas
            // Unity seeks asynchronously and raises the event later.
            set { Sync(); m_time = Math.Max(0.0, value); seekCompleted?.Invoke(this); }
        }

        // advances the video time with the clock; at the end a looping video wraps, another pauses
        internal void Sync()
        {
            float now = Clock;
            float dt = now - m_lastSync;
            m_lastSync = now;
            if (!m_playing || m_paused || dt <= 0f || m_destroyed) return;
            m_time += dt * playbackSpeed;
            double len = Length;
            if (m_time >= len)
            {
                if (isLooping && len > 0.0) m_time %= len;
                else { m_time = len; m_paused = true; }
                loopPointReached?.Invoke(this);
            }
        }
        void IMediaTicked.Sync() { Sync(); }

        // content is always ready at once here
        public void Prepare()
        {
            if (!HasContent)
            {
                errorReceived?.Invoke(this, source == VideoSource.Url ? "No URL specified" : "No VideoClip specified");
                return;
            }
            if (m_prepared) return;
            m_prepared = true;
            prepareCompleted?.Invoke(this);
        }

        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled video player"); return; }
            Sync();
            Prepare();
            if (!m_prepared) return;
            if (m_playing && !m_paused) return;
            if (m_playing && m_paused && m_time >= Length && !isLooping) m_time = 0.0;
            m_playing = true;
            m_paused = false;
            m_lastSync = Clock;
            if (!m_startedSent) { m_startedSent = true; started?.Invoke(this); }
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
            m_prepared = false;
            m_startedSent = false;
            m_time = 0.0;
        }

        void IMediaTicked.EngineEnabled(bool on)
        {
            m_lastSync = Clock;
            if (on) { if (playOnAwake && HasContent) Play(); }
            else Stop();
        }
    }
}
