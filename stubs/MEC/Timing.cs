// Stand-in for More Effective Coroutines (MEC), the project's variant: Timing runs IEnumerator<float>
// coroutines in segments of its Update/LateUpdate/FixedUpdate. A coroutine yields the local time at
// which it wants to resume (WaitForSeconds gives "now + s", 0 means the next tick) or NaN from
// HoldUntilDone to wait until a request is done. RunCoroutine returns a handle that is itself an
// IEnumerator<float>: stepping it only tells whether the coroutine still runs (an engine coroutine
// can yield it to wait for the end), it never steps the coroutine a second time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace MEC
{
    public enum Segment
    {
        Invalid = -1,
        Update,
        FixedUpdate,
        LateUpdate,
        SlowUpdate,
        RealtimeUpdate,
        EndOfFrame,
    }

    public class Timing : MonoBehaviour
    {
        // seconds between two SlowUpdate ticks
        public float TimeBetweenSlowUpdateCalls = 1f / 7f;

        // local time and last delta of each segment
        readonly float[] m_localTime = new float[6];
        readonly float[] m_deltaTime = new float[6];
        float m_lastSlowUpdate;
        readonly List<Handle> m_routines = new List<Handle>();

        static Timing s_instance;
        // the instance and segment being ticked right now (LocalTime/DeltaTime refer to them)
        [ThreadStatic] static Timing s_current;
        [ThreadStatic] static Segment s_currentSegment;
        // what the last HoldUntilDone asked the running coroutine to wait for
        [ThreadStatic] static Func<bool> s_pendingHold;

        // The shared instance on a hidden object, created on first need.
        public static Timing Instance
        {
            get
            {
                if (s_instance == null)
                {
                    var go = new GameObject("Timing Controller");
                    DontDestroyOnLoad(go);
                    s_instance = go.AddComponent<Timing>();
                }
                return s_instance;
            }
            set { s_instance = value; }
        }

        // Time of the segment being ticked (or of the shared instance's Update segment).
        public static float LocalTime
        {
            get { return s_current != null ? s_current.m_localTime[(int)s_currentSegment] : Instance.m_localTime[(int)Segment.Update]; }
        }

        // Yield this to resume after `waitTime` seconds of the running segment's time.
        public static float WaitForSeconds(float waitTime)
        {
            if (float.IsNaN(waitTime)) waitTime = 0f;
            return LocalTime + waitTime;
        }

        // Yield this to wait until the request is done.
        public static float HoldUntilDone(UnityWebRequest request)
        {
            s_pendingHold = () => request == null || request.isDone;
            return float.NaN;
        }

        // Runs the coroutine up to its first yield now, then once per tick of `segment`.
        public IEnumerator<float> RunCoroutine(IEnumerator<float> coroutine, Segment segment)
        {
            if (coroutine == null) return null;
            if (segment == Segment.Invalid) segment = Segment.Update;
            var h = new Handle(coroutine, segment);
            m_routines.Add(h);
            Timing prev = s_current;
            Segment prevSeg = s_currentSegment;
            s_current = this;
            s_currentSegment = segment;
            try { Step(h); }
            finally { s_current = prev; s_currentSegment = prevSeg; }
            return h;
        }

        // Stops the coroutine that `handle` (a RunCoroutine result) stands for.
        public bool KillCoroutineOnInstance(IEnumerator<float> handle)
        {
            var h = handle as Handle;
            if (h == null || !h.running || !m_routines.Contains(h)) return false;
            h.Finish();
            return true;
        }

        public int KillCoroutinesOnInstance()
        {
            int n = 0;
            foreach (var h in m_routines)
            {
                if (h.running) { h.Finish(); n++; }
            }
            m_routines.Clear();
            return n;
        }

        public void Update()
        {
            Tick(Segment.Update, Time.deltaTime);
            Tick(Segment.RealtimeUpdate, Time.unscaledDeltaTime);
            if (m_localTime[(int)Segment.Update] - m_lastSlowUpdate >= TimeBetweenSlowUpdateCalls)
            {
                Tick(Segment.SlowUpdate, m_localTime[(int)Segment.Update] - m_lastSlowUpdate);
                m_lastSlowUpdate = m_localTime[(int)Segment.Update];
            }
        }

        public void FixedUpdate()
        {
            Tick(Segment.FixedUpdate, Time.fixedDeltaTime);
        }

        public void LateUpdate()
        {
            Tick(Segment.LateUpdate, Time.deltaTime);
            Tick(Segment.EndOfFrame, Time.deltaTime);
        }

        void OnDestroy()
        {
            KillCoroutinesOnInstance();
            if (ReferenceEquals(s_instance, this)) s_instance = null;
        }

        void Tick(Segment segment, float deltaTime)
        {
            int seg = (int)segment;
            m_deltaTime[seg] = deltaTime;
            m_localTime[seg] += deltaTime;

            Timing prev = s_current;
            Segment prevSeg = s_currentSegment;
            s_current = this;
            s_currentSegment = segment;
            try
            {
                // coroutines started during this tick wait for the next one
                int count = m_routines.Count;
                for (int i = 0; i < count && i < m_routines.Count; i++)
                {
                    Handle h = m_routines[i];
                    if (!h.running || h.segment != segment) continue;
                    if (h.hold != null)
                    {
                        if (!h.hold()) continue;
                        h.hold = null;
                    }
                    else if (h.resumeAt > m_localTime[seg])
                    {
                        continue;
                    }
                    Step(h);
                }
            }
            finally
            {
                s_current = prev;
                s_currentSegment = prevSeg;
                m_routines.RemoveAll(r => !r.running);
            }
        }

        static void Step(Handle h)
        {
            s_pendingHold = null;
            try
            {
                if (!h.coroutine.MoveNext())
                {
                    h.Finish();
                    return;
                }
                float v = h.coroutine.Current;
                if (float.IsNaN(v))
                {
                    h.hold = s_pendingHold;
                    h.resumeAt = 0f;
                }
                else
                {
                    h.resumeAt = v;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                h.Finish();
            }
            finally
            {
                s_pendingHold = null;
            }
        }

        // One running coroutine; also the handle handed back by RunCoroutine.
        sealed class Handle : IEnumerator<float>
        {
            internal readonly IEnumerator<float> coroutine;
            internal readonly Segment segment;
            internal float resumeAt;
            internal Func<bool> hold;
            internal bool running = true;

            internal Handle(IEnumerator<float> coroutine, Segment segment)
            {
                this.coroutine = coroutine;
                this.segment = segment;
            }

            internal void Finish()
            {
                if (!running) return;
                running = false;
                hold = null;
                try { coroutine.Dispose(); }
                catch (Exception e) { Debug.LogException(e); }
            }

            // true while the coroutine runs: a waiting engine coroutine goes on waiting
            public bool MoveNext() { return running; }
            public float Current { get { return 0f; } }
            object System.Collections.IEnumerator.Current { get { return null; } }
            public void Reset() { }
            public void Dispose() { }
        }
    }
}
