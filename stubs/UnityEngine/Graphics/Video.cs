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
    public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2, APIOnly = 3 }
    public enum VideoTimeSource { AudioDSPTimeSource = 0, GameTimeSource = 1 }
    public enum VideoTimeReference { Freerun = 0, InternalTime = 1, ExternalTime = 2 }
    public enum Video3DLayout { No3D = 0, SideBySide3D = 1, OverUnder3D = 2 }

    public sealed class VideoClip : Object
    {
        internal VideoClip() { }

        public string originalPath { get; internal set; }
        public ulong frameCount { get; internal set; }
        public double frameRate { get; internal set; } = 30.0;
        public double length { get { return frameRate > 0 ? frameCount / frameRate : 0.0; } }
        public uint width { get; internal set; }
        public uint height { get; internal set; }
        public uint pixelAspectRatioNumerator { get { return 1; } }
        public uint pixelAspectRatioDenominator { get { return 1; } }
        public ushort audioTrackCount { get; internal set; }
        public ushort GetAudioChannelCount(ushort audioTrackIdx) { return 2; }
        public uint GetAudioSampleRate(ushort audioTrackIdx) { return 48000; }
        public string GetAudioLanguage(ushort audioTrackIdx) { return ""; }
    }

    public sealed class VideoPlayer : Behaviour, IMediaTicked
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);
        public delegate void FrameReadyEventHandler(VideoPlayer source, long frameIdx);
        public delegate void TimeEventHandler(VideoPlayer source, double seconds);

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event EventHandler started;
        public event EventHandler frameDropped;
        public event ErrorEventHandler errorReceived;
        public event EventHandler seekCompleted;
        public event TimeEventHandler clockResyncOccurred;
        public event FrameReadyEventHandler frameReady;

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
        public RenderTexture targetTexture { get; set; }
        public Renderer targetMaterialRenderer { get; set; }
        public string targetMaterialProperty { get; set; } = "_MainTex";
        public VideoAspectRatio aspectRatio { get; set; } = VideoAspectRatio.FitHorizontally;
        public float targetCameraAlpha { get; set; } = 1f;
        public Video3DLayout targetCamera3DLayout { get; set; }
        public Texture texture { get { return m_prepared ? targetTexture : null; } }
        public bool playOnAwake { get; set; } = true;
        public bool waitForFirstFrame { get; set; } = true;
        public bool isLooping { get; set; }
        public bool skipOnDrop { get; set; } = true;
        public bool sendFrameReadyEvents { get; set; }
        public float playbackSpeed { get; set; } = 1f;
        public bool canSetTime { get { return true; } }
        public bool canSetPlaybackSpeed { get { return true; } }
        public bool canSetSkipOnDrop { get { return true; } }
        public bool canSetTimeSource { get { return true; } }
        public bool canStep { get { return true; } }
        public VideoTimeSource timeSource { get; set; } = VideoTimeSource.GameTimeSource;
        public VideoTimeReference timeReference { get; set; }
        public double externalReferenceTime { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; } = VideoAudioOutputMode.Direct;
        public ushort audioTrackCount { get { return clip != null ? clip.audioTrackCount : (ushort)0; } }
        public ushort controlledAudioTrackCount { get; set; }
        public static ushort controlledAudioTrackMaxCount { get { return 64; } }
        readonly System.Collections.Generic.Dictionary<ushort, AudioSource> m_audioTargets = new System.Collections.Generic.Dictionary<ushort, AudioSource>();
        readonly System.Collections.Generic.Dictionary<ushort, float> m_volumes = new System.Collections.Generic.Dictionary<ushort, float>();
        readonly System.Collections.Generic.Dictionary<ushort, bool> m_mutes = new System.Collections.Generic.Dictionary<ushort, bool>();
        public void EnableAudioTrack(ushort trackIndex, bool enabled) { }
        public bool IsAudioTrackEnabled(ushort trackIndex) { return true; }
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { m_audioTargets[trackIndex] = source; }
        public AudioSource GetTargetAudioSource(ushort trackIndex) { return m_audioTargets.TryGetValue(trackIndex, out AudioSource s) ? s : null; }
        public void SetDirectAudioVolume(ushort trackIndex, float volume) { m_volumes[trackIndex] = volume; }
        public float GetDirectAudioVolume(ushort trackIndex) { return m_volumes.TryGetValue(trackIndex, out float v) ? v : 1f; }
        public void SetDirectAudioMute(ushort trackIndex, bool mute) { m_mutes[trackIndex] = mute; }
        public bool GetDirectAudioMute(ushort trackIndex) { return m_mutes.TryGetValue(trackIndex, out bool m) && m; }

        float Clock { get { return Time.time; } }
        double Length { get { return source == VideoSource.VideoClip && clip != null ? clip.length : 0.0; } }
        public double length { get { return Length; } }
        public ulong frameCount { get { return source == VideoSource.VideoClip && clip != null ? clip.frameCount : 0; } }
        public float frameRate { get { return source == VideoSource.VideoClip && clip != null ? (float)clip.frameRate : 0f; } }
        public uint width { get { return clip != null ? clip.width : 0; } }
        public uint height { get { return clip != null ? clip.height : 0; } }

        bool HasContent { get { return source == VideoSource.VideoClip ? clip != null : !string.IsNullOrEmpty(url); } }

        public bool isPrepared { get { return m_prepared; } }
        public bool isPlaying { get { Sync(); return m_playing && !m_paused; } }
        public bool isPaused { get { Sync(); return m_paused; } }
        public double time
        {
            get { Sync(); return m_time; }
            set { Sync(); m_time = Math.Max(0.0, value); seekCompleted?.Invoke(this); }
        }
        public long frame
        {
            get { return (long)(time * frameRate); }
            set { if (frameRate > 0f) time = value / (double)frameRate; }
        }
        public double clockTime { get { return Clock; } }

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

        public void Pause()
        {
            Sync();
            if (!m_prepared) Prepare();
            m_playing = true;
            m_paused = true;
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
            m_prepared = false;
            m_startedSent = false;
            m_time = 0.0;
        }

        public void StepForward()
        {
            Sync();
            if (frameRate > 0f) m_time = Math.Min(Length, m_time + 1.0 / frameRate);
            m_playing = true;
            m_paused = true;
        }

        void IMediaTicked.EngineEnabled(bool on)
        {
            m_lastSync = Clock;
            if (on) { if (playOnAwake && HasContent) Play(); }
            else Stop();
        }
    }
}
