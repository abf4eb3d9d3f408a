/*
 * Schedules callbacks to run later on one of three per-frame hooks (PreUpdate, Update,
 * LateUpdate). Each hook has its own active list, a side list for entries posted while that hook
 * is being processed, and a lock flag. The Post, Delay and Task methods fill an ExcAction with
 * frame and time thresholds and pass it to _Enqueue, which registers the hook's ticker when both
 * of its lists were empty. Each Tick merges the side list, captures the frame count and both
 * clocks once, and lets _Queue_Iterator decide per entry whether to run and drop it. When both
 * lists drain, the ticker unregisters itself.
 */
using System;
using System.Collections.Generic;

using Common;
using IxriNix.Base;
using STuple3f = System.STuple<int, float, float>;

namespace SolriTra
{
    /// <summary>
    /// Every post method returns an id greater than zero as a handle. Zero means no entry, and
    /// Cancel and IsAlive never match it.
    /// </summary>
    public static class DeferredActionQueue
    {
        /// <summary>
        /// Default maxDelayTime for PostSmoothAction, in seconds. An entry waits at most this long
        /// past its start time for frame budget before it runs anyway.
        /// </summary>
        public const float DefaultSmoothTime = 0.2f;

        #region Internal Defines
        #region ExcAction

        /// <summary>
        /// One scheduled entry, stored by value in the lists, so any change must be written back
        /// into its list slot, as _Cancel does. It is due once the frame count reaches
        /// waitUntilFrame and the clock chosen by timeType reaches waitUntilTime. The Max fields
        /// end either the window in which a one-shot entry may still wait for budget, or the
        /// lifetime of a continuous one.
        /// </summary>
        private struct ExcAction
        {
            /// <summary>
            /// Handle returned to the caller. Cancellation sets it to 0, which makes the next Tick
            /// drop the entry without running it.
            /// </summary>
            internal int		id;
            internal TimeType	timeType;
            internal FuncClosure closure;

            internal int	waitUntilFrame;
            internal int	waitUntilMaxFrame;
            internal float	waitUntilTime;
            internal float	waitUntilMaxTime;

            /// <summary>
            /// When true, the closure returns bool and is called on every tick until it returns
            /// true or both its max frame and max time are reached. When false, it runs once.
            /// </summary>
            internal bool	continuous;
        }

        #endregion
        #endregion

        #region Public Types
        /// <summary>
        /// Selects the clock that waitUntilTime is measured on: RealTime uses
        /// Time.realtimeSinceStartup, ScaledTime uses Time.time, which follows the time scale.
        /// </summary>
        public enum TimeType
        {
            RealTime,
            ScaledTime
        }

        public enum UpdateType
        {
            Update,
            PreUpdate,
            LateUpdate,

            /// <summary>
            /// Count sizes the per-hook arrays and also serves as Current, a request for _Enqueue
            /// to pick the hook from the current call type. Only the first three values index the
            /// arrays.
            /// </summary>
            Count,

            Default = LateUpdate,
            Current = Count
        }
        #endregion

        #region Static Members
        private const int UpdateTypeCount = (int)UpdateType.Count;
        /// <summary>
        /// Per-hook list of entries that Tick processes, indexed by the UpdateType value.
        /// </summary>
        static List<ExcAction>[] m_excActions;
        /// <summary>
        /// Per-hook holding list for entries posted while that hook's Tick holds the lock, for
        /// example by a closure that posts again. Tick moves them into m_excActions at its next
        /// start, so the list being filtered is not changed from inside a callback.
        /// </summary>
        static List<ExcAction>[] m_excDeferredActions;
        /// <summary>
        /// Ticker delegates created once, so register and unregister are given the same delegate
        /// object for each hook.
        /// </summary>
        static Action[] m_ticker;
        /// <summary>
        /// True while Tick for that hook is running; _Enqueue reads it to choose the destination
        /// list.
        /// </summary>
        static bool[] m_queueLock;

        /// <summary>
        /// Last issued id. GenId pre-increments, so the first id is 1 and 0 stays free to mean none
        /// or cancelled.
        /// </summary>
        static int _idGen = 0;
        #endregion

        #region Global Utility Functions
        static int GenId()
        {
            return ++_idGen;
        }

