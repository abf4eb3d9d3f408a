/*
 * Implements a parallel state machine in which several states of one entity can be active at once.
 * PFSMState wraps protected virtual hooks behind public entry points. EntityPFSMState adds
 * position and animation execution flags, a display level and a start time. FPFSM keeps the list
 * of active states plus a 64-bit mask whose bit n marks state id n. EntityPFSM.TryTransToEx asks
 * the host entity whether each current state allows the goal, creates the goal through the host,
 * removes one mutually exclusive state, then adds, marks and enters the goal. When an entity state
 * exits, the animation flag passes to the remaining state with the highest display level.
 */
using System.Collections.Generic;
using UnityEngine;
using IxriNix.Base;
using SolriTra;
using System;
using Common;

namespace PelroTo
{
    /// <summary>
    /// Each public method only forwards to a protected virtual hook, so subclasses override the On*
    /// methods. The defaults report success, and CheckTransImp returns the state's own id, which
    /// means no transition is requested.
    /// </summary>
    public class PFSMState
    {
        /// <summary>
        /// In FPFSM the id also serves as the bit position in the owner's m_stateBit mask.
        /// </summary>
        protected uint              m_id;
        protected FPFSM             m_parent;    /// 保护m_parent,实际上是当前节点所在的FFSM

        private uint        Id       { get { return m_id; } }
        private object      parent   { get { return m_parent; }}

        public void Dispose()
        {
            
        }

        public PFSMState(uint _id)
        {
            m_id = _id;
        }

        /// 进入当前状态时调用
        public bool Enter()
        {
            return OnEnter();
        }

        /// 离开当前状态时调用
        public void Exit(bool isForce)
        {
            OnExit(isForce);
        }

        /// 状态更新
        public void Update(float _dt)
        {
            OnUpdate(_dt);
        }

        /// 处理刚刚创建的状态时调用,初始化相关属性
        public bool Init(object  param)
        {
            return OnInit(param);
        }

        /// 状态销毁之前的相关操作
        public void Destroy()
        {
            OnDestroy();
        }

        /// 用于状态的转换的判断
        public uint CheckTrans(float _dt)
        {
            return CheckTransImp(_dt);
        }

        /// 获取Id
        public uint GetId()
        {
            return m_id;
        }

        /// 状态值的比较操作
        public virtual int Compare(int stateValue)
        {
            return 0;
        }

        /// 状态值的比较操作
        public virtual int CompareTimeOrder(float stateValue)
        {
            return 0;
        }

        /// 参数的状态
        public virtual bool GetParamState(int param)
        {
            return false;
        }

        public virtual void SetParamState(int param,bool value)
        {
            
        }

        public virtual bool OnTriggerDisplay(object param = null)
        {
            return true;
        }

        /// 状态的刷新操作
        public virtual bool OnRefresh(object param = null)
        {
            return true;
        }

        public FPFSM GetParent()
        {
            return m_parent;
        }

        /// 绑定状态的归属FSM
        public void BindParent(FPFSM parent)
        {
            m_parent = parent;
        }

        protected virtual bool OnEnter()
        {
            return true;
        }

        protected virtual void OnExit(bool isForce)
        {
        }

        protected virtual bool OnUpdate(float _dt)
        {
            return true;
        }

        protected virtual bool OnInit(object param)
        {
            return true;
        }

        protected virtual void OnDestroy()
        {
        }

        /// 状态切换判断
        protected virtual uint CheckTransImp(float _dt)
        {
            return m_id;
        }
    }

    /// <summary>
    /// A state owned by an EntityPFSM. It carries the flags that decide whether it currently drives
    /// position and animation, and the level and start time used to arbitrate between coexisting
    /// states.
    /// </summary>
    public class EntityPFSMState : PFSMState
    {
        /// <summary>
        /// Set together with m_parent through the HostPFSM setter.
        /// </summary>
        private EntityPFSM  m_pfsm;     ///当前状态所在的FFSM
        private object      m_param;    ///初始化的时候的参数（备用）

        protected bool      m_isPosExecute = false;     ///是否执行位置,true为执行
        protected bool      m_isAnimExecute = false;    ///是否执行动画,
        protected int       m_displayLevel = 0;         ///显示优先级（主要用于判断是否执行动画）
        /// <summary>
        /// Compared against other states' start times through CompareTimeOrder in
        /// CheckPosDisplayLevel.
        /// </summary>
        protected float     m_startTime = 0;

        public EntityPFSMState(uint id) : base(id)
        {

        }

        protected override bool OnEnter()
        {
            return true;
        }

        /// <summary>
        /// FPFSM.RemoveState calls Exit after the state has already left the list. AnimExecute then
        /// clears this state's animation flag and hands the flag to the highest-level state that
        /// remains.
        /// </summary>
        protected override void OnExit(bool isForce)
        {
            //退出的时候再进行动画的判断
            HostPFSM.AnimExecute(this);
        }

