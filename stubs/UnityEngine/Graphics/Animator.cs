// Stand-in for the Mecanim animation system: Animator (the current state
// per layer with its normalized time advancing with Time and Update, Play, speed, events of
// the state's clip sent as time passes them), RuntimeAnimatorController,
// AnimatorStateInfo and AnimatorClipInfo. A state's length and looping come from the
// controller's clip of the same name (one second, not looping, when there is none). No state machine
// transitions run and nothing is posed.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Only a current state name and a normalized time are kept per layer, created lazily from the
    /// controller and advanced in Sync by the elapsed time times speed over the clip length. A
    /// layer's default state is the controller's first clip on layer 0 and an empty name on other
    /// layers. Unity uses each layer's configured default state.
    /// </summary>
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorRecorderMode { Offline = 0, Playback = 1, Record = 2 }

    public struct AnimatorStateInfo
    {
        internal int m_fullPath, m_shortName;
        internal float m_normalizedTime, m_length, m_speed, m_speedMultiplier;
        internal bool m_loop;

        public int fullPathHash { get { return m_fullPath; } }
        public float normalizedTime { get { return m_normalizedTime; } }
        public float speed { get { return m_speed; } }
        public bool loop { get { return m_loop; } }
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip m_clip;
        internal float m_weight;
        public AnimationClip clip { get { return m_clip; } }
    }

    public class RuntimeAnimatorController : Object
    {
        internal List<AnimationClip> m_clips = new List<AnimationClip>();
        internal List<string> m_layers = new List<string> { "Base Layer" };

        protected internal RuntimeAnimatorController() { }

        public virtual AnimationClip[] animationClips { get { return m_clips.ToArray(); } }
        internal virtual AnimationClip FindClip(string stateName)
        {
            foreach (AnimationClip c in animationClips) if (c != null && c.name == stateName) return c;
            return null;
        }
    }

    public class Animator : Behaviour, IMediaTicked
    {
        static readonly Dictionary<int, string> s_names = new Dictionary<int, string>();
        static readonly uint[] s_crc = MakeCrc();

        sealed class LayerState
        {
            public string name;
            public int fullPath, shortName;
            public float normalizedTime;
            public float weight = 1f;
            public bool started;
        }

        [NonSerialized] readonly List<LayerState> m_layers = new List<LayerState>();
        RuntimeAnimatorController m_controller;
        [NonSerialized] float m_lastSync;
        [NonSerialized] bool m_syncing;

        public Animator()
        {
            m_lastSync = Time.time;
            MediaClock.Register(this);
        }

        static uint[] MakeCrc()
        {
            uint[] t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }

        // the CRC-32 of the name's UTF-8 bytes
        public static int StringToHash(string name)
        {
            if (name == null) name = "";
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name)) crc = s_crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            int h = (int)(crc ^ 0xFFFFFFFFu);
            lock (s_names) s_names[h] = name;
            return h;
        }

        static string NameOf(int hash)
        {
            lock (s_names) return s_names.TryGetValue(hash, out string n) ? n : null;
        }

        // ---- settings ----
        public float speed { get; set; } = 1f;
        public AnimatorUpdateMode updateMode { get; set; } = AnimatorUpdateMode.Normal;
        public bool fireEvents { get; set; } = true;
        public bool logWarnings { get; set; } = true;
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public AnimatorRecorderMode recorderMode { get; private set; } = AnimatorRecorderMode.Offline;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_controller; }
            set { m_controller = value; Rebind(); }
        }

        public int layerCount { get { return m_controller != null ? m_controller.m_layers.Count : 0; } }

        LayerState Layer(int index)
        {
            if (m_controller == null || index < 0 || index >= m_controller.m_layers.Count)
                throw new IndexOutOfRangeException("Invalid Layer Index '" + index + "'");
            while (m_layers.Count <= index) m_layers.Add(new LayerState { weight = m_layers.Count == 0 ? 1f : 0f });
            LayerState l = m_layers[index];
            if (l.name == null)
            {
                // the default state: the controller's first clip
                AnimationClip[] clips = m_controller.animationClips;
                string first = index == 0 && clips.Length > 0 && clips[0] != null ? clips[0].name : "";
                SetState(index, l, first);
            }
            return l;
        }

        void SetState(int layerIndex, LayerState l, string stateName)
        {
            string layerName = m_controller != null && layerIndex < m_controller.m_layers.Count ? m_controller.m_layers[layerIndex] : "Base Layer";
            int dot = stateName.LastIndexOf('.');
            string shortName = dot >= 0 && stateName.StartsWith(layerName + ".") ? stateName.Substring(layerName.Length + 1) : stateName;
            l.name = shortName;
            l.shortName = StringToHash(shortName);
            l.fullPath = StringToHash(layerName + "." + shortName);
            l.started = true;
        }

        AnimationClip ClipOf(LayerState l) { return m_controller != null && l.name != null ? m_controller.FindClip(l.name) : null; }

        float LengthOf(LayerState l) { AnimationClip c = ClipOf(l); return c != null && c.length > 0f ? c.length : 1f; }

        bool LoopOf(LayerState l) { AnimationClip c = ClipOf(l); return c != null && c.isLooping; }

        // ---- time ----
        internal void Sync()
        {
            if (m_syncing) return;
            // AnimatePhysics is stepped by the frame clock here, like Normal, whereas Unity
            // advances it in the physics step.
            float now = updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time;
            float dt = now - m_lastSync;
            m_lastSync = now;
            if (dt <= 0f || m_destroyed || !isActiveAndEnabled) return;
            Step(dt);
        }
        void IMediaTicked.Sync() { Sync(); }

        void Step(float dt)
        {
            if (m_controller == null) return;
            m_syncing = true;
            try
            {
                for (int i = 0; i < layerCount; i++)
                {
                    LayerState l = Layer(i);
                    float len = LengthOf(l);
                    float from = l.normalizedTime;
                    l.normalizedTime += dt * speed / len;
                    AnimationClip c = ClipOf(l);
                    if (fireEvents && c != null && speed > 0f && gameObject != null) FireEvents(c, l, i, from, l.normalizedTime, len);
                }
            }
            finally { m_syncing = false; }
        }

        void FireEvents(AnimationClip c, LayerState l, int layer, float fromN, float toN, float len)
        {
            AnimationEvent[] evs = c.EventsNoCopy;
            if (evs.Length == 0) return;
            bool loop = LoopOf(l);
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(layer);
            Action<AnimationEvent> prep = e =>
            {
                e.isFiredByAnimator = true;
                e.animatorStateInfo = info;
                e.animatorClipInfo = new AnimatorClipInfo { m_clip = c, m_weight = 1f };
            };
            if (!loop)
            {
                if (fromN < 1f) AnimationEvent.FireRange(evs, fromN * len, Math.Min(toN, 1f) * len, fromN == 0f, gameObject, prep);
                return;
            }
            int k0 = (int)Math.Floor(fromN), k1 = (int)Math.Floor(toN);
            for (int k = k0; k <= k1 && k - k0 < 1000; k++)
            {
                float a = Math.Max(fromN, k) - k, b = Math.Min(toN, k + 1) - k;
                AnimationEvent.FireRange(evs, a * len, b * len, a == 0f, gameObject, prep);
            }
        }

        // evaluates the animator by deltaTime seconds (scaled by speed), now
        public void Update(float deltaTime)
        {
            Sync();
            if (deltaTime > 0f) Step(deltaTime);
        }

        public void Rebind()
        {
            m_layers.Clear();
            m_lastSync = Time.time;
        }

        // ---- states ----
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Sync();
            if (m_controller == null) return new AnimatorStateInfo();
            LayerState l = Layer(layerIndex);
            // Speed and speed multiplier are fixed at 1 in this stub, while Unity reports the
            // state's own settings.
            return new AnimatorStateInfo
            {
                m_fullPath = l.fullPath, m_shortName = l.shortName, m_normalizedTime = l.normalizedTime,
                m_length = LengthOf(l), m_speed = 1f, m_speedMultiplier = 1f, m_loop = LoopOf(l),
            };
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            // Only hashes that once came from StringToHash resolve, and any such name is accepted
            // even with no matching clip. Unity looks the hash up among the controller's states
            // and warns for unknown ones.
            string name = NameOf(stateNameHash);
            if (name == null)
            {
                if (logWarnings) Debug.LogWarning("Animator.GotoState: State could not be found");
                return;
            }
            PlayState(name, layer, normalizedTime);
        }

        // normalizedTime -infinity keeps the time when the state is already current, else starts at 0
        void PlayState(string stateName, int layer, float normalizedTime)
        {
            Sync();
            if (m_controller == null)
            {
                if (logWarnings) Debug.LogWarning("Animator is not playing an AnimatorController");
                return;
            }
            // Any negative layer means layer 0 here, while Unity's -1 plays the first layer that
            // holds the named state.
            int index = layer < 0 ? 0 : layer;
            LayerState l = Layer(index);
            bool same = l.name == stateName || StringToHash(stateName) == l.fullPath;
            SetState(index, l, stateName);
            if (!float.IsNegativeInfinity(normalizedTime)) l.normalizedTime = normalizedTime;
            else if (!same) l.normalizedTime = 0f;
        }

        // ---- playback / recording ----
        public void StopPlayback() { recorderMode = AnimatorRecorderMode.Offline; }

        void IMediaTicked.EngineEnabled(bool on)
        {
            m_lastSync = updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time;
            if (!on && !keepAnimatorControllerStateOnDisable) m_layers.Clear();
        }
    }
}
