// Stand-in for the engine's coroutine yield instructions (WaitForSeconds, WaitForEndOfFrame, ...),
// Coroutine, AsyncOperation and ResourceRequest. The frame loop (EngineLoop) resumes coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    // handle of a running coroutine; yield it to wait for it to finish
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal readonly System.Collections.Generic.List<IEnumerator> m_stack = new System.Collections.Generic.List<IEnumerator>();
        internal object m_waitFor;          // what the coroutine waits for now
        internal float m_resumeTime;        // for WaitForSeconds
        internal int m_resumeFrame;         // frame of the last yield
        internal bool m_done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    // An operation that finishes over frames. Every AsyncOperation that is not done yet is ticked by
    // EngineLoop.Frame() once a frame (OnFrame). Subclasses (scene loads, resource requests, web
    // requests, asset bundle requests) finish it like this:
    //   - override OnFrame() and poll their work there, calling SetProgress(p) and, when ready, Finish();
    //   - or call Finish() from anywhere (it is safe from other threads: the completed event is then
    //     raised on the next frame by the loop).
    // The base class with no override finishes on the first frame after it is created.
    // A coroutine that yields an AsyncOperation resumes on the frame after it is done.
    public class AsyncOperation : YieldInstruction
    {
        volatile bool m_isDone;
        float m_progress;
        bool m_completedRaised;
        Action<AsyncOperation> m_completed;

        public AsyncOperation()
        {
            EngineLoop.Register(this);
        }

        public bool isDone { get { return m_isDone; } }
        public virtual float progress { get { return m_isDone ? 1f : m_progress; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_isDone && m_completedRaised) { Invoke(value); return; }
                m_completed += value;
            }
            remove { m_completed -= value; }
        }

        // marks the operation done; the completed event is raised by the frame loop (at once on the main loop)
        protected internal void Finish()
        {
            m_progress = 1f;
            m_isDone = true;
        }

        // called by the frame loop once a frame while not done. Default: finish on the first frame,
        // unless allowSceneActivation is false (then it stays at 0.9, as scene loads do).
        protected internal virtual void OnFrame()
        {
            if (!allowSceneActivation) { m_progress = 0.9f; return; }
            Finish();
        }

        // raised by the loop when done
        internal void RaiseCompleted()
        {
            if (m_completedRaised) return;
            m_completedRaised = true;
            Action<AsyncOperation> handlers = m_completed;
            m_completed = null;
            if (handlers != null)
                foreach (Action<AsyncOperation> h in handlers.GetInvocationList()) Invoke(h);
        }

        void Invoke(Action<AsyncOperation> h)
        {
            try { h(this); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Func<Object> m_load;
        Object m_asset;
        bool m_loaded;

        public Object asset
        {
            get
            {
                if (!m_loaded) { m_loaded = true; m_asset = m_load?.Invoke(); }
                return m_asset;
            }
        }

        protected internal override void OnFrame()
        {
            object _ = asset;
            Finish();
        }
    }
}
