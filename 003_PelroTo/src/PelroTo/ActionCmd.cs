/*
 * Queues timed commands and steps them one at a time from a per-frame Update. ActionCmd holds a
 * command's id, timing and callbacks. ActionCmdInstance wraps it with run state, two timers and a
 * lazily pooled register table. ActionCmdManager keeps a queue of instances whose head is the
 * current command. Each Update moves the head from New to Running and on to a finished state, asks
 * the translator to fill a shared CtrCmd, and pops the head once it is finished. Commands and
 * instances come from SimplePool and go back through the Delete methods; Execute and a translator
 * are both needed before Update does any work.
 */
namespace PelroTo
{
    using Common;
    using System;
    using Common.Collections.Generic;

    /// <summary>
    /// Pooled description of one command, created through New because the constructor is private
    /// and released through Delete. The manager and ActionCmdInstance.Finish null each callback
    /// right after calling it, so a callback fires at most once per assignment.
    /// </summary>
    public class ActionCmd : DataPayload
    {

        #region ActionCmd
        /// <summary>
        /// An id of 0 marks an undefined command, which IsValid reports as invalid.
        /// </summary>
        public const int SCtrCmd_UnDefine = 0;

        public int m_id;

        /// <summary>
        /// Delay before the command starts, compared with the instance's m_localTime, which grows
        /// on every Update tick while the instance is at the head.
        /// </summary>
        public float m_startTime;  

        /// <summary>
        /// Active duration: once m_countTime reaches this value, Update marks the instance
        /// Finished.
        /// </summary>
        public float m_period;

        /// <summary>
        /// Time-out measured on m_countTime. It is checked before m_period, so when both are
        /// reached on the same tick the state becomes TimeOver.
        /// </summary>
        public float m_overTime;

        /// <summary>
        /// Fired when the instance first switches to Running.
        /// </summary>
        public Action<ActionCmdInstance> onActive;

        public Action<ActionCmdInstance> onStart;

        /// <summary>
        /// Fired on the switch to Finished, either from Update or from ActionCmdInstance.Finish.
        /// </summary>
        public Action<ActionCmdInstance> onFinish;

        /// <summary>
        /// Fired when a Running head is removed by PopFront, PopCurrent or Clear.
        /// </summary>
        public Action<ActionCmdInstance> onKill;

        public Action<ActionCmdInstance> onTimeOver;

        /// <summary>
        /// Fired by Delete just before the command goes back to the pool.
        /// </summary>
        public Action<ActionCmd> onDestory;

        /// <summary>
        /// Registers the pool hooks: allocation runs _Ctor, freeing runs _Dtor, and new pool
        /// entries use the private constructor. These hooks must exist before the pool creates any
        /// instance, which is what Touch ensures.
        /// </summary>
        static ActionCmd()
        {
            SimplePool<ActionCmd>.CtorFunc = (cmd)=> { cmd._Ctor(); };
            SimplePool<ActionCmd>.DtorFunc = (cmd)=> { cmd._Dtor(); };
            SimplePool<ActionCmd>.CreateInstance = ()=> { return new ActionCmd(); };
        }

        private ActionCmd()
        {
            this.m_id = 0;
            this.m_startTime = 0f;
            this.m_period = 0f;
            // float.MaxValue means the time-out never triggers unless it is set.
            this.m_overTime = float.MaxValue;
        }

        public bool IsValid()
        {
            return this.m_id != 0;
        }

        /// <summary>
        /// Also zeroes m_overTime. With an over time of 0, the first active Update finds countTime
        /// 0 &gt;= 0 and moves the instance to TimeOver.
        /// </summary>
        public void ClearTime()
        {
            m_startTime = 0f;
            m_period = 0f;
            m_overTime = 0f;
        }

