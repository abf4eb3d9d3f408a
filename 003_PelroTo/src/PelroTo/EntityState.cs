/*
 * Defines the states and the machine for an entity's exclusive state machine built on
 * Common.FSM<uint>, whose ids are EntityState values. EntityFState takes a CtrCmd from the
 * parent's enter parameter on Enter. If the command's action targets this state, it runs the
 * action's onStart once, and it returns pooled commands to the shared pool when it exits or is
 * refreshed. TransitionState counts down a time, then asks to move to a destination state.
 * EntityFSM settles any pending goal before each transition and refreshes the current state
 * instead of re-entering it when the target is the same id.
 */
using UnityEngine;
using IxriNix.Base;
using SolriTra;
using Common;

namespace PelroTo
{
    public class EntityFState : FSMState<uint>, IAnimEventInterface
    {
        protected Entity ge = null;
        public EntityFState(uint id) : base(id)
        {
        }

        public EntityFState(EntityState id) : base((uint) id)
        {

        }

        protected override bool OnEnter()
        {
            // An enter parameter that is not a CtrCmd yields null, which the command checks treat
            // as no command.
            m_cmd = (this.GetParent().GetEnterParam()) as CtrCmd;
            CheckCmdAction(m_cmd);
            return OnEnable();
        }

        protected override void OnExit()
        {
            OnDisable();

            if (m_cmd != null)
            {
                // Pooled commands go back to SimplePool, and the reference is dropped either way.
                if (m_cmd.isPooled)
                    SimplePool<CtrCmd>.sharedInstance.Free(ref m_cmd);
            }

            m_cmd = null;
        }

        protected virtual bool OnEnable()
        {
            return true;
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnRefresh()
        {
        }

        /// <summary>
        /// Releases the previous pooled command before storing the new one. The new command's
        /// onStart then goes through the same target-state check as on Enter.
        /// </summary>
        protected internal virtual void OnRefresh(CtrCmd param)
        {
            if (m_cmd != null)
            {
                if (m_cmd.isPooled)
                    SimplePool<CtrCmd>.sharedInstance.Free(ref m_cmd);
            }

            m_cmd = param;
            CheckCmdAction(m_cmd);
            OnRefresh();
        }
        /// <summary>
        /// Initialisation fails unless the parameter is an Entity. That entity is stored as ge for
        /// use by the event handlers.
        /// </summary>
        protected override bool OnInit(object param)
        {
            ge = param as Entity;
            if (ge == null)
                return false;

            return true;
        }

        protected CtrCmd m_cmd;

        public virtual bool IsTransAble(uint dest)
        {
            return true;
        }

        public virtual void OnAnimEvent_ActionBegin()
        {

        }

        public virtual void OnAnimEvent_ActionEnd()
        {
        }

        public virtual void OnAnimEvent_Hit(int index)
        {
        }

        public virtual void OnAnimEvent_Missile(int index)
        {
        }

        public virtual void OnAnimEvent_BladeBegin()
        {
        }

        public virtual void OnAnimEvent_BladeEnd()
        {
        }

        public virtual void OnAnimEvent_PlaySFX(string name)
        {
        }

        public virtual void OnAnimEvent_FootStep()
        {
        }

        public virtual void OnAnimEvent_Command(string cmd)
        {
        }

        /// <summary>
        /// This is the only animation event hook here with a body. It forwards camera shake to the
        /// owning entity.
        /// </summary>
        public virtual void OnAnimEvent_CameraShake(int shakeId)
        {
            if (ge != null)
                ge.OnAnimEvent_CameraShake(shakeId);
        }

        public virtual void OnAnimEvent_CameraZoom(int zoomId)
        {
        }
        
        public virtual void HandleAnimEvent()
        {

        }

        /// <summary>
        /// Maps the action's command id to its target EntityState. onStart runs only when that
        /// target equals this state's id, and it is nulled afterwards so a later enter or refresh
        /// does not run it again.
        /// </summary>
        bool CheckCmdAction(CtrCmd cmd)
        {
            if (cmd != null && cmd.action!=null)
            {
                ActionCmd actioncmd = cmd.action.m_cmd;
                var cmdId = (ActionCmdId)(actioncmd.m_id);
                EntityState state = ActionCmdIdToState.GetTargetState(cmdId);
                if ((uint)state == m_id)
                {
                    if (actioncmd.onStart != null)
                    {
                        actioncmd.onStart(cmd.action);
                        actioncmd.onStart = null;

                    }
                    return true;
                }
            }
            return false;
        }
    };

