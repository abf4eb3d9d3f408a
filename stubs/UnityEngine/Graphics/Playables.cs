// Stand-in for UnityEngine.Playables, UnityEngine.Animations (playables) and UnityEngine.Timeline:
// a real playable graph (nodes, ports, weights, time, outputs) whose Play/
// Evaluate/Stop/Destroy call the PlayableBehaviour hooks in the engine's order, and a
// PlayableDirector that builds the graph from its PlayableAsset and advances it with Time.
// Nothing is posed.
using System;
using System.Collections.Generic;
using UnityEngine.Animations;

namespace UnityEngine
{
    public interface IExposedPropertyTable
    {
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1, Delayed = 2 }
    public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }
    public enum DirectorUpdateMode { DSPClock = 0, GameTime = 1, UnscaledGameTime = 2, Manual = 3 }

    public interface IPlayable { PlayableHandle GetHandle(); }
    public interface IPlayableOutput { PlayableOutputHandle GetHandle(); }
    public interface IPlayableBehaviour
    {
        void OnGraphStart(Playable playable);
        void OnGraphStop(Playable playable);
        void OnPlayableCreate(Playable playable);
        void OnPlayableDestroy(Playable playable);
        void OnBehaviourPlay(Playable playable, FrameData info);
        void OnBehaviourPause(Playable playable, FrameData info);
        void PrepareFrame(Playable playable, FrameData info);
        void ProcessFrame(Playable playable, FrameData info, object playerData);
    }
    public interface IPlayableAsset
    {
    }
    // ---- graph internals ----
    internal sealed class GraphData
    {
        public bool valid = true, playing, started;
        public readonly List<PlayableNode> nodes = new List<PlayableNode>();
        public readonly List<OutputData> outputs = new List<OutputData>();
    }

    internal sealed class PlayableNode
    {
        public GraphData graph;
        public readonly List<PlayableNode> inputs = new List<PlayableNode>();
        public readonly List<float> weights = new List<float>();
        public readonly List<PlayableNode> outputs = new List<PlayableNode>();
        public double time;
        public bool behaviourPlaying, destroyed;
        public IPlayableBehaviour behaviour;
        public bool Valid { get { return !destroyed && graph != null && graph.valid; } }
    }

    internal sealed class OutputData
    {
        public GraphData graph;
        public PlayableNode source;
        public bool destroyed;
    }

    public struct PlayableHandle : IEquatable<PlayableHandle>
    {
        internal PlayableNode m_node;
        internal PlayableHandle(PlayableNode n) { m_node = n; }
        public static PlayableHandle Null { get { return new PlayableHandle(); } }
        public bool IsValid() { return m_node != null && m_node.Valid; }
        public bool Equals(PlayableHandle other) { return ReferenceEquals(m_node, other.m_node); }
        public override bool Equals(object p) { return p is PlayableHandle h && Equals(h); }
        public override int GetHashCode() { return m_node == null ? 0 : m_node.GetHashCode(); }
        public static bool operator ==(PlayableHandle x, PlayableHandle y) { return x.Equals(y); }
        public static bool operator !=(PlayableHandle x, PlayableHandle y) { return !x.Equals(y); }
        internal PlayableNode Node
        {
            get
            {
                if (!IsValid()) throw new InvalidOperationException("This PlayableHandle is not valid.");
                return m_node;
            }
        }
    }

    public struct PlayableOutputHandle : IEquatable<PlayableOutputHandle>
    {
        internal OutputData m_output;
        internal PlayableOutputHandle(OutputData o) { m_output = o; }
        public static PlayableOutputHandle Null { get { return new PlayableOutputHandle(); } }
        public bool IsValid() { return m_output != null && !m_output.destroyed && m_output.graph.valid; }
        public bool Equals(PlayableOutputHandle other) { return ReferenceEquals(m_output, other.m_output); }
        public override bool Equals(object p) { return p is PlayableOutputHandle h && Equals(h); }
        public override int GetHashCode() { return m_output == null ? 0 : m_output.GetHashCode(); }
        internal OutputData Output
        {
            get
            {
                if (!IsValid()) throw new InvalidOperationException("This PlayableOutputHandle is not valid.");
                return m_output;
            }
        }
    }

    /// <summary>
    /// FrameData has no members here, while Unity's carries per-frame values such as deltaTime and
    /// weight; every hook in this stub receives a default instance.
    /// </summary>
    public struct FrameData
    {
    }

    public struct Playable : IPlayable, IEquatable<Playable>
    {
        internal PlayableHandle m_handle;
        internal Playable(PlayableHandle handle) { m_handle = handle; }

        public static Playable Null { get { return new Playable(PlayableHandle.Null); } }
        public static Playable Create(PlayableGraph graph) { return Create(graph, 0); }
        public static Playable Create(PlayableGraph graph, int inputCount)
        {
            return new Playable(graph.CreateNode(inputCount, null));
        }

        public PlayableHandle GetHandle() { return m_handle; }
        public bool Equals(Playable other) { return m_handle == other.m_handle; }
        public override bool Equals(object other) { return other is Playable p && Equals(p); }
        public override int GetHashCode() { return m_handle.GetHashCode(); }
    }

    public struct PlayableGraph
    {
        internal GraphData m_data;
        internal PlayableGraph(GraphData d) { m_data = d; }

        public static PlayableGraph Create() { return new PlayableGraph(new GraphData()); }

        GraphData Data
        {
            get
            {
                if (!IsValid()) throw new InvalidOperationException("This PlayableGraph is not valid.");
                return m_data;
            }
        }

        public bool IsValid() { return m_data != null && m_data.valid; }

        internal PlayableHandle CreateNode(int inputCount, IPlayableBehaviour behaviour)
        {
            PlayableNode n = new PlayableNode { graph = Data, behaviour = behaviour };
            for (int i = 0; i < inputCount; i++) { n.inputs.Add(null); n.weights.Add(0f); }
            m_data.nodes.Add(n);
            PlayableHandle h = new PlayableHandle(n);
            behaviour?.OnPlayableCreate(new Playable(h));
            return h;
        }

        internal OutputData CreateOutput()
        {
            OutputData o = new OutputData { graph = Data };
            m_data.outputs.Add(o);
            return o;
        }

        public void Disconnect<U>(U input, int inputPort) where U : struct, IPlayable
        {
            PlayableNode d = input.GetHandle().Node;
            if (inputPort < 0 || inputPort >= d.inputs.Count || d.inputs[inputPort] == null) return;
            d.inputs[inputPort].outputs.Remove(d);
            d.inputs[inputPort] = null;
        }

        public void DestroyPlayable<U>(U playable) where U : struct, IPlayable { DestroyNode(playable.GetHandle().Node); }

        static void DestroyNode(PlayableNode n)
        {
            if (n.destroyed) return;
            for (int i = 0; i < n.inputs.Count; i++) if (n.inputs[i] != null) { n.inputs[i].outputs.Remove(n); n.inputs[i] = null; }
            foreach (PlayableNode o in n.outputs.ToArray())
                for (int i = 0; i < o.inputs.Count; i++) if (o.inputs[i] == n) o.inputs[i] = null;
            n.outputs.Clear();
            n.behaviour?.OnPlayableDestroy(new Playable(new PlayableHandle(n)));
            n.destroyed = true;
            n.graph.nodes.Remove(n);
        }

        // ---- running ----
        public void Play()
        {
            GraphData g = Data;
            if (g.playing) return;
            g.playing = true;
            if (!g.started)
            {
                g.started = true;
                foreach (PlayableNode n in g.nodes.ToArray()) n.behaviour?.OnGraphStart(new Playable(new PlayableHandle(n)));
            }
            foreach (PlayableNode n in g.nodes.ToArray()) SetBehaviourPlaying(n, true);
        }

        public void Stop()
        {
            GraphData g = Data;
            if (!g.playing) return;
            foreach (PlayableNode n in g.nodes.ToArray()) SetBehaviourPlaying(n, false);
            g.playing = false;
            if (g.started)
            {
                g.started = false;
                foreach (PlayableNode n in g.nodes.ToArray()) n.behaviour?.OnGraphStop(new Playable(new PlayableHandle(n)));
            }
        }

        internal static void SetBehaviourPlaying(PlayableNode n, bool playing)
        {
            if (n.behaviour == null || n.behaviourPlaying == playing || n.destroyed) return;
            n.behaviourPlaying = playing;
            Playable p = new Playable(new PlayableHandle(n));
            if (playing) n.behaviour.OnBehaviourPlay(p, new FrameData()); else n.behaviour.OnBehaviourPause(p, new FrameData());
        }

        // runs the frame hooks from each output down: PrepareFrame over the whole graph, then ProcessFrame
        public void Evaluate(float deltaTime)
        {
            // The deltaTime argument is never used, so no node's time moves forward; Unity's
            // Evaluate advances the local time of the graph's playables by deltaTime.
            GraphData g = Data;
            HashSet<PlayableNode> visited = new HashSet<PlayableNode>();
            foreach (OutputData o in g.outputs.ToArray())
                if (!o.destroyed && o.source != null) Walk(o.source, visited, true);
            visited.Clear();
            foreach (OutputData o in g.outputs.ToArray())
                if (!o.destroyed && o.source != null) Walk(o.source, visited, false);
        }

        static void Walk(PlayableNode n, HashSet<PlayableNode> visited, bool prepare)
        {
            if (n == null || n.destroyed || !visited.Add(n)) return;
            Playable p = new Playable(new PlayableHandle(n));
            // ProcessFrame always gets null as playerData, while Unity passes the user data bound
            // to the output being evaluated.
            if (prepare) n.behaviour?.PrepareFrame(p, new FrameData());
            else n.behaviour?.ProcessFrame(p, new FrameData(), null);
            foreach (PlayableNode i in n.inputs) Walk(i, visited, prepare);
        }

        public void Destroy()
        {
            GraphData g = Data;
            Stop();
            foreach (PlayableNode n in g.nodes.ToArray()) DestroyNode(n);
            foreach (OutputData o in g.outputs) o.destroyed = true;
            g.outputs.Clear();
            g.valid = false;
        }
    }

    public static class PlayableExtensions
    {
        static PlayableNode N<U>(U p) where U : struct, IPlayable { return p.GetHandle().Node; }

        public static bool IsValid<U>(this U playable) where U : struct, IPlayable { return playable.GetHandle().IsValid(); }
        public static void Destroy<U>(this U playable) where U : struct, IPlayable { playable.GetGraph().DestroyPlayable(playable); }
        public static PlayableGraph GetGraph<U>(this U playable) where U : struct, IPlayable { return new PlayableGraph(N(playable).graph); }
        public static void SetTime<U>(this U playable, double value) where U : struct, IPlayable
        {
            N(playable).time = value;
        }

        public static int GetInputCount<U>(this U playable) where U : struct, IPlayable { return N(playable).inputs.Count; }
        public static Playable GetInput<U>(this U playable, int inputPort) where U : struct, IPlayable
        {
            PlayableNode n = N(playable);
            return inputPort >= 0 && inputPort < n.inputs.Count && n.inputs[inputPort] != null ? new Playable(new PlayableHandle(n.inputs[inputPort])) : Playable.Null;
        }
        public static void SetInputWeight<U>(this U playable, int inputIndex, float weight) where U : struct, IPlayable
        {
            PlayableNode n = N(playable);
            if (inputIndex < 0 || inputIndex >= n.weights.Count) throw new ArgumentOutOfRangeException("inputIndex");
            n.weights[inputIndex] = weight;
        }
    }

    public abstract class PlayableBehaviour : IPlayableBehaviour, ICloneable
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
        [Obsolete] public virtual void OnBehaviourDelay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareData(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
        public virtual object Clone() { return MemberwiseClone(); }
    }

    public struct ScriptPlayableOutput : IPlayableOutput
    {
        PlayableOutputHandle m_handle;
        internal ScriptPlayableOutput(PlayableOutputHandle h) { m_handle = h; }
        public static ScriptPlayableOutput Null { get { return new ScriptPlayableOutput(PlayableOutputHandle.Null); } }
        public static ScriptPlayableOutput Create(PlayableGraph graph, string name)
        {
            // The name argument is ignored, so the output has no name; Unity stores it as the
            // output's name.
            return new ScriptPlayableOutput(new PlayableOutputHandle(graph.CreateOutput()));
        }
        public PlayableOutputHandle GetHandle() { return m_handle; }
    }

    public static class PlayableOutputExtensions
    {
        static OutputData O<U>(U o) where U : struct, IPlayableOutput { return o.GetHandle().Output; }
        public static void SetSourcePlayable<U, V>(this U output, V value) where U : struct, IPlayableOutput where V : struct, IPlayable { SetSourcePlayable(output, value, 0); }
        public static void SetSourcePlayable<U, V>(this U output, V value, int port) where U : struct, IPlayableOutput where V : struct, IPlayable
        {
            OutputData o = O(output);
            // The port argument is ignored and the source is always the node itself; in Unity the
            // port selects which output port of the source playable feeds this output.
            o.source = value.GetHandle().m_node;
        }
    }

    public struct PlayableBinding
    {
        public static readonly PlayableBinding[] None = new PlayableBinding[0];
        public static readonly double DefaultDuration = double.PositiveInfinity;
    }

    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        public virtual double duration { get { return PlayableBinding.DefaultDuration; } }
    }

    public class PlayableDirector : Behaviour, IExposedPropertyTable, IMediaTicked
    {
        // playback state (not copied by Instantiate)
        [NonSerialized] PlayableGraph m_graph;
        [NonSerialized] Playable m_root;
        [NonSerialized] double m_time;
        [NonSerialized] float m_lastSync;
        [NonSerialized] PlayState m_state = PlayState.Paused;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> stopped;

        public PlayableDirector()
        {
            m_lastSync = Clock;
            MediaClock.Register(this);
        }

        /// <summary>
        /// DSPClock is treated like GameTime and reads Time.time, while Unity drives a director in
        /// that mode from the audio DSP clock.
        /// </summary>
        float Clock { get { return timeUpdateMode == DirectorUpdateMode.UnscaledGameTime ? Time.unscaledTime : Time.time; } }

        public PlayableAsset playableAsset { get; set; }
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.Hold;
        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;
        public bool playOnAwake { get; set; } = true;
        public double initialTime { get; set; }
        public double duration { get { return playableAsset != null ? playableAsset.duration : 0.0; } }
        public double time
        {
            get { Sync(); return m_time; }
            set { Sync(); m_time = value; if (m_graph.IsValid() && m_root.IsValid()) m_root.SetTime(value); }
        }

        void Sync()
        {
            float now = Clock;
            float dt = now - m_lastSync;
            m_lastSync = now;
            if (dt <= 0f || m_destroyed || m_state != PlayState.Playing || timeUpdateMode == DirectorUpdateMode.Manual || !isActiveAndEnabled) return;
            Advance(dt);
        }
        void IMediaTicked.Sync() { Sync(); }

        void Advance(float dt)
        {
            m_time += dt;
            double d = duration;
            if (d > 0 && m_time >= d && !double.IsInfinity(d))
            {
                switch (extrapolationMode)
                {
                    case DirectorWrapMode.Loop: m_time %= d; if (m_root.IsValid()) m_root.SetTime(m_time); break;
                    case DirectorWrapMode.Hold: m_time = d; break;
                    default: Evaluate(dt); Stop(); return;
                }
            }
            if (m_graph.IsValid()) m_graph.Evaluate(dt);
        }

        public void RebuildGraph()
        {
            if (m_graph.IsValid()) m_graph.Destroy();
            m_graph = PlayableGraph.Create();
            m_root = playableAsset != null ? playableAsset.CreatePlayable(m_graph, gameObject) : Playable.Null;
            if (m_root.IsValid())
            {
                ScriptPlayableOutput output = ScriptPlayableOutput.Create(m_graph, name);
                output.SetSourcePlayable(m_root);
                m_root.SetTime(m_time);
            }
        }

        public void Play()
        {
            Sync();
            if (m_state == PlayState.Playing) return;
            if (!m_graph.IsValid()) { m_time = initialTime; RebuildGraph(); }
            m_graph.Play();
            m_state = PlayState.Playing;
            played?.Invoke(this);
        }

        public void Stop()
        {
            bool wasActive = m_graph.IsValid();
            if (wasActive) m_graph.Destroy();
            m_graph = new PlayableGraph();
            m_root = Playable.Null;
            m_state = PlayState.Paused;
            m_time = initialTime;
            if (wasActive) stopped?.Invoke(this);
        }

        void Evaluate(float dt) { if (m_graph.IsValid()) m_graph.Evaluate(dt); }

        void IMediaTicked.EngineEnabled(bool on)
        {
            m_lastSync = Clock;
            if (on && playOnAwake && playableAsset != null && m_state != PlayState.Playing) Play();
        }
    }
}

namespace UnityEngine.Animations
{
    using UnityEngine.Playables;

    public struct AnimationMixerPlayable : IPlayable, IEquatable<AnimationMixerPlayable>
    {
        PlayableHandle m_handle;
        internal AnimationMixerPlayable(PlayableHandle h) { m_handle = h; }
        public static AnimationMixerPlayable Null { get { return new AnimationMixerPlayable(PlayableHandle.Null); } }
        public static AnimationMixerPlayable Create(PlayableGraph graph, int inputCount = 0, bool normalizeWeights = false)
        {
            // normalizeWeights is ignored and the node blends nothing, while Unity's mixer
            // rescales its input weights to sum to one when it is set.
            return new AnimationMixerPlayable(graph.CreateNode(inputCount, null));
        }
        public PlayableHandle GetHandle() { return m_handle; }
        public bool Equals(AnimationMixerPlayable other) { return m_handle == other.m_handle; }
        public override bool Equals(object other) { return other is AnimationMixerPlayable p && Equals(p); }
        public override int GetHashCode() { return m_handle.GetHashCode(); }
    }
}

namespace UnityEngine.Timeline
{
    using UnityEngine.Playables;

    public class TimelineClip
    {
        public double start { get; set; }
        public Object asset { get; set; }
    }
}
