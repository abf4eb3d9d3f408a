// Stand-in for the legacy animation system: Animation (clips by name, Play/CrossFade/queued
// plays/Stop), AnimationState (time, speed, weight, wrap mode, layer), AnimationClip (length from
// its curves, events, wrap mode) and AnimationEvent. State advances with Time: non-looping clips end
// after their length, weights fade over the cross-fade time, and clip events are sent to the
// GameObject's scripts as time passes them. Nothing is posed: Sample only brings the time up to date.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Time here moves forward only inside Sync. Getters, the play and stop calls and the media
    /// clock all run Sync. It advances every state by the whole Time.time elapsed since the last
    /// sync, so all events, fades and queued starts in that span happen in one call. Unity, by
    /// contrast, advances playing states in its own per-frame update.
    /// </summary>
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }
    public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1, BasedOnClipBounds = 2, BasedOnUserBounds = 3 }

    public class Motion : Object
    {
        public virtual bool isLooping { get { return false; } }
        public bool legacy { get; set; }
    }

    public sealed class AnimationEvent
    {
        public AnimationEvent() { stringParameter = ""; functionName = ""; messageOptions = SendMessageOptions.DontRequireReceiver; }

        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
        public SendMessageOptions messageOptions { get; set; }
        [Obsolete] public string data { get { return stringParameter; } set { stringParameter = value; } }
        public AnimationState animationState { get; internal set; }
        public AnimatorStateInfo animatorStateInfo { get; internal set; }
        public AnimatorClipInfo animatorClipInfo { get; internal set; }
        public bool isFiredByLegacy { get; internal set; }
        public bool isFiredByAnimator { get; internal set; }

        internal AnimationEvent Copy()
        {
            return new AnimationEvent
            {
                time = time, functionName = functionName, stringParameter = stringParameter, floatParameter = floatParameter,
                intParameter = intParameter, objectReferenceParameter = objectReferenceParameter, messageOptions = messageOptions,
            };
        }

        // sends the event to the scripts on go, with the argument the receiving method takes
        internal void Send(GameObject go)
        {
            if (go == null || string.IsNullOrEmpty(functionName)) return;
            object arg = null;
            bool found = false;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
            {
                for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour) && !found; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != functionName) continue;
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length > 1) continue;
                        found = true;
                        if (ps.Length == 1)
                        {
                            Type pt = ps[0].ParameterType;
                            if (pt == typeof(AnimationEvent)) arg = this;
                            else if (pt == typeof(float)) arg = floatParameter;
                            else if (pt == typeof(int) || pt.IsEnum) arg = pt.IsEnum ? Enum.ToObject(pt, intParameter) : (object)intParameter;
                            else if (pt == typeof(string)) arg = stringParameter;
                            else if (typeof(Object).IsAssignableFrom(pt)) arg = objectReferenceParameter;
                        }
                        break;
                    }
                }
                if (found) break;
            }
            if (!found)
            {
                if (messageOptions == SendMessageOptions.RequireReceiver)
                    Debug.LogError("AnimationEvent '" + functionName + "' has no receiver! Are you missing a component?");
                return;
            }
            if (arg == null) go.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
            else go.SendMessage(functionName, arg, SendMessageOptions.DontRequireReceiver);
        }

        // fires the events whose time lies in (from, to] of one pass over a clip; inclusive also takes time == from
        internal static void FireRange(AnimationEvent[] events, float from, float to, bool inclusive, GameObject go, Action<AnimationEvent> prepare)
        {
            if (events == null) return;
            foreach (AnimationEvent e in events)
            {
                if ((e.time > from || (inclusive && e.time == from)) && e.time <= to)
                {
                    prepare?.Invoke(e);
                    e.Send(go);
                }
            }
        }
    }

    public sealed class AnimationClip : Motion
    {
        readonly List<AnimationEvent> m_events = new List<AnimationEvent>();
        // curves by (path, type, property): the clip's length is the last key among them
        readonly Dictionary<(string, Type, string), AnimationCurve> m_curves = new Dictionary<(string, Type, string), AnimationCurve>();
        internal float m_length;

        public AnimationClip() { frameRate = 60f; }

        public float length { get { return m_length; } }
        public float frameRate { get; set; }
        public WrapMode wrapMode { get; set; }
        public override bool isLooping { get { return wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong; } }

        internal AnimationEvent[] EventsNoCopy { get { return m_events.ToArray(); } }

        void Insert(AnimationEvent e)
        {
            int i = m_events.Count;
            while (i > 0 && m_events[i - 1].time > e.time) i--;
            m_events.Insert(i, e);
        }
        public void AddEvent(AnimationEvent evt)
        {
            if (evt == null) throw new ArgumentNullException("evt");
            Insert(evt.Copy());
        }

        /// <summary>
        /// Curves are taken whether or not legacy is set. Unity applies SetCurve at runtime only to
        /// legacy clips.
        /// </summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            var key = (relativePath ?? "", type, propertyName);
            if (curve == null) m_curves.Remove(key); else m_curves[key] = curve;
            RecalculateLength();
        }

        void RecalculateLength()
        {
            float len = 0f;
            foreach (AnimationCurve c in m_curves.Values)
                foreach (Keyframe k in c.keys) len = Math.Max(len, k.time);
            m_length = len;
        }
    }

    public sealed class AnimationState : IEquatable<AnimationState>
    {
        internal Animation m_owner;
        AnimationClip m_clip;
        string m_name;
        internal bool m_enabled;
        internal float m_time;
        internal bool m_startEvents;              // events at the clip's first instant still to fire
        float m_speed = 1f;
        internal float m_weight;
        // weight fade: from m_weight toward m_fadeTo, ending at clock m_fadeEnd
        internal float m_fadeFrom, m_fadeTo, m_fadeStart, m_fadeEnd;
        internal bool m_fading, m_stopAfterFade;
        internal bool m_isQueuedClone, m_waiting;
        internal string m_queuedSource;

        internal AnimationState(Animation owner, AnimationClip clip, string name)
        {
            m_owner = owner; m_clip = clip; m_name = name;
        }

        void Sync() { if (m_owner != null) m_owner.Sync(); }

        public bool enabled
        {
            get { Sync(); return m_enabled; }
            set
            {
                Sync();
                if (value && !m_enabled) m_startEvents = m_time == 0f;
                m_enabled = value;
                if (!value) m_fading = false;
            }
        }
        public float weight
        {
            get { Sync(); return m_weight; }
            set { Sync(); m_weight = value; m_fading = false; }
        }
        public WrapMode wrapMode { get; set; }
        public float time
        {
            get { Sync(); return m_time; }
            set { Sync(); m_time = value; m_startEvents = value == 0f; }
        }
        public float normalizedTime
        {
            get { float l = length; return l > 0f ? time / l : 0f; }
            set { time = value * length; }
        }
        public float speed { get { return m_speed; } set { Sync(); m_speed = value; } }
        public float normalizedSpeed
        {
            get { float l = length; return l > 0f ? m_speed / l : 0f; }
            set { speed = value * length; }
        }
        public float length { get { return m_clip != null ? m_clip.length : 0f; } }
        public int layer { get; set; }
        public AnimationClip clip { get { return m_clip; } internal set { m_clip = value; } }
        public string name { get { return m_name; } set { m_name = value; } }
        public AnimationBlendMode blendMode { get; set; }

        internal WrapMode EffectiveWrap
        {
            get
            {
                if (wrapMode != WrapMode.Default) return wrapMode;
                if (m_owner != null && m_owner.wrapMode != WrapMode.Default) return m_owner.wrapMode;
                return m_clip != null ? m_clip.wrapMode : WrapMode.Default;
            }
        }

        internal void StopNow()
        {
            m_enabled = false;
            m_time = 0f;
            m_fading = false;
            m_weight = 0f;
        }

        internal void StartFade(float to, float length, float now, bool stopAfter)
        {
            if (length <= 0f)
            {
                m_weight = to;
                m_fading = false;
                if (stopAfter && to <= 0f) StopNow();
                return;
            }
            m_fadeFrom = m_weight; m_fadeTo = to; m_fadeStart = now; m_fadeEnd = now + length;
            m_fading = true; m_stopAfterFade = stopAfter;
        }

        // advances this state by dt seconds of clock time ending at clock `now`
        internal void Advance(float dt, float now, GameObject go)
        {
            if (!m_enabled) return;
            float len = length;
            float prev = m_time;
            m_time += dt * m_speed;
            WrapMode wrap = EffectiveWrap;
            bool once = wrap == WrapMode.Once || wrap == WrapMode.Default;
            AnimationClip c = m_clip;
            if (c != null && go != null && m_speed > 0f)
            {
                AnimationEvent[] evs = c.EventsNoCopy;
                if (evs.Length > 0)
                {
                    Action<AnimationEvent> prep = e => { e.animationState = this; e.isFiredByLegacy = true; };
                    if (once || wrap == WrapMode.ClampForever || len <= 0f)
                        AnimationEvent.FireRange(evs, prev, Math.Min(m_time, Math.Max(len, 0f)), m_startEvents, go, prep);
                    else
                    {
                        // one pass per loop cycle crossed
                        int k0 = (int)Math.Floor(prev / len), k1 = (int)Math.Floor(m_time / len);
                        for (int k = k0; k <= k1 && k - k0 < 1000; k++)
                        {
                            float a = Math.Max(prev, k * len) - k * len, b = Math.Min(m_time, (k + 1) * len) - k * len;
                            AnimationEvent.FireRange(evs, a, b, m_startEvents || (k > k0 && a == 0f), go, prep);
                        }
                    }
                }
            }
            m_startEvents = false;
            if (m_fading)
            {
                float f = m_fadeEnd > m_fadeStart ? Mathf.Clamp01((now - m_fadeStart) / (m_fadeEnd - m_fadeStart)) : 1f;
                m_weight = Mathf.Lerp(m_fadeFrom, m_fadeTo, f);
                if (f >= 1f)
                {
                    m_fading = false;
                    if (m_stopAfterFade && m_fadeTo <= 0f) { StopNow(); return; }
                }
            }
            if (once && m_speed >= 0f && m_time >= len) StopNow();
            else if (once && m_speed < 0f && m_time <= 0f) StopNow();
        }

        public bool Equals(AnimationState other) { return ReferenceEquals(this, other); }
    }

    public sealed class Animation : Behaviour, IEnumerable, IMediaTicked
    {
        readonly List<AnimationState> m_states = new List<AnimationState>();
        [NonSerialized] float m_lastSync;
        [NonSerialized] bool m_syncing;
        AnimationClip m_clip;

        public Animation()
        {
            m_lastSync = Time.time;
            MediaClock.Register(this);
        }

        public AnimationClip clip { get { return m_clip; } set { m_clip = value; if (value != null && GetState(value.name) == null) AddClip(value, value.name); } }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public AnimationCullingType cullingType { get; set; } = AnimationCullingType.AlwaysAnimate;

        // brings every state up to Time.time; a disabled or inactive Animation does not advance
        internal void Sync()
        {
            if (m_syncing) return;
            float now = Time.time;
            float dt = now - m_lastSync;
            m_lastSync = now;
            if (dt <= 0f || m_destroyed || !isActiveAndEnabled) return;
            m_syncing = true;
            try
            {
                foreach (AnimationState s in m_states.ToArray()) s.Advance(dt, now, gameObject);
                StartWaitingQueued(now);
                m_states.RemoveAll(s => s.m_isQueuedClone && !s.m_waiting && !s.m_enabled);
            }
            finally { m_syncing = false; }
        }
        void IMediaTicked.Sync() { Sync(); }

        void StartWaitingQueued(float now)
        {
            foreach (AnimationState q in m_states.ToArray())
            {
                if (!q.m_waiting) continue;
                bool busy = false;
                foreach (AnimationState s in m_states)
                    if (s != q && !s.m_waiting && s.m_enabled && s.layer == q.layer) { busy = true; break; }
                if (busy) continue;
                q.m_waiting = false;
                Begin(q, now);
                q.m_weight = 1f;
            }
        }

        AnimationState GetState(string name)
        {
            foreach (AnimationState s in m_states)
                if (!s.m_isQueuedClone && s.name == name) return s;
            return null;
        }

        public AnimationState this[string name] { get { Sync(); return GetState(name); } }

        public IEnumerator GetEnumerator() { Sync(); return m_states.ToArray().GetEnumerator(); }

        // ---- clips ----
        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) throw new NullReferenceException("clip");
            AnimationState s = GetState(newName);
            if (s != null) { s.clip = clip; return; }
            m_states.Add(new AnimationState(this, clip, newName));
        }
        public void RemoveClip(AnimationClip clip)
        {
            m_states.RemoveAll(s => s.clip == clip);
            if (m_clip == clip) m_clip = null;
        }
        public int GetClipCount() { int n = 0; foreach (AnimationState s in m_states) if (!s.m_isQueuedClone) n++; return n; }
        public AnimationClip GetClip(string name) { AnimationState s = GetState(name); return s?.clip; }

        // ---- playing ----
        public bool isPlaying { get { Sync(); foreach (AnimationState s in m_states) if (s.m_enabled) return true; return false; } }
        public bool IsPlaying(string name)
        {
            Sync();
            foreach (AnimationState s in m_states)
                if (s.m_enabled && (s.name == name || s.m_queuedSource == name)) return true;
            return false;
        }

        void Begin(AnimationState s, float now)
        {
            if (!s.m_enabled) s.m_startEvents = s.m_time == 0f;
            s.m_enabled = true;
        }

        void StopOthers(AnimationState keep, PlayMode mode)
        {
            foreach (AnimationState s in m_states)
                if (s != keep && !s.m_waiting && (mode == PlayMode.StopAll || s.layer == keep.layer)) s.StopNow();
        }

        AnimationState Require(string name)
        {
            AnimationState s = GetState(name);
            if (s == null) Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!\nPlease attach an animation clip with the name '" + name + "' or call this function only for existing animations.");
            return s;
        }

        public bool Play() { return Play(PlayMode.StopSameLayer); }
        public bool Play(PlayMode mode) { return m_clip != null && Play(m_clip.name, mode); }
        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
        public bool Play(string animation, PlayMode mode)
        {
            Sync();
            AnimationState s = Require(animation);
            if (s == null) return false;
            StopOthers(s, mode);
            Begin(s, Time.time);
            s.m_fading = false;
            s.m_weight = 1f;
            return true;
        }

        public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            Sync();
            AnimationState s = Require(animation);
            if (s == null) return;
            CrossFadeTo(s, fadeLength, mode);
        }

        void CrossFadeTo(AnimationState s, float fadeLength, PlayMode mode)
        {
            float now = Time.time;
            foreach (AnimationState o in m_states)
                if (o != s && !o.m_waiting && o.m_enabled && (mode == PlayMode.StopAll || o.layer == s.layer))
                    o.StartFade(0f, fadeLength, now, true);
            if (!s.m_enabled) s.m_weight = fadeLength > 0f ? 0f : s.m_weight;
            Begin(s, now);
            s.StartFade(1f, fadeLength, now, false);
        }

        AnimationState MakeQueued(string animation)
        {
            AnimationState src = Require(animation);
            if (src == null) return null;
            AnimationState q = new AnimationState(this, src.clip, animation + " - Queued Clone")
            {
                layer = src.layer, wrapMode = src.wrapMode, blendMode = src.blendMode,
            };
            q.speed = src.speed;
            q.m_isQueuedClone = true;
            q.m_queuedSource = animation;
            m_states.Add(q);
            return q;
        }

        public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
        public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
        {
            Sync();
            AnimationState q = MakeQueued(animation);
            if (q == null) return null;
            if (queue == QueueMode.PlayNow)
            {
                StopOthers(q, mode);
                Begin(q, Time.time);
                q.m_weight = 1f;
            }
            else
            {
                q.m_waiting = true;
                StartWaitingQueued(Time.time);
            }
            return q;
        }

        public AnimationState CrossFadeQueued(string animation, float fadeLength) { return CrossFadeQueued(animation, fadeLength, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode)
        {
            Sync();
            AnimationState q = MakeQueued(animation);
            if (q == null) return null;
            if (queue == QueueMode.PlayNow) CrossFadeTo(q, fadeLength, mode);
            else
            {
                q.m_waiting = true;
                StartWaitingQueued(Time.time);
            }
            return q;
        }

        public void Stop()
        {
            Sync();
            foreach (AnimationState s in m_states) s.StopNow();
            m_states.RemoveAll(s => s.m_isQueuedClone);
        }
        public void Stop(string name)
        {
            Sync();
            foreach (AnimationState s in m_states)
                if (s.name == name || s.m_queuedSource == name) { s.StopNow(); s.m_waiting = false; }
            m_states.RemoveAll(s => s.m_isQueuedClone && !s.m_enabled);
        }

        public void Sample() { Sync(); }

        // playAutomatically: the default clip starts when the component becomes enabled and active
        void IMediaTicked.EngineEnabled(bool on)
        {
            m_lastSync = Time.time;
            if (on && playAutomatically && m_clip != null && !isPlaying) Play();
        }
    }
}
