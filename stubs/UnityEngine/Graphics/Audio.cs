// Stand-in for the engine's audio: AudioSource (keeps every setting; plays with the clock: isPlaying
// holds from Play until Stop or until the clip's length has passed, scaled by pitch, unless looping),
// AudioClip (samples/channels/frequency, PCM data kept, WAV and Ogg Vorbis headers read for the
// length), AudioListener, AudioSettings and the mixer types. No sound is made.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }
    public enum AudioClipLoadType { DecompressOnLoad = 0, CompressedInMemory = 1, Streaming = 2 }
    public enum AudioSpeakerMode { Raw = 0, Mono = 1, Stereo = 2, Quad = 3, Surround = 4, Mode5point1 = 5, Mode7point1 = 6, Prologic = 7 }
    public enum AudioVelocityUpdateMode { Auto = 0, Fixed = 1, Dynamic = 2 }
    public enum AudioSourceCurveType { CustomRolloff = 0, SpatialBlend = 1, ReverbZoneMix = 2, Spread = 3 }
    public enum FFTWindow { Rectangular = 0, Triangle = 1, Hamming = 2, Hanning = 3, Blackman = 4, BlackmanHarris = 5 }

    public sealed class AudioClip : Object
    {
        public delegate void PCMReaderCallback(float[] data);
        public delegate void PCMSetPositionCallback(int position);

        float[] m_data;
        PCMReaderCallback m_reader;
        PCMSetPositionCallback m_setPosition;
        AudioDataLoadState m_state = AudioDataLoadState.Loaded;

        internal AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
        public AudioClipLoadType loadType { get; internal set; } = AudioClipLoadType.DecompressOnLoad;
        public bool preloadAudioData { get; internal set; } = true;
        public bool loadInBackground { get; internal set; }
        public bool ambisonic { get { return false; } }
        public AudioDataLoadState loadState { get { return m_state; } }
        [Obsolete] public bool isReadyToPlay { get { return m_state == AudioDataLoadState.Loaded; } }

        public bool LoadAudioData() { m_state = AudioDataLoadState.Loaded; return true; }
        public bool UnloadAudioData() { m_state = AudioDataLoadState.Unloaded; return true; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return Create(name, lengthSamples, channels, frequency, stream, null, null);
        }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback)
        {
            return Create(name, lengthSamples, channels, frequency, stream, pcmreadercallback, null);
        }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream, PCMReaderCallback pcmreadercallback, PCMSetPositionCallback pcmsetpositioncallback)
        {
            if (name == null) throw new NullReferenceException();
            if (lengthSamples <= 0) throw new ArgumentException("Length of created clip must be larger than 0");
            if (channels <= 0) throw new ArgumentException("Number of channels in created clip must be greater than 0");
            if (frequency <= 0) throw new ArgumentException("Frequency in created clip must be greater than 0");
            AudioClip c = new AudioClip { samples = lengthSamples, channels = channels, frequency = frequency };
            c.name = name;
            c.m_data = new float[(long)lengthSamples * channels];
            c.m_reader = pcmreadercallback;
            c.m_setPosition = pcmsetpositioncallback;
            c.loadType = stream ? AudioClipLoadType.Streaming : AudioClipLoadType.DecompressOnLoad;
            // a non-streamed clip with a reader is filled once, at creation
            if (!stream && pcmreadercallback != null) c.ReadFromCallback(0, c.m_data.Length);
            return c;
        }

        void ReadFromCallback(int offsetSamples, int count)
        {
            m_setPosition?.Invoke(offsetSamples);
            const int chunk = 4096;
            for (int at = offsetSamples * channels; at < offsetSamples * channels + count && at < m_data.Length; at += chunk)
            {
                int n = Math.Min(chunk, m_data.Length - at);
                float[] buf = new float[n];
                m_reader(buf);
                Array.Copy(buf, 0, m_data, at, n);
            }
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null) throw new ArgumentNullException("data");
            if (m_data == null || channels <= 0) return false;
            if (offsetSamples < 0 || offsetSamples >= samples) throw new ArgumentException("AudioClip.SetData failed; invalid offsetSamples");
            long start = (long)offsetSamples * channels;
            // writes wrap around to the clip's start, as the engine does
            for (long i = 0; i < data.Length; i++) m_data[(start + i) % m_data.Length] = data[i];
            return true;
        }

        public bool GetData(float[] data, int offsetSamples)
        {
            if (data == null) throw new ArgumentNullException("data");
            if (m_data == null || m_data.Length == 0) return false;
            if (loadType == AudioClipLoadType.Streaming && m_reader != null) ReadFromCallback(offsetSamples, data.Length);
            long start = (long)offsetSamples * channels;
            for (long i = 0; i < data.Length; i++) data[i] = m_data[(start + i) % m_data.Length];
            return true;
        }

        // a clip from an audio file's bytes: WAV and Ogg Vorbis give their real size; other formats
        // (and unreadable files) give an empty clip
        internal static AudioClip FromFile(string name, byte[] bytes)
        {
            AudioClip c = new AudioClip { channels = 1, frequency = 44100 };
            c.name = name;
            if (bytes != null && (ReadWav(c, bytes) || ReadOgg(c, bytes))) c.m_data = new float[(long)c.samples * c.channels];
            else c.m_data = new float[0];
            return c;
        }

        static bool ReadWav(AudioClip c, byte[] b)
        {
            if (b.Length < 12 || b[0] != 'R' || b[1] != 'I' || b[2] != 'F' || b[3] != 'F' || b[8] != 'W' || b[9] != 'A' || b[10] != 'V' || b[11] != 'E') return false;
            int p = 12, blockAlign = 0, channels = 0, rate = 0;
            while (p + 8 <= b.Length)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, p, 4);
                int size = BitConverter.ToInt32(b, p + 4);
                if (size < 0) return false;
                if (id == "fmt " && p + 8 + 16 <= b.Length)
                {
                    channels = BitConverter.ToInt16(b, p + 10);
                    rate = BitConverter.ToInt32(b, p + 12);
                    blockAlign = BitConverter.ToInt16(b, p + 20);
                }
                else if (id == "data")
                {
                    if (blockAlign <= 0 || channels <= 0 || rate <= 0) return false;
                    int dataSize = Math.Min(size, b.Length - p - 8);
                    c.channels = channels; c.frequency = rate; c.samples = dataSize / blockAlign;
                    return true;
                }
                p += 8 + size + (size & 1);
            }
            return false;
        }

        static bool ReadOgg(AudioClip c, byte[] b)
        {
            if (b.Length < 4 || b[0] != 'O' || b[1] != 'g' || b[2] != 'g' || b[3] != 'S') return false;
            // the Vorbis identification header starts in the first page's payload
            int segs = b.Length > 26 ? b[26] : 0;
            int payload = 27 + segs;
            if (payload + 16 > b.Length || b[payload] != 1 || b[payload + 1] != 'v') return false;
            int channels = b[payload + 11];
            int rate = BitConverter.ToInt32(b, payload + 12);
            long granule = 0;
            for (int p = b.Length - 27; p >= 0; p--)
            {
                if (b[p] == 'O' && b[p + 1] == 'g' && b[p + 2] == 'g' && b[p + 3] == 'S')
                {
                    granule = BitConverter.ToInt64(b, p + 6);
                    if (granule > 0) break;
                }
            }
            if (channels <= 0 || rate <= 0 || granule <= 0) return false;
            c.channels = channels; c.frequency = rate; c.samples = (int)Math.Min(int.MaxValue, granule);
            return true;
        }
    }

    public sealed class AudioSource : Behaviour, IMediaTicked
    {
        AudioClip m_clip;
        // playback state (not copied by Instantiate)
        [NonSerialized] bool m_playing, m_paused;
        [NonSerialized] float m_start;             // clock at which the clip's time 0 plays (later than now while delayed)
        [NonSerialized] float m_time;              // clip time while paused or stopped
        [NonSerialized] float m_oneShotEnd = -1f;  // clock at which the last one-shot ends
        float m_pitch = 1f;

        public AudioSource() { MediaClock.Register(this); }

        static float Clock { get { return Time.unscaledTime; } }

        public AudioClip clip { get { return m_clip; } set { if (value != m_clip) { Stop(); m_clip = value; } } }
        public float volume { get; set; } = 1f;
        public float pitch
        {
            get { return m_pitch; }
            set
            {
                // keep the clip time where it is when the rate changes
                if (PlayingNow) { float t = ClipTime(Clock); m_pitch = value; m_start = Clock - (m_pitch > 0f ? t / m_pitch : 0f); }
                else m_pitch = value;
            }
        }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public bool spatialize { get; set; }
        public bool spatializePostEffects { get; set; }
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public bool ignoreListenerVolume { get; set; }
        public bool ignoreListenerPause { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool isVirtual { get { return false; } }
        [Obsolete] public float minVolume { get; set; }
        [Obsolete] public float maxVolume { get; set; } = 1f;
        readonly Dictionary<AudioSourceCurveType, AnimationCurve> m_curves = new Dictionary<AudioSourceCurveType, AnimationCurve>();
        public AnimationCurve GetCustomCurve(AudioSourceCurveType type) { return m_curves.TryGetValue(type, out AnimationCurve c) ? c : null; }
        public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve) { m_curves[type] = curve; }

        float ClipLength { get { return m_clip != null ? m_clip.length : 0f; } }
        bool PlayingNow { get { Sync(); return m_playing && !m_paused; } }

        float ClipTime(float now)
        {
            float t = Math.Max(0f, now - m_start) * m_pitch;
            float len = ClipLength;
            if (loop && len > 0f) t %= len;
            return t;
        }

        // a non-looping clip stops once its length has played
        internal void Sync()
        {
            if (!m_playing || m_paused || loop) return;
            float len = ClipLength;
            if (m_pitch > 0f && (Clock - m_start) * m_pitch >= len) { m_playing = false; m_time = 0f; }
        }
        void IMediaTicked.Sync() { Sync(); }

        public bool isPlaying
        {
            get
            {
                Sync();
                return (m_playing && !m_paused && m_clip != null) || Clock < m_oneShotEnd;
            }
        }

        public float time
        {
            get
            {
                Sync();
                if (m_playing && !m_paused) return Math.Min(ClipTime(Clock), ClipLength);
                return m_time;
            }
            set
            {
                Sync();
                float v = Mathf.Clamp(value, 0f, ClipLength);
                if (m_playing && !m_paused) m_start = Clock - (m_pitch > 0f ? v / m_pitch : 0f);
                else m_time = v;
            }
        }
        public int timeSamples
        {
            get { return m_clip != null ? (int)(time * m_clip.frequency) : 0; }
            set { if (m_clip != null && m_clip.frequency > 0) time = (float)value / m_clip.frequency; }
        }

        bool CanPlay()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return false;
            }
            return true;
        }

        public void Play() { PlayAt(Clock); }
        [Obsolete] public void Play(ulong delay) { PlayAt(Clock + (float)delay / 44100f); }
        public void PlayDelayed(float delay) { PlayAt(Clock + Math.Max(0f, delay)); }
        public void PlayScheduled(double time) { PlayAt((float)Math.Max(time - AudioSettings.dspTime, 0.0) + Clock); }
        public void SetScheduledStartTime(double time) { if (m_playing) m_start = (float)(time - AudioSettings.dspTime) + Clock; }
        public void SetScheduledEndTime(double time) { }

        // playing starts from the time set while stopped, or from where a pause left off
        void PlayAt(float startClock)
        {
            if (!CanPlay()) return;
            Sync();
            float from = m_playing && !m_paused ? 0f : m_time;
            m_start = startClock - (m_pitch > 0f ? from / m_pitch : 0f);
            m_playing = true;
            m_paused = false;
            m_time = 0f;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            if (!CanPlay()) return;
            float end = Clock + (m_pitch > 0f ? clip.length / m_pitch : 0f);
            if (end > m_oneShotEnd) m_oneShotEnd = end;
        }

        public void Stop() { Stop(true); }
        public void Stop(bool stopOneShots)
        {
            m_playing = false;
            m_paused = false;
            m_time = 0f;
            if (stopOneShots) m_oneShotEnd = -1f;
        }

        public void Pause()
        {
            Sync();
            if (!m_playing || m_paused) return;
            m_time = Math.Min(ClipTime(Clock), ClipLength);
            m_paused = true;
        }

        public void UnPause()
        {
            Sync();
            if (!m_playing || !m_paused) return;
            m_start = Clock - (m_pitch > 0f ? m_time / m_pitch : 0f);
            m_paused = false;
            m_time = 0f;
        }

        public void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
        public bool SetSpatializerFloat(int index, float value) { return false; }
        public bool GetSpatializerFloat(int index, out float value) { value = 0f; return false; }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }
        // a temporary object plays the clip and is destroyed when it has played
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource s = go.AddComponent<AudioSource>();
            s.clip = clip;
            s.spatialBlend = 1f;
            s.volume = volume;
            s.Play();
            Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }

        void IMediaTicked.EngineEnabled(bool on)
        {
            if (on) { if (playOnAwake && m_clip != null && !m_playing) Play(); }
            else Stop();
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
        public AudioVelocityUpdateMode velocityUpdateMode { get; set; }
        public static void GetOutputData(float[] samples, int channel) { Array.Clear(samples, 0, samples.Length); }
        public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
    }

    public struct AudioConfiguration
    {
        public AudioSpeakerMode speakerMode;
        public int dspBufferSize;
        public int sampleRate;
        public int numRealVoices;
        public int numVirtualVoices;
    }

    public sealed class AudioSettings
    {
        static AudioConfiguration s_config = new AudioConfiguration
        {
            speakerMode = AudioSpeakerMode.Stereo, dspBufferSize = 1024, sampleRate = 48000, numRealVoices = 32, numVirtualVoices = 512,
        };

        public delegate void AudioConfigurationChangeHandler(bool deviceWasChanged);
        public static event AudioConfigurationChangeHandler OnAudioConfigurationChanged;

        // the audio clock runs with real time
        public static double dspTime { get { return Time.unscaledTime; } }
        public static int outputSampleRate { get { return s_config.sampleRate; } set { s_config.sampleRate = value; } }
        public static AudioSpeakerMode driverCapabilities { get { return AudioSpeakerMode.Stereo; } }
        public static AudioSpeakerMode speakerMode { get { return s_config.speakerMode; } set { s_config.speakerMode = value; } }
        public static AudioConfiguration GetConfiguration() { return s_config; }
        public static bool Reset(AudioConfiguration config)
        {
            s_config = config;
            OnAudioConfigurationChanged?.Invoke(false);
            return true;
        }
        public static void GetDSPBufferSize(out int bufferLength, out int numBuffers)
        {
            bufferLength = s_config.dspBufferSize;
            numBuffers = 4;
        }
        public static string GetSpatializerPluginName() { return ""; }
    }
}

namespace UnityEngine.Audio
{
    public enum AudioMixerUpdateMode { Normal = 0, UnscaledTime = 1 }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_params = new Dictionary<string, float>();
        internal readonly List<AudioMixerGroup> m_groups = new List<AudioMixerGroup>();
        internal readonly List<AudioMixerSnapshot> m_snapshots = new List<AudioMixerSnapshot>();

        internal AudioMixer() { }

        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public AudioMixerUpdateMode updateMode { get; set; }
        public bool SetFloat(string name, float value) { m_params[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return m_params.TryGetValue(name, out value); }
        public bool ClearFloat(string name) { return m_params.Remove(name); }
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            List<AudioMixerGroup> r = new List<AudioMixerGroup>();
            foreach (AudioMixerGroup g in m_groups) if (string.IsNullOrEmpty(subPath) || g.name.Contains(subPath)) r.Add(g);
            return r.ToArray();
        }
        public AudioMixerSnapshot FindSnapshot(string name) { return m_snapshots.Find(s => s.name == name); }
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach) { }
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup() { }
        public AudioMixer audioMixer { get; internal set; }
    }

    public class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot() { }
        public AudioMixer audioMixer { get; internal set; }
        public void TransitionTo(float timeToReach) { }
    }
}
