// Stand-in for UnityEngine.ParticleSystem and ParticleSystemRenderer: the modules are views over the
// system that keep every value set; playing, stopping and simulating follow Time, and the
// particle count is worked out from the emission rate, bursts and the start lifetime.
// Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public sealed class ParticleSystem : Component
    {
        [Serializable]
        public struct MinMaxCurve
        {
            ParticleSystemCurveMode m_mode;
            float m_multiplier, m_min, m_max;
            AnimationCurve m_curveMin, m_curveMax;

            public MinMaxCurve(float constant) { m_mode = ParticleSystemCurveMode.Constant; m_multiplier = 1f; m_min = 0f; m_max = constant; m_curveMin = m_curveMax = null; }
            public MinMaxCurve(float min, float max) { m_mode = ParticleSystemCurveMode.TwoConstants; m_multiplier = 1f; m_min = min; m_max = max; m_curveMin = m_curveMax = null; }

            public ParticleSystemCurveMode mode { get { return m_mode; } set { m_mode = value; } }
            public float constant { get { return m_max; } set { m_max = value; } }
            public float constantMin { get { return m_min; } set { m_min = value; } }
            public float constantMax { get { return m_max; } set { m_max = value; } }
            public float curveMultiplier { get { return m_multiplier; } set { m_multiplier = value; } }
            public AnimationCurve curve { get { return m_curveMax; } set { m_curveMax = value; } }
            public AnimationCurve curveMin { get { return m_curveMin; } set { m_curveMin = value; } }
            public AnimationCurve curveMax { get { return m_curveMax; } set { m_curveMax = value; } }

            public float Evaluate(float time) { return Evaluate(time, 1f); }
            public float Evaluate(float time, float lerpFactor)
            {
                switch (m_mode)
                {
                    case ParticleSystemCurveMode.Constant: return m_max;
                    case ParticleSystemCurveMode.TwoConstants: return Mathf.Lerp(m_min, m_max, lerpFactor);
                    case ParticleSystemCurveMode.Curve: return m_curveMax == null ? 0f : m_curveMax.Evaluate(time) * m_multiplier;
                    default:
                        float a = m_curveMin == null ? 0f : m_curveMin.Evaluate(time), b = m_curveMax == null ? 0f : m_curveMax.Evaluate(time);
                        return Mathf.Lerp(a, b, lerpFactor) * m_multiplier;
                }
            }

            // the largest value the curve can give
            internal float Upper
            {
                get
                {
                    switch (m_mode)
                    {
                        case ParticleSystemCurveMode.Constant: return m_max;
                        case ParticleSystemCurveMode.TwoConstants: return Math.Max(m_min, m_max);
                        default:
                            float best = 0f;
                            foreach (AnimationCurve c in new[] { m_curveMin, m_curveMax })
                                if (c != null) foreach (Keyframe k in c.keys) best = Math.Max(best, k.value);
                            return best * m_multiplier;
                    }
                }
            }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct Burst
        {
            public float time { get; set; }
            public MinMaxCurve count { get; set; }
            public int cycleCount { get; set; }
            public float repeatInterval { get; set; }
        }

        // every module's values, kept on the system
        sealed class Data
        {
            public float duration = 5f, startDelayMultiplier = 1f, startLifetimeMultiplier = 1f, startSpeedMultiplier = 1f;
            public float startSizeMultiplier = 1f, startSizeXMultiplier = 1f, startSizeYMultiplier = 1f, startSizeZMultiplier = 1f;
            public float gravityModifierMultiplier = 1f, simulationSpeed = 1f, startRotationMultiplier = 1f, flipRotation;
            public bool loop = true, prewarm, startSize3D, startRotation3D, playOnAwake = true, useUnscaledTime;
            public MinMaxCurve startDelay = 0f, startLifetime = 5f, startSpeed = 5f, startSize = 1f, startSizeX = 1f, startSizeY = 1f, startSizeZ = 1f;
            public MinMaxCurve startRotation = 0f, startRotationX = 0f, startRotationY = 0f, startRotationZ = 0f, gravityModifier = 0f;
            public int maxParticles = 1000;

            public bool emissionEnabled = true;
            public MinMaxCurve rateOverTime = 10f, rateOverDistance = 0f;
            public float rateOverTimeMultiplier = 1f, rateOverDistanceMultiplier = 1f;
            public Burst[] bursts = new Burst[0];
        }

        enum State { Stopped, Playing, Paused }

        readonly Data d = new Data();
        // playback state (not copied by Instantiate)
        [NonSerialized] State m_state;
        [NonSerialized] bool m_touched;            // played, stopped, paused or simulated by a caller
        [NonSerialized] float m_startTime;         // clock time at which system time 0 was
        [NonSerialized] float m_pausedAt;          // system time while paused
        [NonSerialized] float m_stopAt = -1f;      // system time at which emission stopped
        [NonSerialized] float m_clearedAt = -1f;   // system time of the last Clear
        [NonSerialized] readonly List<KeyValuePair<float, int>> m_emitted = new List<KeyValuePair<float, int>>();
        [NonSerialized] readonly float m_created;

        public ParticleSystem()
        {
            m_created = Clock;
            randomSeed = (uint)new System.Random().Next();
        }

        float Clock { get { return d.useUnscaledTime ? Time.unscaledTime : Time.time; } }

        // a system nobody has driven yet plays from its creation when playOnAwake is set
        State CurrentState
        {
            get
            {
                if (!m_touched)
                {
                    if (!d.playOnAwake) return State.Stopped;
                    m_touched = true;
                    // Playback counts from when this component was constructed, whether or not its
                    // GameObject is active; in Unity a playOnAwake system starts only once its
                    // GameObject is active.
                    m_state = State.Playing; m_startTime = m_created; m_stopAt = -1f;
                }
                if (m_state == State.Playing && Finished(SystemTime)) m_state = State.Stopped;
                return m_state;
            }
        }

        float SystemTime
        {
            get
            {
                if (m_state == State.Paused) return m_pausedAt;
                if (m_state == State.Stopped) return 0f;
                return (Clock - m_startTime) * d.simulationSpeed;
            }
        }

        float Lifetime { get { return d.startLifetime.Upper * d.startLifetimeMultiplier; } }
        float EmitEnd { get { return m_stopAt >= 0f ? m_stopAt : (d.loop ? float.MaxValue : d.duration); } }

        bool Finished(float t) { return t >= EmitEnd && AliveAt(t) == 0; }

        // particles alive at system time t: emitted during (t - lifetime, t], capped by maxParticles
        int AliveAt(float t)
        {
            // Counts use the largest lifetime, start delay, rate and burst count that each curve
            // can give, so a system stays playing until its longest possible particle has run out;
            // Unity draws each particle's lifetime and each burst's count from its range, so it
            // usually stops sooner.
            float life = Lifetime;
            float delay = d.startDelay.Upper * d.startDelayMultiplier;
            float since = Math.Max(t - life, m_clearedAt);
            float from = Math.Max(delay, since), to = Math.Min(t, EmitEnd);
            double n = 0;
            if (d.emissionEnabled && to > from) n += d.rateOverTime.Upper * d.rateOverTimeMultiplier * (to - from);
            if (d.emissionEnabled)
                foreach (Burst b in d.bursts)
                {
                    int cycles = b.cycleCount <= 0 ? int.MaxValue : b.cycleCount;
                    for (int c = 0; c < cycles; c++)
                    {
                        float bt = delay + b.time + c * Math.Max(0.0001f, b.repeatInterval);
                        if (bt > to || bt > t) break;
                        if (bt > since) n += b.count.Upper;
                    }
                }
            foreach (var e in m_emitted) if (e.Key <= t && e.Key > t - life) n += e.Value;
            return (int)Math.Min(d.maxParticles, Math.Floor(n));
        }

        // ---- state ----
        public bool isPlaying { get { return CurrentState == State.Playing; } }
        public bool isStopped { get { return CurrentState == State.Stopped; } }
        public float time
        {
            get
            {
                State s = CurrentState;
                if (s == State.Stopped) return 0f;
                float t = SystemTime;
                return d.loop && d.duration > 0f ? t % d.duration : Math.Min(t, d.duration);
            }
            set
            {
                State s = CurrentState;
                if (s == State.Paused) m_pausedAt = value;
                else if (s == State.Playing) m_startTime = Clock - value / Math.Max(0.0001f, d.simulationSpeed);
            }
        }
        public uint randomSeed { get; set; }

        IEnumerable<ParticleSystem> Children()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
                if (ps != this) yield return ps;
        }

        public void Play(bool withChildren)
        {
            State s = CurrentState;
            m_touched = true;
            if (s == State.Paused) m_startTime = Clock - m_pausedAt / Math.Max(0.0001f, d.simulationSpeed);
            else if (s == State.Stopped) { m_startTime = Clock; m_emitted.Clear(); m_clearedAt = -1f; }
            m_stopAt = -1f;
            m_state = State.Playing;
            if (withChildren) foreach (ParticleSystem c in Children()) c.Play(false);
        }

        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        // StopEmitting lets the live particles run out; StopEmittingAndClear removes them at once
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            State s = CurrentState;
            m_touched = true;
            if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear || s != State.Playing)
            {
                m_state = State.Stopped;
                m_emitted.Clear();
            }
            else if (m_stopAt < 0f || m_stopAt > SystemTime) m_stopAt = SystemTime;
            if (withChildren) foreach (ParticleSystem c in Children()) c.Stop(false, stopBehavior);
        }

        // drops the live particles: only what is emitted from now on counts
        public void Clear(bool withChildren)
        {
            State s = CurrentState;
            m_emitted.Clear();
            if (s != State.Stopped) m_clearedAt = SystemTime;
            if (withChildren) foreach (ParticleSystem c in Children()) c.Clear(false);
        }

        // leaves the system paused at the simulated time
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            // fixedTimeStep is ignored, and the paused time is just the base time plus t; Unity,
            // when it is set, steps the simulation in Time.fixedDeltaTime increments.
            State s = CurrentState;
            m_touched = true;
            float baseTime = restart || s == State.Stopped ? 0f : SystemTime;
            if (restart) { m_emitted.Clear(); m_stopAt = -1f; m_clearedAt = -1f; }
            m_pausedAt = baseTime + t;
            m_state = State.Paused;
            if (withChildren) foreach (ParticleSystem c in Children()) c.Simulate(t, false, restart, fixedTimeStep);
        }

        // ---- modules ----
        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public bool loop { get { return d.loop; } set { d.loop = value; } }
        public float playbackSpeed { get { return d.simulationSpeed; } set { d.simulationSpeed = value; } }

        public struct MainModule
        {
            readonly ParticleSystem m_ps;
            internal MainModule(ParticleSystem ps) { m_ps = ps; }
            Data D { get { return m_ps.d; } }

            public float duration
            {
                get { return D.duration; }
                set
                {
                    if (m_ps.isPlaying)
                    {
                        Debug.LogWarning("Setting the duration while system is still playing is not supported. Please wait until the system has stopped and all particles have expired or call Stop with ParticleSystemStopBehavior.StopEmittingAndClear to stop the system and clear the particles.");
                        return;
                    }
                    D.duration = Math.Max(0.05f, value);
                }
            }
            public bool loop { get { return D.loop; } set { D.loop = value; } }
            public MinMaxCurve startDelay { get { return D.startDelay; } set { D.startDelay = value; } }
            public MinMaxCurve startLifetime { get { return D.startLifetime; } set { D.startLifetime = value; } }
            public MinMaxCurve startSpeed { get { return D.startSpeed; } set { D.startSpeed = value; } }
            public bool startSize3D { get { return D.startSize3D; } set { D.startSize3D = value; } }
            public MinMaxCurve startSize { get { return D.startSize; } set { D.startSize = value; } }
            public MinMaxCurve startSizeX { get { return D.startSizeX; } set { D.startSizeX = value; } }
            public float startSizeXMultiplier { get { return D.startSizeXMultiplier; } set { D.startSizeXMultiplier = value; } }
            public MinMaxCurve startSizeY { get { return D.startSizeY; } set { D.startSizeY = value; } }
            public float startSizeYMultiplier { get { return D.startSizeYMultiplier; } set { D.startSizeYMultiplier = value; } }
            public MinMaxCurve startSizeZ { get { return D.startSizeZ; } set { D.startSizeZ = value; } }
            public float startSizeZMultiplier { get { return D.startSizeZMultiplier; } set { D.startSizeZMultiplier = value; } }
            public MinMaxCurve gravityModifier { get { return D.gravityModifier; } set { D.gravityModifier = value; } }
            public float simulationSpeed
            {
                get { return D.simulationSpeed; }
                set
                {
                    // keep the system time where it is when the speed changes
                    if (m_ps.CurrentState == State.Playing)
                    {
                        float t = m_ps.SystemTime;
                        D.simulationSpeed = value;
                        m_ps.m_startTime = m_ps.Clock - t / Math.Max(0.0001f, value);
                    }
                    else D.simulationSpeed = value;
                }
            }
            public int maxParticles { get { return D.maxParticles; } set { D.maxParticles = Math.Max(0, value); } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_ps;
            internal EmissionModule(ParticleSystem ps) { m_ps = ps; }
            Data D { get { return m_ps.d; } }

            public bool enabled { get { return D.emissionEnabled; } set { D.emissionEnabled = value; } }
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public Mesh mesh { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
    }
}
