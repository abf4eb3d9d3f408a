// Stand-in for UnityEngine.Playables, UnityEngine.Animations (playables) and UnityEngine.Timeline:
// a real playable graph (nodes, ports, weights, time, speed, play state, outputs) whose Play/
// Evaluate/Stop/Destroy call the PlayableBehaviour hooks in the engine's order, and a
// PlayableDirector that builds the graph from its PlayableAsset and advances it with Time.
// Animation playables keep their clip and target; nothing is posed.
using System;
using System.Collections.Generic;
using UnityEngine.Animations;

namespace UnityEngine
{
    public interface IExposedPropertyTable
    {
        void SetReferenceValue(PropertyName id, Object value);
        Object GetReferenceValue(PropertyName id, out bool idValid);
        void ClearReferenceValue(PropertyName id);
    }

    public struct PropertyName : IEquatable<PropertyName>
    {
        internal readonly int id;
        public PropertyName(string name) { id = name == null ? 0 : name.GetHashCode(); }
        public static implicit operator PropertyName(string name) { return new PropertyName(name); }
        public bool Equals(PropertyName other) { return id == other.id; }
        public override bool Equals(object other) { return other is PropertyName p && Equals(p); }
        public override int GetHashCode() { return id; }
        public static bool operator ==(PropertyName a, PropertyName b) { return a.id == b.id; }
        public static bool operator !=(PropertyName a, PropertyName b) { return a.id != b.id; }
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused = 0, Playing = 1, Delayed = 2 }
    public enum DirectorWrapMode { Hold = 0, Loop = 1, None = 2 }
    public enum DirectorUpdateMode { DSPClock = 0, GameTime = 1, UnscaledGameTime = 2, Manual = 3 }
    public enum DataStreamType { Animation = 0, Audio = 1, Texture = 2, None = 3 }
    public enum PlayableTraversalMode { Mix = 0, Passthrough = 1 }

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
        double duration { get; }
        IEnumerable<PlayableBinding> outputs { get; }
        Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }
    // ---- graph internals ----
    internal sealed class GraphData
    {
        public string name;
        public bool valid = true, playing, started;
        public ulong frameId;
        public DirectorUpdateMode updateMode = DirectorUpdateMode.GameTime;
        public IExposedPropertyTable resolver;
        public readonly List<PlayableNode> nodes = new List<PlayableNode>();
        public readonly List<OutputData> outputs = new List<OutputData>();
    }

    internal sealed class PlayableNode
    {
        public GraphData graph;
        public Type type;
        public readonly List<PlayableNode> inputs = new List<PlayableNode>();
        public readonly List<float> weights = new List<float>();
        public readonly List<PlayableNode> outputs = new List<PlayableNode>();
        public double time, previousTime, duration = double.MaxValue, speed = 1.0, delay;
        public PlayState state = PlayState.Playing;
        public bool done, propagateSetTime, behaviourPlaying, destroyed;
        public PlayableTraversalMode traversal = PlayableTraversalMode.Mix;
        public IPlayableBehaviour behaviour;
        public object extra;            // the clip of a clip playable, the options of a mixer
        public bool Valid { get { return !destroyed && graph != null && graph.valid; } }
    }

    internal sealed class OutputData
    {
        public GraphData graph;
        public string name;
        public Type type;
        public PlayableNode source;
        public int sourcePort;
        public float weight = 1f;
        public Object userData, referenceObject, target;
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

    public struct FrameData
    {
        public enum EvaluationType { Evaluate = 0, Playback = 1 }

        internal ulong m_frameId;
        internal float m_deltaTime, m_weight, m_effectiveWeight, m_effectiveSpeed;
        internal EvaluationType m_evaluationType;
        internal bool m_seekOccurred, m_timeLooped, m_timeHeld;
        internal PlayState m_effectivePlayState;
        internal PlayableOutput m_output;

        public ulong frameId { get { return m_frameId; } }
        public float deltaTime { get { return m_deltaTime; } }
        public float weight { get { return m_weight; } }
        public float effectiveWeight { get { return m_effectiveWeight; } }
        [Obsolete] public float effectiveParentDelay { get { return 0f; } }
        public float effectiveParentSpeed { get { return m_effectiveSpeed; } }
        public float effectiveSpeed { get { return m_effectiveSpeed; } }
        public EvaluationType evaluationType { get { return m_evaluationType; } }
        public bool seekOccurred { get { return m_seekOccurred; } }
        public bool timeLooped { get { return m_timeLooped; } }
        public bool timeHeld { get { return m_timeHeld; } }
        public PlayableOutput output { get { return m_output; } }
        public PlayState effectivePlayState { get { return m_effectivePlayState; } }
    }

    public struct Playable : IPlayable, IEquatable<Playable>
    {
        internal PlayableHandle m_handle;
        internal Playable(PlayableHandle handle) { m_handle = handle; }

        public static Playable Null { get { return new Playable(PlayableHandle.Null); } }
        public static Playable Create(PlayableGraph graph) { return Create(graph, 0); }
        public static Playable Create(PlayableGraph graph, int inputCount)
        {
            return new Playable(graph.CreateNode(typeof(Playable), inputCount, null));
        }

        public PlayableHandle GetHandle() { return m_handle; }
        public bool IsPlayableOfType<T>() where T : struct, IPlayable { return m_handle.IsValid() && m_handle.m_node.type == typeof(T); }
        public Type GetPlayableType() { return m_handle.IsValid() ? m_handle.m_node.type : null; }
        public bool Equals(Playable other) { return m_handle == other.m_handle; }
        public override bool Equals(object other) { return other is Playable p && Equals(p); }
        public override int GetHashCode() { return m_handle.GetHashCode(); }
    }

    public struct PlayableGraph
    {
        internal GraphData m_data;
        internal PlayableGraph(GraphData d) { m_data = d; }

        public static PlayableGraph Create() { return Create(null); }
        public static PlayableGraph Create(string name) { return new PlayableGraph(new GraphData { name = name }); }

        GraphData Data
        {
            get
            {
                if (!IsValid()) throw new InvalidOperationException("This PlayableGraph is not valid.");
                return m_data;
            }
        }

        public bool IsValid() { return m_data != null && m_data.valid; }
        public bool IsPlaying() { return IsValid() && m_data.playing; }
        public bool IsDone()
        {
            foreach (PlayableNode n in Data.nodes) if (!n.destroyed && n.outputs.Count == 0 && !n.done) return false;
            return true;
        }
        public string GetEditorName() { return Data.name ?? ""; }
        public DirectorUpdateMode GetTimeUpdateMode() { return Data.updateMode; }
        public void SetTimeUpdateMode(DirectorUpdateMode value) { Data.updateMode = value; }
        public IExposedPropertyTable GetResolver() { return Data.resolver; }
        public void SetResolver(IExposedPropertyTable resolver) { Data.resolver = resolver; }
        public int GetPlayableCount() { int n = 0; foreach (PlayableNode p in Data.nodes) if (!p.destroyed) n++; return n; }
        public int GetRootPlayableCount() { return Roots().Count; }
        public Playable GetRootPlayable(int index) { return new Playable(new PlayableHandle(Roots()[index])); }
        public int GetOutputCount() { return Data.outputs.Count; }
        public PlayableOutput GetOutput(int index) { return new PlayableOutput(new PlayableOutputHandle(Data.outputs[index])); }
        public int GetOutputCountByType<T>() where T : struct, IPlayableOutput { int n = 0; foreach (OutputData o in Data.outputs) if (o.type == typeof(T)) n++; return n; }

        List<PlayableNode> Roots()
        {
            List<PlayableNode> r = new List<PlayableNode>();
            foreach (PlayableNode n in Data.nodes) if (!n.destroyed && n.outputs.Count == 0) r.Add(n);
            return r;
        }

        internal PlayableHandle CreateNode(Type type, int inputCount, IPlayableBehaviour behaviour)
        {
            PlayableNode n = new PlayableNode { graph = Data, type = type, behaviour = behaviour };
            for (int i = 0; i < inputCount; i++) { n.inputs.Add(null); n.weights.Add(0f); }
            m_data.nodes.Add(n);
            PlayableHandle h = new PlayableHandle(n);
            behaviour?.OnPlayableCreate(new Playable(h));
            return h;
        }

        internal OutputData CreateOutput(Type type, string name)
        {
            OutputData o = new OutputData { graph = Data, type = type, name = name };
            m_data.outputs.Add(o);
            return o;
        }

        public bool Connect<U, V>(U source, int sourceOutputPort, V destination, int destinationInputPort)
            where U : struct, IPlayable where V : struct, IPlayable
        {
            PlayableNode s = source.GetHandle().Node, d = destination.GetHandle().Node;
            if (destinationInputPort < 0) return false;
            while (d.inputs.Count <= destinationInputPort) { d.inputs.Add(null); d.weights.Add(0f); }
            if (d.inputs[destinationInputPort] != null) return false;
            d.inputs[destinationInputPort] = s;
            s.outputs.Add(d);
            return true;
        }

        public void Disconnect<U>(U input, int inputPort) where U : struct, IPlayable
        {
            PlayableNode d = input.GetHandle().Node;
            if (inputPort < 0 || inputPort >= d.inputs.Count || d.inputs[inputPort] == null) return;
            d.inputs[inputPort].outputs.Remove(d);
            d.inputs[inputPort] = null;
        }

        public void DestroyPlayable<U>(U playable) where U : struct, IPlayable { DestroyNode(playable.GetHandle().Node); }
        public void DestroySubgraph<U>(U playable) where U : struct, IPlayable { DestroyTree(playable.GetHandle().Node); }
        public void DestroyOutput<U>(U output) where U : struct, IPlayableOutput { output.GetHandle().Output.destroyed = true; m_data.outputs.Remove(output.GetHandle().m_output); }

        void DestroyTree(PlayableNode n)
        {
            if (n == null || n.destroyed) return;
            foreach (PlayableNode i in n.inputs.ToArray()) DestroyTree(i);
            DestroyNode(n);
        }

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
            foreach (PlayableNode n in g.nodes.ToArray()) SetBehaviourPlaying(n, n.state == PlayState.Playing);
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
            FrameData info = new FrameData { m_frameId = n.graph.frameId, m_effectivePlayState = playing ? PlayState.Playing : PlayState.Paused, m_weight = 1f, m_effectiveWeight = 1f, m_effectiveSpeed = (float)n.speed };
            Playable p = new Playable(new PlayableHandle(n));
            if (playing) n.behaviour.OnBehaviourPlay(p, info); else n.behaviour.OnBehaviourPause(p, info);
        }

        public void Evaluate() { Evaluate(0f); }
        // advances the playing nodes by deltaTime (times their speed) and runs the frame hooks from each output down
        public void Evaluate(float deltaTime)
        {
            GraphData g = Data;
            g.frameId++;
            FrameData.EvaluationType type = g.playing ? FrameData.EvaluationType.Playback : FrameData.EvaluationType.Evaluate;
            HashSet<PlayableNode> visited = new HashSet<PlayableNode>();
            foreach (OutputData o in g.outputs.ToArray())
            {
                if (o.destroyed || o.source == null || o.source.destroyed) continue;
                PlayableOutput po = new PlayableOutput(new PlayableOutputHandle(o));
                Walk(o.source, deltaTime, o.weight, o.weight, 1f, type, po, o.userData ?? o.target, visited, true);
            }
            visited.Clear();
            foreach (OutputData o in g.outputs.ToArray())
            {
                if (o.destroyed || o.source == null || o.source.destroyed) continue;
                PlayableOutput po = new PlayableOutput(new PlayableOutputHandle(o));
                Walk(o.source, deltaTime, o.weight, o.weight, 1f, type, po, o.userData ?? o.target, visited, false);
            }
        }

        static void Walk(PlayableNode n, float dt, float weight, float effWeight, float parentSpeed, FrameData.EvaluationType type,
            PlayableOutput output, object playerData, HashSet<PlayableNode> visited, bool prepare)
        {
            if (n == null || n.destroyed || !visited.Add(n)) return;
            float speed = parentSpeed * (float)n.speed;
            FrameData info = new FrameData
            {
                m_frameId = n.graph.frameId, m_deltaTime = dt * speed, m_weight = weight, m_effectiveWeight = effWeight,
                m_effectiveSpeed = speed, m_evaluationType = type, m_output = output,
                m_effectivePlayState = n.state,
            };
            Playable p = new Playable(new PlayableHandle(n));
            if (prepare)
            {
                if (n.state == PlayState.Playing)
                {
                    n.previousTime = n.time;
                    n.time += dt * speed;
                    if (n.time >= n.duration) { n.done = true; info.m_timeHeld = true; }
                }
                n.behaviour?.PrepareFrame(p, info);
            }
            else n.behaviour?.ProcessFrame(p, info, playerData);
            for (int i = 0; i < n.inputs.Count; i++)
            {
                float w = n.traversal == PlayableTraversalMode.Passthrough ? weight : n.weights[i];
                Walk(n.inputs[i], n.state == PlayState.Playing ? dt : 0f, w, effWeight * w, speed, type, output, playerData, visited, prepare);
            }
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

        public static bool IsNull<U>(this U playable) where U : struct, IPlayable { return playable.GetHandle().m_node == null; }
        public static bool IsValid<U>(this U playable) where U : struct, IPlayable { return playable.GetHandle().IsValid(); }
        public static void Destroy<U>(this U playable) where U : struct, IPlayable { playable.GetGraph().DestroyPlayable(playable); }
        public static PlayableGraph GetGraph<U>(this U playable) where U : struct, IPlayable { return new PlayableGraph(N(playable).graph); }
        public static PlayState GetPlayState<U>(this U playable) where U : struct, IPlayable { return N(playable).state; }
        public static void Play<U>(this U playable) where U : struct, IPlayable
        {
            PlayableNode n = N(playable);
            n.state = PlayState.Playing;
            if (n.graph.playing) PlayableGraph.SetBehaviourPlaying(n, true);
        }
        public static void Pause<U>(this U playable) where U : struct, IPlayable
        {
            PlayableNode n = N(playable);
            n.state = PlayState.Paused;
            PlayableGraph.SetBehaviourPlaying(n, false);
        }
        public static void SetSpeed<U>(this U playable, double value) where U : struct, IPlayable { N(playable).speed = value; }
        public static double GetSpeed<U>(this U playable) where U : struct, IPlayable { return N(playable).speed; }
        public static void SetDuration<U>(this U playable, double value) where U : struct, IPlayable { N(playable).duration = value; }
        public static double GetDuration<U>(this U playable) where U : struct, IPlayable { return N(playable).duration; }
        public static void SetTime<U>(this U playable, double value) where U : struct, IPlayable
        {
            PlayableNode n = N(playable);
            n.previousTime = value; n.time = value; n.done = value >= n.duration;
            if (n.propagateSetTime)
                foreach (PlayableNode i in n.inputs) if (i != null) new Playable(new PlayableHandle(i)).SetTime(value);
        }
        public static double GetTime<U>(this U playable) where U : struct, IPlayable { return N(playable).time; }
        public static double GetPreviousTime<U>(this U playable) where U : struct, IPlayable { return N(playable).previousTime; }
        public static void SetDone<U>(this U playable, bool value) where U : struct, IPlayable { N(playable).done = value; }
        public static bool IsDone<U>(this U playable) where U : struct, IPlayable { return N(playable).done; }
        public static void SetPropagateSetTime<U>(this U playable, bool value) where U : struct, IPlayable { N(playable).propagateSetTime = value; }
        public static bool GetPropagateSetTime<U>(this U playable) where U : struct, IPlayable { return N(playable).propagateSetTime; }
        public static void SetTraversalMode<U>(this U playable, PlayableTraversalMode mode) where U : struct, IPlayable { N(playable).traversal = mode; }
        public static PlayableTraversalMode GetTraversalMode<U>(this U playable) where U : struct, IPlayable { return N(playable).traversal; }
        public static double GetLeadTime<U>(this U playable) where U : struct, IPlayable { return 0.0; }
        public static void SetLeadTime<U>(this U playable, float value) where U : struct, IPlayable { }

        public static int GetInputCount<U>(this U playable) where U : struct, IPlayable { return N(playable).inputs.Count; }
        public static void SetInputCount<U>(this U playable, int value) where U : struct, IPlayable
        {
            PlayableNode n = N(playable);
            while (n.inputs.Count > value)
            {
                int last = n.inputs.Count - 1;
                n.inputs[last]?.outputs.Remove(n);
                n.inputs.RemoveAt(last); n.weights.RemoveAt(last);
            }
            while (n.inputs.Count < value) { n.inputs.Add(null); n.weights.Add(0f); }
        }
        public static int GetOutputCount<U>(this U playable) where U : struct, IPlayable { return N(playable).outputs.Count; }
        public static void SetOutputCount<U>(this U playable, int value) where U : struct, IPlayable { }
        public static Playable GetInput<U>(this U playable, int inputPort) where U : struct, IPlayable
        {
            PlayableNode n = N(playable);
            return inputPort >= 0 && inputPort < n.inputs.Count && n.inputs[inputPort] != null ? new Playable(new PlayableHandle(n.inputs[inputPort])) : Playable.Null;
        }
        public static Playable GetOutput<U>(this U playable, int outputPort) where U : struct, IPlayable
        {
            PlayableNode n = N(playable);
            return outputPort >= 0 && outputPort < n.outputs.Count ? new Playable(new PlayableHandle(n.outputs[outputPort])) : Playable.Null;
        }
        public static void SetInputWeight<U>(this U playable, int inputIndex, float weight) where U : struct, IPlayable
        {
            PlayableNode n = N(playable);
            if (inputIndex < 0 || inputIndex >= n.weights.Count) throw new ArgumentOutOfRangeException("inputIndex");
            n.weights[inputIndex] = weight;
        }
        public static void SetInputWeight<U, V>(this U playable, V input, float weight) where U : struct, IPlayable where V : struct, IPlayable
        {
            PlayableNode n = N(playable), i = N(input);
            int idx = n.inputs.IndexOf(i);
            if (idx >= 0) n.weights[idx] = weight;
        }
        public static float GetInputWeight<U>(this U playable, int inputIndex) where U : struct, IPlayable
        {
            PlayableNode n = N(playable);
            return inputIndex >= 0 && inputIndex < n.weights.Count ? n.weights[inputIndex] : 0f;
        }
        public static void ConnectInput<U, V>(this U playable, int inputIndex, V sourcePlayable, int sourceOutputIndex) where U : struct, IPlayable where V : struct, IPlayable
        {
            playable.GetGraph().Connect(sourcePlayable, sourceOutputIndex, playable, inputIndex);
        }
        public static void ConnectInput<U, V>(this U playable, int inputIndex, V sourcePlayable, int sourceOutputIndex, float weight) where U : struct, IPlayable where V : struct, IPlayable
        {
            playable.ConnectInput(inputIndex, sourcePlayable, sourceOutputIndex);
            playable.SetInputWeight(inputIndex, weight);
        }
        public static void DisconnectInput<U>(this U playable, int inputPort) where U : struct, IPlayable { playable.GetGraph().Disconnect(playable, inputPort); }
        public static int AddInput<U, V>(this U playable, V sourcePlayable, int sourceOutputIndex, float weight = 0f) where U : struct, IPlayable where V : struct, IPlayable
        {
            int idx = playable.GetInputCount();
            playable.SetInputCount(idx + 1);
            playable.ConnectInput(idx, sourcePlayable, sourceOutputIndex, weight);
            return idx;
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

    public struct ScriptPlayable<T> : IPlayable, IEquatable<ScriptPlayable<T>> where T : class, IPlayableBehaviour, new()
    {
        PlayableHandle m_handle;
        internal ScriptPlayable(PlayableHandle h) { m_handle = h; }

        public static ScriptPlayable<T> Null { get { return new ScriptPlayable<T>(PlayableHandle.Null); } }
        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount = 0) { return Create(graph, null, inputCount); }
        // the template is cloned, as the engine does with a behaviour template
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0)
        {
            T b = template == null ? new T() : (template is ICloneable c ? (T)c.Clone() : template);
            return new ScriptPlayable<T>(graph.CreateNode(typeof(ScriptPlayable<T>), inputCount, b));
        }

        public PlayableHandle GetHandle() { return m_handle; }
        public T GetBehaviour() { return m_handle.IsValid() ? m_handle.m_node.behaviour as T : null; }
        public static implicit operator Playable(ScriptPlayable<T> playable) { return new Playable(playable.m_handle); }
        public static explicit operator ScriptPlayable<T>(Playable playable)
        {
            if (playable.GetHandle().IsValid() && !(playable.GetHandle().m_node.behaviour is T))
                throw new InvalidCastException("Can't cast Playable to ScriptPlayable<" + typeof(T).Name + ">");
            return new ScriptPlayable<T>(playable.GetHandle());
        }
        public bool Equals(ScriptPlayable<T> other) { return m_handle == other.m_handle; }
        public override bool Equals(object other) { return other is ScriptPlayable<T> p && Equals(p); }
        public override int GetHashCode() { return m_handle.GetHashCode(); }
    }

    public struct PlayableOutput : IPlayableOutput, IEquatable<PlayableOutput>
    {
        PlayableOutputHandle m_handle;
        internal PlayableOutput(PlayableOutputHandle h) { m_handle = h; }
        public static PlayableOutput Null { get { return new PlayableOutput(PlayableOutputHandle.Null); } }
        public PlayableOutputHandle GetHandle() { return m_handle; }
        public bool IsOutputNull() { return m_handle.m_output == null; }
        public bool IsOutputValid() { return m_handle.IsValid(); }
        public bool IsPlayableOutputOfType<T>() where T : struct, IPlayableOutput { return m_handle.IsValid() && m_handle.m_output.type == typeof(T); }
        public Type GetPlayableOutputType() { return m_handle.IsValid() ? m_handle.m_output.type : null; }
        public bool Equals(PlayableOutput other) { return m_handle.Equals(other.m_handle); }
        public override bool Equals(object other) { return other is PlayableOutput o && Equals(o); }
        public override int GetHashCode() { return m_handle.GetHashCode(); }
    }

    public struct ScriptPlayableOutput : IPlayableOutput
    {
        PlayableOutputHandle m_handle;
        internal ScriptPlayableOutput(PlayableOutputHandle h) { m_handle = h; }
        public static ScriptPlayableOutput Null { get { return new ScriptPlayableOutput(PlayableOutputHandle.Null); } }
        public static ScriptPlayableOutput Create(PlayableGraph graph, string name)
        {
            return new ScriptPlayableOutput(new PlayableOutputHandle(graph.CreateOutput(typeof(ScriptPlayableOutput), name)));
        }
        public PlayableOutputHandle GetHandle() { return m_handle; }
        public static implicit operator PlayableOutput(ScriptPlayableOutput output) { return new PlayableOutput(output.m_handle); }
        public static explicit operator ScriptPlayableOutput(PlayableOutput output) { return new ScriptPlayableOutput(output.GetHandle()); }
    }

    public static class PlayableOutputExtensions
    {
        static OutputData O<U>(U o) where U : struct, IPlayableOutput { return o.GetHandle().Output; }
        public static bool IsOutputNull<U>(this U output) where U : struct, IPlayableOutput { return output.GetHandle().m_output == null; }
        public static bool IsOutputValid<U>(this U output) where U : struct, IPlayableOutput { return output.GetHandle().IsValid(); }
        public static Object GetReferenceObject<U>(this U output) where U : struct, IPlayableOutput { return O(output).referenceObject; }
        public static void SetReferenceObject<U>(this U output, Object value) where U : struct, IPlayableOutput { O(output).referenceObject = value; }
        public static Object GetUserData<U>(this U output) where U : struct, IPlayableOutput { return O(output).userData; }
        public static void SetUserData<U>(this U output, Object value) where U : struct, IPlayableOutput { O(output).userData = value; }
        public static Playable GetSourcePlayable<U>(this U output) where U : struct, IPlayableOutput
        {
            OutputData o = O(output);
            return o.source == null || o.source.destroyed ? Playable.Null : new Playable(new PlayableHandle(o.source));
        }
        public static void SetSourcePlayable<U, V>(this U output, V value) where U : struct, IPlayableOutput where V : struct, IPlayable { SetSourcePlayable(output, value, 0); }
        public static void SetSourcePlayable<U, V>(this U output, V value, int port) where U : struct, IPlayableOutput where V : struct, IPlayable
        {
            OutputData o = O(output);
            o.source = value.GetHandle().m_node;
            o.sourcePort = port;
        }
        public static int GetSourceOutputPort<U>(this U output) where U : struct, IPlayableOutput { return O(output).sourcePort; }
        public static float GetWeight<U>(this U output) where U : struct, IPlayableOutput { return O(output).weight; }
        public static void SetWeight<U>(this U output, float value) where U : struct, IPlayableOutput { O(output).weight = value; }
    }

    public struct PlayableBinding
    {
        public static readonly PlayableBinding[] None = new PlayableBinding[0];
        public static readonly double DefaultDuration = double.PositiveInfinity;

        public string streamName { get; set; }
        public Object sourceObject { get; set; }
        public Type outputTargetType { get; internal set; }
        [Obsolete] public DataStreamType streamType { get; internal set; }
        [Obsolete] public Type sourceBindingType { get { return outputTargetType; } set { outputTargetType = value; } }

        internal static PlayableBinding Make(string name, Object key, Type target, DataStreamType type)
        {
            return new PlayableBinding { streamName = name, sourceObject = key, outputTargetType = target, streamType = type };
        }
    }

    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        public virtual double duration { get { return PlayableBinding.DefaultDuration; } }
        public virtual IEnumerable<PlayableBinding> outputs { get { return PlayableBinding.None; } }
    }

    public class PlayableDirector : Behaviour, IExposedPropertyTable, IMediaTicked
    {
        readonly Dictionary<Object, Object> m_bindings = new Dictionary<Object, Object>();
        readonly Dictionary<PropertyName, Object> m_references = new Dictionary<PropertyName, Object>();
        // playback state (not copied by Instantiate)
        [NonSerialized] PlayableGraph m_graph;
        [NonSerialized] Playable m_root;
        [NonSerialized] double m_time;
        [NonSerialized] float m_lastSync;
        [NonSerialized] PlayState m_state = PlayState.Paused;

        public event Action<PlayableDirector> played;
        public event Action<PlayableDirector> paused;
        public event Action<PlayableDirector> stopped;

        public PlayableDirector()
        {
            m_lastSync = Clock;
            MediaClock.Register(this);
        }

        float Clock { get { return timeUpdateMode == DirectorUpdateMode.UnscaledGameTime ? Time.unscaledTime : Time.time; } }

        public PlayableAsset playableAsset { get; set; }
        public ScriptableObject serializedAsset { get { return playableAsset; } }
        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.Hold;
        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;
        public bool playOnAwake { get; set; } = true;
        public double initialTime { get; set; }
        public PlayableGraph playableGraph { get { return m_graph; } }
        public PlayState state { get { Sync(); return m_state; } }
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
            m_graph = PlayableGraph.Create(name);
            m_graph.SetResolver(this);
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
        public void Play(PlayableAsset asset) { playableAsset = asset; Stop(); Play(); }
        public void Play(PlayableAsset asset, DirectorWrapMode mode) { extrapolationMode = mode; Play(asset); }

        public void Pause()
        {
            Sync();
            if (m_state != PlayState.Playing) return;
            m_state = PlayState.Paused;
            if (m_graph.IsValid()) m_graph.Stop();
            paused?.Invoke(this);
        }
        public void Resume() { Play(); }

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

        // one evaluation at the current time without advancing it
        public void Evaluate()
        {
            if (!m_graph.IsValid()) RebuildGraph();
            m_graph.Evaluate(0f);
        }
        void Evaluate(float dt) { if (m_graph.IsValid()) m_graph.Evaluate(dt); }
        public void DeferredEvaluate() { Evaluate(); }

        public void SetGenericBinding(Object key, Object value) { if (key != null) m_bindings[key] = value; }
        public Object GetGenericBinding(Object key) { return key != null && m_bindings.TryGetValue(key, out Object v) ? v : null; }
        public void ClearGenericBinding(Object key) { if (key != null) m_bindings.Remove(key); }

        public void SetReferenceValue(PropertyName id, Object value) { m_references[id] = value; }
        public Object GetReferenceValue(PropertyName id, out bool idValid)
        {
            idValid = m_references.TryGetValue(id, out Object v);
            return v;
        }
        public void ClearReferenceValue(PropertyName id) { m_references.Remove(id); }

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
            PlayableHandle h = graph.CreateNode(typeof(AnimationMixerPlayable), inputCount, null);
            h.m_node.extra = normalizeWeights;
            return new AnimationMixerPlayable(h);
        }
        public PlayableHandle GetHandle() { return m_handle; }
        public static implicit operator Playable(AnimationMixerPlayable playable) { return new Playable(playable.m_handle); }
        public static explicit operator AnimationMixerPlayable(Playable playable) { return new AnimationMixerPlayable(playable.GetHandle()); }
        public bool Equals(AnimationMixerPlayable other) { return m_handle == other.m_handle; }
        public override bool Equals(object other) { return other is AnimationMixerPlayable p && Equals(p); }
        public override int GetHashCode() { return m_handle.GetHashCode(); }
    }

    public struct AnimationClipPlayable : IPlayable, IEquatable<AnimationClipPlayable>
    {
        PlayableHandle m_handle;
        internal AnimationClipPlayable(PlayableHandle h) { m_handle = h; }
        public static AnimationClipPlayable Create(PlayableGraph graph, AnimationClip clip)
        {
            PlayableHandle h = graph.CreateNode(typeof(AnimationClipPlayable), 0, null);
            h.m_node.extra = clip;
            if (clip != null) h.m_node.duration = clip.length;
            return new AnimationClipPlayable(h);
        }
        public PlayableHandle GetHandle() { return m_handle; }
        public AnimationClip GetAnimationClip() { return m_handle.IsValid() ? m_handle.m_node.extra as AnimationClip : null; }
        public bool GetApplyFootIK() { return false; }
        public void SetApplyFootIK(bool value) { }
        public bool GetApplyPlayableIK() { return false; }
        public void SetApplyPlayableIK(bool value) { }
        public static implicit operator Playable(AnimationClipPlayable playable) { return new Playable(playable.m_handle); }
        public static explicit operator AnimationClipPlayable(Playable playable) { return new AnimationClipPlayable(playable.GetHandle()); }
        public bool Equals(AnimationClipPlayable other) { return m_handle == other.m_handle; }
        public override bool Equals(object other) { return other is AnimationClipPlayable p && Equals(p); }
        public override int GetHashCode() { return m_handle.GetHashCode(); }
    }

    public struct AnimationPlayableOutput : IPlayableOutput
    {
        PlayableOutputHandle m_handle;
        internal AnimationPlayableOutput(PlayableOutputHandle h) { m_handle = h; }
        public static AnimationPlayableOutput Null { get { return new AnimationPlayableOutput(PlayableOutputHandle.Null); } }
        public static AnimationPlayableOutput Create(PlayableGraph graph, string name, Animator target)
        {
            OutputData o = graph.CreateOutput(typeof(AnimationPlayableOutput), name);
            o.target = target;
            return new AnimationPlayableOutput(new PlayableOutputHandle(o));
        }
        public PlayableOutputHandle GetHandle() { return m_handle; }
        public Animator GetTarget() { return m_handle.Output.target as Animator; }
        public void SetTarget(Animator value) { m_handle.Output.target = value; }
        public static implicit operator PlayableOutput(AnimationPlayableOutput output) { return new PlayableOutput(output.m_handle); }
        public static explicit operator AnimationPlayableOutput(PlayableOutput output) { return new AnimationPlayableOutput(output.GetHandle()); }
    }
}