        /// <summary>
        /// Run by the pool on allocation, so a reused object starts with no callbacks, id 0 and the
        /// default times, whatever it held before.
        /// </summary>
        internal void _Ctor()
        {
            this.onActive = null;
            this.onStart = null;
            this.onFinish = null;
            this.onKill = null;
            this.onTimeOver = null;
            this.onDestory = null;
            this.m_id = 0;
            this.m_startTime = 0f;
            this.m_period = 0f;
            this.m_overTime = float.MaxValue;
        }

        /// <summary>
        /// Run by the pool on release. It drops the callback references so a pooled object does not
        /// keep handlers or their captured objects alive, then calls Reset from DataPayload.
        /// </summary>
        internal void _Dtor()
        {
            this.onActive = null;
            this.onStart = null;
            this.onFinish = null;
            this.onKill = null;
            this.onTimeOver = null;
            this.onDestory = null;
            this.Reset();  
        }

        public static ActionCmd New()
        {
            return SimplePool<ActionCmd>.sharedInstance.Allocate();
        }

        /// <summary>
        /// A null reference is ignored. Otherwise onDestory fires once, then the command is handed
        /// back to the shared pool.
        /// </summary>
        public static void Delete(ref ActionCmd cmd)
        {
            if(cmd != null)
            {
                if (cmd.onDestory != null)
                {
                    cmd.onDestory(cmd);
                    cmd.onDestory = null;
                }
                SimplePool<ActionCmd>.sharedInstance.Free(ref cmd);
            }
        }

        /// <summary>
        /// Calling a static method runs the static constructor first, so the pool hooks are
        /// registered before PreloadPools fills the pool.
        /// </summary>
        internal static void Touch()
        {
            LogFile.Instance.Log("ActionCmd.Touch");
        }

        #endregion
    }

    /// <summary>
    /// Run state for one queued ActionCmd. The manager creates one per PushBack and frees it
    /// together with its command when the instance is popped.
    /// </summary>
    public class ActionCmdInstance
    {
        public ActionCmd m_cmd;

        /// <summary>
        /// Time spent active. Update adds deltaTime to it only on ticks where the start time has
        /// been reached and the state is below Finished.
        /// </summary>
        public float m_countTime;

        /// <summary>
        /// Time spent at the queue head. It grows on every Update tick that reaches this instance
        /// and is the value compared with m_startTime.
        /// </summary>
        public float m_localTime;

        public ActionCmdState m_state;

        /// <summary>
        /// Register table, allocated from the DataTableEx pool on the first access to env and
        /// returned to that pool by _Ctor or _Dtor.
        /// </summary>
        private DataTableEx m_env = null;

        public const int MAX_REGISTER_NUM = 4;

        public static ActionCmdInstance New()
        {
            return SimplePool<ActionCmdInstance>.sharedInstance.Allocate();
        }

        public static ActionCmdInstance New(ActionCmd cmd)
        {
            ActionCmdInstance inst = SimplePool<ActionCmdInstance>.sharedInstance.Allocate();
            inst.m_cmd = cmd;
            return inst;
        }

        public static void Delete(ref ActionCmdInstance inst)
        {
            SimplePool<ActionCmdInstance>.sharedInstance.Free(ref inst);
        }

        /// <summary>
        /// Also registers the DataTableEx pool hooks, which clear a table both when it is handed
        /// out and when it is returned.
        /// </summary>
        static ActionCmdInstance()
        {
            SimplePool<ActionCmdInstance>.CtorFunc = (inst)=> { inst._Ctor(); };
            SimplePool<ActionCmdInstance>.DtorFunc = (inst)=> { inst._Dtor(); };
            SimplePool<ActionCmdInstance>.CreateInstance = ()=> { return new ActionCmdInstance(); };

            SimplePool<DataTableEx>.CtorFunc = (inst) => { inst.Clear(); };
            SimplePool<DataTableEx>.DtorFunc = (inst) => { inst.Clear(); };
            SimplePool<DataTableEx>.CreateInstance = () => { return new DataTableEx(); };
        }

