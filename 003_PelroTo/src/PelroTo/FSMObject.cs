/*
 * Connects a finite-state machine to an Object host so that state changes turn into virtual calls
 * on the host. ObjectState binds to its host when initialized and keeps the argument given on
 * enter or refresh. It forwards enable, disable and refresh to the host's OnEnterState,
 * OnExitState and OnRefreshState, together with the state id. ObjectFSM.TryTransTo asks both the
 * current state and the host for permission. It then either refreshes the current state, when the
 * target id is the same, or switches to the new state.
 */
using System;
using SimpleAI.Navigation;

namespace PelroTo
{
    //FSM对象
    public class Object : Entity
    {
        // ========================================为派生
        public virtual void OnEnterState(uint id, System.Object arg) { }
        public virtual void OnRefreshState(uint id, System.Object arg) { }
        public virtual void OnExitState(uint id, System.Object arg) { }
    };

    public class ObjectState : EntityFState
    {
        private Object m_host;
        private System.Object m_arg = null;

        public ObjectState(uint id)
            : base(id)
        {

        }

        protected override bool OnInit(System.Object param)
        {
            base.OnInit(param);
            // Init fails unless the param is an Object; the callbacks below use m_host without a
            // null check.
            m_host = param as Object;
            if (m_host == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// ObjectFSM calls this when asked to move to the state it is already in; it stores the new
        /// argument first so OnRefreshState receives it.
        /// </summary>
        protected internal virtual void OnRefresh(System.Object arg)
        {
            m_arg = arg;
            OnRefresh();
        }

        protected override bool OnEnter()
        {
            m_arg = GetParent().GetEnterParam();
            return OnEnable();
        }

        protected override void OnExit()
        {
            OnDisable();
            // Cleared only after OnDisable, so the exit callback still sees the argument from the
            // last enter or refresh.
            m_arg = null;
        }

        protected override bool OnEnable()
        {
            m_host.OnEnterState(m_id, m_arg);
            return true;
        }

        protected override void OnDisable()
        {
            m_host.OnExitState(m_id, m_arg);
        }

        protected override void OnRefresh()
        {
            m_host.OnRefreshState(m_id, m_arg);
        }

    }

    public class ObjectFSM : EntityFSM
    {
        // 构造
        public ObjectFSM(Object host): base(host, 0)
        {
        }

        //获取状态
        public ObjectState GetCurrentState()
        {
            return m_currentState as ObjectState;
        }

        // 状态切换
        public override bool TryTransTo(uint id, System.Object arg = null)
        {
            //如果新状态与当前状态相同则进行一次状态刷新
            var currentState = GetCurrentState();
            // The current state's rule and the host's rule must both allow the move.
            if (!currentState.IsTransAble(id)) 
            {
                return false;
            }

            if (m_host.IsTransAble(currentState.GetId(), id))
            {
                // A move to the same id gives no exit and enter callbacks, only OnRefreshState
                // with the new argument.
                if (id == currentState.GetId())
                {
                    currentState.OnRefresh(arg);
                    return true;
                }

                return TransTo(id, arg);
            }

            return false;
        }
    };

}