namespace UnityEngine.Timeline
{
    using UnityEngine.Playables;

    public class TimelineClip
    {
        public double start { get; set; }
        public double duration { get; set; }
        public double end { get { return start + duration; } }
        public double clipIn { get; set; }
        public double timeScale { get; set; } = 1.0;
        public string displayName { get; set; }
        public Object asset { get; set; }
        public TrackAsset parentTrack { get; internal set; }
    }

    public abstract class TrackAsset : PlayableAsset
    {
        internal readonly List<TimelineClip> m_clips = new List<TimelineClip>();
        public bool muted { get; set; }
        public bool isEmpty { get { return m_clips.Count == 0; } }
        public TimelineAsset timelineAsset { get; internal set; }
        public IEnumerable<TimelineClip> GetClips() { return m_clips.ToArray(); }
        public TimelineClip CreateDefaultClip()
        {
            TimelineClip c = new TimelineClip { duration = 5.0, parentTrack = this, displayName = name };
            m_clips.Add(c);
            return c;
        }
        public override double duration
        {
            get { double d = 0; foreach (TimelineClip c in m_clips) d = Math.Max(d, c.end); return d; }
        }
        public override IEnumerable<PlayableBinding> outputs
        {
            get { return new[] { PlayableBinding.Make(name, this, typeof(Object), DataStreamType.None) }; }
        }
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            Playable p = Playable.Create(graph);
            p.SetDuration(duration);
            return p;
        }
    }

    public class TimelineAsset : PlayableAsset
    {
        readonly List<TrackAsset> m_tracks = new List<TrackAsset>();

        public int outputTrackCount { get { return m_tracks.Count; } }
        public int rootTrackCount { get { return m_tracks.Count; } }
        public IEnumerable<TrackAsset> GetOutputTracks() { return m_tracks.ToArray(); }
        public IEnumerable<TrackAsset> GetRootTracks() { return m_tracks.ToArray(); }
        public TrackAsset GetOutputTrack(int index) { return m_tracks[index]; }
        public T CreateTrack<T>(TrackAsset parent, string name) where T : TrackAsset, new()
        {
            T t = ScriptableObject.CreateInstance<T>();
            t.name = name;
            t.timelineAsset = this;
            m_tracks.Add(t);
            return t;
        }
        public bool DeleteTrack(TrackAsset track) { return m_tracks.Remove(track); }

        public override double duration
        {
            get { double d = 0; foreach (TrackAsset t in m_tracks) d = Math.Max(d, t.duration); return d; }
        }
        public override IEnumerable<PlayableBinding> outputs
        {
            get { List<PlayableBinding> r = new List<PlayableBinding>(); foreach (TrackAsset t in m_tracks) r.AddRange(t.outputs); return r; }
        }
        // a mixer over every unmuted track
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            Playable root = Playable.Create(graph);
            root.SetDuration(duration);
            foreach (TrackAsset t in m_tracks)
                if (!t.muted) root.AddInput(t.CreatePlayable(graph, owner), 0, 1f);
            return root;
        }
    }
}