        internal static void Touch()
        {
            LogFile.Instance.Log("ActionCmdInstance.Touch");
        }

        /// <summary>
        /// Frees any table left over from earlier use, so a freshly allocated instance has no
        /// registers and starts in New.
        /// </summary>
        internal void _Ctor()
        {
            this.m_state = ActionCmdState.New;
            this.m_cmd = null;
            this.m_countTime = 0f;
            this.m_localTime = 0f;
            if (this.m_env != null)
            {
                SimplePool<DataTableEx>.sharedInstance.Free(ref m_env);
            }
            this.m_env = null;
        }

        /// <summary>
        /// Marks the instance Finished and returns its table, so a released instance holds no
        /// register data.
        /// </summary>
        internal void _Dtor()
        {
            this.m_state = ActionCmdState.Finished;
            this.m_cmd = null;
            this.m_countTime = 0f;
            this.m_localTime = 0f;
            if (this.m_env != null)
            {
                SimplePool<DataTableEx>.sharedInstance.Free(ref m_env);
            }
            this.m_env = null;
        }

        /// <summary>
        /// The first access allocates the table, so env, SetRegs and every GetRegs and TryGetRegs
        /// overload create it. hasEnv tests for a table without allocating one.
        /// </summary>
        public DataTableEx env
        {
            get 
            {
                if(this.m_env == null)
                   this.m_env = SimplePool<DataTableEx>.sharedInstance.Allocate();
                return this.m_env; 
            }
        }

        public ActionCmdState state
        {
            get { return this.m_state; }
        }

        public bool hasEnv
        {
            get { return this.m_env != null; }
        }

        /// <summary>
        /// Fires onFinish once and sets Finished without notifying the translator, unlike the
        /// manager's SetActionState. The next manager Update pops this instance and goes on to the
        /// following command in the same call.
        /// </summary>
        public void Finish()
        {
            if (this.m_state != ActionCmdState.Finished)
            {
                if (this.m_cmd.onFinish != null)
                {
                    this.m_cmd.onFinish(this);
                    this.m_cmd.onFinish = null;
                }
                this.m_state = ActionCmdState.Finished;
            }
        }

