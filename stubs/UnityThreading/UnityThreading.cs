// Stand-in for the Unity Thread Helper plug-in (namespace UnityThreading): Task (one queued action),
// DispatcherBase (a thread-safe task queue), Dispatcher (drained on the main thread) and
// TaskDistributor (worker threads that drain their queue in the background).
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityThreading
{
    public class Task : IDisposable
    {
        readonly Action m_action;
        readonly ManualResetEventSlim m_ended = new ManualResetEventSlim(false);
        volatile bool m_hasEnded;
        volatile bool m_disposed;

        public Task(Action action)
        {
            m_action = action;
        }

        // true once the action ran (or failed, or the task was disposed before it could run)
        public bool HasEnded { get { return m_hasEnded; } }

        // Runs the action on the calling thread (once).
        internal void Run()
        {
            if (m_hasEnded) return;
            try
            {
                if (!m_disposed && m_action != null) m_action();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
            finally
            {
                End();
            }
        }

        void End()
        {
            m_hasEnded = true;
            try { m_ended.Set(); } catch (ObjectDisposedException) { }
        }

        // A task not yet run is dropped; one that is running is left to finish.
        public void Dispose()
        {
            if (m_disposed) return;
            m_disposed = true;
            if (!m_hasEnded) return;
            m_ended.Dispose();
        }
    }

    public abstract class DispatcherBase : IDisposable
    {
        protected readonly Queue<Task> m_tasks = new Queue<Task>();
        protected readonly object m_lock = new object();
        protected volatile bool m_disposed;

        public int TaskCount
        {
            get { lock (m_lock) return m_tasks.Count; }
        }

        // Queues the action (from any thread) and returns its task.
        public Task Dispatch(Action action)
        {
            var task = new Task(action);
            lock (m_lock)
            {
                m_tasks.Enqueue(task);
                Monitor.Pulse(m_lock);
            }
            return task;
        }

        protected Task TakeTask()
        {
            lock (m_lock)
            {
                return m_tasks.Count > 0 ? m_tasks.Dequeue() : null;
            }
        }

        public virtual void Dispose()
        {
            lock (m_lock)
            {
                m_disposed = true;
                m_tasks.Clear();
                Monitor.PulseAll(m_lock);
            }
        }
    }

    // Tasks queued from any thread and run by ProcessTasks on the thread that drains it (the main thread).
    public class Dispatcher : DispatcherBase
    {
        // Runs every task queued so far (tasks queued while running wait for the next call).
        public void ProcessTasks()
        {
            int n = TaskCount;
            for (int i = 0; i < n; i++)
            {
                Task task = TakeTask();
                if (task == null) break;
                task.Run();
            }
        }
    }

    // A named pool of background threads that run the dispatched tasks in order of arrival.
    public class TaskDistributor : DispatcherBase
    {
        readonly string m_name;
        readonly Thread[] m_workers;

        public TaskDistributor(string name, int workerThreadCount)
        {
            m_name = name;
            if (workerThreadCount <= 0) workerThreadCount = Math.Max(1, Environment.ProcessorCount);
            m_workers = new Thread[workerThreadCount];
            for (int i = 0; i < workerThreadCount; i++)
            {
                m_workers[i] = new Thread(WorkerLoop) { IsBackground = true, Name = name + " #" + i };
                m_workers[i].Start();
            }
        }

        public string Name { get { return m_name; } }

        void WorkerLoop()
        {
            while (true)
            {
                Task task;
                lock (m_lock)
                {
                    while (m_tasks.Count == 0 && !m_disposed) Monitor.Wait(m_lock);
                    if (m_disposed) return;
                    task = m_tasks.Dequeue();
                }
                task.Run();
            }
        }
    }
}
