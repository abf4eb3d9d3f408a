/*
 * Runs a queue of weighted loading steps, one step per Tick, and reports overall progress from 0
 * to 1. Callers Add steps, call Start once to turn raw weights into fractions of the whole, then
 * call Tick repeatedly until the run is done or has failed. Each Tick runs only the action of the
 * task at the head. The action receives the task's state and returns the next one, and the task
 * stays at the head while it returns None or Loading. A Done task is removed, while a Failed task
 * stops the whole run.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Common
{
    public class LoadingTask
    {
        /// <summary>
        /// Pending tasks in run order; the head is the task being ticked.
        /// </summary>
        private System.Collections.Generic.LinkedList<Task> m_loadTasks = new System.Collections.Generic.LinkedList<Task>();

        public enum State
        {
            Failed = -1,
            None = 0,
            Loading,
            Done
        }

        private State m_state = State.None;
        private float m_progress = 0.0f;

        // 启动时间即当前是tick的时间
        private int m_startTimeMS = 0;
        /// <summary>
        /// Set only when the run ends, Done or Failed; it stays 0 while loading.
        /// </summary>
        private int m_loadingElapsedMS = 0;

        public float progress
        {
            get
            {
                return m_progress;
            }
        }

        public bool done
        {
            get
            {
                return m_state == State.Done;
            }
        }


        public int loadingElapsedMS
        {
            get
            {
                return m_loadingElapsedMS;
            }
        }

        public class Task
        {
            public struct UserContext
            {
                public int context;
                public object contextObject;
            }

            /// <summary>
            /// Weight is clamped to 0..100. The action is wrapped so that an exception inside it
            /// marks the task Failed and is logged instead of escaping.
            /// </summary>
            internal Task(string info, Func<State, State> action, int index, float weight = 1f)
            {
                this.info = info;
                this.index = index;
                this.weight = Mathf.Clamp(weight, 0, 100f);
                this.function = delegate
                {
                    try
                    {
                        state = action(state);
                    }            
                    catch(Exception e)
                    {
                        state = LoadingTask.State.Failed;
                        LogFile.Instance.LogException(e);
                    }
                };
                
            }
            public float woffset { get { return weightOffset; } }

            public int context
            {
                get { return this.useContext; }
                set { this.useContext = value; }
            }

            public object contextObject
            {
                get { return this.userContextObject; }
                set { this.userContextObject = value; }
            }

            /// <summary>
            /// The action may set this as a 0..1 share of its own step by reaching the task through
            /// LoadingTask.current; Tick scales it by the task's normalized weight.
            /// </summary>
            public float progress
            {
                get
                {
                    return subProgress;
                }
                set
                {
                    subProgress = value;
                }
            }

            public bool done
            {
                get
                {
                    return state == State.Done;
                }
            }

            public bool finished
            {
                get
                {
                    return state == State.Done || state == State.Failed;
                }
            }

            /// <summary>
            /// A finished task never runs again; its action is called only while the task is None
            /// or Loading.
            /// </summary>
            internal void Tick()
            {
                if (this.state == LoadingTask.State.None || this.state == LoadingTask.State.Loading)
                {
                    this.function();
                }
            }

            internal State state = State.None;
            internal Action function;
            /// <summary>
            /// Running sum of the normalized weights of earlier tasks, set by Start and exposed as
            /// woffset.
            /// </summary>
            internal float weightOffset = 0f;
            /// <summary>
            /// Overall progress captured when the task first leaves None; subProgress times weight
            /// is added to it.
            /// </summary>
            internal float progressOffset = 0f;
            internal float subProgress = 0f;

            internal int useContext = 0;                // 用于区分具体的消息
            internal int startTimeMS = 0;
            internal object userContextObject = null;

            internal string info = string.Empty;
            internal float weight = 1f;
            internal int index = -1;
        }

        /// <summary>
        /// The index is the queue length at the moment of adding. Weights are normalized only in
        /// Start, so a task added afterwards keeps its clamped raw weight.
        /// </summary>
        public void Add(string info, float weight, Func<State, State> function)
        {
            this.m_loadTasks.AddLast(new Task(info, function, this.m_loadTasks.Count, weight));
        }

        /// <summary>
        /// Acts only from None, so a second call, or a call after the run has ended, does nothing.
        /// </summary>
        public void Start()
        {
            if (m_state == State.None)
            {
                this.m_startTimeMS = Utils.GetSystemTicksMS();
                this.m_loadingElapsedMS = 0;

                m_state = State.Loading;

                m_progress = 0.0f;

                float total = 0f;
                LinkedListNode<Task> it = this.m_loadTasks.First;
                while (null != it)
                {
                    total += it.Value.weight;
                    it = it.Next;
                }

                it = this.m_loadTasks.First;

                float offset = 0f;

                // The floor of 0.125 prevents division by zero when every weight is 0, and those
                // weights then stay 0.
                total = Mathf.Clamp(total, 0.125f, 10000f);

                while (null != it)
                {
                    // Example: weights 1 and 3 give a total of 4, so the tasks get 0.25 and 0.75,
                    // with offsets 0 and 0.25.
                    var weight = it.Value.weight / total;
                    it.Value.weightOffset = offset;
                    it.Value.weight = weight;

                    offset += weight;

                    it = it.Next;
                }
            }
        }

        /// <summary>
        /// Static and shared by all LoadingTask instances. It holds the running task only while
        /// that task ticks, so an action can reach its own Task; otherwise it is null.
        /// </summary>
        public static LoadingTask.Task current { get { return m_curTask; } }

        static Task m_curTask = null;

        public void Tick()
        {
            if (m_state == State.Loading)
            {
                if (this.m_loadTasks != null && this.m_loadTasks.Count > 0)
                {
                    var it = this.m_loadTasks.First;
                    if (null != it)
                    {
                        var task = it.Value;
                        if (null != task.function)
                        {
                            State startState = task.state;
                            // Stamped only on a task's first Tick; the Done log uses it for the
                            // elapsed time.
                            if (startState == State.None && task.startTimeMS == 0)
                                task.startTimeMS = Utils.GetSystemTicksMS();

                            // 当前Task
                            m_curTask = task;
                            
                            try
                            {
                                task.Tick();
                            }
                            catch (Exception e)
                            {
                                LogFile.Instance.LogError("LoadingTask Exception : name = {0}, {1}", task.info, e.ToString());
                            }
                            finally
                            {
                                m_curTask = null;
                            }

                            // On the Tick where the task first leaves None, the progress reached
                            // so far becomes its base and its sub-progress restarts at 0.
                            if (startState == State.None && startState != task.state)
                            {
                                task.progressOffset = m_progress;
                                task.subProgress = 0f;
                            }

                            if (task.finished)
                            {
                                if (task.state == State.Done)
                                {
                                    task.subProgress = 1f;
                                    // Example: base 0.25, weight 0.75 and sub-progress 1 give 1.0.
                                    // The log prints this as a whole percent and converts elapsed
                                    // milliseconds to seconds with × 0.001.
                                    m_progress = task.progressOffset + task.subProgress * task.weight;
                                    LogFile.Instance.LogWrite("LoadingTask [{0}]: {1} done, {2}%, elapsed = {3}/s", task.index, task.info, (int)(m_progress * 100), (Utils.GetSystemTicksMS() - task.startTimeMS) * 0.001f);
                                }
                                else if (task.state == State.Failed)
                                {
                                    // stop
                                    m_state = State.Failed;

                                    this.m_loadingElapsedMS = Utils.GetSystemTicksMS() - this.m_startTimeMS;

                                    LogFile.Instance.LogWrite("LoadingTask Faild: " + task.info);
                                    // Returns before the removal and the Done check, so the failed
                                    // task stays at the head and later Ticks do nothing.
                                    return;
                                }

                                // Only finished tasks are removed, so the next task starts on the
                                // following Tick.
                                this.m_loadTasks.RemoveFirst();
                            }

                            // Refreshed on every Tick, so sub-progress reported by a task that is
                            // still Loading moves the overall value.
                            m_progress = task.progressOffset + task.subProgress * task.weight;

                        }
                    }
                }

                // 停止请求
                m_state = (this.m_loadTasks == null || this.m_loadTasks.Count == 0) ? State.Done : m_state;
                // When the queue empties the run becomes Done; an empty queue does so on the first
                // Tick after Start. Elapsed time is then recorded, and progress is set to exactly
                // 1 whatever the weights added up to.
                if (m_state != State.Loading)
                {
                    this.m_loadingElapsedMS = Utils.GetSystemTicksMS() - this.m_startTimeMS;
                    if (m_state == State.Done)
                    {
                        this.m_progress = 1.0f;
                    }
                }
            }
        }
    }
}
