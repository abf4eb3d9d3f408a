// Stand-in for the Mecanim animation system: Animator (parameters by name and hash, the current state
// per layer with its normalized time advancing with Time and Update, Play/CrossFade, speed, events of
// the state's clip sent as time passes them), RuntimeAnimatorController, AnimatorOverrideController,
// AnimatorStateInfo, AnimatorClipInfo and Avatar. A state's length and looping come from the
// controller's clip of the same name (one second, not looping, when there is none). No state machine
// transitions run and nothing is posed.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2, BasedOnRenderers = 1 }
    public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimatorRecorderMode { Offline = 0, Playback = 1, Record = 2 }
    public enum HumanBodyBones { Hips = 0, Spine = 7, Chest = 8, Neck = 9, Head = 10, LeftHand = 17, RightHand = 18, LastBone = 55 }

    public struct AnimatorStateInfo
    {
        internal int m_fullPath, m_shortName, m_tag;
        internal float m_normalizedTime, m_length, m_speed, m_speedMultiplier;
        internal bool m_loop;

        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == m_fullPath || h == m_shortName;
        }
        public int fullPathHash { get { return m_fullPath; } }
        [Obsolete] public int nameHash { get { return m_fullPath; } }
        public int shortNameHash { get { return m_shortName; } }
        public float normalizedTime { get { return m_normalizedTime; } }
        public float length { get { return m_length; } }
        public float speed { get { return m_speed; } }
        public float speedMultiplier { get { return m_speedMultiplier; } }
        public int tagHash { get { return m_tag; } }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_tag; }
        public bool loop { get { return m_loop; } }
    }

    public struct AnimatorClipInfo
    {
        internal AnimationClip m_clip;
        internal float m_weight;
        public AnimationClip clip { get { return m_clip; } }
        public float weight { get { return m_weight; } }
    }

    public struct AnimatorTransitionInfo
    {
        public int fullPathHash { get { return 0; } }
        public int nameHash { get { return 0; } }
        public float normalizedTime { get { return 0f; } }
        public bool IsName(string name) { return false; }
    }

    public sealed class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash { get { return Animator.StringToHash(name); } }
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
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

    public sealed class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<AnimationClip, AnimationClip> m_overrides = new Dictionary<AnimationClip, AnimationClip>();
        RuntimeAnimatorController m_base;

        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_base; }
            set
            {
                m_base = value;
                m_overrides.Clear();
                if (value != null) { m_layers = new List<string>(value.m_layers); }
            }
        }

        AnimationClip[] Originals { get { return m_base != null ? m_base.animationClips : new AnimationClip[0]; } }

        public override AnimationClip[] animationClips
        {
            get
            {
                AnimationClip[] o = Originals;
                for (int i = 0; i < o.Length; i++)
                    if (o[i] != null && m_overrides.TryGetValue(o[i], out AnimationClip c) && c != null) o[i] = c;
                return o;
            }
        }

        // a state keeps its original clip's name: an override is found through the original
        internal override AnimationClip FindClip(string stateName)
        {
            foreach (AnimationClip o in Originals)
                if (o != null && o.name == stateName)
                    return m_overrides.TryGetValue(o, out AnimationClip c) && c != null ? c : o;
            return null;
        }

        public AnimationClip this[string name]
        {
            get { foreach (AnimationClip o in Originals) if (o != null && o.name == name) return this[o]; return null; }
            set { foreach (AnimationClip o in Originals) if (o != null && o.name == name) { this[o] = value; return; } }
        }
        public AnimationClip this[AnimationClip clip]
        {
            get { return clip != null && m_overrides.TryGetValue(clip, out AnimationClip c) ? c : null; }
            set { if (clip != null) m_overrides[clip] = value; }
        }
        public int overridesCount { get { return Originals.Length; } }
        public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            overrides.Clear();
            foreach (AnimationClip o in Originals) overrides.Add(new KeyValuePair<AnimationClip, AnimationClip>(o, this[o]));
        }
        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            foreach (var kv in overrides) this[kv.Key] = kv.Value;
        }
    }

    public class Avatar : Object
    {
        internal Avatar() { }
        public bool isValid { get { return true; } }
        public bool isHuman { get; internal set; }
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

        readonly Dictionary<int, float> m_floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> m_ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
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
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; } = AnimatorCullingMode.AlwaysAnimate;
        public AnimatorUpdateMode updateMode { get; set; } = AnimatorUpdateMode.Normal;
        public Avatar avatar { get; set; }
        public bool isHuman { get { return avatar != null && avatar.isHuman; } }
        public bool isOptimizable { get { return false; } }
        public bool hasRootMotion { get { return false; } }
        public bool hasBoundPlayables { get { return false; } }
        public bool fireEvents { get; set; } = true;
        public bool logWarnings { get; set; } = true;
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public bool stabilizeFeet { get; set; }
        public float humanScale { get { return 1f; } }
        public Vector3 deltaPosition { get { return Vector3.zero; } }
        public Quaternion deltaRotation { get { return Quaternion.identity; } }
        public Vector3 rootPosition { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rootRotation { get { return transform.rotation; } set { transform.rotation = value; } }
        public bool isInitialized { get { return m_controller != null; } }
        public float playbackTime { get; set; }
        public AnimatorRecorderMode recorderMode { get; private set; } = AnimatorRecorderMode.Offline;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_controller; }
            set { m_controller = value; Rebind(); }
        }

        public int layerCount { get { return m_controller != null ? m_controller.m_layers.Count : 0; } }
        public string GetLayerName(int layerIndex) { return m_controller.m_layers[layerIndex]; }
        public int GetLayerIndex(string layerName) { return m_controller != null ? m_controller.m_layers.IndexOf(layerName) : -1; }
        public float GetLayerWeight(int layerIndex) { return Layer(layerIndex).weight; }
        public void SetLayerWeight(int layerIndex, float weight) { Layer(layerIndex).weight = weight; }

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
            return new AnimatorStateInfo
            {
                m_fullPath = l.fullPath, m_shortName = l.shortName, m_normalizedTime = l.normalizedTime,
                m_length = LengthOf(l), m_speed = 1f, m_speedMultiplier = 1f, m_loop = LoopOf(l),
            };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }
        public bool IsInTransition(int layerIndex) { return false; }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            Sync();
            if (m_controller == null) return new AnimatorClipInfo[0];
            AnimationClip c = ClipOf(Layer(layerIndex));
            return c == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { m_clip = c, m_weight = 1f } };
        }
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
        public int GetCurrentAnimatorClipInfoCount(int layerIndex) { return GetCurrentAnimatorClipInfo(layerIndex).Length; }
        public bool HasState(int layerIndex, int stateID)
        {
            if (m_controller == null) return false;
            string layer = m_controller.m_layers[layerIndex];
            foreach (AnimationClip c in m_controller.animationClips)
                if (c != null && (StringToHash(c.name) == stateID || StringToHash(layer + "." + c.name) == stateID)) return true;
            return false;
        }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { PlayState(stateName, layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            string name = NameOf(stateNameHash);
            if (name == null)
            {
                if (logWarnings) Debug.LogWarning("Animator.GotoState: State could not be found");
                return;
            }
            PlayState(name, layer, normalizedTime);
        }
        public void PlayInFixedTime(string stateName, int layer, float fixedTime)
        {
            PlayState(stateName, layer, float.NegativeInfinity);
            if (m_controller != null) { LayerState l = Layer(layer < 0 ? 0 : layer); l.normalizedTime = fixedTime / LengthOf(l); }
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
            int index = layer < 0 ? 0 : layer;
            LayerState l = Layer(index);
            bool same = l.name == stateName || StringToHash(stateName) == l.fullPath;
            SetState(index, l, stateName);
            if (!float.IsNegativeInfinity(normalizedTime)) l.normalizedTime = normalizedTime;
            else if (!same) l.normalizedTime = 0f;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration) { CrossFade(stateName, normalizedTransitionDuration, -1, float.NegativeInfinity); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { CrossFade(stateName, normalizedTransitionDuration, layer, float.NegativeInfinity); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) { PlayState(stateName, layer, float.IsNegativeInfinity(normalizedTimeOffset) ? 0f : normalizedTimeOffset); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration) { CrossFade(stateHashName, normalizedTransitionDuration, -1, float.NegativeInfinity); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer) { CrossFade(stateHashName, normalizedTransitionDuration, layer, float.NegativeInfinity); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) { Play(stateHashName, layer, float.IsNegativeInfinity(normalizedTimeOffset) ? 0f : normalizedTimeOffset); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) { CrossFade(stateName, 0f); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer) { CrossFade(stateName, 0f, layer); }
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration) { CrossFade(stateHashName, 0f); }

        // ---- parameters ----
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return m_floats.TryGetValue(id, out float v) ? v : 0f; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { m_floats[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(StringToHash(name), value, dampTime, deltaTime); }
        // moves toward value by the damping over deltaTime
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float cur = GetFloat(id);
            m_floats[id] = dampTime <= 0f ? value : cur + (value - cur) * Mathf.Clamp01(deltaTime / dampTime);
        }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return m_ints.TryGetValue(id, out int v) ? v : 0; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { m_ints[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return m_bools.TryGetValue(id, out bool v) && v; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { m_bools[id] = value; }
        // a trigger stays set until reset (no transition consumes it here)
        public void SetTrigger(string name) { SetBool(name, true); }
        public void SetTrigger(int id) { SetBool(id, true); }
        public void ResetTrigger(string name) { SetBool(name, false); }
        public void ResetTrigger(int id) { SetBool(id, false); }
        public bool IsParameterControlledByCurve(string name) { return false; }
        public bool IsParameterControlledByCurve(int id) { return false; }
        public int parameterCount { get { return parameters.Length; } }
        public AnimatorControllerParameter[] parameters
        {
            get
            {
                List<AnimatorControllerParameter> r = new List<AnimatorControllerParameter>();
                foreach (var kv in m_floats) r.Add(new AnimatorControllerParameter { name = NameOf(kv.Key), type = AnimatorControllerParameterType.Float, defaultFloat = kv.Value });
                foreach (var kv in m_ints) r.Add(new AnimatorControllerParameter { name = NameOf(kv.Key), type = AnimatorControllerParameterType.Int, defaultInt = kv.Value });
                foreach (var kv in m_bools) r.Add(new AnimatorControllerParameter { name = NameOf(kv.Key), type = AnimatorControllerParameterType.Bool, defaultBool = kv.Value });
                return r.ToArray();
            }
        }

        // ---- playback / recording ----
        public void StartPlayback() { recorderMode = AnimatorRecorderMode.Playback; }
        public void StopPlayback() { recorderMode = AnimatorRecorderMode.Offline; }
        public void StartRecording(int frameCount) { recorderMode = AnimatorRecorderMode.Record; }
        public void StopRecording() { recorderMode = AnimatorRecorderMode.Offline; }
        public float recorderStartTime { get { return 0f; } set { } }
        public float recorderStopTime { get { return 0f; } set { } }

        public Transform GetBoneTransform(HumanBodyBones humanBoneId) { return null; }
        public void SetLookAtPosition(Vector3 lookAtPosition) { }
        public void SetLookAtWeight(float weight) { }
        public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, int targetBodyPart, object weightMask, float startNormalizedTime) { }

        void IMediaTicked.EngineEnabled(bool on)
        {
            m_lastSync = updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledTime : Time.time;
            if (!on && !keepAnimatorControllerStateOnDisable) m_layers.Clear();
        }
    }
}
