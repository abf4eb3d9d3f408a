// Stand-in for the engine's audio: AudioSource (keeps every setting; plays with the clock: isPlaying
// holds from Play until Stop or until the clip's length has passed, scaled by pitch, unless looping),
// AudioClip (samples/channels/frequency, PCM data kept, WAV and Ogg Vorbis headers read for the
// length) and AudioListener. No sound is made.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// AudioSource tracks playback only through Time.unscaledTime. Play, UnPause and the time and
    /// pitch setters move the clock mark at which clip time zero falls, so the clip position is
    /// (now minus mark) times pitch, wrapped by the clip length when looping. Sync ends a
    /// non-looping play once that product reaches the length, and every public read runs it first;
    /// with pitch at zero or below, Sync never ends the play. AudioClip sizes come either from
    /// Create's arguments or from the WAV or Ogg headers, and each source registers itself with
    /// MediaClock as an IMediaTicked.
    /// </summary>
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1, Custom = 2 }
    public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }
    public enum AudioClipLoadType { DecompressOnLoad = 0, CompressedInMemory = 1, Streaming = 2 }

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
        public AudioDataLoadState loadState { get { return m_state; } }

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

        // a clip from an audio file's bytes: WAV and Ogg Vorbis give their real size; other formats
        // (and unreadable files) give an empty clip
        internal static AudioClip FromFile(string name, byte[] bytes)
        {
            // Only the size is taken from the headers and the samples stay zeros, whereas the
            // engine decodes an imported clip's audio.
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
        public bool playOnAwake { get; set; } = true;
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;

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
    }
}

namespace UnityEngine.Audio
{
}