    /// <summary>
    /// A timed state that, once its time runs out, requests a move to m_destState.
    /// </summary>
    public class TransitionState : EntityFState
    {
        public TransitionState(EntityState id, EntityState dest)
            : base(id)
        {
            this.m_destState = dest;
        }

        private EntityState m_destState;

        public void SetDestState(EntityState destId)
        {
            this.m_destState = destId;
        }

        /// <summary>
        /// Remaining time before the move to the destination, reduced by each update's delta.
        /// </summary>
        protected float m_transTime = 0;

        protected virtual float GetTransitionTime()
        {
            return 0;
        }

        protected override bool OnEnter()
        {
            var ret = base.OnEnter();
            if (ret)
            {
                m_transTime = GetTransitionTime();
            }
            return ret;
        }

        protected void ResetRransTime()
        {
            this.m_transTime = GetTransitionTime();
        }

        /// <summary>
        /// Finishes and clears the action before base.OnExit frees the command, so the action is
        /// completed before the command is returned to the pool.
        /// </summary>
        protected override void OnExit()
        {
            if (m_cmd != null && m_cmd.action != null)
            {
                m_cmd.action.Finish();
                m_cmd.Clear();
            }
            base.OnExit();
        }

        protected internal override void OnRefresh(CtrCmd param)
        {
            if (m_cmd != null && m_cmd.action != null)
            {
                m_cmd.action.Finish();
                m_cmd.Clear();
            }
            base.OnRefresh(param);
        }

        /// <summary>
        /// Zeroing the time makes the next CheckTransImp return the destination. When the parent is
        /// not already updating, it updates with zero delta until no goal state is pending, so the
        /// move happens immediately.
        /// </summary>
        public virtual void FinishTransition()
        {
            m_transTime = 0;
            var p = GetParent();
            if (!p.IsUpdating())
            {
                do
                {
                    p.Update(0);
                } while (p.GetGoalState() != null);
            }
        }

        /// <summary>
        /// The time is checked before it is reduced. For example, starting at 0.3 with delta 0.2
        /// goes 0.3 to 0.1, then to -0.1, and the destination is returned on the third check. A
        /// destination of 0 keeps the state indefinitely.
        /// </summary>
        protected override uint CheckTransImp(float _dt)
        {
            if (m_transTime <= 0 && (int) m_destState != 0)
            {
                return (uint) m_destState;
            }

            m_transTime -= _dt;
            return m_id;
        }
    }

    public class EntityFSM : Common.FSM<uint>
    {
        /// <summary>
        /// IDComparer and IDHashCode are static members of Common.FSM&lt;uint&gt;, so this
        /// assignment applies to every FSM&lt;uint&gt;, not just EntityFSM. The hash is the id
        /// itself.
        /// </summary>
        static EntityFSM()
        {
            Common.FSM<uint>.IDComparer = delegate(uint l, uint r)
            {
                return l.CompareTo(r);
            };
            Common.FSM<uint>.IDHashCode = delegate(uint id)
            {
                return (int) id;
            };
        }

        public EntityFSM(Entity host, int capacity = 0) : base(0, capacity)
        {
            this.m_host = host;
        }

        protected Entity m_host;

        /// <summary>
        /// Runs one zero-time update immediately after the base initialisation.
        /// </summary>
        protected override bool OnInit(object param)
        {
            var ret = base.OnInit(param);
            this.Update(0);
            return ret;
        }

        public EntityFState GetCurrentState()
        {
            return m_currentState as EntityFState;
        }

        public bool SetDefaultStateId(EntityState state)
        {
            return base.SetDefaultStateId((uint) state);
        }

        /// <summary>
        /// An argument that is not a CtrCmd is passed on as null.
        /// </summary>
        public virtual bool TryTransTo(uint id, object arg = null)
        {
            return TryTransTo((EntityState) id, arg as CtrCmd);
        }

        public bool TryTransTo(EntityState id, CtrCmd arg = null)
        {
            // Settles any pending goal state first, so the current state checked below is the
            // latest one.
            while (GetGoalState() != null)
            {
                Update(0);
            }

            EntityFState curState = GetCurrentState();
            // Both the current state and the host can veto. A transition to the same id refreshes
            // the state with the new command instead of exiting and re-entering it.
            if (!curState.IsTransAble((uint) id))
            {
                return false;
            }

            if (m_host.IsTransAble(curState.GetId(), (uint) id))
            {
                if ((uint) id == curState.GetId())
                {
                    //refresh the old state
                    curState.OnRefresh(arg);
                    return true;
                }

                return base.TransTo((uint) id, arg);
            }
            return false;
        }
    }
}