        protected override bool OnInit(object param)
        {
            m_param = param;
            return true;
        }

        /// <summary>
        /// A null param keeps the previous parameter rather than clearing it.
        /// </summary>
        public override bool OnRefresh(object param = null)
        {
            if (param != null)
            {
                m_param = param;
            }

            return true;
        }

        #region

        /// <summary>
        /// The result is positive when this state's level is above the given value, for example 3
        /// against 1 gives 1. EntityPFSM treats that as this state outranking the candidate.
        /// </summary>
        public override int Compare(int stateValue)
        {
            return m_displayLevel.CompareTo(stateValue);
        }

        public override int CompareTimeOrder(float stateValue)
        {
            return this.m_startTime.CompareTo(stateValue);
        }

        /// <summary>
        /// Code 2 reads the position flag and code 3 reads the animation flag. Any other code
        /// returns false.
        /// </summary>
        public override bool GetParamState(int param)
        {
            switch (param)
            {
                case 2:
                    return IsPosExecute;
                case 3:
                    return IsAnimExecute;
                default:
                    break;
            }

            return false;
        }

        public override void SetParamState(int param, bool value)
        {
            switch (param)
            {
                case 2:
                    IsPosExecute = value;
                    break;
                case 3:
                    IsAnimExecute = value;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The flags are written straight to the fields, so OnPosExecuteChange and
        /// OnAnimExecuteChange are not called here, unlike when the properties are set.
        /// </summary>
        public override bool OnTriggerDisplay(object param = null)
        {
            base.OnTriggerDisplay(param);

            if (param != null)
            {
                m_param = param;
            }

            m_isPosExecute = true;
            m_isAnimExecute = true;

            return true;
        }

        protected virtual void OnPosExecuteChange()
        {

        }

        protected virtual void OnAnimExecuteChange()
        {

        }

        protected override void OnDestroy()
        {

        }

        protected override bool OnUpdate(float _dt)
        {

            return true;
        }

        /// <summary>
        /// EntityPFSM.TryTransToEx checks this on a newly created state and rejects the transition
        /// with -5 when it is false.
        /// </summary>
        protected virtual bool OnTransAble()
        {
            return true;
        }

        public bool TransAble()
        {
            return OnTransAble();
        }

        #region properties
        /// <summary>
        /// Setting the host binds both the FPFSM parent and the typed m_pfsm. TryTransToEx does
        /// this before Init, so Init and Enter can already reach the host.
        /// </summary>
        public EntityPFSM HostPFSM
        {
            set
            {
                BindParent(value);
                this.m_pfsm = value;
            }

            get { return this.m_pfsm; }
        }

        public object Param
        {
            get { return m_param; }
        }

        /// <summary>
        /// The change hook fires only when the value actually changes. Assigning the same value
        /// does nothing.
        /// </summary>
        public bool IsPosExecute
        {
            get
            {
                return m_isPosExecute;
            }

            set
            {
                if (m_isPosExecute != value)
                {
                    m_isPosExecute = value;
                    OnPosExecuteChange();
                }
            }
        }

        public bool IsAnimExecute
        {
            get
            {
                return m_isAnimExecute;
            }

            set
            {
                if (m_isAnimExecute != value)
                {
                    m_isAnimExecute = value;
                    OnAnimExecuteChange();
                }
            }
        }

        public int DisplayLevel
        {
            get { return m_displayLevel; }
            set { m_displayLevel = value; }
        }

        public float startTime
        {
            get
            {
                return this.m_startTime;
            }

            set
            {
                this.m_startTime = value;
            }
        }
        #endregion properties

        #endregion

    }

    /// <summary>
    /// A container state with id 0 that holds the active child states in m_states. It derives from
    /// PFSMState, so it can itself be used as a state.
    /// </summary>
    public class FPFSM : PFSMState
    {
        /// <summary>
        /// Bit n is set when TryTransToEx adds a state with id n, and cleared in RemoveState.
        /// AddState does not touch it.
        /// </summary>
        protected UInt64 m_stateBit = 0;

        protected List<PFSMState> m_states = new List<PFSMState>();

        public FPFSM() : base(0)
        {

        }

        //是否为同相态
        public bool IsEqual(uint left, uint right)
        {
            return left == right;
        }

        //添加状态
        public bool AddState(PFSMState state)
        {
            if (m_states != null && !m_states.Contains(state))
            {
                m_states.Add(state);
                return true;
            }

            return false;
        }

        //删除状态
        public bool DeleteState(uint stateId, bool isForce = false)
        {
            if (m_states != null)
            {
                for (int i = 0; i < m_states.Count; i++)
                {
                    var state = m_states[i];
                    if (state.GetId() == stateId)
                    {
                        RemoveState(state);
                        return true;
                    }
                }
            }
            return false;
        }

        //查找状态
        public PFSMState FindById(uint id)
        {
            if (m_states != null)
            {
                for (int i = 0; i < m_states.Count; i++)
                {
                    if (m_states[i].GetId() == id)
                    {
                        return m_states[i];
                    }
                }
            }
            return null;
        }

        //是否存在状态
        public bool IsExistState(int arg)
        {
            return (m_stateBit & (1ul << arg)) != 0;
        }

        //是否存在状态
        public bool IsExistState(int arg1, int arg2)
        {
            return (m_stateBit & ((1ul << arg1) | (1ul << arg2))) != 0;
        }

        //是否存在状态
        public bool IsExistState(int arg1, int arg2, int arg3)
        {
            return (m_stateBit & ((1ul << arg1) | (1ul << arg2) | (1ul << arg3))) != 0;
        }

        //是否存在状态
        public bool IsExistState(int arg1, int arg2, int arg3, int arg4)
        {
            return (m_stateBit & ((1ul << arg1) | (1ul << arg2) | (1ul << arg3) | (1ul << arg4))) != 0;
        }

        public bool IsExistState(int arg1, int arg2, int arg3, int arg4, int arg5)
        {
            return (m_stateBit & ((1ul << arg1) | (1ul << arg2) | (1ul << arg3) | (1ul << arg4) | (1ul << arg5))) != 0;
        }

        public bool IsExistState(int arg1, int arg2, int arg3, int arg4, int arg5, int arg6)
        {
            return (m_stateBit & ((1ul << arg1) | (1ul << arg2) | (1ul << arg3) | (1ul << arg4) | (1ul << arg5) | (1ul << arg6))) != 0;
        }

        public bool IsExistState(int arg1, int arg2, int arg3, int arg4, int arg5, int arg6, int arg7)
        {
            return (m_stateBit & ((1ul << arg1) | (1ul << arg2) | (1ul << arg3) | (1ul << arg4) | (1ul << arg5) | (1ul << arg6) | (1ul << arg7))) != 0;
        }

        /// <summary>
        /// Turns off position execution on every state through code 2. Plain PFSMState instances
        /// ignore it.
        /// </summary>
        public void DisableAllPosExecute()
        {
            if (m_states != null)
            {
                for (int i = 0; i < m_states.Count; i++)
                {
                    m_states[i].SetParamState(2, false);
                }
            }
        }

        /// <summary>
        /// Clears the list without calling Exit or Destroy on the states and leaves m_stateBit
        /// unchanged.
        /// </summary>
        protected override bool OnInit(object param)
        {
            m_states.Clear();
            return true;
        }

        protected override void OnDestroy()
        {
            //销毁所有状态
            if (m_states != null)
            {
                // Iterates backwards because RemoveState shrinks m_states during the loop.
                for (int i = m_states.Count - 1; i >= 0; i--)
                {
                    RemoveState(m_states[i]);
                }
            }

            m_states.Clear();
        }

        /// <summary>
        /// The state leaves the list and its bit is cleared before Exit and Destroy run, so hooks
        /// called from Exit see the machine without it.
        /// </summary>
        protected void RemoveState(PFSMState state)
        {
            if (state != null)
            {
                m_states.Remove(state);
                m_stateBit &= ~(1ul << (int) state.GetId());
                state.Exit(false);
                state.Destroy();
            }
        }

        /// <summary>
        /// Updates every active state each tick but does not call CheckTrans. Transitions happen
        /// only through TryTransTo, and the result is always true.
        /// </summary>
        public bool Update(float _dt)
        {
            if (m_states != null)
            {
                for (int i = 0; i < m_states.Count; i++)
                {
                    m_states[i].Update(_dt);
                }
            }

            return true;
        }

        public List<PFSMState> states
        {
            get { return m_states; }
        }
    }

    /// <summary>
    /// The entity-specific parallel machine. The host Entity decides which transitions are allowed,
    /// creates the state instances and says which states are mutually exclusive.
    /// </summary>
    public class EntityPFSM : FPFSM
    {

        protected Entity m_host;

        public EntityPFSM(Entity host)
        {
            m_host = host;
        }

        #region private

        /// <summary>
        /// Walks the other states. If one reports a start time earlier than the candidate's, the
        /// walk stops and the result is false. Otherwise each such state loses its position flag.
        /// For example, a candidate starting at 5 against another at 7 clears the other's flag,
        /// while one at 3 gives 3.CompareTo(5) &lt; 0 and returns false. Flags cleared before the
        /// stop stay cleared, and a non-null candidate always gets position execution turned on.
        /// </summary>
        public bool CheckPosDisplayLevel(EntityPFSMState state)
        {
            bool result = true;

            if (state != null)
            {
                if (m_states != null)
                {
                    for (int i = 0; i < m_states.Count; i++)
                    {
                        var curState = m_states[i];
                        if (!IsEqual(curState.GetId(), state.GetId()))
                        {
                            if (curState.CompareTimeOrder(state.startTime) < 0)
                            {
                                result = false;
                                break;
                            }
                            else
                            {
                                if (curState.GetParamState(2))
                                    curState.SetParamState(2, false);
                            }
                        }
                    }
                }

                state.SetParamState(2, true);
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Fails as soon as another state has a higher display level. Otherwise it clears the
        /// animation flag of every other state. Unlike the position check, it does not set the
        /// candidate's own flag.
        /// </summary>
        public bool CheckAnimDisplayLevel(EntityPFSMState state)
        {
            bool result = true;
            if (state != null)
            {
                if (m_states != null)
                {
                    for (int i = 0; i < m_states.Count; i++)
                    {
                        var curState = m_states[i];
                        if (!IsEqual(curState.GetId(), state.GetId()))
                        {
                            if (curState.Compare(state.DisplayLevel) > 0)
                            {
                                result = false;
                                break;
                            }
                            else
                            {
                                if (curState.GetParamState(3))
                                    curState.SetParamState(3, false);
                            }
                        }
                    }
                }
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// endState must not be null. When the host is dead, its animation flag is still cleared
        /// but no other state takes over.
        /// </summary>
        public void AnimExecute(EntityPFSMState endState)
        {
            endState.IsAnimExecute = false;
            if (!m_host.IsXState(EntityState.Dead))//process animation,except fsm is dead
            {
                EntityPFSMState curState = AnimDisplayLevelHighest(endState);
                if (curState != null)
                    curState.SetParamState(3, true);
            }
        }

        /// <summary>
        /// Only a strictly greater level replaces the current pick, so on a tie the earliest state
        /// in the list wins. For example, levels 1, 4, 4 pick the first 4. A plain PFSMState casts
        /// to null through as.
        /// </summary>
        private EntityPFSMState AnimDisplayLevelHighest(EntityPFSMState endState)
        {
            EntityPFSMState result = null;

            if (m_states != null)
            {
                for (int i = 0; i < m_states.Count; i++)
                {
                    var curState = m_states[i];
                    if (!IsEqual(endState.GetId(), curState.GetId()))
                    {
                        if (result == null || curState.Compare(result.DisplayLevel) > 0)
                        {
                            result = curState as EntityPFSMState;
                        }
                    }
                }
            }

            return result;
        }

        #endregion
        /// <summary>
        /// True for both a fresh transition and a refresh of a state that is already active.
        /// </summary>
        public bool TryTransTo(uint goalId, object arg = null)
        {
            var result = TryTransToEx(goalId, arg);
            return result == 0;
        }

        /// <summary>
        /// Return codes are 0 for success or refresh, -1 for no host, -4 when a current state
        /// forbids the goal, and -5 when creation fails or the new state is not TransAble. States
        /// are checked in list order, so a state that comes before an already-active goal can veto
        /// its refresh.
        /// </summary>
        public int TryTransToEx(uint goalId, object arg = null)
        {
            if (m_host == null)
            {
                return -1;
            }
            var states = this.m_states;
            EntityPFSMState dst;

            for(int i = 0;i < states.Count; i++)
            {
                var state = states[i];
                var id = state.GetId();
                if (id == goalId)
                {
                    state.OnRefresh(arg);
                    return 0;
                }
                // The host is asked per pair of current id and goal id. One refusal rejects the
                // whole transition.
                if(! m_host.PFSM_IsTransAble(id,goalId))
                {
                    return -4;
                }
            }
            {
                dst = m_host.PFSM_Create(goalId);
                if (dst == null || !dst.TransAble())
                {
                    return -5;
                }
            }
            {
                // At most one mutually exclusive state is removed. The loop breaks after the first
                // match.
                for (int i = 0; i < states.Count; ++i)
                {
                    var state = states[i];
                    if (m_host.PFSM_IsMutex(state.GetId(), dst.GetId()))
                    {
                        RemoveState(state);
                        break;
                    }
                }
            }
            // The host is bound before Init and the bit is set before Enter. The value returned by
            // Enter is ignored, so the state stays added even if entering reports failure.
            dst.HostPFSM = this;
            dst.Init(arg);
            m_states.Add(dst);
            m_stateBit |= (1ul << (int) dst.GetId());
            dst.Enter();

            return 0;
        }

        /// <summary>
        /// Returns null when the matching state is not an EntityPFSMState.
        /// </summary>
        public EntityPFSMState FindById(uint id)
        {
            return base.FindById(id) as EntityPFSMState;
        }

        public Entity Host
        {
            get { return m_host; }
        }

    }
}