        /// <summary>
        /// Only a Running instance can switch to Continue, and any other state returns false.
        /// Update goes straight on to the next command in the same call only when
        /// ActionCmd_Translate returns true while the state is Continue.
        /// </summary>
        public bool Continue()
        {
            if (this.m_state == ActionCmdState.Running)
            {
                this.m_state = ActionCmdState.Continue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Restarts both timers, so m_startTime and m_period are measured again from this point.
        /// </summary>
        public void ResetTimer()
        {
            this.m_countTime = 0f;
            this.m_localTime = 0f;
        }

        /// <summary>
        /// Empties the registers but keeps the table, and does nothing when no table was allocated.
        /// </summary>
        public void ClearRegs()
        {
            if (this.m_env != null)
            {
                this.m_env.Clear();
            }
        }

        /// <summary>
        /// Always returns true, because the table is allocated first when needed.
        /// </summary>
        public bool SetRegs<T>(int index, T value)
        {
            DataTableEx env = this.env;
            env.Set<T>(index, value);
            return true;
        }

        /// <summary>
        /// An index whose stored value is null counts as missing, so value receives defaultValue
        /// and the result is false.
        /// </summary>
        public bool TryGetRegs<T>(int index, out T value, T defaultValue)
        {
            DataTableEx dataTable = this.env;
            if (dataTable.GetValue(index) != null)
            {
                value = dataTable.Get<T>(index);
                return true;
            }
            value = defaultValue;
            return false;
        }

        public bool TryGetRegs<T>(int index, out T value)
        {
            return this.TryGetRegs<T>(index, out value, default(T));
        }

        /// <summary>
        /// Unlike TryGetRegs, a missing index is filled with defaultValue, so a later TryGetRegs on
        /// that index returns true. Example: GetRegs&lt;int&gt;(2, 5) on an empty table stores 5 at
        /// index 2 and returns 5.
        /// </summary>
        public T GetRegs<T>(int index, T defaultValue)
        {
            T value = defaultValue;
            DataTableEx dataTable = this.env;
            if(dataTable.GetValue(index) == null)
            {
                dataTable.Set<T>(index, defaultValue);
                value = defaultValue;
            }
            else
            {
                value = dataTable.Get<T>(index);
            }
            return value;
        }

        public T GetRegs<T>(int index)
        {
            return this.GetRegs<T>(index, default(T));
        }
    }

    /// <summary>
    /// FIFO queue of command instances driven by Update. Only the head is ever stepped. m_locked
    /// makes Clear refuse while a step runs, so callbacks and the translator cannot empty the queue
    /// in the middle of a step.
    /// </summary>
    public class ActionCmdManager
    {
        private IActionCmdTranslator m_cmdTranslator;

        private Queue<ActionCmdInstance> m_cmdList = new Queue<ActionCmdInstance>();

        /// <summary>
        /// Set by Execute and cleared by Stop, by Clear, and by Update when nothing was processed.
        /// Update does nothing while it is false.
        /// </summary>
        private bool m_running = false;

        private bool m_locked = false;

        /// <summary>
        /// Output of each Update. It is cleared at the start, pointed at the head instance and
        /// passed to the translator, and its id becomes Complete after a pop.
        /// </summary>
        private CtrCmd m_cmd = new CtrCmd(false);

        /// <summary>
        /// Wraps the command in a new pooled instance in state New. The command and its instance
        /// are freed together when the instance is popped.
        /// </summary>
        public void PushBack(ActionCmd sg)
        {
            m_cmdList.Enqueue(ActionCmdInstance.New(sg));
        }

        /// <summary>
        /// Returns the first match counting from the head, or null when nothing matches.
        /// </summary>
        public ActionCmdInstance Find(Func<ActionCmdInstance, bool> func)
        {
            for (Queue<ActionCmdInstance>.Iterator it = m_cmdList.Begin(); it; it.Next())
            {
                if(func(it.Value))
                {
                    return it.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first match counting from the tail, or null when nothing matches.
        /// </summary>
        public ActionCmdInstance FindLast(Func<ActionCmdInstance, bool> func)
        {
            for (Queue<ActionCmdInstance>.Reversed_Iterator it = m_cmdList.RBegin(); it; it.Next())
            {
                if(func(it.Value))
                {
                    return it.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the head only, and only when func is null or accepts it. A Running head is first
        /// moved to Killed so onKill and the translator are notified; then the command and the
        /// instance go back to their pools. Returns whether anything was removed.
        /// </summary>
        public bool PopCurrent(Func<ActionCmdInstance, bool> func)
        {          
            if (m_cmdList.Count > 0)
            {
                ActionCmdInstance instance = m_cmdList.Peek();
                if(func == null || func(instance))
                {
                    ActionCmdInstance cmdInstance = instance;
                    if (cmdInstance.m_state == ActionCmdState.Running)
                    {
                        this.SetActionState(cmdInstance, ActionCmdState.Killed);
                    }
                    ActionCmd.Delete(ref cmdInstance.m_cmd);
                    ActionCmdInstance.Delete(ref cmdInstance);
                    m_cmdList.Dequeue();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes the head the same way as PopCurrent but without a predicate; an empty queue is
        /// ignored.
        /// </summary>
        public void PopFront()
        {
            if (m_cmdList.Count > 0)
            {
                ActionCmdInstance instance = m_cmdList.Peek();              
                if (instance.m_state == ActionCmdState.Running)
                {
                    this.SetActionState(instance, ActionCmdState.Killed);
                }
                ActionCmd.Delete(ref instance.m_cmd);
                ActionCmdInstance.Delete(ref instance);
                m_cmdList.Dequeue();
            }
        }

        /// <summary>
        /// Checks the second queued command, the one after the current head, and returns false when
        /// fewer than two are queued.
        /// </summary>
        public bool NextIs(ActionCmdId id)
        {
            if(m_cmdList.Count > 1)
            {
                Queue<ActionCmdInstance>.Iterator it = m_cmdList.Begin();
                it = it.Next();
                return it.Value.m_cmd.m_id == (int)id;
            }
            return false;
        }

        public bool NextIs(Func<ActionCmdId, bool> func)
        {
            if(func != null && m_cmdList.Count > 1)
            {
                Queue<ActionCmdInstance>.Iterator it = m_cmdList.Begin();
                it = it.Next();
                return func((ActionCmdId)it.Value.m_cmd.m_id);
            }
            return false;
        }
      
        public ActionCmdInstance GetCurrent()
        {
            if (m_cmdList.Count <= 0)
                return null;
            else
                return m_cmdList.First;
        }

        public ActionCmdInstance GetLast()
        {
            if (m_cmdList.Count <= 0)
                return null;
            else
                return m_cmdList.Last;
        }

        public Queue<ActionCmdInstance>.Iterator GetFirstNode()
        {
            return m_cmdList.Begin();
        }

        public Queue<ActionCmdInstance>.Reversed_Iterator GetLastNode()
        {
            return m_cmdList.RBegin();
        }

        /// <summary>
        /// True when the head is also the tail, for example when exactly one instance is queued.
        /// </summary>
        public bool IsExecutingTheLastAction()
        {
            ActionCmdInstance instance = this.GetCurrent();
            return instance != null && instance == m_cmdList.Last;
        }

        public int Count
        {
            get { return m_cmdList.Count; }
        }

        /// <summary>
        /// Returns false while Update is running. Otherwise the head is killed and popped, the
        /// remaining Running instances get Finish, and every remaining command and instance is
        /// deleted (with onDestory fired) before the queue is emptied and running turns off.
        /// </summary>
        public bool Clear()
        {
            if(m_locked)
            { 
                return false;
            }
            PopCurrent(null);
            FinishAllState();
            ForEach((ActionCmdInstance inst) => {
                ActionCmd.Delete(ref inst.m_cmd);
                ActionCmdInstance.Delete(ref inst);
                return true;
            });
            m_cmdList.Clear();
            m_running = false;
            return true;
        }

        /// <summary>
        /// Uses ActionCmdInstance.Finish, so onFinish fires but the translator is not told of these
        /// changes.
        /// </summary>
        public void FinishAllState()
        {
            if(m_cmdList != null)
            {
                Queue<ActionCmdInstance>.Iterator it = m_cmdList.Begin();
                while(it)
                {
                    if(it.Value != null && it.Value.m_state == ActionCmdState.Running)
                    {
                        it.Value.Finish();
                    }
                    it.Next();
                }
            }
        }

        /// <summary>
        /// Rebuilds the queue from the items to keep: an item is removed when func accepts it and
        /// fewer than maxCount items have been removed so far. Example: with A, B, C, D where func
        /// accepts A, C and D and maxCount is 2, A and C are removed, B and D stay, and 2 is
        /// returned. Removed items get no callbacks and are not returned to a pool here.
        /// </summary>
        public int Discard(Func<ActionCmdInstance, bool> func, int maxCount = int.MaxValue)
        {
            int count = 0;
            if (m_cmdList.Count > 0)
            {
                Queue<ActionCmdInstance>.Iterator it = m_cmdList.Begin();
                Queue<ActionCmdInstance> newCmdList = null;
                while (!!it)
                {
                    if(func(it.Value) && count < maxCount)
                    {
                        count++;
                    }
                    else
                    {
                        if( newCmdList == null)
                        {
                            newCmdList = new Queue<ActionCmdInstance>();
                        }
                        newCmdList.Enqueue(it.Value);
                    }
                    it.Next();
                }
                if(newCmdList == null)
                {
                    m_cmdList.Clear();
                }
                else
                {
                    m_cmdList = newCmdList;
                }
            }
            return count;
        }

        /// <summary>
        /// Walks from the head and stops at the first false returned by func. Returns 1 if it
        /// stopped early and 0 if it visited every item.
        /// </summary>
        public int ForEach(Func<ActionCmdInstance, bool> func)
        {
            int count = 0;
            if (m_cmdList.Count > 0)
            {
                Queue<ActionCmdInstance>.Iterator it = m_cmdList.Begin();
                while (!!it)
                {
                    if (func(it.Value) == false)
                    {
                        count++;
                        break;
                    }
                    it.Next();
                }
            }
            return count;
        }

        /// <summary>
        /// Does nothing when the state is unchanged. Otherwise the callback for the new state fires
        /// once and is nulled, and the translator is told of every change, including states with no
        /// callback set.
        /// </summary>
        private void SetActionState(ActionCmdInstance inst, ActionCmdState state)
        {
            if(inst.m_state != state)
            {
                inst.m_state = state;
                ActionCmd cmd = inst.m_cmd;
                if(state == ActionCmdState.Running)
                {
                    if(cmd.onActive != null)
                    {
                        cmd.onActive(inst);
                        cmd.onActive = null;
                    }
                }
                else if(state == ActionCmdState.Finished)
                {
                    if(cmd.onFinish != null)
                    {
                        cmd.onFinish(inst);
                        cmd.onFinish = null;
                    }
                }
                else if(state == ActionCmdState.TimeOver)
                {
                    if(cmd.onTimeOver != null)
                    {
                        cmd.onTimeOver(inst);
                        cmd.onTimeOver = null;
                    }
                }
                else if(state == ActionCmdState.Killed)
                {
                    if(cmd.onKill != null)
                    {
                        cmd.onKill(inst);
                        cmd.onKill = null;
                    }
                }
                m_cmdTranslator.ActionCmd_StateChange(inst.m_cmd, state);
            }
        }

        /// <summary>
        /// Pops heads in Finished or a later state until the head is still below Finished or the
        /// queue is empty.
        /// </summary>
        public void TrimHead()
        {
            while(this.Count > 0)
            {
                ActionCmdInstance inst = this.GetCurrent();
                if(inst.m_state < ActionCmdState.Finished)
                {
                    break;
                }
                this.PopFront();
            }
        }

        /// <summary>
        /// The loop body returns true after one instance unless autoContinue is set; in that case
        /// the popped head's successor is stepped in the same call with the same deltaTime. Update
        /// returns false and leaves running off when the queue is empty, no translator is set or
        /// Execute was not called. Without a translator, Execute must be called again after
        /// SetTranslator.
        /// </summary>
        public bool Update(float deltaTime)
        {
            m_cmd.Clear();
            bool newCmd = false;
            while (this.Count > 0 && m_cmdTranslator != null && m_running)
            {
                newCmd = true;
                // Held for the whole step so that a Clear called from a callback or the translator
                // returns false. The finally block releases it even when an exception is thrown.
                m_locked = true;
                try
                {
                    ActionCmdInstance inst = this.GetCurrent();
                    ActionCmd sg = inst.m_cmd;
                    bool autoContinue = false;
                    // An Undefine id skips the timing and the translator; the instance is finished
                    // at once and popped on this tick.
                    if (sg.m_id != (int)(ActionCmdId.Undefine))
                    {
                        m_cmd.action = inst;
                        // A head already finished outside Update, for example by Finish, is popped
                        // and followed by the next command in the same call.
                        autoContinue = inst.m_state >= ActionCmdState.Finished;
                        // Example with m_startTime 0.5, m_period 1 and deltaTime 0.25: the ticks
                        // at local times 0 and 0.25 only wait. At 0.5 the instance turns Running
                        // and the translator is called. m_countTime is then checked at 0, 0.25,
                        // 0.5, 0.75 and 1, so the command finishes on the fifth active tick unless
                        // the translator returns true earlier.
                        if (inst.m_localTime >= sg.m_startTime && inst.m_state < ActionCmdState.Finished)
                        {
                            if(inst.m_state == ActionCmdState.New)
                            {
                                this.SetActionState(inst, ActionCmdState.Running);
                            }
                            // The translator is called on every active tick. Returning true ends
                            // the command on this tick, and if the instance was in Continue the
                            // next command is stepped right away.
                            if (m_cmdTranslator.ActionCmd_Translate(sg, m_cmd))
                            {
                                autoContinue = autoContinue || inst.m_state == ActionCmdState.Continue;
                                this.SetActionState(inst, ActionCmdState.Finished);
                            }
                            // The time-out is checked first, so it wins when m_countTime has
                            // passed both limits. These checks come after the translator call, so
                            // an instance the translator just finished can still move to TimeOver.
                            if(inst.m_countTime >= sg.m_overTime)
                            {
                                this.SetActionState(inst, ActionCmdState.TimeOver);
                            }
                            else if(inst.m_countTime >= sg.m_period)
                            {
                                this.SetActionState(inst, ActionCmdState.Finished);
                            }
                            // Added after the checks, so the first active tick compares 0 with the
                            // limits. A period of 0 therefore finishes the command on that tick,
                            // after one translator call.
                            inst.m_countTime += deltaTime;
                        }
                    }
                    else
                    {
                        this.SetActionState(inst, ActionCmdState.Finished);
                    }

                    inst.m_localTime += deltaTime;
                    if (inst.m_state >= ActionCmdState.Finished)
                    {
                        this.PopFront();
                        // Signals to readers of GetCmd that a command completed this tick. If the
                        // step continues, action is set again for the new head.
                        m_cmd.id = (int)ActionCmdId.Complete;
                        m_cmd.action = null;
                    }
                    
                    if (autoContinue)
                    {
                        autoContinue = false;
                        continue;
                    }
                }
                finally
                {
                    m_locked = false;
                }
                return true;
            }
            // Reached only when the loop condition fails. Running stays on only if a step happened
            // in this call and items remain.
            m_running = newCmd && this.Count > 0;
            return m_running;
        }

        /// <summary>
        /// Returns the head's table, allocating it when needed, or null when the queue is empty.
        /// </summary>
        public DataTableEx GetCurEnv()
        {
            ActionCmdInstance instance = this.GetCurrent();
            return (instance != null) ? instance.env : null;
        }

        /// <summary>
        /// Writes to the head command's registers and returns false when the queue is empty.
        /// </summary>
        public bool SetRegs<T>(int index, T value)
        {
            DataTableEx env = this.GetCurEnv();
            if(env != null)
            {
                env.Set<T>(index, value);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same fill-on-miss rule as ActionCmdInstance.GetRegs, applied to the head. With an empty
        /// queue, defaultValue is returned and nothing is stored.
        /// </summary>
        public T GetRegs<T>(int index, T defaultValue = default(T))
        {
            T value = defaultValue;
            DataTableEx env = this.GetCurEnv();
            if(env != null)
            {
                if(env.GetValue(index) == null)
                {
                    env.Set<T>(index, defaultValue);
                    value = defaultValue;
                }
                else
                {
                    value = env.Get<T>(index);
                }
            }
            return value;
        }

        public void Execute()
        {
            m_running = true;
        }

        public bool IsRunning()
        {
            return m_running;
        }

        public void Stop()
        {
            m_running = false;
        }

        public bool Empty()
        {
            return this.Count == 0;
        }

        public void SetTranslator(IActionCmdTranslator translator)
        {
            m_cmdTranslator = translator;
        }

        public CtrCmd GetCmd()
        {
            return m_cmd;
        }

        public int GetCmdNum()
        {
            return this.Count;
        }
    }
}