        /// <summary>
        /// Budget gate for one-shot entries still inside their smoothing window. It is true when
        /// FrameTimeStat reports frame time left, or whenever the application is not in play mode,
        /// so entries are never held back outside play.
        /// </summary>
        static bool ItsTimeToExcute()
        {
            return FrameTimeStat.GetBudgetRemainMS() > 0 || !UnityEngine.Application.isPlaying;
        }
        #endregion

        #region Init & Uninit
        /// <summary>
        /// Builds all per-hook arrays before any post or tick can use them. Each hook starts with
        /// empty lists and is unlocked.
        /// </summary>
        static DeferredActionQueue()
        {
            m_excActions = new List<ExcAction>[UpdateTypeCount];
            m_excDeferredActions = new List<ExcAction>[UpdateTypeCount];
            m_ticker = new Action[UpdateTypeCount];
            m_queueLock = new bool[UpdateTypeCount];
            for (int i = 0; i < UpdateTypeCount; i++)
            {
                m_excActions[i] = new List<ExcAction>();
                m_excDeferredActions[i] = new List<ExcAction>();
                m_queueLock[i] = false;
            }

            m_ticker[(int)UpdateType.PreUpdate] = Tick_PreUpdate;
            m_ticker[(int)UpdateType.Update] = Tick_Update;
            m_ticker[(int)UpdateType.LateUpdate] = Tick_LateUpdate;
        }
        #endregion

        #region Implemention
        static void Tick_PreUpdate() { Tick(UpdateType.PreUpdate); }
        static void Tick_Update() { Tick(UpdateType.Update); }
        static void Tick_LateUpdate() { Tick(UpdateType.LateUpdate); }

        /// <summary>
        /// Compiled away unless CHECK_CLOSURE is defined; calls to it, including evaluation of
        /// their argument, are removed with it.
        /// </summary>
        [System.Diagnostics.Conditional("CHECK_CLOSURE")]
        static void _CheckClosure(Object d)
        {
        }

