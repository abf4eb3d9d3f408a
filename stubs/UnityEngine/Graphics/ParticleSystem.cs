// Stand-in for UnityEngine.ParticleSystem and ParticleSystemRenderer: the modules are views over the
// system that keep every value set; playing, pausing, stopping and simulating follow Time, and the
// particle count is worked out from the emission rate, bursts, Emit calls and the start lifetime.
// Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemScalingMode { Hierarchy = 0, Local = 1, Shape = 2 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemStopAction { None = 0, Disable = 1, Destroy = 2, Callback = 3 }
    public enum ParticleSystemCullingMode { Automatic = 0, PauseAndCatchup = 1, Pause = 2, AlwaysSimulate = 3 }
    public enum ParticleSystemEmitterVelocityMode { Transform = 0, Rigidbody = 1 }
    public enum ParticleSystemRenderMode { Billboard = 0, Stretch = 1, HorizontalBillboard = 2, VerticalBillboard = 3, Mesh = 4, None = 5 }
    public enum ParticleSystemSortMode { None = 0, Distance = 1, OldestInFront = 2, YoungestInFront = 3 }
    public enum ParticleSystemRenderSpace { View = 0, World = 1, Local = 2, Facing = 3, Velocity = 4 }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, ConeVolume = 8, Circle = 10, SingleSidedEdge = 12, MeshRenderer = 13, SkinnedMeshRenderer = 14, BoxShell = 15, BoxEdge = 16, Donut = 17, Rectangle = 18 }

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
            public MinMaxCurve(float multiplier, AnimationCurve curve) { m_mode = ParticleSystemCurveMode.Curve; m_multiplier = multiplier; m_min = 0f; m_max = 1f; m_curveMin = null; m_curveMax = curve; }
            public MinMaxCurve(float multiplier, AnimationCurve min, AnimationCurve max) { m_mode = ParticleSystemCurveMode.TwoCurves; m_multiplier = multiplier; m_min = 0f; m_max = 1f; m_curveMin = min; m_curveMax = max; }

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

        [Serializable]
        public struct MinMaxGradient
        {
            ParticleSystemGradientMode m_mode;
            Color m_colorMin, m_colorMax;
            Gradient m_gradientMin, m_gradientMax;

            public MinMaxGradient(Color color) { m_mode = ParticleSystemGradientMode.Color; m_colorMin = m_colorMax = color; m_gradientMin = m_gradientMax = null; }
            public MinMaxGradient(Color min, Color max) { m_mode = ParticleSystemGradientMode.TwoColors; m_colorMin = min; m_colorMax = max; m_gradientMin = m_gradientMax = null; }
            public MinMaxGradient(Gradient gradient) { m_mode = ParticleSystemGradientMode.Gradient; m_colorMin = m_colorMax = Color.white; m_gradientMin = null; m_gradientMax = gradient; }
            public MinMaxGradient(Gradient min, Gradient max) { m_mode = ParticleSystemGradientMode.TwoGradients; m_colorMin = m_colorMax = Color.white; m_gradientMin = min; m_gradientMax = max; }

            public ParticleSystemGradientMode mode { get { return m_mode; } set { m_mode = value; } }
            public Color color { get { return m_colorMax; } set { m_colorMax = value; } }
            public Color colorMin { get { return m_colorMin; } set { m_colorMin = value; } }
            public Color colorMax { get { return m_colorMax; } set { m_colorMax = value; } }
            public Gradient gradient { get { return m_gradientMax; } set { m_gradientMax = value; } }
            public Gradient gradientMin { get { return m_gradientMin; } set { m_gradientMin = value; } }
            public Gradient gradientMax { get { return m_gradientMax; } set { m_gradientMax = value; } }

            public Color Evaluate(float time) { return Evaluate(time, 1f); }
            public Color Evaluate(float time, float lerpFactor)
            {
                switch (m_mode)
                {
                    case ParticleSystemGradientMode.Color: return m_colorMax;
                    case ParticleSystemGradientMode.TwoColors: return Color.Lerp(m_colorMin, m_colorMax, lerpFactor);
                    case ParticleSystemGradientMode.Gradient:
                    case ParticleSystemGradientMode.RandomColor: return m_gradientMax == null ? Color.white : m_gradientMax.Evaluate(time);
                    default:
                        Color a = m_gradientMin == null ? Color.white : m_gradientMin.Evaluate(time), b = m_gradientMax == null ? Color.white : m_gradientMax.Evaluate(time);
                        return Color.Lerp(a, b, lerpFactor);
                }
            }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
        }

        public struct Burst
        {
            public Burst(float time, short count) : this(time, (MinMaxCurve)count, 1, 0.01f) { }
            public Burst(float time, short minCount, short maxCount) : this(time, new MinMaxCurve(minCount, maxCount), 1, 0.01f) { }
            public Burst(float time, MinMaxCurve count) : this(time, count, 1, 0.01f) { }
            public Burst(float time, MinMaxCurve count, int cycleCount, float repeatInterval)
            {
                this.time = time; this.count = count; this.cycleCount = cycleCount; this.repeatInterval = repeatInterval; probability = 1f;
            }
            public float time { get; set; }
            public MinMaxCurve count { get; set; }
            public short minCount { get { return (short)count.constantMin; } set { MinMaxCurve c = count; c.constantMin = value; count = c; } }
            public short maxCount { get { return (short)count.constantMax; } set { MinMaxCurve c = count; c.constantMax = value; count = c; } }
            public int cycleCount { get; set; }
            public float repeatInterval { get; set; }
            public float probability { get; set; }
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
            public MinMaxGradient startColor = Color.white;
            public ParticleSystemSimulationSpace simulationSpace = ParticleSystemSimulationSpace.Local;
            public ParticleSystemScalingMode scalingMode = ParticleSystemScalingMode.Local;
            public ParticleSystemStopAction stopAction;
            public ParticleSystemCullingMode cullingMode;
            public ParticleSystemEmitterVelocityMode emitterVelocityMode;
            public Transform customSimulationSpace;
            public int maxParticles = 1000;

            public bool emissionEnabled = true;
            public MinMaxCurve rateOverTime = 10f, rateOverDistance = 0f;
            public float rateOverTimeMultiplier = 1f, rateOverDistanceMultiplier = 1f;
            public Burst[] bursts = new Burst[0];

            public bool shapeEnabled = true;
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public float radius = 1f, angle = 25f, arc = 360f, length = 5f, randomDirectionAmount;
            public Vector3 shapePosition, shapeRotation, shapeScale = Vector3.one;
            public Mesh shapeMesh;

            public bool colorOverLifetimeEnabled;
            public MinMaxGradient colorOverLifetime = Color.white;
            public bool sizeOverLifetimeEnabled;
            public MinMaxCurve sizeOverLifetime = 1f;
            public bool velocityOverLifetimeEnabled;
            public MinMaxCurve velocityX = 0f, velocityY = 0f, velocityZ = 0f;
            public bool rotationOverLifetimeEnabled;
            public MinMaxCurve angularVelocity = 0f;
            public bool textureSheetEnabled;
            public int numTilesX = 1, numTilesY = 1, cycleCount = 1;
        }

        enum State { Stopped, Playing, Paused }

        readonly Data d = new Data();
        // playback state (not copied by Instantiate)
        [NonSerialized] State m_state;
        [NonSerialized] bool m_emitting;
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
                    m_state = State.Playing; m_emitting = true; m_startTime = m_created; m_stopAt = -1f;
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
        public bool isPaused { get { return CurrentState == State.Paused; } }
        public bool isStopped { get { return CurrentState == State.Stopped; } }
        public bool isEmitting { get { return CurrentState == State.Playing && m_emitting && SystemTime < EmitEnd; } }
        public int particleCount { get { State s = CurrentState; return s == State.Stopped ? 0 : AliveAt(SystemTime); } }
        public float totalTime { get { return SystemTime; } }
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
        public bool useAutoRandomSeed { get; set; } = true;
        public bool proceduralSimulationSupported { get { return true; } }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            if (!isStopped) return true;
            if (withChildren) foreach (ParticleSystem c in Children()) if (!c.isStopped) return true;
            return false;
        }

        IEnumerable<ParticleSystem> Children()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
                if (ps != this) yield return ps;
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            State s = CurrentState;
            m_touched = true;
            if (s == State.Paused) m_startTime = Clock - m_pausedAt / Math.Max(0.0001f, d.simulationSpeed);
            else if (s == State.Stopped) { m_startTime = Clock; m_emitted.Clear(); m_clearedAt = -1f; }
            m_stopAt = -1f;
            m_state = State.Playing;
            m_emitting = true;
            if (withChildren) foreach (ParticleSystem c in Children()) c.Play(false);
        }

        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            State s = CurrentState;
            m_touched = true;
            if (s == State.Playing) { m_pausedAt = SystemTime; m_state = State.Paused; }
            if (withChildren) foreach (ParticleSystem c in Children()) c.Pause(false);
        }

        public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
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
            m_emitting = false;
            if (withChildren) foreach (ParticleSystem c in Children()) c.Stop(false, stopBehavior);
        }

        public void Clear() { Clear(true); }
        // drops the live particles: only what is emitted from now on counts
        public void Clear(bool withChildren)
        {
            State s = CurrentState;
            m_emitted.Clear();
            if (s != State.Stopped) m_clearedAt = SystemTime;
            if (withChildren) foreach (ParticleSystem c in Children()) c.Clear(false);
        }

        public void Simulate(float t) { Simulate(t, true, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true, true); }
        public void Simulate(float t, bool withChildren, bool restart) { Simulate(t, withChildren, restart, true); }
        // leaves the system paused at the simulated time
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep)
        {
            State s = CurrentState;
            m_touched = true;
            float baseTime = restart || s == State.Stopped ? 0f : SystemTime;
            if (restart) { m_emitted.Clear(); m_stopAt = -1f; m_clearedAt = -1f; }
            m_pausedAt = baseTime + t;
            m_state = State.Paused;
            m_emitting = true;
            if (withChildren) foreach (ParticleSystem c in Children()) c.Simulate(t, false, restart, fixedTimeStep);
        }

        public void Emit(int count)
        {
            State s = CurrentState;
            if (s == State.Stopped)
            {
                // emitting into a stopped system shows the particles without starting emission
                m_touched = true;
                m_state = State.Playing; m_startTime = Clock; m_emitting = false; m_stopAt = 0f; m_clearedAt = -1f;
            }
            m_emitted.Add(new KeyValuePair<float, int>(SystemTime, count));
        }
        public void TriggerSubEmitter(int subEmitterIndex) { }

        // ---- modules ----
        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }
        public SizeOverLifetimeModule sizeOverLifetime { get { return new SizeOverLifetimeModule(this); } }
        public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule(this); } }
        public RotationOverLifetimeModule rotationOverLifetime { get { return new RotationOverLifetimeModule(this); } }
        public TextureSheetAnimationModule textureSheetAnimation { get { return new TextureSheetAnimationModule(this); } }

        // obsolete flat accessors the engine still offers
        public float duration { get { return d.duration; } }
        public bool loop { get { return d.loop; } set { d.loop = value; } }
        public bool playOnAwake { get { return d.playOnAwake; } set { d.playOnAwake = value; } }
        public float startDelay { get { return d.startDelay.constant; } set { d.startDelay = value; } }
        public float startLifetime { get { return d.startLifetime.constant; } set { d.startLifetime = value; } }
        public float startSpeed { get { return d.startSpeed.constant; } set { d.startSpeed = value; } }
        public float startSize { get { return d.startSize.constant; } set { d.startSize = value; } }
        public Color startColor { get { return d.startColor.color; } set { d.startColor = value; } }
        public float playbackSpeed { get { return d.simulationSpeed; } set { d.simulationSpeed = value; } }
        public int maxParticles { get { return d.maxParticles; } set { d.maxParticles = value; } }
        public float emissionRate { get { return d.rateOverTime.constant; } set { d.rateOverTime = value; } }
        public bool enableEmission { get { return d.emissionEnabled; } set { d.emissionEnabled = value; } }
        public float gravityModifier { get { return d.gravityModifier.constant; } set { d.gravityModifier = value; } }
        public ParticleSystemSimulationSpace simulationSpace { get { return d.simulationSpace; } set { d.simulationSpace = value; } }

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
            public bool prewarm { get { return D.prewarm; } set { D.prewarm = value; } }
            public MinMaxCurve startDelay { get { return D.startDelay; } set { D.startDelay = value; } }
            public float startDelayMultiplier { get { return D.startDelayMultiplier; } set { D.startDelayMultiplier = value; } }
            public MinMaxCurve startLifetime { get { return D.startLifetime; } set { D.startLifetime = value; } }
            public float startLifetimeMultiplier { get { return D.startLifetimeMultiplier; } set { D.startLifetimeMultiplier = value; } }
            public MinMaxCurve startSpeed { get { return D.startSpeed; } set { D.startSpeed = value; } }
            public float startSpeedMultiplier { get { return D.startSpeedMultiplier; } set { D.startSpeedMultiplier = value; } }
            public bool startSize3D { get { return D.startSize3D; } set { D.startSize3D = value; } }
            public MinMaxCurve startSize { get { return D.startSize; } set { D.startSize = value; } }
            public float startSizeMultiplier { get { return D.startSizeMultiplier; } set { D.startSizeMultiplier = value; } }
            public MinMaxCurve startSizeX { get { return D.startSizeX; } set { D.startSizeX = value; } }
            public float startSizeXMultiplier { get { return D.startSizeXMultiplier; } set { D.startSizeXMultiplier = value; } }
            public MinMaxCurve startSizeY { get { return D.startSizeY; } set { D.startSizeY = value; } }
            public float startSizeYMultiplier { get { return D.startSizeYMultiplier; } set { D.startSizeYMultiplier = value; } }
            public MinMaxCurve startSizeZ { get { return D.startSizeZ; } set { D.startSizeZ = value; } }
            public float startSizeZMultiplier { get { return D.startSizeZMultiplier; } set { D.startSizeZMultiplier = value; } }
            public bool startRotation3D { get { return D.startRotation3D; } set { D.startRotation3D = value; } }
            public MinMaxCurve startRotation { get { return D.startRotation; } set { D.startRotation = value; } }
            public float startRotationMultiplier { get { return D.startRotationMultiplier; } set { D.startRotationMultiplier = value; } }
            public MinMaxCurve startRotationX { get { return D.startRotationX; } set { D.startRotationX = value; } }
            public MinMaxCurve startRotationY { get { return D.startRotationY; } set { D.startRotationY = value; } }
            public MinMaxCurve startRotationZ { get { return D.startRotationZ; } set { D.startRotationZ = value; } }
            public float flipRotation { get { return D.flipRotation; } set { D.flipRotation = value; } }
            public MinMaxGradient startColor { get { return D.startColor; } set { D.startColor = value; } }
            public MinMaxCurve gravityModifier { get { return D.gravityModifier; } set { D.gravityModifier = value; } }
            public float gravityModifierMultiplier { get { return D.gravityModifierMultiplier; } set { D.gravityModifierMultiplier = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return D.simulationSpace; } set { D.simulationSpace = value; } }
            public Transform customSimulationSpace { get { return D.customSimulationSpace; } set { D.customSimulationSpace = value; } }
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
            public bool useUnscaledTime { get { return D.useUnscaledTime; } set { D.useUnscaledTime = value; } }
            public ParticleSystemScalingMode scalingMode { get { return D.scalingMode; } set { D.scalingMode = value; } }
            public bool playOnAwake { get { return D.playOnAwake; } set { D.playOnAwake = value; } }
            public int maxParticles { get { return D.maxParticles; } set { D.maxParticles = Math.Max(0, value); } }
            public ParticleSystemEmitterVelocityMode emitterVelocityMode { get { return D.emitterVelocityMode; } set { D.emitterVelocityMode = value; } }
            public ParticleSystemStopAction stopAction { get { return D.stopAction; } set { D.stopAction = value; } }
            public ParticleSystemCullingMode cullingMode { get { return D.cullingMode; } set { D.cullingMode = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_ps;
            internal EmissionModule(ParticleSystem ps) { m_ps = ps; }
            Data D { get { return m_ps.d; } }

            public bool enabled { get { return D.emissionEnabled; } set { D.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return D.rateOverTime; } set { D.rateOverTime = value; } }
            public float rateOverTimeMultiplier { get { return D.rateOverTimeMultiplier; } set { D.rateOverTimeMultiplier = value; } }
            public MinMaxCurve rateOverDistance { get { return D.rateOverDistance; } set { D.rateOverDistance = value; } }
            public float rateOverDistanceMultiplier { get { return D.rateOverDistanceMultiplier; } set { D.rateOverDistanceMultiplier = value; } }
            [Obsolete] public MinMaxCurve rate { get { return D.rateOverTime; } set { D.rateOverTime = value; } }
            public int burstCount { get { return D.bursts.Length; } set { Array.Resize(ref D.bursts, Math.Max(0, value)); } }
            public void SetBursts(Burst[] bursts) { D.bursts = bursts == null ? new Burst[0] : (Burst[])bursts.Clone(); }
            public void SetBursts(Burst[] bursts, int size) { Burst[] b = new Burst[size]; Array.Copy(bursts, b, Math.Min(size, bursts.Length)); D.bursts = b; }
            public int GetBursts(Burst[] bursts) { int n = Math.Min(bursts.Length, D.bursts.Length); Array.Copy(D.bursts, bursts, n); return n; }
            public Burst GetBurst(int index) { return D.bursts[index]; }
            public void SetBurst(int index, Burst burst) { D.bursts[index] = burst; }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem m_ps;
            internal ShapeModule(ParticleSystem ps) { m_ps = ps; }
            Data D { get { return m_ps.d; } }

            public bool enabled { get { return D.shapeEnabled; } set { D.shapeEnabled = value; } }
            public ParticleSystemShapeType shapeType { get { return D.shapeType; } set { D.shapeType = value; } }
            public float radius { get { return D.radius; } set { D.radius = value; } }
            public float angle { get { return D.angle; } set { D.angle = value; } }
            public float arc { get { return D.arc; } set { D.arc = value; } }
            public float length { get { return D.length; } set { D.length = value; } }
            public float randomDirectionAmount { get { return D.randomDirectionAmount; } set { D.randomDirectionAmount = value; } }
            public Vector3 position { get { return D.shapePosition; } set { D.shapePosition = value; } }
            public Vector3 rotation { get { return D.shapeRotation; } set { D.shapeRotation = value; } }
            public Vector3 scale { get { return D.shapeScale; } set { D.shapeScale = value; } }
            public Mesh mesh { get { return D.shapeMesh; } set { D.shapeMesh = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem m_ps;
            internal ColorOverLifetimeModule(ParticleSystem ps) { m_ps = ps; }
            public bool enabled { get { return m_ps.d.colorOverLifetimeEnabled; } set { m_ps.d.colorOverLifetimeEnabled = value; } }
            public MinMaxGradient color { get { return m_ps.d.colorOverLifetime; } set { m_ps.d.colorOverLifetime = value; } }
        }

        public struct SizeOverLifetimeModule
        {
            readonly ParticleSystem m_ps;
            internal SizeOverLifetimeModule(ParticleSystem ps) { m_ps = ps; }
            public bool enabled { get { return m_ps.d.sizeOverLifetimeEnabled; } set { m_ps.d.sizeOverLifetimeEnabled = value; } }
            public MinMaxCurve size { get { return m_ps.d.sizeOverLifetime; } set { m_ps.d.sizeOverLifetime = value; } }
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem m_ps;
            internal VelocityOverLifetimeModule(ParticleSystem ps) { m_ps = ps; }
            public bool enabled { get { return m_ps.d.velocityOverLifetimeEnabled; } set { m_ps.d.velocityOverLifetimeEnabled = value; } }
            public MinMaxCurve x { get { return m_ps.d.velocityX; } set { m_ps.d.velocityX = value; } }
            public MinMaxCurve y { get { return m_ps.d.velocityY; } set { m_ps.d.velocityY = value; } }
            public MinMaxCurve z { get { return m_ps.d.velocityZ; } set { m_ps.d.velocityZ = value; } }
        }

        public struct RotationOverLifetimeModule
        {
            readonly ParticleSystem m_ps;
            internal RotationOverLifetimeModule(ParticleSystem ps) { m_ps = ps; }
            public bool enabled { get { return m_ps.d.rotationOverLifetimeEnabled; } set { m_ps.d.rotationOverLifetimeEnabled = value; } }
            public MinMaxCurve z { get { return m_ps.d.angularVelocity; } set { m_ps.d.angularVelocity = value; } }
        }

        public struct TextureSheetAnimationModule
        {
            readonly ParticleSystem m_ps;
            internal TextureSheetAnimationModule(ParticleSystem ps) { m_ps = ps; }
            public bool enabled { get { return m_ps.d.textureSheetEnabled; } set { m_ps.d.textureSheetEnabled = value; } }
            public int numTilesX { get { return m_ps.d.numTilesX; } set { m_ps.d.numTilesX = value; } }
            public int numTilesY { get { return m_ps.d.numTilesY; } set { m_ps.d.numTilesY = value; } }
            public int cycleCount { get { return m_ps.d.cycleCount; } set { m_ps.d.cycleCount = value; } }
        }
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; } = ParticleSystemRenderMode.Billboard;
        public Mesh mesh { get; set; }
        public Material trailMaterial { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
        public float minParticleSize { get; set; }
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
        public float cameraVelocityScale { get; set; }
        public float normalDirection { get; set; } = 1f;
        public float sortingFudge { get; set; }
        public ParticleSystemSortMode sortMode { get; set; }
        public ParticleSystemRenderSpace alignment { get; set; }
        public Vector3 pivot { get; set; }
        public bool enableGPUInstancing { get; set; }
        public int meshCount { get { return mesh != null ? 1 : 0; } }
    }
}
