// Part of the engine stand-in (no counterpart in the real engine): the frame loop that the host program
// and the tests drive. One Frame() advances Time by frameStep and sends Start/FixedUpdate/Update/
// LateUpdate (in DefaultExecutionOrder order, creation order among equals), resumes coroutines,
// ticks AsyncOperations and destroys the objects that Destroy() queued. Reset() wipes all
// engine state between tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // fixed time step of one frame
        public static float frameStep = 1f / 30;

        static int s_mainThreadId = Thread.CurrentThread.ManagedThreadId;
        internal static bool IsMainThread { get { return Thread.CurrentThread.ManagedThreadId == s_mainThreadId; } }

        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<AsyncOperation> s_operations = new List<AsyncOperation>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly List<(Object obj, float time)> s_delayedDestroys = new List<(Object, float)>();
        static readonly Queue<Action> s_frameStartActions = new Queue<Action>();
        static readonly object s_opLock = new object();
        static readonly object s_nextFrame = new object();
        static bool s_inEndOfFrame;

        // raised at the start of each frame (after Time advanced) and at its very end (after destroys):
        // per-frame state of other stand-ins (input, UI events) hangs here
        public static event Action frameStarted;
        public static event Action frameEnded;

        public static bool isPlaying
        {
            get { return Application.isPlaying; }
            set { Application.isPlaying = value; }
        }

        // points the engine at an Assets folder (dataPath) and a writable persistent folder
        public static void Configure(string assetsPath = null, string persistentDataPath = null)
        {
            s_mainThreadId = Thread.CurrentThread.ManagedThreadId;
            if (assetsPath != null) Application.dataPath = System.IO.Path.GetFullPath(assetsPath);
            if (persistentDataPath != null) Application.persistentDataPath = System.IO.Path.GetFullPath(persistentDataPath);
            PlayerPrefs.Unload();
            Resources.ClearCache();
            LayerMask.ResetNames();
        }

        // runs frames until `until` holds (checked before each frame) or maxFrames ran; returns frames run
        public static int Run(int maxFrames, Func<bool> until = null)
        {
            int n = 0;
            while (n < maxFrames && (until == null || !until()))
            {
                Frame();
                n++;
            }
            return n;
        }

        public static void Frame()
        {
            s_mainThreadId = Thread.CurrentThread.ManagedThreadId;
            AdvanceTime();
            Raise(frameStarted);
            while (s_frameStartActions.Count > 0) Guard(s_frameStartActions.Dequeue());

            RunStarts();
            RunFixedSteps();
            ForEachRunning("Update");
            TickOperations();
            ResumeCoroutines(false);
            ForEachRunning("LateUpdate");

            float now = Time.time;
            foreach (var d in s_delayedDestroys.ToArray())
                if (now >= d.time) { s_delayedDestroys.Remove(d); Object.Destroy(d.obj); }

            s_inEndOfFrame = true;
            ResumeCoroutines(true);
            s_inEndOfFrame = false;
            FlushDestroys();
            Raise(frameEnded);
        }

        static void Raise(Action handlers)
        {
            if (handlers == null) return;
            foreach (Action a in handlers.GetInvocationList()) Guard(a);
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogException(e); }
        }

        static void AdvanceTime()
        {
            // Each frame moves time by a fixed step, not by measured wall-clock time as Unity
            // does: 1/captureFramerate when that is above zero, else frameStep. With the default
            // 1/30 and timeScale 1, game time grows by about 0.0333 per frame, and s_realtime
            // grows by the same unscaled step.
            float step = Time.captureFramerate > 0 ? 1f / Time.captureFramerate : frameStep;
            float delta = Math.Min(step, Time.maximumDeltaTime) * Time.timeScale;
            Time.s_unscaledDeltaTime = step;
            Time.s_deltaTime = delta;
            Time.s_time += delta;
            Time.s_unscaledTime += step;
            Time.s_realtime += step;
            Time.s_smoothDeltaTime = Time.s_frameCount == 0 ? delta : Time.s_smoothDeltaTime + (delta - Time.s_smoothDeltaTime) * 0.2f;
            Time.s_frameCount++;
        }

        static bool Running(MonoBehaviour mb)
        {
            return !mb.m_destroyed && mb.m_enabled && mb.m_gameObject != null && mb.m_gameObject.activeInHierarchy;
        }

        static readonly Dictionary<Type, int> s_orders = new Dictionary<Type, int>();

        // the behaviours by their class's DefaultExecutionOrder (not inherited); OrderBy keeps creation order among equals
        static MonoBehaviour[] InOrder()
        {
            return s_behaviours.OrderBy(mb =>
            {
                Type t = mb.GetType();
                if (!s_orders.TryGetValue(t, out int order))
                    s_orders[t] = order = (t.GetCustomAttributes(typeof(DefaultExecutionOrder), false).FirstOrDefault() as DefaultExecutionOrder)?.order ?? 0;
                return order;
            }).ToArray();
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in InOrder())
            {
                if (mb.m_started || !mb.m_awoken || !Running(mb)) continue;
                mb.m_started = true;
                Messages.Call(mb, "Start");
            }
        }

        static void ForEachRunning(string message)
        {
            foreach (MonoBehaviour mb in InOrder())
                if (mb.m_started && Running(mb) && Messages.Has(mb, message)) Messages.Call(mb, message);
        }

        static void RunFixedSteps()
        {
            int guard = 0;
            // At most 50 fixed steps run in one frame; Unity has no such count and limits the
            // catch-up through maximumDeltaTime instead. With frameStep 1/30 and a fixedDeltaTime
            // of 0.02, the first frame runs one step and the second runs two.
            while (Time.s_fixedTime + Time.fixedDeltaTime <= Time.s_time && guard++ < 50)
            {
                Time.s_fixedTime += Time.fixedDeltaTime;
                Time.s_inFixedStep = true;
                try { ForEachRunning("FixedUpdate"); }
                finally { Time.s_inFixedStep = false; }
                foreach (Coroutine co in s_coroutines.ToArray())
                    if (!co.m_done && co.m_waitFor is WaitForFixedUpdate) Step(co);
            }
        }

        // ---- scene-wide messages (the host calls these) ----
        // false: a wantsToQuit handler refused, and nothing was sent
        public static bool SendApplicationQuit()
        {
            if (!Application.RaiseWantsToQuit()) return false;
            Application.RaiseQuitting();
            PlayerPrefs.Save();
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (!mb.m_destroyed && mb.m_awoken) Messages.Call(mb, "OnApplicationQuit");
            return true;
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj) { s_destroyQueue.Add(obj); }
        internal static void ScheduleDestroy(Object obj, float delay) { s_delayedDestroys.Add((obj, Time.time + delay)); }

        static void FlushDestroys()
        {
            int guard = 0;
            while (s_destroyQueue.Count > 0 && guard++ < 100)
            {
                Object[] batch = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (Object o in batch)
                {
                    o.m_pendingDestroy = false;
                    if (!o.m_destroyed) o.DestroyNow();
                }
            }
        }

        // ---- async operations ----
        internal static void Register(AsyncOperation op) { lock (s_opLock) s_operations.Add(op); }

        static void TickOperations()
        {
            AsyncOperation[] ops;
            lock (s_opLock) ops = s_operations.ToArray();
            foreach (AsyncOperation op in ops)
            {
                if (!op.isDone)
                {
                    try { op.OnFrame(); } catch (Exception e) { Debug.LogException(e); op.Finish(); }
                }
                if (op.isDone)
                {
                    lock (s_opLock) s_operations.Remove(op);
                    op.RaiseCompleted();
                }
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_gameObject == null || !owner.m_gameObject.activeInHierarchy || owner.m_destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
            co.m_stack.Add(routine);
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Finish(Coroutine co)
        {
            co.m_done = true;
            co.m_waitFor = null;
            co.m_stack.Clear();
            s_coroutines.Remove(co);
        }

        // runs the coroutine up to its next wait
        static void Step(Coroutine co)
        {
            while (!co.m_done)
            {
                IEnumerator top = co.m_stack[co.m_stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_done) return;
                if (!more)
                {
                    co.m_stack.RemoveAt(co.m_stack.Count - 1);
                    if (co.m_stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    co.m_stack.Add(nested);
                    continue;
                }
                if (y is CustomYieldInstruction now)
                {
                    // asked at once, like a nested enumerator: no wait when it is already satisfied
                    bool wait;
                    try { wait = now.keepWaiting; }
                    catch (Exception e) { Debug.LogException(e); wait = false; }
                    if (!wait) continue;
                }
                co.m_resumeFrame = Time.frameCount;
                if (y is WaitForSeconds ws) co.m_resumeTime = Time.time + ws.m_Seconds;
                co.m_waitFor = y ?? s_nextFrame;
                if (y is WaitForEndOfFrame) co.m_waitFor = s_inEndOfFrame ? (object)new EndOfNextFrame() : y;
                return;
            }
        }
        sealed class EndOfNextFrame { }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.m_waitFor;
            if (endOfFrame)
            {
                if (w is WaitForEndOfFrame) return true;
                if (w is EndOfNextFrame && Time.frameCount > co.m_resumeFrame) return true;
                return false;
            }
            if (w is WaitForEndOfFrame || w is EndOfNextFrame || w is WaitForFixedUpdate) return false;
            if (w is WaitForSeconds) return Time.time >= co.m_resumeTime && Time.frameCount > co.m_resumeFrame;
            if (w is Coroutine other) return other.m_done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is CustomYieldInstruction cy)
            {
                if (Time.frameCount <= co.m_resumeFrame) return false;
                try { return !cy.keepWaiting; }
                catch (Exception e) { Debug.LogException(e); return true; }
            }
            return Time.frameCount > co.m_resumeFrame;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                if (co.m_owner.m_destroyed) { Finish(co); continue; }
                if (Ready(co, endOfFrame)) Step(co);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_owner == owner) Finish(routine);
        }
        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
                if (ReferenceEquals(co.m_owner, owner)) Finish(co);
        }
        // ---- test isolation ----
        public static void Reset()
        {
            s_mainThreadId = Thread.CurrentThread.ManagedThreadId;
            s_coroutines.Clear();
            s_frameStartActions.Clear();
            s_delayedDestroys.Clear();
            foreach (Object o in Object.LiveSnapshot())
            {
                if (o.m_destroyed) continue;
                if (o is GameObject go) { if (go.m_transform.m_parent == null) go.DestroyNow(); }
                else if (!(o is Component)) o.DestroyNow();
            }
            foreach (Object o in Object.LiveSnapshot()) o.MarkDestroyed();
            s_destroyQueue.Clear();
            s_behaviours.Clear();
            lock (s_opLock) s_operations.Clear();
            Time.Reset();
            Application.ResetRecorded();
            Application.isPlaying = true;
            Resources.ClearCache();
            PlayerPrefs.Unload();
            SceneManager.Reset();
        }
    }
}