        /// <summary>
        /// Cached delegate handed to RemoveAllEx, so each Tick reuses it instead of creating a new
        /// delegate from the method group.
        /// </summary>
        static Func<ExcAction, STuple3f, bool> ___Queue_Iterator = _Queue_Iterator;
        /// <summary>
        /// Decides whether to remove one entry: true means done or cancelled, false means keep it
        /// for a later tick. t holds the frame count, real time and scaled time captured once by
        /// Tick, so every entry in a pass is judged against the same instant.
        /// </summary>
        static bool _Queue_Iterator(ExcAction e, STuple3f t)
        {
            if (e.id == 0)//已经被取消了
                return true;

            // An entry whose frame threshold is not reached, or whose clock is before
            // waitUntilTime, falls through to false and stays queued.
            if (t.Item1 >= e.waitUntilFrame) {
                var currentTime = (e.timeType == TimeType.RealTime) ? t.Item2 : t.Item3;

                if (currentTime >= e.waitUntilTime) {
                    if (!e.continuous) {
                        _CheckClosure(e.closure.context);

                        //有帧数或时间限制，需要极低执行器剩余时间
                        if (t.Item1 < e.waitUntilMaxFrame || currentTime < e.waitUntilMaxTime) {
                            // PostSmoothAction at real time 10.0 with maxDelayTime 0.2 has the
                            // window [10.0, 10.2). At 10.1 with no budget left, the entry returns
                            // false and waits; at 10.2 the window has closed and it runs
                            // regardless. PostAction and DelayAction set the max values equal to
                            // the start values, so they never reach this gate and run as soon as
                            // they are due.
                            if (!ItsTimeToExcute())
                                return false;
                        }

                        // Exceptions from a one-shot action are logged and the entry is still
                        // removed, so a failing action runs only once.
                        try {
                            e.closure.Invoke();
                        }
                        catch (Exception ex) {
                            UnityEngine.Debug.LogException(ex);
                        }
                    }
                    else {
                        // Continuous tasks are called on every due tick without the budget gate. A
                        // PostTask with duration 2 posted at 5.0 has max time 7.0 and max frame 0,
                        // so it is dropped at the first tick at 7.0 or later even if it keeps
                        // returning false. With duration -1 the max is float.MaxValue, and only a
                        // true result ends it.
                        var isFinished = e.closure.Invoke<bool>();
                        //返回true表示任务完成，或者已经到了允许的上限，不用再延期了，移除本任务
                        return isFinished || (t.Item1 >= e.waitUntilMaxFrame && currentTime >= e.waitUntilMaxTime);
                    }
                    // One-shot entry has run; remove it.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Processes one hook's queue for the current frame. The lock is held for the whole pass
        /// and released in finally, so even after an exception later posts from outside a tick go
        /// straight to m_excActions again.
        /// </summary>
        static void Tick(UpdateType type)
        {
            int m = (int)type;
            m_queueLock[m] = true;

            var actions = m_excActions[m];
            var deferredActions = m_excDeferredActions[m];
            try {
                // Side-list entries are merged first, so they are judged in this same pass after
                // the entries already queued.
                if (deferredActions.Count > 0) {
                    //extract all deferredActions
                    for (int i = 0, iend = deferredActions.Count; i < iend; i++) {
                        actions.Add(deferredActions[i]);
                    }
                    // Cleared after copying, so each entry is merged only once.
                    deferredActions.Clear();
                }

                //List.RemoveAll(...)中有遍历，两次会造成效率问题
                actions.RemoveAllEx(STuple.Create<int, float, float>(
                    UnityEngine.Time.frameCount,
                    UnityEngine.Time.realtimeSinceStartup,
                    UnityEngine.Time.time), ___Queue_Iterator);

                //所有任务执行完则注销全局回调
                if (actions.Count == 0 && deferredActions.Count == 0) {
                    // The side list is checked as well because a closure run in this pass may have
                    // posted to the same hook, and that entry must keep the ticker registered for
                    // the next frame.
                    switch (type) {
                        case UpdateType.PreUpdate:
                            UnityUtils.UnregisterGlobalPreUpdate(m_ticker[(int)UpdateType.PreUpdate]);
                            break;
                        case UpdateType.Update:
                            UnityUtils.UnregisterGlobalUpdate(m_ticker[(int)UpdateType.Update]);
                            break;
                        case UpdateType.LateUpdate:
                            UnityUtils.UnregisterGlobalLateUpdate(m_ticker[(int)UpdateType.LateUpdate]);
                            break;
                    }
                }
            }
            finally {
                m_queueLock[m] = false;
            }
        }

        /// <summary>
        /// Resolves Current to a concrete hook, registers that hook's ticker if it has nothing
        /// pending, then appends the entry. e is not modified here.
        /// </summary>
        static void _Enqueue(UpdateType type, ref ExcAction e)
        {
            // For Current: Update maps to Update and FixedUpdate maps to LateUpdate. Any other
            // call type falls back to Default.
            if (type == UpdateType.Count) {
                switch (GlobalStatus.curMonoCallType) {
                    case MonoCallType.Update:
                        type = UpdateType.Update;
                        break;
                    case MonoCallType.FixedUpdate:
                        type = UpdateType.LateUpdate;
                        break;
                    default:
                        type = UpdateType.Default;
                        break;
                }
            }

            int m = (int)type;
            // While this hook's Tick is running, new entries go to the side list and are merged at
            // the next Tick.
            var actions = m_queueLock[m] ? m_excDeferredActions[m] : m_excActions[m];

            //新增任务
            if (m_excActions[m].Count == 0 && m_excDeferredActions[m].Count == 0) {
                // The first entry for an idle hook registers its ticker, and Tick unregisters it
                // once both lists are empty again. Registration is therefore tied to whether the
                // hook has pending work.
                bool success = false;
                switch (type) {
                    case UpdateType.PreUpdate:
                        success = UnityUtils.RegisterGlobalPreUpdate(m_ticker[(int)UpdateType.PreUpdate]);
                        break;
                    case UpdateType.Update:
                        success = UnityUtils.RegisterGlobalUpdate(m_ticker[(int)UpdateType.Update]);
                        break;
                    case UpdateType.LateUpdate:
                        success = UnityUtils.RegisterGlobalLateUpdate(m_ticker[(int)UpdateType.LateUpdate]);
                        break;
                }
                // On failure the error is logged and the entry is not queued, so IsAlive reports
                // false for the id the caller receives.
                if (!success) {
                    LogFile.Instance.LogError("Register Global{0} failed!", type);
                    return;
                }
            }

            actions.Add(e);
        }
        /// <summary>
        /// Marks the first entry with this id in any hook's list as cancelled. Because ExcAction is
        /// a struct, the copy is changed and written back to its slot. The entry stays in the list
        /// until the next Tick of its hook removes it unrun.
        /// </summary>
        static bool _Cancel(List<ExcAction>[] list, int id)
        {
            // Id 0 is never issued and is also the cancelled mark, so it matches nothing.
            if (id == 0) return false;

            for (int i = 0; i < list.Length; i++) {
                var actions = list[i];
                for (int j = 0, jend = actions.Count; j < jend; j++) {
                    if (actions[j].id == id) {
                        //直接取消
                        var e = actions[j];
                        e.id = 0;
                        actions[j] = e;
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Linear search over all hooks. A cancelled entry already has id 0, so it reports not
        /// alive even before Tick removes it.
        /// </summary>
        static bool _IsAlive(List<ExcAction>[] list, int id)
        {
            if (id == 0) return false;

            for (int i = 0; i < list.Length; i++) {
                var actions = list[i];
                for (int j = 0, jend = actions.Count; j < jend; j++) {
                    if (actions[j].id == id) {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region Public Interface

        /// <summary>
        /// Searches the active lists, then the side lists, and stops at the first hit. The caller's
        /// handle is reset to 0 whether or not anything was found, so a second call with the same
        /// variable returns false.
        /// </summary>
        public static bool Cancel(ref int id)
        {
            bool r = (_Cancel(m_excActions, id) || _Cancel(m_excDeferredActions, id));
            id = 0;
            return r;
        }

        public static bool Cancel(int id)
        {
            // The reset only affects this local copy; the caller's variable keeps its id.
            return Cancel(ref id);
        }

        /// <summary>
        /// Clears the caller's handle once its entry is gone, whether it ran, was cancelled or was
        /// never queued.
        /// </summary>
        public static bool IsAlive(ref int id)
        {
            if (IsAlive(id))
                return true;

            id = 0;  //队列已经结束，去除操作句柄
            return false;
        }

        public static bool IsAlive(int id)
        {
            return _IsAlive(m_excActions, id) || _IsAlive(m_excDeferredActions, id);
        }

        #region Reference Post Interface

        //maxDelayTime(DefaultSmoothTime)为最长延时时间，比如有20个不同调用点投递5秒的任务，正常情况要到25秒才全部执行完，所以一个平滑时间用于拉平分散的任务
        public static int PostSmoothAction(Action action, float waitTime = 0,
            float maxDelayTime = DefaultSmoothTime, UpdateType type = UpdateType.Default)
        {
            var frameCount = UnityEngine.Time.frameCount;
            var time = UnityEngine.Time.realtimeSinceStartup;

            // Called at real time 10.0 with waitTime 1 and the default 0.2, this gives a run
            // window from 11.0 to 11.2. Inside the window the entry waits for frame budget; at
            // 11.2 it runs regardless. The frame fields stay 0, so the frame tests in
            // _Queue_Iterator never hold it back.
            var waitUntilTime = time + waitTime;
            var waitUntilMaxTime = waitUntilTime + maxDelayTime;
            ExcAction e = new ExcAction
            {
				closure = FuncClosure.Create(action),
                timeType = TimeType.RealTime,
                waitUntilFrame = 0,
                waitUntilMaxFrame = 0,
                waitUntilTime = waitUntilTime,
                waitUntilMaxTime = waitUntilMaxTime,
                continuous = false,
                id = GenId()
            };
            _Enqueue(type, ref e);
            return e.id;
        }

        /// <summary>
        /// Same scheduling as the Action overload, with the argument passed into the closure at
        /// post time; the wider overloads below follow the same pattern.
        /// </summary>
        public static int PostSmoothAction<T>(Action<T> action, T arg, float waitTime = 0,
        	float maxDelayTime = DefaultSmoothTime, UpdateType type = UpdateType.Default)
        {
            var time = UnityEngine.Time.realtimeSinceStartup;

            var waitUntilTime = time + waitTime;
            var waitUntilMaxTime = waitUntilTime + maxDelayTime;
            ExcAction e = new ExcAction
            {
				closure = FuncClosure.Create<T>(action, arg),
                timeType = TimeType.RealTime,
                waitUntilFrame = 0,
                waitUntilMaxFrame = 0,
                waitUntilTime = waitUntilTime,
                waitUntilMaxTime = waitUntilMaxTime,
                continuous = false,
                id = GenId()
            };
            _Enqueue(type, ref e);
            return e.id;
        }

        public static int PostSmoothAction<T0, T1>(Action<T0, T1> action, T0 arg0, T1 arg1, float waitTime = 0,
            float maxDelayTime = DefaultSmoothTime, UpdateType type = UpdateType.Default)
        {
            var time = UnityEngine.Time.realtimeSinceStartup;

            var waitUntilTime = time + waitTime;
            var waitUntilMaxTime = waitUntilTime + maxDelayTime;
            ExcAction e = new ExcAction
            {
				closure = FuncClosure.Create<T0, T1>(action, arg0, arg1),
                timeType = TimeType.RealTime,
                waitUntilFrame = 0,
                waitUntilMaxFrame = 0,
                waitUntilTime = waitUntilTime,
                waitUntilMaxTime = waitUntilMaxTime,
                continuous = false,
                id = GenId()
            };
            _Enqueue(type, ref e);
            return e.id;
        }

        public static int PostSmoothAction<T0, T1, T2>(Action<T0, T1, T2> action, T0 arg0, T1 arg1, T2 arg2, float waitTime = 0,
            float maxDelayTime = DefaultSmoothTime, UpdateType type = UpdateType.Default)
        {
            var time = UnityEngine.Time.realtimeSinceStartup;

            var waitUntilTime = time + waitTime;
            var waitUntilMaxTime = waitUntilTime + maxDelayTime;
            ExcAction e = new ExcAction
            {
				closure = FuncClosure.Create<T0, T1, T2>(action, arg0, arg1, arg2),
                timeType = TimeType.RealTime,
                waitUntilFrame = 0,
                waitUntilMaxFrame = 0,
                waitUntilTime = waitUntilTime,
                waitUntilMaxTime = waitUntilMaxTime,
                continuous = false,
                id = GenId()
            };
            _Enqueue(type, ref e);
            return e.id;
        }

        public static int PostSmoothAction<T0, T1, T2, T3>(Action<T0, T1, T2, T3> action, T0 arg0, T1 arg1, T2 arg2, T3 arg3, float waitTime = 0,
            float maxDelayTime = DefaultSmoothTime, UpdateType type = UpdateType.Default)
        {
            var time = UnityEngine.Time.realtimeSinceStartup;

            var waitUntilTime = time + waitTime;
            var waitUntilMaxTime = waitUntilTime + maxDelayTime;
            ExcAction e = new ExcAction
            {
				closure = FuncClosure.Create<T0, T1, T2, T3>(action, arg0, arg1, arg2, arg3),
                timeType = TimeType.RealTime,
                waitUntilFrame = 0,
                waitUntilMaxFrame = 0,
                waitUntilTime = waitUntilTime,
                waitUntilMaxTime = waitUntilMaxTime,
                continuous = false,
                id = GenId()
            };
            _Enqueue(type, ref e);
            return e.id;
        }
        #endregion

        #region Independent Post Interface	//某些消息需要延迟一帧发出
        /// <summary>
        /// Runs once on the first tick whose frame count is at least the current frame plus
        /// waitFrame, ignoring time and budget. Posted at frame 100 with waitFrame 1, it is kept on
        /// ticks of frame 100 and runs on the first tick of frame 101 or later.
        /// </summary>
        public static int PostAction(Action action, int waitFrame = 0, UpdateType type = UpdateType.Default)
        {
            int waitUntilFrame = UnityEngine.Time.frameCount + waitFrame;
            ExcAction e = new ExcAction
            {
				closure = FuncClosure.Create(action),
                timeType = TimeType.RealTime,
                waitUntilFrame = waitUntilFrame,
                waitUntilMaxFrame = waitUntilFrame,
                waitUntilTime = 0,
                waitUntilMaxTime = 0,
                continuous = false,
                id = GenId()
            };
            _Enqueue(type, ref e);
            return e.id;
        }

        public static int PostAction<T>(Action<T> action, T arg, int waitFrame = 0, UpdateType type = UpdateType.Default)
        {
            int waitUntilFrame = UnityEngine.Time.frameCount + waitFrame;
            ExcAction e = new ExcAction
            {
				closure = FuncClosure.Create<T>(action, arg),
                timeType = TimeType.RealTime,
                waitUntilFrame = waitUntilFrame,
                waitUntilMaxFrame = waitUntilFrame,
                waitUntilTime = 0,
                waitUntilMaxTime = 0,
                continuous = false,
                id = GenId()
            };
            _Enqueue(type, ref e);
            return e.id;
        }

        public static int PostAction<T0, T1>(Action<T0, T1> action, T0 arg0, T1 arg1, int waitFrame = 0, UpdateType type = UpdateType.Default)
        {
            int waitUntilFrame = UnityEngine.Time.frameCount + waitFrame;
            ExcAction e = new ExcAction
            {
				closure = FuncClosure.Create<T0, T1>(action, arg0, arg1),
                timeType = TimeType.RealTime,
                waitUntilFrame = waitUntilFrame,
                waitUntilMaxFrame = waitUntilFrame,
                waitUntilTime = 0,
                waitUntilMaxTime = 0,
                continuous = false,
                id = GenId()
            };
            _Enqueue(type, ref e);
            return e.id;
        }

        public static int PostAction<T0, T1, T2>(Action<T0, T1, T2> action, T0 arg0, T1 arg1, T2 arg2,
            int waitFrame = 0, UpdateType type = UpdateType.Default)
        {
            int waitUntilFrame = UnityEngine.Time.frameCount + waitFrame;
            ExcAction e = new ExcAction
            {
				closure = FuncClosure.Create<T0, T1, T2>(action, arg0, arg1, arg2),
                timeType = TimeType.RealTime,
                waitUntilFrame = waitUntilFrame,
                waitUntilMaxFrame = waitUntilFrame,
                waitUntilTime = 0,
                waitUntilMaxTime = 0,
                continuous = false,
                id = GenId()
            };
            _Enqueue(type, ref e);
            return e.id;
        }

        public static int PostAction<T0, T1, T2, T3>(Action<T0, T1, T2, T3> action, T0 arg0, T1 arg1, T2 arg2, T3 arg3,
            int waitFrame = 0, UpdateType type = UpdateType.Default)
        {
            int waitUntilFrame = UnityEngine.Time.frameCount + waitFrame;
            ExcAction e = new ExcAction
            {
				closure = FuncClosure.Create<T0, T1, T2, T3>(action, arg0, arg1, arg2, arg3),
                timeType = TimeType.RealTime,
                waitUntilFrame = waitUntilFrame,
                waitUntilMaxFrame = waitUntilFrame,
                waitUntilTime = 0,
                waitUntilMaxTime = 0,
                continuous = false,
                id = GenId()
            };
            _Enqueue(type, ref e);
            return e.id;
        }

        /// <summary>
        /// Runs once the chosen clock passes the current time plus waitTime. Max time equals start
        /// time, so there is no smoothing window and no budget wait. With ScaledTime the delay
        /// follows Time.time, so it stretches when the time scale is below 1 and does not advance
        /// while it is 0.
        /// </summary>
        public static int DelayAction(Action action, float waitTime,
            UpdateType type = UpdateType.Default, TimeType timeType = TimeType.RealTime)
        {
            var waitUntilTime = ((timeType == TimeType.RealTime) ? UnityEngine.Time.realtimeSinceStartup : UnityEngine.Time.time) + waitTime;
            ExcAction e = new ExcAction
            {
				closure = FuncClosure.Create(action),
                timeType = timeType,
                waitUntilFrame = 0,
                waitUntilMaxFrame = 0,
                waitUntilTime = waitUntilTime,
                waitUntilMaxTime = waitUntilTime,
                continuous = false,
                id = GenId()
            };
            _Enqueue(type, ref e);
            return e.id;
        }

        public static int DelayAction<T>(Action<T> action, T arg, float waitTime,
            UpdateType type = UpdateType.Default, TimeType timeType = TimeType.RealTime)
        {
			var waitUntilTime = ((timeType == TimeType.RealTime) ? UnityEngine.Time.realtimeSinceStartup : UnityEngine.Time.time) + waitTime;
            ExcAction e = new ExcAction
            {
				closure = FuncClosure.Create<T>(action, arg),
                timeType = timeType,
                waitUntilFrame = 0,
                waitUntilMaxFrame = 0,
                waitUntilTime = waitUntilTime,
                waitUntilMaxTime = waitUntilTime,
                continuous = false,
                id = GenId()
            };
            _Enqueue(type, ref e);
            return e.id;
        }

        public static int DelayAction<T0, T1>(Action<T0, T1> action, T0 arg0, T1 arg1, float waitTime,
        	UpdateType type = UpdateType.Default, TimeType timeType = TimeType.RealTime)
        {
            var waitUntilTime = ((timeType == TimeType.RealTime) ? UnityEngine.Time.realtimeSinceStartup : UnityEngine.Time.time) + waitTime;
            ExcAction e = new ExcAction
            {
				closure = FuncClosure.Create<T0, T1>(action, arg0, arg1),
                timeType = timeType,
                waitUntilFrame = 0,
                waitUntilMaxFrame = 0,
                waitUntilTime = waitUntilTime,
                waitUntilMaxTime = waitUntilTime,
                continuous = false,
                id = GenId()
            };
            _Enqueue(type, ref e);
            return e.id;
        }

        public static int DelayAction<T0, T1, T2>(Action<T0, T1, T2> action, T0 arg0, T1 arg1, T2 arg2, float waitTime,
        	UpdateType type = UpdateType.Default, TimeType timeType = TimeType.RealTime)
        {
            var waitUntilTime = ((timeType == TimeType.RealTime) ? UnityEngine.Time.realtimeSinceStartup : UnityEngine.Time.time) + waitTime;
            ExcAction e = new ExcAction
            {
				closure = FuncClosure.Create<T0, T1, T2>(action, arg0, arg1, arg2),
                timeType = timeType,
                waitUntilFrame = 0,
                waitUntilMaxFrame = 0,
                waitUntilTime = waitUntilTime,
                waitUntilMaxTime = waitUntilTime,
                continuous = false,
                id = GenId()
            };
            _Enqueue(type, ref e);
            return e.id;
        }

        public static int DelayAction<T0, T1, T2, T3>(Action<T0, T1, T2, T3> action, T0 arg0, T1 arg1, T2 arg2, T3 arg3, float waitTime,
        	UpdateType type = UpdateType.Default, TimeType timeType = TimeType.RealTime)
        {
            var waitUntilTime = ((timeType == TimeType.RealTime) ? UnityEngine.Time.realtimeSinceStartup : UnityEngine.Time.time) + waitTime;
            ExcAction e = new ExcAction
            {
				closure = FuncClosure.Create<T0, T1, T2, T3>(action, arg0, arg1, arg2, arg3),
                timeType = timeType,
                waitUntilFrame = 0,
                waitUntilMaxFrame = 0,
                waitUntilTime = waitUntilTime,
                waitUntilMaxTime = waitUntilTime,
                continuous = false,
                id = GenId()
            };
            _Enqueue(type, ref e);
            return e.id;
        }
        #endregion
        #endregion

        #region Task Post Interface

        /// <summary>
        /// Calls the task on every tick of the hook from delayTime seconds of real time onward. It
        /// is removed when it returns true or, if duration is 0 or more, once real time reaches the
        /// start plus duration; a negative duration sets no time limit.
        /// </summary>
        public static int PostTask(Func<bool> task, float duration = -1, float delayTime = 0, UpdateType type = UpdateType.Default)
        {
            var frameCount = UnityEngine.Time.frameCount;
            var time = UnityEngine.Time.realtimeSinceStartup;

            var waitUntilTime = time + delayTime;
            var waitUntilMaxTime = duration >= 0 ? waitUntilTime + duration : float.MaxValue;

            ExcAction e = new ExcAction
            {
				closure = FuncClosure.Create<bool>(task),
                timeType = TimeType.RealTime,
                waitUntilFrame = 0,
                waitUntilMaxFrame = 0,
                waitUntilTime = waitUntilTime,
                waitUntilMaxTime = waitUntilMaxTime,
                continuous = true,
                id = GenId()
            };

            _Enqueue(type, ref e);
            return e.id;
        }

        /// <summary>
        /// Same lifetime rules as the non-generic form, with the arguments bound into the closure
        /// at post time.
        /// </summary>
        public static int PostTask<T>(Func<T,bool> task, T arg, float duration = -1, float delayTime = 0, UpdateType type = UpdateType.Default)
        {
            var time = UnityEngine.Time.realtimeSinceStartup;

            var waitUntilTime = time + delayTime;
            var waitUntilMaxTime = duration >= 0 ? waitUntilTime + duration : float.MaxValue;

            ExcAction e = new ExcAction
            {
				closure = FuncClosure.Create<T, bool>(task, arg),
                timeType = TimeType.RealTime,
                waitUntilFrame = 0,
                waitUntilMaxFrame = 0,
                waitUntilTime = waitUntilTime,
                waitUntilMaxTime = waitUntilMaxTime,
                continuous = true,
                id = GenId()
            };

            _Enqueue(type, ref e);
            return e.id;
        }

        public static int PostTask<T0, T1>(Func<T0, T1, bool> task, T0 arg0, T1 arg1,
            float duration = -1, float delayTime = 0, UpdateType type = UpdateType.Default)
        {
            var time = UnityEngine.Time.realtimeSinceStartup;

            var waitUntilTime = time + delayTime;
            var waitUntilMaxTime = duration >= 0 ? waitUntilTime + duration : float.MaxValue;

            ExcAction e = new ExcAction
            {
				closure = FuncClosure.Create<T0, T1, bool>(task, arg0, arg1),
                timeType = TimeType.RealTime,
                waitUntilFrame = 0,
                waitUntilMaxFrame = 0,
                waitUntilTime = waitUntilTime,
                waitUntilMaxTime = waitUntilMaxTime,
                continuous = true,
                id = GenId()
            };

            _Enqueue(type, ref e);
            return e.id;
        }

        public static int PostTask<T0, T1, T2>(Func<T0, T1, T2, bool> task, T0 arg0, T1 arg1, T2 arg2,
            float duration = -1, float delayTime = 0, UpdateType type = UpdateType.Default)
        {
            var time = UnityEngine.Time.realtimeSinceStartup;

            var waitUntilTime = time + delayTime;
            var waitUntilMaxTime = duration >= 0 ? waitUntilTime + duration : float.MaxValue;

            ExcAction e = new ExcAction
            {
				closure = FuncClosure.Create<T0, T1, T2, bool>(task, arg0, arg1, arg2),
                timeType = TimeType.RealTime,
                waitUntilFrame = 0,
                waitUntilMaxFrame = 0,
                waitUntilTime = waitUntilTime,
                waitUntilMaxTime = waitUntilMaxTime,
                continuous = true,
                id = GenId()
            };

            _Enqueue(type, ref e);
            return e.id;
        }

        public static int PostTask<T0, T1, T2, T3>(Func<T0, T1, T2, T3, bool> task, T0 arg0, T1 arg1, T2 arg2, T3 arg3,
            float duration = -1, float delayTime = 0, UpdateType type = UpdateType.Default)
        {
            var time = UnityEngine.Time.realtimeSinceStartup;

            var waitUntilTime = time + delayTime;
            var waitUntilMaxTime = duration >= 0 ? waitUntilTime + duration : float.MaxValue;

            ExcAction e = new ExcAction
            {
				closure = FuncClosure.Create<T0, T1, T2, T3, bool>(task, arg0, arg1, arg2, arg3),
                timeType = TimeType.RealTime,
                waitUntilFrame = 0,
                waitUntilMaxFrame = 0,
                waitUntilTime = waitUntilTime,
                waitUntilMaxTime = waitUntilMaxTime,
                continuous = true,
                id = GenId()
            };

            _Enqueue(type, ref e);
            return e.id;
        }
        #endregion
    }
}
